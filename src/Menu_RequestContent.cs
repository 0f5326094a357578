/*
 * One requestable item tile in the item request window. Create instantiates the prefab under a
 * parent and calls Setup. Setup shows the item through SetItemInfoCommon, decides whether
 * requesting is allowed, and leaves the button disabled until the window calls SetRequest.
 * SetItemInfoCommon is also used by the confirmation popup and by the window's current-request
 * panel to fill in icon, name, owned count and request count. Tiles are laid out in two columns by
 * index; clicks go back to the owning window or open a shop target popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_RequestContent : MonoBehaviour
{
	/// <summary>
	/// 親ウィンドウ
	/// </summary>
	private Menu_RequestWindow m_RootWindow = null;
	/// <summary>
	/// ボタンクリックイベント
	/// </summary>
	[SerializeField] private GameObject m_Btn = null;
    [SerializeField] private GameObject m_SalePlate = null;
    [SerializeField] private Menu_IconCommon m_IconCommon = null;
    [SerializeField] private GameObject m_IconInfo = null;

    /// <summary>
    ////パラメータ
    /// </summary>
	private M_ITEM m_ItemParam = null;
	
    /// <summary>
    /// Set in Setup from the returned request count; SetRequest can enable the button only while
    /// this is true.
    /// </summary>
    private bool m_RequestOK = true;

    private M_REWARD_APPLY m_ApplyData = new M_REWARD_APPLY();

    /// <summary>
    /// 生成
    /// </summary>
    public static Menu_RequestContent Create(GameObject rootObj, Menu_RequestWindow friendWindow, M_ITEM itemParam)
    {
        // 親ウィンドウ
        GameObject _obj = AppManager.Resource.Scene_Prefab("Menu_RequestContent");
        Util.SetParentAndLayer(_obj, rootObj);

        // 自分
        Menu_RequestContent _inst = _obj.GetComponent<Menu_RequestContent>();
        _inst.Setup(friendWindow, itemParam);

        return _inst;
    }

    /// <summary>
    /// Returns the request count it displays; callers use it to allow requests or to fill in
    /// message text.
    /// </summary>
    public static int SetItemInfoCommon(Menu_IconCommon iconCommon, GameObject iconInfo, M_ITEM itemParam)
    {
        iconCommon.Setup_M_ITEM(itemParam, true);

        iconInfo.transform.Find("text_chipname").GetComponent<Text>().text = itemParam.GetName();

        //Menuから呼ばれた場合の対応
        GameObject _stit_chipname = Util.FindObject(iconInfo, "text_chipname");
        // Lookups through FindObject are null-checked, so a layout that lacks one of these text
        // nodes still works.
        if (_stit_chipname != null)
        {
            _stit_chipname.GetComponent<Text>().text = itemParam.GetName();
        }

        // The owned count comes from the user's current item stock.
        int have_num = AppManager.UserData.GetHaveItemNum(itemParam.m_ItemID);
        int request_num = itemParam.m_Max - have_num;

        if (request_num < itemParam.m_Request_Num)
        {
            request_num = itemParam.m_Request_Num;
        }
        else
        {
            request_num = itemParam.m_Request_Num;
        }

        _stit_chipname = Util.FindObject(iconInfo, "text_have/text_num");
        if (_stit_chipname != null)
        {
            _stit_chipname.GetComponent<Text>().text = have_num.ToString();
        }
        _stit_chipname = Util.FindObject(iconInfo, "text_request/text_num");
        if (_stit_chipname != null)
        {
            _stit_chipname.GetComponent<Text>().text = request_num.ToString();
        }

        return request_num;
    }

    public M_ITEM GetItemParam()
    {
        return m_ItemParam;
    }

	/// <summary>
	/// 更新
	/// </summary>
	public void Setup(Menu_RequestWindow rootWindow, M_ITEM itemParam)
    {
		m_RootWindow = rootWindow;
		m_ItemParam = itemParam;

        // The sale plate appears when the item ID's last digit is not 0: ID 1052 shows it and 1050
        // does not. The same last digit selects the weekday category in Menu_RequestWindow.
        m_SalePlate.SetActive(m_ItemParam.m_ItemID % 10 != 0);

        if (SetItemInfoCommon(m_IconCommon, m_IconInfo, m_ItemParam) > 0)
        {
            m_RequestOK = true;
        }
        else
        {
            m_RequestOK = false;
        }
        // The button starts disabled; the window enables it through SetRequest after reading the
        // current request state.
        Util.SetBtnEnable(m_Btn, false);
    }

    public void SetRequest(bool enable)
    {
        Util.SetBtnEnable(m_Btn, enable && m_RequestOK);
    }

    private Vector3 CalcPositionIndex(int index)
    {
        float ofs_y = GetComponent<RectTransform>().sizeDelta.y;
        // Two tiles per row: even indexes sit on the left, odd on the right, and row = index / 2.
        // With a height of 100, index 3 is row 1, giving y = 50 - 200 = -150 at x = 1.7.
        float size_y = ofs_y * (index / 2 + 1);

        if (index % 2 == 0)
        {
            return new Vector3(-1.7f, ofs_y / 2.0f - size_y, 0);
        }
        else
        {
            return new Vector3(1.7f, ofs_y / 2.0f - size_y, 0);
        }
    }


    public void SetPositionIndex(int index, Vector3 ofs_pos)
    {
        transform.localPosition = CalcPositionIndex(index) + ofs_pos;
    }

    private void Awake()
	{

    }
	
	public void Click_Request()
	{
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        // The owning window checks the owned limit before any confirmation is shown.
        m_RootWindow.RequestConfirm(m_ItemParam);
    }

    public void Click_TargetWindow()
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        Scene_MenuCube menuCube = Scene_MenuCube.Instance;
        GameObject popObj = menuCube.PopupCreate("Menu_ShopTargetWindow");
        Menu_ShopTargetWindow popScript = popObj.GetComponent<Menu_ShopTargetWindow>();

        popScript.SetupItemID(m_ItemParam.m_ItemID);
    }
}
