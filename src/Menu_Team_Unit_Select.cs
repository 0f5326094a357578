/*
 * Shows a pop-up action window over a chosen team slot, with a larger copy of that unit drawn on
 * top. Open hides the slot's own object, fills the copy with its data and places the window.
 * Update then keeps the window clamped beside the slot, and the static m_CheckLevelUp flag makes
 * the next frame rebuild the button column. Click_Used, DragStart and Close hand control back: to
 * change mode, to a drag of the copy, or to the original slot shown again.
 */
using UnityEngine;

public class Menu_Team_Unit_Select : MonoBehaviour
{
    [SerializeField]
    Menu_Team m_MenuTeam;

    [SerializeField]
    GameObject m_MaskNode_All;

    [SerializeField]
    GameObject m_MaskNode_List;

    [SerializeField]
    GameObject m_UnitNode;

    /// <summary>
    /// Buttons are stacked top to bottom; UpdateWindow reads indices 0, 1 and 2, so at least three
    /// must be assigned.
    /// </summary>
    [SerializeField]
    GameObject[] m_BtnNodes;
    /// <summary>
    /// Count of active buttons from the last UpdateWindow; UpdatePosition uses it to raise the
    /// window's lowest allowed y.
    /// </summary>
    int m_BtnSize;

    [SerializeField]
    UnityEngine.UI.Text m_TextInformation;

    Menu_Team_Unit m_TeamUnit;

    Menu_Team_Unit m_Selected;

    Menu_Team_Unit.eDispType m_SelectedDispType = Menu_Team_Unit.eDispType.DISABLED;

    float m_PopTimer;

    /// <summary>
    /// Static, so any code can ask for a rebuild; Update consumes it only while a slot is selected,
    /// then clears it.
    /// </summary>
    static public bool m_CheckLevelUp = false;

    public Menu_Team_Unit GetTeamUnit() { return m_TeamUnit; }

    public Menu_Team_Unit GetSelected() { return m_Selected; }

    public Menu_Team_Unit.eDispType GetSelectedDsipType() { return m_SelectedDispType; }

    /// <summary>
    /// Change mode is signalled only by the list mask being active, which Click_Used turns on and
    /// Open turns off.
    /// </summary>
    public bool IsChangeMode() {
        return m_MaskNode_List.GetActive();
    }

    /// <summary>
    /// Called by Open the first time only. The copy is parented beside this window rather than
    /// under it, so deactivating the window leaves the copy active.
    /// </summary>
    public void MakeTeamUnit() {
        GameObject tmpObj = AppManager.Resource.Scene_Prefab("Team_Unit_01");
        m_TeamUnit = tmpObj.GetComponent<Menu_Team_Unit>();
        m_TeamUnit.MenuTeam = m_MenuTeam;
        m_TeamUnit.SetUnitData(0, Menu_Team_Unit.eDispType.DISABLED);
        m_TeamUnit.FocusFlag = true;

        Util.SetParentAndLayer(tmpObj, this.transform.parent.gameObject);
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = new Vector3(1.25f, 1.25f);
    }

    void Start()
	{
	}

    void UpdateWindow()
    {
        // Buttons 0 and 1 are always shown; button 2 is shown only when the chosen slot's display
        // type is SELECT.
        m_BtnNodes[0].SetActive(true);
        m_BtnSize++;
        m_BtnNodes[1].SetActive(true);

        if (m_SelectedDispType == Menu_Team_Unit.eDispType.SELECT) {
            m_BtnNodes[2].SetActive(true);
        }
        else {
            m_BtnNodes[2].SetActive(false);
        }
        m_BtnSize = 0;
    
        // 表示調整
        Vector3 pos = m_BtnNodes[0].transform.localPosition;
        Vector2 size = gameObject.GetComponent<RectTransform>().sizeDelta;

        // Active buttons are restacked 50 units apart, starting from button 0's position, and
        // counted into m_BtnSize.
        foreach (var it in m_BtnNodes) {
            if (it.activeSelf) {
                it.transform.localPosition = pos;
                pos.y -= 50;
                m_BtnSize++;
            }
        }

        // Height shrinks by 50 per missing button: three active buttons give 400, two give 350.
        size.y = 400 - (3-m_BtnSize) * 50;

        gameObject.GetComponent<RectTransform>().sizeDelta = size;
    }

    void Update()
	{
        if (m_Selected != null) {
            UpdatePosition();
            if (m_CheckLevelUp) {
                UpdateWindow();
                m_CheckLevelUp = false;
            }
        }
    }

