/*
 * Builds the battle menu cube: the arena stage background and its labels, the treasure capsule
 * slots, the rookie promotion progress, the event banners and the special-event badge. Awake
 * starts the event-banner request when AppManager is set up. Setup later passes that task's banner
 * list to the scene's Menu_Banner and derives the special icon and badge from its extra entries. A
 * static stage ID is shared across instances; LoadStageCore rebuilds the background only when the
 * requested ID differs from the one already loaded. Capsule and debug-stage clicks act on the
 * user's capsule data and the stage list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Menu_Battle : Menu_CubeBase
{
    [SerializeField] GameObject m_StageBg;
    [SerializeField] GameObject m_TreasureCapsules;
    [SerializeField] Text m_Text_StageID;
    [SerializeField] Text m_Text_StageName;

    [SerializeField] GameObject m_SpecialIcon;

    /// <summary>
    /// Static, so the stage chosen through ClickDebugStage is shared by every instance until Setup
    /// resets it.
    /// </summary>
    static int s_Global_StageCurrent = -1;

    [SerializeField] GameObject m_Text_ArenaBattle;
    [SerializeField] GameObject m_DebugBox;
    [SerializeField] GameObject m_ArenaPointObject;
    [SerializeField] GameObject m_ArenaTitleObject;
    [SerializeField] GameObject m_ArenaTextObject;

    [SerializeField] GameObject m_BannerNode;


    int m_LoadStage = -1;
    public int GetLoadStageID() { return m_LoadStage; }

    /// <summary>
    /// Moves the UFO in toward a fixed offset of (3.0, 1.8, 0).
    /// </summary>
    public override void HisoUFO(Menu_HisoUFO ufo)
    {
        ufo.SetMoveIN(true, new Vector3(3.0f, 1.8f, 0));
    }

    SERVER_TASK_MENU_BATTLE_EVENT_BANNER m_Task;

    void LoadRequest()
    {
        m_Task = new SERVER_TASK_MENU_BATTLE_EVENT_BANNER();
        m_Task.RequestCheck();
    }

    void Awake()
    {
        if (AppManager.IsSetup())
        {
            LoadRequest();
        }
    }

    public override void Setup()
    {
        T_USER_DATA userData = AppManager.GameData.GetUserData();

        // The stage is then taken from the arena battle entry that matches the user's current
        // arena rank ID.
        s_Global_StageCurrent = -1;

        //アリーナステージは与えられたステージID
        if (s_Global_StageCurrent == -1 || userData.IsNewsFlag(10))
        {
            int level_id = AppManager.UserData.m_T_ARENA_RANK.m_RankID;
            s_Global_StageCurrent = M_ARENA_BATTLE_LIST.Instance.FindID(level_id).m_StageID;
        }
        LoadStageCore(s_Global_StageCurrent);

        // Rank 1 uses the NPC variant of the arena battle label.
        m_Text_ArenaBattle.GetComponent<MessageLabel>().SetLabel(AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1 ? "mesMenu_00_ArenaBattle_NPC":"mesMenu_00_ArenaBattle");

        for (int i = 0; i < m_TreasureCapsules.transform.childCount; i++)
        {
            GameObject capsule = m_TreasureCapsules.transform.GetChild(i).gameObject;
            SetupCapsule(capsule,i);
        }
        // Uses whatever the banner task holds at this point; the task is only created when
        // AppManager was set up in Awake.
        if(m_Task!=null)
        {
            ((MonoBehaviour)SingletonSceneBase<Scene_MenuCube>.Instance).GetComponent<Menu_Banner>().SetBanner(m_Task.m_M_EVENT_BANNER_LIST);

            SetSpecialActive();
            SetSpecialBatch();
        }

        // Ranks 1 and 2 get a rookie step panel. Rank 1 tracks arena wins against entry 1's
        // promotion value, and rank 2 tracks held arena points against entry 2's.
        if (AppManager.UserData.m_T_ARENA_RANK.m_RankID <= 2)
        {
            GameObject step = AppManager.Resource.Scene_Prefab("Menu_Rookie_step");
            if (AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1)
            {
                step.GetComponent<Menu_RookieStep>().Setup(AppManager.UserData.m_T_ARENA_RANK.m_RankID, userData.GetBattleData(eBattleType.ARENA).m_Win, M_ARENA_BATTLE_LIST.Instance.FindID(1).m_PromotedValue);
            }
            else
            {
                step.GetComponent<Menu_RookieStep>().Setup(AppManager.UserData.m_T_ARENA_RANK.m_RankID, AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT), M_ARENA_BATTLE_LIST.Instance.FindID(2).m_PromotedValue);
            }

            // worldPositionStays false keeps the prefab's local layout under this menu.
            step.transform.SetParent(transform,false);
        }
    }
    public void SetSpecialActive()
    {
        // The special icon shows whenever the task returned at least one extra banner entry.
        m_SpecialIcon.SetActive( m_Task.m_M_EVENT_BANNER_PLUS.Count!=0 );
    }

    public void SetSpecialBatch()
    {
        // Always true, so a competition entry in its result sub-state (2) always raises the badge.
        bool isNewEventBatch = true;
        // Reset each pass, so the global flag is true only when some competition entry has state
        // 2.
        AppGlobalParam.m_IsOpenCompetitions = false;
        bool isSpecialBatch = false;
        foreach(M_EVENT_BANNER_PLUS pdat in m_Task.m_M_EVENT_BANNER_PLUS)
        {
            switch(pdat.m_ID)
            {
                case 1: // EventType.SARA:
                    isSpecialBatch |= !AppPlayerPrefs.Data.m_IsReadSara;
                    break;
                case 2: //  EventType.COMPETITION:
                    switch (pdat.m_SubState)
                    {
                        case 0: //　CompetitionState.NON:
                            break;
                        case 1: //　CompetitionState.UPDATE:
                            isSpecialBatch |= AppPlayerPrefs.Data.m_ReadCompetitions == 0;
                            break;
                        case 2: //　CompetitionState.RESULT:
                            isSpecialBatch |= isNewEventBatch;
                            break;
                        case 3: // CompetitionState.ADMIN:
                            break;
                    }
                    if (pdat.m_State == 2)
                    {
                        AppGlobalParam.m_IsOpenCompetitions = true;
                    }
                    break;
                case 101: // EventType.EVENT_BATTLE:
                    // Raised when the event battle's sub ID is newer than the last one the player
                    // read.
                    isSpecialBatch |= AppPlayerPrefs.Data.m_ReadEventBattleID < pdat.m_SubID;
                    break;
            }
        }

        // The combined badge is stored in player prefs, and UpdateUserInfo refreshes the scene so
        // the badge can be shown.
        AppPlayerPrefs.Data.m_SpecialBatch = isSpecialBatch;
        SingletonSceneBase<Scene_MenuCube>.Instance.UpdateUserInfo();
    }

    void Update()
    {
        // Compares first, so SetActive is called only when the debug/admin state changes.
        if (SingletonMonoBehaviour<AppManager>.Instance.isDebugModeOrAdmin != m_DebugBox.GetActive())
        {
            m_DebugBox.SetActive(SingletonMonoBehaviour<AppManager>.Instance.isDebugModeOrAdmin);
        }
        
    }

    // ロード
    void LoadStageCore(int stage_id)
    {

        // Loading the same stage again is skipped, which keeps the existing background objects.
        if (m_LoadStage != stage_id)
        {
            m_LoadStage = stage_id;
            Util.GameObjectChildDestroy(m_StageBg);

            M_STAGE stage = M_STAGE_LIST.Instance.FindID(m_LoadStage);
            if (stage != null)
            {
                StageDataXml.LoadMenu(m_StageBg, stage);
                // Pads to two digits, e.g. ID 7 shows "Stage 07" and ID 123 shows "Stage 123".
                m_Text_StageID.text = "Stage " + stage.m_StageID.ToString().PadLeft(2,'0');
                m_Text_StageName.text = stage.GetName();
            }
            else
            {
                // An unknown ID still shows a background, using stage 1's layout, while the label
                // keeps the requested ID.
                StageDataXml.LoadMenu(m_StageBg, M_STAGE_LIST.Instance.FindID(1));
                m_Text_StageID.text = "Stage " + m_LoadStage.ToString().PadLeft(2, '0');
                m_Text_StageName.text = "不明";
            }
            // Applies the root's layer to every loaded child.
            Util.SetLayerRecursively(m_StageBg, m_StageBg.layer);
        }
    }


    /// <summary>
    /// Slot number `no` indexes the user's capsule rank and reward arrays; slots past the rank
    /// array are left untouched.
    /// </summary>
    void SetupCapsule( GameObject capsule,int no)
    {
        GameObject item = capsule.transform.GetChild(0).gameObject;

        T_USER_DATA userData = AppManager.GameData.GetUserData();

        if (userData.m_T_CAPSULE.m_RankArray.Length <= no)
        { return; }

        int rank_id = userData.m_T_CAPSULE.m_RankArray[no];
        int item_id = userData.m_T_CAPSULE.m_RewardArray[no];

        // A reward ID of 0 or less means an empty slot, so the item graphic is hidden and nothing
        // else is set.
        if (item_id > 0)
        {
            item.SetActive(true);
        }
        else
        {
            item.SetActive(false);
            return;
        }

        Image img1 = item.transform.Find("capsule").GetComponent<Image>();
        Image img2 = item.transform.Find("capsule/rank").GetComponent<Image>();
        Text text1 = item.transform.Find("capsule_plate/Text_number").GetComponent<Text>();

        img1.sprite = AppManager.Resource.LoadItemIcon(item_id, 0);
        img2.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, rank_id);

        M_ITEM mitem = M_ITEM_DICT.Instance.Find(item_id);
        // The plate shows the item master's m_TypeValue.
        text1.text = mitem.m_TypeValue.ToString();
    }


    public void ClickCapsule(int no)
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        T_USER_DATA userData = AppManager.GameData.GetUserData();

        // The select sound plays on every tap, but the open window appears only for a slot holding
        // a reward.
        if (userData.m_T_CAPSULE.m_RewardArray[no] > 0)
        {
            SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_CapsuleOpenWindow").GetComponent<Menu_CapsuleOpenWindow>().Setup(no);
        }
    }

    public void ClickDebugStage()
    {
        AppManager.GameData.GetUserData();

        int count = M_STAGE_LIST.Instance.GetCount();
        // Advances to the next stage in list order and wraps from the last to the first. E.g. with
        // 5 stages, the one at index 4 goes to index 0. If the current ID is not in the list, the
        // stage stays.
        for (int i = 0; i < count; i++)
        {
            if (M_STAGE_LIST.Instance.FindIndex(i).m_StageID == s_Global_StageCurrent)
            {
                int next = (i + 1 == count) ? 0 : i + 1;
                s_Global_StageCurrent = M_STAGE_LIST.Instance.FindIndex(next).m_StageID;
                break;
            }
        }
        LoadStageCore(s_Global_StageCurrent);
    }
}
