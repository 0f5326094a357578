/*
 * Popup that shows one capsule slot from the user's capsule data and lets the player open it by
 * paying stars or energy. Setup must run first: it picks the slot, falling back to slot 0 when the
 * index is too large, reads the rank and capsule id, fills the sprites and name, and takes both
 * costs from the capsule's item record. Click_Star acts on a shortage flag cached at setup.
 * Click_Energy first asks for confirmation, and Energy_Open rechecks the energy count at that
 * moment. Both successful paths end in CapsuleOpen, which hands the slot to the treasure capsule
 * window and closes this popup; a shortage opens the lack-warning window instead.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カプセルを開けるウインドウ
/// </summary>
public class Menu_CapsuleOpenWindow : Menu_PopupWindowBase
{
    [SerializeField]
    private SpriteRenderer m_Capsule;
    [SerializeField]
    private SpriteRenderer m_Rank;

    [SerializeField]
    private Text m_Title;

    [SerializeField]
    private GameObject m_Btn_Star;

    [SerializeField]
    private GameObject m_Btn_Energy;

    private int m_Index;
    private int m_RankID;
    private int m_CapsuleID;
    private int m_UseEnergy;
    private bool m_IsStarNotEnough;
    private int m_UseStarNum;

    //============================================================
    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="index"></param>
    //============================================================
    public void Setup(int index)
    {
        T_USER_DATA data = AppManager.GameData.GetUserData();
        m_Index = index;
        // An index at or beyond the rank array's length falls back to slot 0, and the same index
        // then reads both the rank and the reward arrays.
        if (data.m_T_CAPSULE.m_RankArray.Length <= m_Index)
        {
            m_Index = 0;
        }
        m_RankID = data.m_T_CAPSULE.m_RankArray[m_Index];
        m_CapsuleID = data.m_T_CAPSULE.m_RewardArray[m_Index];

        //開けるカプセルがなかった場合、ボタンを使えなくする
        if (m_CapsuleID <= 0)
        {
            m_Btn_Star.SetActive(false);
            m_Btn_Energy.SetActive(false);
            return;
        }

        //カプセルセット
        m_Capsule.sprite = AppManager.Resource.LoadItemIcon(m_CapsuleID, 1);
        //ランクカラーセット
        m_Rank.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, m_RankID);

        //カプセルの名称セット
        M_ITEM mItem = M_ITEM_DICT.Instance.Find(m_CapsuleID);
        m_Title.text = mItem.GetName();

        //開封に使うアイテムセット
        m_UseStarNum = mItem.m_TypeValue;
        m_UseEnergy = mItem.m_Request_Num;

        //ボタン
        //所持アイテムを取得
        int haveStar = data.GetHaveItemNum(ITEM_ID.STAR);
        int haveEnergy = data.GetHaveItemNum(ITEM_ID.ENERGY);
        Color c = Color.white;

        m_Btn_Star.transform.Find("text").GetComponent<Text>().text = "x" + m_UseStarNum.ToString();
        m_Btn_Star.transform.Find("item_text/item_text_num").GetComponent<Text>().text = haveStar.ToString();
        // Star shortage is decided here and cached for Click_Star; e.g. holding 3 stars against a
        // cost of 5 sets the flag.
        if (haveStar < m_UseStarNum)
        {
            m_IsStarNotEnough = true;
        }
        c = Color.white;
        // Both buttons are left white and clickable even when the player is short, so a shortage
        // is reported by the warning window on click, not by a greyed button.
        m_Btn_Star.GetComponent<Image>().raycastTarget = true;
        m_Btn_Star.GetComponent<Image>().color = c;
        m_Btn_Star.transform.Find("icon").GetComponent<Image>().color = c;
        m_Btn_Star.transform.Find("text").GetComponent<Text>().color = c;

        m_Btn_Energy.transform.Find("text").GetComponent<Text>().text = "x" + m_UseEnergy.ToString();
        m_Btn_Energy.transform.Find("item_text/item_text_num").GetComponent<Text>().text = haveEnergy.ToString();
        c = Color.white;
        m_Btn_Energy.GetComponent<Image>().raycastTarget = true;
        m_Btn_Energy.GetComponent<Image>().color = c;
        m_Btn_Energy.transform.Find("icon").GetComponent<Image>().color = c;
        m_Btn_Energy.transform.Find("text").GetComponent<Text>().color = c;
    }

    private void Update()
    {

    }

    //============================================================
    /// <summary>
    /// カプセルを開ける処理
    /// </summary>
    /// <param name="type"></param>
    //============================================================
    void CapsuleOpen(int type)
    {
        // The slot index, capsule id, rank and energy cost saved by Setup are passed on together
        // with type, so Setup must have found a capsule before this runs.
        Scene_MenuCube scene_MenuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        //演出開始
        scene_MenuCube.PopTreasureCapsuleWindow().PlayCapsule(m_Index, type, m_CapsuleID, m_RankID, m_UseEnergy);

        //閉じる
        AnimClose();
    }

    //============================================================
    /// <summary>
    /// スターを使うボタンを押した
    /// </summary>
    //============================================================
    public void Click_Star()
    {
        if (m_IsStarNotEnough)//スターが足りない状態
        {
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            // The warning is given the full cost; SetupLackWarningWindow works out a shortfall
            // only when the user holds none of the item.
            SetupLackWarningWindow(m_UseStarNum, (int)ITEM_ID.STAR);
            return;
        }

        AppManager.Audio.PlaySE(eResSE.SE_OK);
        CapsuleOpen(PUB_CAPSULE_OPEN_TYPE.USE_STAR);
    }

    //============================================================
    /// <summary>
    /// エナジーを使うときのボタンを押した
    /// </summary>
    //============================================================
    public void Click_Energy()
    {
        // Nothing is spent here: a YES/NO popup is built with Energy_Open as its callback, and its
        // local z is set to -6.
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
        Scene_MenuCube scene_MenuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        GameObject popupObj = scene_MenuCube.PopupCreate("Menu_MessagePopup");
        popupObj.name = "Menu_MessagePopup";
        Menu_MessagePopup messagePopup = popupObj.GetComponent<Menu_MessagePopup>();
        messagePopup.SetFunc(new System.Action(Energy_Open), true);
        // The localized template is formatted with the energy cost as its first argument.
        messagePopup.AddMessage(string.Format(M_MESSAGE_MULTI_DICT.GetText("mesCapsuleOpen_Enegy"), m_UseEnergy.ToString()));
        messagePopup.SetMode(Menu_MessagePopup.eMode.YES_NO);
        messagePopup.transform.localPosition = new Vector3(0, 0, -6);
    }
    /// <summary>
    /// エナジーのポップアップで「はい」を押した時の処理
    /// </summary>
    public void Energy_Open()
    {
        // Energy is checked again when yes is pressed, so the amount held at that moment decides
        // the outcome, not the amount shown at Setup.
        if (AppManager.GameData.GetUserData().GetHaveItemNum(ITEM_ID.ENERGY) < m_UseEnergy)
        {
            SetupLackWarningWindow(m_UseEnergy, (int)ITEM_ID.ENERGY);
            return;
        }

        //開けるのに必要なエナジーを持っているのでオープン
        CapsuleOpen(PUB_CAPSULE_OPEN_TYPE.USE_ENERGY);
    }

    /// <summary>
    /// 所持数が足りない時のウインドウを表示する
    /// </summary>
    /// <param name="use"></param>
    /// <param name="itemId"></param>
    private void SetupLackWarningWindow(int use, int itemId)
    {
        T_USER_DATA data = AppManager.GameData.GetUserData();
        Scene_MenuCube scene_MenuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        // If the user holds the item, that held-item record is passed as it is; otherwise a new
        // record carries the shortfall, e.g. a cost of 5 with 0 held gives m_Num 5.
        T_ITEM item = AppManager.UserData.FindHaveItemID(itemId);
        if (item == null)
        {
            item = new T_ITEM();
            item.m_ItemID = itemId;
            item.m_Num = use - data.GetHaveItemNum(itemId);
        }
        Menu_LackWarningWindow menu_LackWarningWindow = scene_MenuCube.PopupCreate("Menu_LackWarningWindow").GetComponent<Menu_LackWarningWindow>();
        menu_LackWarningWindow.SetupSearchItem(item);
    }
}