    void UpdatePosition()
    {
        Vector3 obj_pos = m_Selected.transform.position;

        Vector3 scal = this.transform.localScale;
        Vector2 size = gameObject.GetComponent<RectTransform>().sizeDelta;
        size.x *= scal.x;
        size.x /= 2.0f;

        // Keeps the window within ±3.75 world units after subtracting half its scaled width; for
        // example, width 300 at scale 0.01 gives a half-width of 1.5 and a limit of 2.25.
        float limitX = 3.75f - (size.x);
        // Each button past the first lifts the lower y bound by 0.3, so a three-button window's
        // lowest y is 0.6 higher than a one-button window's.
        float addPos = (m_BtnSize - 1) * 0.3f;
        float offset = -0.4f;

        float min, max;

        // Position
        obj_pos.x = Mathf.Clamp(obj_pos.x, -limitX, limitX);
        obj_pos.y = Mathf.Clamp(obj_pos.y, -1.0f + offset + addPos, 3.4f + offset);


        // While active, max starts at 1 and is eased below that only while m_PopTimer is under -1.
        // The window then sits 0.5 × max above the clamped slot position.
        if (gameObject.GetActive()) {
            min = -1.0f;
            max = 1.0f;
            if (m_PopTimer < min) {
                m_PopTimer += Time.deltaTime;
                max = m_PopTimer / min;
                if (max >= 1.0f) {
                    max = 1.0f;
                }
                else {
                    max = Util.easeOutQuart(max, 0.0f, 1.0f, 1.0f);
                }
            }

            obj_pos.y += 0.5f * max;
        }

        this.transform.position = obj_pos;

        // The copy follows m_UnitNode every frame, so it stays on the window's unit anchor.
        m_TeamUnit.transform.position = m_UnitNode.transform.position;
    }

    /// <summary>
    /// With window false, the copy is placed without showing the window and its raycasts are off.
    /// Either way, m_CheckLevelUp requests a rebuild on the next frame.
    /// </summary>
    public void Open(Menu_Team_Unit teamUnit, bool window)
    {
        m_MaskNode_All.SetActive(false);
        m_MaskNode_List.SetActive(false);

        m_Selected = teamUnit;
        m_Selected.ReleaseMouse();
        m_Selected.gameObject.SetActive(false);

        //SE
        AppManager.Audio.PlaySE(eResSE.SE_CHARA_SELECT);

        if (m_TeamUnit == null) {
            MakeTeamUnit();
        }

        // The display type is read from the original slot before the copy is forced to SELECT,
        // because UpdateWindow tests this stored value.
        m_SelectedDispType = teamUnit.DispType;
        m_TeamUnit.SetUnitData( teamUnit.IndexNo, Menu_Team_Unit.eDispType.SELECT, teamUnit.GetUnitData() );

        this.gameObject.SetActive(window);
        if (window) {
            m_MaskNode_All.SetActive(true);
            m_PopTimer = 0.0f;
            m_TeamUnit.SetRaycastTarget(true);
            UpdateWindow();
        }
        else {
            m_TeamUnit.SetRaycastTarget(false);
        }
        UpdatePosition();
        m_CheckLevelUp = true;
    }

    public void Click_Info()
    {
        // Both detail buttons act only when the scene menu reports click mode. The static tab and
        // team are set before PopupUnitWindow is called.
        if (m_MenuTeam.GetSceneMenu().IsClickMode()) {
            Menu_Profile_UnitWindow.SetCurrentTab((int)Menu_Profile_UnitWindow.eTAB.INFO);
            Menu_Profile_UnitWindow.SetMenuTeam(m_MenuTeam);
            m_MenuTeam.PopupUnitWindow(m_TeamUnit);

        }
    }

    public void Click_Stepup()
    {
        if (m_MenuTeam.GetSceneMenu().IsClickMode()) {
            Menu_Profile_UnitWindow.SetCurrentTab((int)Menu_Profile_UnitWindow.eTAB.STEP_UP);
            Menu_Profile_UnitWindow.SetMenuTeam(m_MenuTeam);
            m_MenuTeam.PopupUnitWindow(m_TeamUnit);
        }
    }

    public void Click_Used()
    {
        //SE
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        // Enters change mode: the window hides and the copy moves onto the list mask, which
        // IsChangeMode then reports.
        m_MaskNode_All.SetActive(false);
        m_MaskNode_List.SetActive(true);
        this.gameObject.SetActive(false);
        m_TeamUnit.SetRaycastTarget(false);
        m_TeamUnit.transform.position = m_MaskNode_List.transform.position;
    }

    /// <summary>
    /// Hands the copy's GameObject to the caller for dragging, with raycasts off so it no longer
    /// receives pointer hits.
    /// </summary>
    public GameObject DragStart()
    {
        this.gameObject.SetActive(false);
        m_TeamUnit.SetRaycastTarget(false);

        return m_TeamUnit.gameObject;
    }

    public void Close()
    {
        // Reactivates the slot hidden by Open and clears the selection, which also stops Update's
        // repositioning; a second call does nothing.
        if ((bool)m_Selected) {
            m_Selected.gameObject.SetActive(true);

            m_Selected = null;
        }
    }

    public void Click_Close()
    {
        m_MenuTeam.CloseSelectMenu();
    }
}
