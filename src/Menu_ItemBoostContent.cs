/*
 * Shows one item with its icon, name and owned count, plus either a usable marker or the time left
 * until an expiry stamp. When the user owns none, Setup falls back to a blank item holding only
 * the ID, so the count shows its default value. UpdateUseTime picks which of the two nodes is
 * active. Update keeps calling it only while the time node is showing, and Click_Use opens the
 * item search popup only while the use node is showing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 獲得アイテム
/// </summary>
public class Menu_ItemBoostContent : MonoBehaviour
{
    [SerializeField]
    private Image m_ItemIcon = null;

    [SerializeField]
    private Text m_TextName = null;

    [SerializeField]
    private Text m_TextValue = null;

    /// <summary> 使用時間のNode </summary>
    [SerializeField]
    private GameObject m_TimeNode = null;
    [SerializeField]
    private Text m_TimeText = null;

    [SerializeField]
    /// <summary> 使用可能のNode </summary>
    private GameObject m_UseNode = null;

    // アイテム情報
    private T_ITEM m_ItemData;
    // アイテムパラメータ情報
    private M_ITEM m_ItemParam;

    private int m_TimeIndex = 0;

    private void Awake()
    {
        // Both nodes start hidden until Setup works out which one applies.
        m_UseNode.SetActive(false);
        m_TimeNode.SetActive(false);
    }

    public void Setup( ITEM_ID item_id)
    {
        m_ItemData = AppManager.UserData.FindHaveItemID((int)item_id);
        if (m_ItemData == null)
        {
            m_ItemData = new T_ITEM();
            m_ItemData.m_ItemID = (int)item_id;
        }

        m_ItemParam = M_ITEM_DICT.Instance.Find(m_ItemData.m_ItemID);

        m_UseNode.SetActive(false);
        m_TimeNode.SetActive(false);

        if (m_ItemIcon != null)
        {
            m_ItemIcon.sprite = AppManager.Resource.LoadItemIcon( m_ItemData.m_ItemID, 0 );
        }

        if (m_TextName != null)
        {
            m_TextName.text = m_ItemParam.GetName();
        }

        if (m_TextValue != null)
        {
            m_TextValue.text = "x" + m_ItemData.m_Num.ToString();
        }

        UpdateUseTime();
    }

    public void UpdateUseTime()
    {
        if ((int)Time.time == m_TimeIndex)
        {
            return;
        }

        // 時間内か？
        if (string.IsNullOrEmpty(m_ItemData.m_ExpireDatetime) == false && 
            AppDateTime.CheckInTime_FromString( null ,m_ItemData.m_ExpireDatetime ) == true)
        {
            // 持っているアイテム数は使用不可能
            // 時間表示へ
            m_UseNode.SetActive(false);
        }
        else
        {
            // 使用可能
            m_UseNode.SetActive(true);
        }

        // 残り時間
        m_TimeNode.SetActive(m_UseNode.GetActive() == false);

        if (m_TimeNode.GetActive() == true)
        {
            m_TimeText.text = AppDateTime.GetRemainStringL_FromString( m_ItemData.m_ExpireDatetime );
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Once the check stops passing, the use node turns on and the time node off, so these
        // per-frame refreshes stop by themselves.
        if (m_TimeNode.GetActive() == true)
        {
            UpdateUseTime();
        }
    }

    /// <summary>
    /// 使用アイコン押し
    /// </summary>
    public void Click_Use()
    {
        if (m_UseNode.GetActive() == true)
        {
            Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
            GameObject searchItemPopup = menuCube.PopupCreate("Menu_ItemSearchPopup");
            Menu_ItemSearchPopup searchPopup = searchItemPopup.GetComponent<Menu_ItemSearchPopup>();
            searchPopup.SetupSearchItem(m_ItemData);
        }
    }
}
