/*
 * Drives the screen where the player edits a unit deck. It builds cards for the three main units,
 * for each deck slot and for every listable unit, then groups, sorts, filters and lays out the
 * list cards in a scrolling three-column grid that slides into place. Setup starts
 * SetupDeck_IEnumerator, which must fill m_ListUnit before PickupDispList builds m_dispUnitList,
 * because UpdateSort, SetupUnit and GetListUnitTeam all walk that grouped list. User actions such
 * as the deck dropdown, sort order, filter window, card focus and drag and drop change saved
 * preferences or user data, then rerun UpdateSort and SetupUnit. Update eases cards between
 * positions and holds an input mask during page changes, while card state such as TempFlag,
 * IndexNo and BaseScale is shared with Menu_Team_Unit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

//=========================================================================
/*!
 *  部隊一覧画面.
 */
//=========================================================================
public class Menu_Team : Menu_CubeBase
{
    /// <summary>
    /// Cards for the main units, filled in Healer, King, Guard order by setup, so index 0 is the
    /// Healer card; PopupUnitWindow cycles through this list.
    /// </summary>
    private List<Menu_Team_Unit> m_ListKGH = new List<Menu_Team_Unit>();
    /// <summary>
    /// One card per deck slot, indexed by slot number; SetupDeck writes slot i into element i, so
    /// the list must hold at least GetDeckNum entries before SetupDeck runs.
    /// </summary>
    private List<Menu_Team_Unit> m_ListDeck = new List<Menu_Team_Unit>();
    /// <summary>
    /// Cards shown in the owned group after the last SetupUnit, in display order; deck members and
    /// cards rejected by the filter are left out. PopupUnitWindow cycles through it.
    /// </summary>
    private List<Menu_Team_Unit> m_ListHave = new List<Menu_Team_Unit>();
    // [表示用]
    private class ListUnit
    {
        public Menu_Team_Unit m_TeamUnit;
        /// <summary>
        /// Start and end of the slide animation in local space; FindTeamUnit sets them and Update
        /// interpolates between them.
        /// </summary>
        public Vector2 m_StartPos;
        public Vector2 m_EndPos;
    };
    /// <summary>
    /// Every list card created by setup, owned or not; cards are shown, hidden or moved rather than
    /// recreated.
    /// </summary>
    private List<ListUnit> m_ListUnit = new List<ListUnit>();

    [SerializeField] private Scene_MenuCube m_SceneMenu;

    [SerializeField] private GameObject m_Deck_KGH;
    [SerializeField] private GameObject m_Deck_Units;

    [SerializeField] private Dropdown m_Deck_Dropdown;
    [SerializeField] private Dropdown m_Sort_Dropdown;

    [SerializeField] private GameObject m_UnitRoot;
    [SerializeField] private Menu_Team_Unit_Status m_UnitStatus;
    [SerializeField] private Text m_AverageCost;

    [SerializeField] private GameObject m_Mask;

    // ソートに関する
    public enum ESort
    {
        /// <summary>
        /// Sort keys; the values index the sort dropdown options built in Awake and are saved in
        /// AppPlayerPrefs.Data.m_SortOrder, so reordering them changes which key a saved choice
        /// means and which label it shows.
        /// </summary>
        eSORT_CLASS,
        eSORT_LV,
        eSORT_COST,
        eSORT_KIND,
        eSORT_HP,
        eSORT_ATTACK_SEC,
        eSORT_NAME,

        /// <summary>
        /// Count of sort keys; used as the loop bound for dropdown options and to reset an
        /// out-of-range saved order to 0.
        /// </summary>
        eSORT_NUM
    };
    [SerializeField] private Image m_SortOrder;

    [SerializeField] private GameObject m_FilterButton;
    [SerializeField] private GameObject m_FilterText;

    [SerializeField] private GameObject m_PossessionCount;
    [SerializeField] private GameObject m_GroupUnit;

    [SerializeField] public GameObject m_ScrollView;

    [SerializeField] private GameObject m_ChangeUnitRoot;
    [SerializeField] private Menu_Team_Unit_Select m_FocusUnit;

    [SerializeField] private GameObject m_EventSystem;
    [SerializeField] private GameObject m_TextNothing;

    [SerializeField] private GameObject m_KingChipNum;

    /// <summary>
    /// Nonzero while a deck page change or sort animation is pending; Update keeps checking list
    /// cards until none reports IsChangeUnit, then resets it to 0. Starts at -1.
    /// </summary>
    private int m_PageChangeDir = -1;
    /// <summary>
    /// Countdown after which Update releases the mask even if cards are still changing.
    /// </summary>
    private float m_MaskEnableTime;
    /// <summary>
    /// Deck number in use before a switch; DeckSelected sets it for the duration of SetupRoll and
    /// restores -1 afterwards.
    /// </summary>
    private int m_BeforeDeckNo = -1;
    /// <summary>
    /// Becomes true on the first SetupUnit; Update moves no list cards until then.
    /// </summary>
    private bool m_UnitListInit = false;
    /// <summary>
    /// Slide duration in seconds.
    /// </summary>
    private const float c_UnitListMoveTimer = 0.3f;
    /// <summary>
    /// Elapsed slide time. FindTeamUnit resets it to 0 to start a slide, and setting it to
    /// c_UnitListMoveTimer makes Update snap cards to their end positions on the next frame.
    /// </summary>
    private float m_UnitListMoveTimer;
    /// <summary>
    /// Filter bits: bits 0 to 3 select attack types, bits 4 to 7 move types and bits 8 to 15
    /// features; 0 means no filter. See CheckUnitFilter.
    /// </summary>
    private uint m_FilterFlag;
    /// <summary>
    /// Position, within the list chosen by PopupUnitWindow, of the unit shown in the unit window;
    /// -1 when the unit was in none.
    /// </summary>
    private int m_LoopIndex = -1;

    public Scene_MenuCube GetSceneMenu()
    {
        return m_SceneMenu;
    }

    /// <summary>
    /// Does nothing until the app is set up and user data has loaded. Otherwise it restores the
    /// saved deck choice, rebuilds the sort dropdown, and restores the saved sort order and
    /// direction icon.
    /// </summary>
    void Awake()
    {
        if (!AppManager.IsSetup())
        {
            return;
        }
        T_USER_DATA userData = AppManager.GameData.GetUserData();
        if (!userData.IsLoad())
        {
            return;
        }
        // 操作パネルの初期設定
        m_Deck_Dropdown.value = userData.m_T_USER_PROFILE.m_DeckSelected;
        // Pushes the dropdown value back through DeckSelected, which sends it with
        // SendDeckSelected and may run SetupRoll.
        DeckSelectedChanged();
        RefreshDeckName();

        // ソートリストのセット
        string[] text_tags = new string[]
        {
            // eSORT_NUM 順序有り
            M_TEXT.sortMenu_04_00,
            M_TEXT.sortMenu_04_02,
            M_TEXT.sortMenu_04_03,
            M_TEXT.sortMenu_04_04,
            M_TEXT.sortMenu_04_05,
            M_TEXT.sortMenu_04_06,
            M_TEXT.sortMenu_04_01,
        };
        m_Sort_Dropdown.options.Clear();
        // text_tags is indexed by ESort value, so entry i must label sort key i, and the array
        // needs at least eSORT_NUM entries.
        for (int i = 0; i < (int)ESort.eSORT_NUM; ++i)
        {
            m_Sort_Dropdown.options.Add(new Dropdown.OptionData() { text = M_MESSAGE_MULTI_DICT.UI.FindText( text_tags[i] ) } );
        }
        // A saved order outside the enum range would index past the options, so it is reset to 0,
        // the class key.
        if (AppPlayerPrefs.Data.m_SortOrder >= (int)ESort.eSORT_NUM)
        {
            AppPlayerPrefs.Data.m_SortOrder = 0;
        }
        m_Sort_Dropdown.value = AppPlayerPrefs.Data.m_SortOrder;

        // Clears any existing children of the list root before setup creates the list cards.
        Util.GameObjectChildDestroy(m_UnitRoot);

        m_ChangeUnitRoot.SetActive(false);

        // Icon index 0 shows ascending and 1 descending; ClickChangeAscending uses the same
        // mapping.
        m_SortOrder.GetComponent<Image_Change>().ChangeIndex(AppPlayerPrefs.Data.m_IsAscending ? 0 : 1);

    }

    /// <summary>
    /// Linear search of the active deck slot cards for the one whose IndexNo equals index; returns
    /// null if none matches or the matching card is inactive.
    /// </summary>
    public Menu_Team_Unit GetDeckUnitTeam( int index ) {
        foreach (Transform child in m_Deck_Units.transform)
        {
            if (child.gameObject.GetActive())
            {
                Menu_Team_Unit teamUnit = child.GetComponent<Menu_Team_Unit>();
                if (teamUnit != null)
                {
                    if (teamUnit.IndexNo == index){
                        return teamUnit;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the index-th visible owned list card in sort order, or null. It walks the first
    /// group of m_dispUnitList, which after sorting is the -1 group whenever any LIST card exists.
    /// For each entry it looks for an active LIST card with that unit ID, and each match counts
    /// index down, so index 2 returns the third match. Deck members are inactive after SetupUnit
    /// and are therefore skipped.
    /// </summary>
    public Menu_Team_Unit GetListUnitTeam(int index)
    {
        foreach (UNIT_INFO info in m_dispUnitList[0].m_List)
        {
            foreach (Transform child in m_UnitRoot.transform)
            {
                if (child.gameObject.GetActive())
                {
                    Menu_Team_Unit teamUnit = child.GetComponent<Menu_Team_Unit>();
                    if (teamUnit != null)
                    {
                        if (teamUnit.DispType == Menu_Team_Unit.eDispType.LIST)
                        {
                            if (teamUnit.GetUnitData().m_UnitID == info.ID){
                                if (index == 0)
                                {
                                    return teamUnit;
                                }
                                index --;
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Flips and saves the ascending flag, updates the direction icon, resorts without refreshing
    /// the cards' sort labels because the key is unchanged, then lays the list out again.
    /// </summary>
    public void ClickChangeAscending()
    {
        T_USER_DATA userData = AppManager.GameData.GetUserData();

        AppPlayerPrefs.Data.m_IsAscending = !AppPlayerPrefs.Data.m_IsAscending;
        AppPlayerPrefs.SaveData();

        m_SortOrder.GetComponent<Image_Change>().ChangeIndex(AppPlayerPrefs.Data.m_IsAscending ? 0 : 1);

        UpdateSort( false, (ESort)AppPlayerPrefs.Data.m_SortOrder, AppPlayerPrefs.Data.m_IsAscending );
        SetupUnit();
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
    }

    public void DeckSelectedChanged()
    {
        DeckSelected(m_Deck_Dropdown.value);
    }

    /// <summary>
    /// Switches to deck selectedDeck; an index beyond the dropdown options is ignored.
    /// </summary>
    public void DeckSelected(int selectedDeck)
    {
        if (selectedDeck >= m_Deck_Dropdown.options.Count)
        {
            return;
        }

        T_USER_DATA userData = AppManager.GameData.GetUserData();
        // 先に決勝する
        m_BeforeDeckNo = userData.m_T_USER_PROFILE.m_DeckSelected;
        // The screen reloads only when the send succeeds. The roll direction is the signed index
        // change, so deck 1 to deck 3 gives +2, which SetupDeck passes on to ChangeUnitInfo.
        if (userData.SendDeckSelected(selectedDeck))
        {
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            SetupRoll(selectedDeck - m_BeforeDeckNo);
        }
        // Restored to -1 so SetupDeck looks at the previous deck only while this switch is
        // running.
        m_BeforeDeckNo = -1;

    }

    /// <summary>
    /// A display group of list entries. m_Type is -1 for owned LIST cards, while other cards go to
    /// type 1 or 10 by stage ID. Every group except -1 gets a delimiter header.
    /// </summary>
    private class DISP_UNIT
    {
        public DISP_UNIT(int type)
        {
            m_Type = type;
            m_List = new List<UNIT_INFO>();
        }

        public int m_Type;
        public List<UNIT_INFO> m_List;

        /// <summary>
        /// Header object placed above the group; FindDispList creates it hidden and SetupUnit
        /// positions it.
        /// </summary>
        public GameObject m_Delimiter;
    };
    /// <summary>
    /// Null until PickupDispList runs; UpdateSort, SetupUnit and GetListUnitTeam all read it.
    /// </summary>
    private List<DISP_UNIT> m_dispUnitList;

    /// <summary>
    /// Returns the group with the given type, creating and appending it on first request. A new
    /// group of any type except -1 also gets a hidden delimiter prefab under m_UnitRoot, with its
    /// title text set and its days text hidden.
    /// </summary>
    private DISP_UNIT FindDispList( int type )
    {
        DISP_UNIT unit = m_dispUnitList.Find( delegate(DISP_UNIT x) { return x.m_Type == type; } );

        if (unit == null)
        {
            unit = new DISP_UNIT(type);
            m_dispUnitList.Add(unit);

            if (unit.m_Type != -1)
            {
                unit.m_Delimiter = AppManager.Resource.Scene_Prefab("Teem_Units_Delimiter");
                Util.SetParentAndLayer(unit.m_Delimiter, m_UnitRoot);
                unit.m_Delimiter.transform.Find("Text/Text_Title").GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText( M_TEXT.mesMenu_04_100 );
                unit.m_Delimiter.transform.Find("Text/Text_Days").gameObject.SetActive(false);
                unit.m_Delimiter.SetActive(false);
            }
        }

        return unit;
    }

    /// <summary>
    /// Destroys each group's delimiter before dropping the groups, so a following PickupDispList
    /// does not leave extra headers under m_UnitRoot.
    /// </summary>
    private void ClearDispList()
    {
        foreach (DISP_UNIT unit in m_dispUnitList)
        {
            if (unit.m_Delimiter)
            {
                Destroy(unit.m_Delimiter);
            }
        }
        m_dispUnitList.Clear();
    }
    /// <summary>
    /// Rebuilds m_dispUnitList from every card in m_ListUnit, in m_ListUnit order. Owned cards go
    /// to group -1; any other card goes to group 1 when its stage ID is below 10 and to group 10
    /// otherwise, so stage IDs 3 and 12 land in groups 1 and 10.
    /// </summary>
    private void PickupDispList()
    {
        m_dispUnitList = new List<DISP_UNIT>();
        GameData gameData = AppManager.GameData;

        foreach (ListUnit element in m_ListUnit)
        {
            UNIT_INFO info = element.m_TeamUnit.GetUnitInfo();

            if (element.m_TeamUnit.DispType == Menu_Team_Unit.eDispType.LIST)
            {
                DISP_UNIT unit = FindDispList(-1);
                unit.m_List.Add(info);
                continue;
            }
            int stageId = info.ParamCalc.m_StageID < 10 ? 1 : 10;
            DISP_UNIT stageUnit = FindDispList(stageId);
            stageUnit.m_List.Add(info);
        }

        // Orders groups by type ascending: the owned group -1 comes first, then 1, then 10.
        // SetupUnit lays the groups out in this order.
        m_dispUnitList.Sort((a, b) =>
        {
            if (a.m_Type < b.m_Type)
            {
                return -1;
            }
            if (a.m_Type > b.m_Type)
            {
                return 1;
            }
            return 0;
        });
    }

    //! 各ユニット初期化
    public override void Setup()
    {
        // Setup runs as a coroutine on the asset bundle system so card creation is spread over
        // several frames.
        AssetBundleSystem.GetInstance().AddCoroutine(SetupDeck_IEnumerator());
    }
    /// <summary>
    /// Creates all cards, then groups, sorts and lays them out, yielding a frame after each phase.
    /// The order matters: PickupDispList needs m_ListUnit filled, UpdateSort needs the groups, and
    /// SetupUnit needs the sorted groups.
    /// </summary>
    private IEnumerator SetupDeck_IEnumerator()
    {
        GameData gameData = AppManager.GameData;
        yield return null;
        
        {
            GameObject work;
            UNIT_INFO info;

            // キング／ガード／ヒーラーのバトル⽤解析情報を作成【仮】
            Vector2 spaceSize = new Vector2(1.3f, 0.0f);
            float scale = 0.8f;
            Util.GameObjectChildDestroy(m_Deck_KGH);
            {
                // Main units are placed Healer, King, Guard at indices 0 to 2 in three columns 1.3
                // apart, giving x of 0, 1.3 and 2.6.
                info = gameData.FindUnitInfo(gameData.GetUserData().GetMainUnitID(eMainUnit.Healer));
                work = CreateUnit(m_Deck_KGH, 0, CalcCreateUnitPos(0, 3, spaceSize), info, Menu_Team_Unit.eDispType.KGH, scale);
                m_ListKGH.Add(work.GetComponent<Menu_Team_Unit>());
            }
            {
                info = gameData.FindUnitInfo(gameData.GetUserData().GetMainUnitID(eMainUnit.King));
                work = CreateUnit(m_Deck_KGH, 1, CalcCreateUnitPos(1, 3, spaceSize), info, Menu_Team_Unit.eDispType.KGH, scale);
                m_ListKGH.Add(work.GetComponent<Menu_Team_Unit>());
            }
            {
                info = gameData.FindUnitInfo(gameData.GetUserData().GetMainUnitID(eMainUnit.Guard));
                work = CreateUnit(m_Deck_KGH, 2, CalcCreateUnitPos(2, 3, spaceSize), info, Menu_Team_Unit.eDispType.KGH, scale);
                m_ListKGH.Add(work.GetComponent<Menu_Team_Unit>());
            }
            yield return null;
        }

        {   // 作成ユニット解析のインスタンスを作成【仮】
            Util.GameObjectChildDestroy(m_Deck_Units);
            Vector2 spaceSize = new Vector2(1.47f, -1.8f);
            for (int i = 0; i < gameData.GetDeckNum(); ++i)
            {
                // Deck cards start empty in two columns; slot i sits at column i % 2 and row i /
                // 2, so slot 3 lands at (1.47, -1.8). SetupDeck fills them later.
                GameObject work = CreateUnit(m_Deck_Units, i, CalcCreateUnitPos(i, 2, spaceSize), null, Menu_Team_Unit.eDispType.DECK, 0.85f);
                m_ListDeck.Add(work.GetComponent<Menu_Team_Unit>());
            }
            yield return null;
        }

        {   // 部隊解析用
            Util.GameObjectChildDestroy(m_UnitRoot);
            Vector2 spaceSize = new Vector2(0.0f, 0.0f);
            int count = 0;
            // Creates one card per unit parameter with dispose type 0: owned units as LIST cards,
            // unowned ones as DISABLED cards only when CheckInTime_FromString accepts their open
            // time, and no card otherwise. All cards start at the origin and inactive; SetupUnit
            // shows and places them.
            foreach (var pair in M_UNIT_PARAM_DICT.Instance.GetDictionary())
            {
                M_UNIT_PARAM unitParam = pair.Value;
                if (unitParam.m_DisposeType == 0)
                {   // 表示するユニット
                    GameObject work = null;
                    UNIT_INFO info = gameData.FindMakeUnitInfo(unitParam.m_UnitID);
                    if (gameData.IsHaveUnitID(unitParam.m_UnitID))
                    {
                        work = CreateUnit(m_UnitRoot, 0, CalcCreateUnitPos(0, 1, spaceSize), info, Menu_Team_Unit.eDispType.LIST, 0.85f);
                        ListUnit listUnit = new ListUnit();
                        listUnit.m_TeamUnit = work.GetComponent<Menu_Team_Unit>();
                        m_ListUnit.Add(listUnit);
                    }
                    else
                    {
                        //!! ユニットの登場時間チェック
                        if (AppDateTime.CheckInTime_FromString(unitParam.m_OpenDatetime))
                        {
                            work = CreateUnit(m_UnitRoot, 0, CalcCreateUnitPos(0, 1, spaceSize), info, Menu_Team_Unit.eDispType.DISABLED, 0.85f);
                            ListUnit listUnit = new ListUnit();
                            listUnit.m_TeamUnit = work.GetComponent<Menu_Team_Unit>();
                            m_ListUnit.Add(listUnit);
                        }
                    }
                    if (work != null)
                    {
                        work.SetActive(false);
                    }

                    // count includes parameters that produced no card, and every fourth one yields
                    // a frame to limit per-frame work.
                    count ++;
                    if (count % 4 == 0)
                    {
                        yield return null;
                    }
                }
            }
        }

        m_FocusUnit.MakeTeamUnit();

        PickupDispList();

        yield return null;
        // dispUpdate is true so every card refreshes its shown value for the saved sort key.
        UpdateSort( true, (ESort)AppPlayerPrefs.Data.m_SortOrder, AppPlayerPrefs.Data.m_IsAscending );
        yield return null;

        // 0 requests no new roll, so SetupDeck uses whatever m_PageChangeDir already holds.
        SetupDeck(0);
        yield return null;

        SetupUnit();
        yield return null;

        // Refreshes the owned count and the growth badge once every card exists.
        UpdatePossessionCount();
        RefreshBatch();
        yield return null;
    }


    //! ユニット部隊リロール
    public void SetupRoll(int unitRollDir)
    {
        // Reloads the deck view after a deck switch: resorts the list, refills the deck slots with
        // the given roll direction, lays out the list again and updates counts and badges.
        AppManager.GameData.GetUserData();

        // ユニットをソートし直す
        UpdateSort( false, (ESort)AppPlayerPrefs.Data.m_SortOrder, AppPlayerPrefs.Data.m_IsAscending );

        // 各ユニット初期化
        SetupDeck(unitRollDir);
        SetupUnit();

        // 保有数表示
        UpdatePossessionCount();

        RefreshBatch();
    }

    //! ユニット初期化
    private void Setup_TeamUnit()
    {
        // Builds the same cards as SetupDeck_IEnumerator in a single frame with no yields, then
        // prepares the focus unit; it does no grouping, sorting or layout.
        GameData gameData = AppManager.GameData;

        {
            GameObject work;
            UNIT_INFO info;

            // キング／ガード／ヒーラーのバトル⽤解析情報を作成【仮】
            Vector2 spaceSize = new Vector2(1.3f, 0.0f);
            float scale = 0.8f;
            Util.GameObjectChildDestroy(m_Deck_KGH);
            {
                info = gameData.FindUnitInfo(gameData.GetUserData().GetMainUnitID(eMainUnit.Healer));
                work = CreateUnit(m_Deck_KGH, 0, CalcCreateUnitPos(0, 3, spaceSize), info, Menu_Team_Unit.eDispType.KGH, scale);
                m_ListKGH.Add(work.GetComponent<Menu_Team_Unit>());
            }
            {
                info = gameData.FindUnitInfo(gameData.GetUserData().GetMainUnitID(eMainUnit.King));
                work = CreateUnit(m_Deck_KGH, 1, CalcCreateUnitPos(1, 3, spaceSize), info, Menu_Team_Unit.eDispType.KGH, scale);
                m_ListKGH.Add(work.GetComponent<Menu_Team_Unit>());
            }
            {
                info = gameData.FindUnitInfo(gameData.GetUserData().GetMainUnitID(eMainUnit.Guard));
                work = CreateUnit(m_Deck_KGH, 2, CalcCreateUnitPos(2, 3, spaceSize), info, Menu_Team_Unit.eDispType.KGH, scale);
                m_ListKGH.Add(work.GetComponent<Menu_Team_Unit>());
            }
        }

        {   // 作成ユニット解析のインスタンスを作成【仮】
            Util.GameObjectChildDestroy(m_Deck_Units);
            Vector2 spaceSize = new Vector2(1.47f, -1.8f);
            for (int i = 0; i < gameData.GetDeckNum(); ++i)
            {
                GameObject work = CreateUnit(m_Deck_Units, i, CalcCreateUnitPos(i, 2, spaceSize), null, Menu_Team_Unit.eDispType.DECK, 0.85f);
                m_ListDeck.Add(work.GetComponent<Menu_Team_Unit>());
            }
        }

        {   // 部隊解析用
            Util.GameObjectChildDestroy(m_UnitRoot);
            Vector2 spaceSize = new Vector2(0.0f, 0.0f);
            foreach (var pair in M_UNIT_PARAM_DICT.Instance.GetDictionary())
            {
                M_UNIT_PARAM unitParam = pair.Value;
                if (unitParam.m_DisposeType == 0)
                {   // 表示するユニット
                    GameObject work = null;
                    UNIT_INFO info = gameData.FindMakeUnitInfo(unitParam.m_UnitID);
                    if (gameData.IsHaveUnitID(unitParam.m_UnitID))
                    {
                        work = CreateUnit(m_UnitRoot, 0, CalcCreateUnitPos(0, 1, spaceSize), info, Menu_Team_Unit.eDispType.LIST, 0.85f);
                        ListUnit listUnit = new ListUnit();
                        listUnit.m_TeamUnit = work.GetComponent<Menu_Team_Unit>();
                        m_ListUnit.Add(listUnit);
                    }
                    else
                    {
                        //!! ユニットの登場時間チェック
                        if (AppDateTime.CheckInTime_FromString(unitParam.m_OpenDatetime))
                        {
                            work = CreateUnit(m_UnitRoot, 0, CalcCreateUnitPos(0, 1, spaceSize), info, Menu_Team_Unit.eDispType.DISABLED, 0.85f);
                            ListUnit listUnit = new ListUnit();
                            listUnit.m_TeamUnit = work.GetComponent<Menu_Team_Unit>();
                            m_ListUnit.Add(listUnit);
                        }
                    }
                    if (work != null)
                    {
                        work.SetActive(false);
                    }
                }
            }
        }


        m_FocusUnit.MakeTeamUnit();
    }

    //! ユニット初期表示
    private void SetupDeck(int unitRollDir)
    {
        // A zero direction leaves m_PageChangeDir as it is, so a pending roll is not cancelled.
        if (unitRollDir != 0)
        {
            // ローリング指示を予約しておく
            m_PageChangeDir = unitRollDir;
        }

        GameData gameData = AppManager.GameData;
        float cost = 0.0f;
        // Fills each deck slot card with the selected deck's unit and sums their costs. When
        // m_PageChangeDir is nonzero the card uses ChangeUnitInfo with that direction, otherwise
        // SetUnitInfo; either way its scale is reset to BaseScale.
        for (int i = 0; i < gameData.GetDeckNum(); ++i)
        {
            UNIT_INFO info = gameData.FindUnitInfo(gameData.GetUserData().GetSelectedDeckUnitID(i));

            if (m_BeforeDeckNo >= 0)
            {
                UNIT_INFO before_info = gameData.FindUnitInfo(gameData.GetUserData().GetDeckSlotUnitID(m_BeforeDeckNo, i));

            }

            cost += info.ParamCalc.m_Cost;
            if (m_PageChangeDir != 0)
            {
                m_ListDeck[i].ChangeUnitInfo(m_PageChangeDir, m_ListDeck[i].DispType, info);
            }
            else
            {
                m_ListDeck[i].SetUnitInfo(m_ListDeck[i].IndexNo, m_ListDeck[i].DispType, info);
            }
            m_ListDeck[i].transform.localScale = new Vector3(m_ListDeck[i].BaseScale, m_ListDeck[i].BaseScale, 1.0f);
        }
        // Average cost. The #.## format drops trailing zeros, so 4.50 shows as 4.5, and an average
        // of 0 prints as empty text.
        cost /= gameData.GetDeckNum();
        m_AverageCost.text = string.Format("{0:#.##}", cost);
    }

    //! ユニット表示
    private Menu_Team_Unit FindTeamUnit(GameObject root, int index, Vector2 pos, int unitID)
    {
        // Finds the list card whose unit ID matches, gives it its grid index, and clears TempFlag
        // so SetupUnit keeps it visible. It then activates the card and sets a slide from its
        // current position to pos. Resetting m_UnitListMoveTimer restarts the shared slide, and
        // Update then interpolates every card from its start to its end. Returns null if no card
        // has that ID.
        foreach(ListUnit listUnit in m_ListUnit)
        {
            if (listUnit.m_TeamUnit.GetUnitParamCalc().m_UnitID == unitID)
            {
                GameObject work = listUnit.m_TeamUnit.gameObject;
                listUnit.m_TeamUnit.IndexNo = index;
                listUnit.m_TeamUnit.TempFlag = false;
                if (listUnit.m_TeamUnit.gameObject.GetActive() == false)
                {
                    listUnit.m_TeamUnit.gameObject.SetActive(true);
                }

                float scale = work.GetComponent<Menu_Team_Unit>().BaseScale;

                // 移動開始
                m_UnitListMoveTimer = 0.0f;
                listUnit.m_StartPos = work.transform.localPosition;
                listUnit.m_EndPos = new Vector2(pos.x, pos.y);

                // スケール
                work.transform.localScale = new Vector3(scale, scale, 1.0f);
                return listUnit.m_TeamUnit;
            }
        }
        return null;
    }

    //! ユニット表示
    private void SetupUnit()
    {
        // Lays out the visible list cards in a three-column grid, group by group, and hides the
        // rest. Every card is first marked with TempFlag; FindTeamUnit clears the flag on each
        // card it places, and the final loop hides the cards still marked.
        m_TextNothing.SetActive(false);

        foreach (ListUnit listUnit in m_ListUnit)
        {
            listUnit.m_TeamUnit.TempFlag = true;
        }

        // 表示調整値
        int divNum = 3;
        GameData gameData = AppManager.GameData;

        // Grid step of 1.34 across and 2.0 down per row. pos is the top-left of the current group
        // and moves down as groups are placed.
        Vector2 spaceSize = new Vector2(1.34f, -2.0f);
        bool delimiterOn = false;
        Vector2 pos = Vector2.zero;

        bool blank = true;
        m_ListHave.Clear();
        foreach (DISP_UNIT unit in m_dispUnitList)
        {
            int stageId = 0;
            int unitIndex = 0;
            // In the owned group, cards already in the deck and cards rejected by the filter are
            // skipped; the rest are placed and collected in m_ListHave.
            if (unit.m_Type == -1)
            {
                for (int n = 0; n < unit.m_List.Count; ++n)
                {
                    stageId = unit.m_List[n].ID;
                    if (gameData.IsDeck(stageId) || !CheckUnitFilter(unit.m_List[n]))
                    {
                        continue;
                    }

                    m_ListHave.Add( FindTeamUnit(m_UnitRoot, unitIndex, pos + CalcCreateUnitPos(unitIndex, divNum, spaceSize), stageId) );
                    ++unitIndex;
                    blank = false;
                }
            }
            else
            {
                // Only the first group that has a delimiter gets its header placed, 0.5 above the
                // group's first row, after which pos moves down 1.0 to make room. Later groups get
                // no header position and no extra space.
                if (unit.m_Delimiter != null && delimiterOn == false)
                {
                    delimiterOn = true;
                    unit.m_Delimiter.SetActive(true);
                    Util.SetParentAndLayer(unit.m_Delimiter, m_UnitRoot);
                    Vector2 addPos = pos + CalcCreateUnitPos(0, divNum, spaceSize);
                    unit.m_Delimiter.transform.localPosition = new Vector3(addPos.x, addPos.y + 0.5f, 0.0f);
                    pos.y -= 1.0f;
                }

                for (int n = 0; n < unit.m_List.Count; ++n)
                {
                    stageId = unit.m_List[n].ID;
                    if (!CheckUnitFilter(unit.m_List[n]))
                    {
                        continue;
                    }

                    FindTeamUnit(m_UnitRoot, unitIndex, pos + CalcCreateUnitPos(unitIndex, divNum, spaceSize), stageId);
                    ++unitIndex;
                    blank = false;
                }
                // The header is shown only when at least one card of the group passed the filter.
                unit.m_Delimiter.SetActive( unitIndex != 0 );
            }

            // 行数の調整
            int q = (unitIndex / divNum);
            // Rows used by this group, rounded up. 7 cards give q = 2 and r = 1, so three rows,
            // and pos.y drops by 3 × 2.0 = 6.0; an empty group leaves pos where it was.
            int r = (unitIndex % divNum == 0) ? 0 : 1;
            int divRow = q + r;

            pos += CalcCreateUnitPos(divRow * divNum, divNum, spaceSize);
        }
        // blank stays true only when no card was placed in any group, and then the nothing-to-show
        // text appears.
        if (blank)
        {
            m_TextNothing.SetActive(true);
        }

        // アニメーションを開始する
        if (!m_UnitListInit)
        {
            // On the first layout the timer is set to its end, so Update snaps cards straight to
            // their positions instead of sliding them from the origin.
            m_UnitListMoveTimer = c_UnitListMoveTimer;
            m_UnitListInit = true;
        }

        // With no filter the button shows image 0 and one label; with any filter bit set it shows
        // image 1 and the other label.
        if (m_FilterFlag == 0)
        {
            m_FilterButton.GetComponent<Image_Change>().ChangeIndex(0);
            m_FilterText.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText(M_TEXT.filterBtn_01_00);
        }
        else
        {
            m_FilterButton.GetComponent<Image_Change>().ChangeIndex(1);
            m_FilterText.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText(M_TEXT.filterBtn_00_01);
        }

        Vector2 size = m_UnitRoot.transform.parent.GetComponent<RectTransform>().sizeDelta;
        // Content height follows the lowest row reached plus a 0.5 margin; pos.y is negative, so
        // pos.y = -6 gives a height of 6.5.
        size.y = 0.5f + -pos.y;
        m_UnitRoot.transform.parent.GetComponent<RectTransform>().sizeDelta = size;

        // 表示しないオブジェクトを削除する
        foreach (ListUnit listUnit in m_ListUnit)
        {
            // Cards not placed in this pass, such as deck members and filtered-out cards, are
            // hidden and their flag is cleared.
            if (listUnit.m_TeamUnit.TempFlag)
            {
                listUnit.m_TeamUnit.TempFlag = false;
                if (listUnit.m_TeamUnit.gameObject.GetActive())
                {
                    listUnit.m_TeamUnit.gameObject.SetActive(false);
                }
            }
        }

        // スクロールViewの強制更新
        m_ScrollView.GetComponent<ScrollRect>().enabled = false;
        m_ScrollView.GetComponent<ScrollRect>().enabled = true;
    }

    //! ユニット配置の計算
    private Vector2 CalcCreateUnitPos(int index, int divX, Vector2 spaceSize)
    {
        // Converts a linear index into a grid offset: column index % divX times spaceSize.x, row
        // index / divX times spaceSize.y. Index 4 with divX 3 and spacing (1.34, -2.0) gives
        // column 1 and row 1, so (1.34, -2.0).
        Vector2 spacePos = Vector2.zero;

        int idx = index;
        int x = (idx % divX);
        int y = (idx / divX);

        spacePos.x = (x * spaceSize.x);
        spacePos.y = (y * spaceSize.y);
        return spacePos;
    }

    //! ユニット生成
    private GameObject CreateUnit(GameObject root, int index, Vector2 pos, UNIT_INFO unitInfo, Menu_Team_Unit.eDispType dispType, float scale = 1.0f)
    {
        // Instantiates a card prefab under root. Main-unit cards under m_Deck_KGH use one prefab
        // and every other root uses the other. The back-reference, base scale and unit info are
        // set before parenting; position and scale are applied after.
        string name;
        if (m_Deck_KGH == root)
        {
            name = "Team_Unit_00";
        }
        else
        {
            name = "Team_Unit_01";
        }
        GameObject work = AppManager.Resource.Scene_Prefab(name);
        work.GetComponent<Menu_Team_Unit>().MenuTeam = this;
        work.GetComponent<Menu_Team_Unit>().BaseScale = scale;
        work.GetComponent<Menu_Team_Unit>().SetUnitInfo(index, dispType, unitInfo);

        Util.SetParentAndLayer(work, root);
        Vector3 moveVct = new Vector3(pos.x, pos.y, 0.0f);

        work.transform.localPosition = moveVct;
        work.transform.localScale = new Vector3(scale, scale, 1.0f);

        return work;
    }

    /// <summary>
    /// Enters swap mode with the card, passing true for the menu window flag.
    /// </summary>
    public void OpenSelectMenu(Menu_Team_Unit teamUnit)
    {
        DeckChanageUnit_Push(teamUnit, true);
    }

    /// <summary>
    /// Leaves swap mode and plays the close sound, but only when the focus card is shown.
    /// </summary>
    public void CloseSelectMenu()
    {
        if (m_FocusUnit.gameObject.GetActive())
        {
            DeckChanageUnit_Pop();
            AppManager.Audio.PlaySE(eResSE.SE_WIN_CLOSE);
        }
    }

    /// <summary>
    /// Handles two independent jobs each frame: finishing a page change and sliding the list cards.
    /// </summary>
    void Update()
    {
        // The mask is released when no list card reports IsChangeUnit or when m_MaskEnableTime
        // runs out, whichever comes first; m_PageChangeDir resets only on completion.
        if (m_PageChangeDir != 0)
        {
            // ページ切り替えが完了するまでマスクする
            bool complete = true;
            foreach (Transform child in m_UnitRoot.transform)
            {
                Menu_Team_Unit work = child.gameObject.GetComponent<Menu_Team_Unit>();
                if (work != null)
                {
                    if (work.IsChangeUnit())
                    {
                        complete = false;
                    }
                }
            }

            if (complete)
            {
                m_PageChangeDir = 0;
                m_Mask.GetComponent<Image>().raycastTarget = false;
            }

            m_MaskEnableTime -= SingletonMonoBehaviour<AppManager>.Instance.DeltaTime;
            if (m_MaskEnableTime <= 0.0f)
            {
                m_Mask.GetComponent<Image>().raycastTarget = false;
            }
        }

        // 部隊一覧画面の移動
        if (m_UnitListInit)
        {
            // Runs while the timer has not passed c_UnitListMoveTimer. The EventSystem is disabled
            // during the slide and re-enabled on the frame the rate reaches 1. After that frame
            // the timer exceeds the limit and the slide stops.
            if (m_UnitListMoveTimer <= c_UnitListMoveTimer)
            {
                m_EventSystem.SetActive(false);

                m_UnitListMoveTimer += Time.deltaTime;

                // For example, 0.15 s elapsed gives a raw rate of 0.5, which easeInOutQuad maps to
                // eased progress before each card is interpolated.
                float rate = m_UnitListMoveTimer / c_UnitListMoveTimer;
                if (rate >= 1.0f)
                {
                    rate = 1.0f;
                    m_EventSystem.SetActive(true);
                }
                rate = Util.easeInOutQuad(rate, 0.0f, 1.0f, 1.0f);

                foreach (ListUnit listUnit in m_ListUnit)
                {
                    float px = (listUnit.m_EndPos.x - listUnit.m_StartPos.x) * rate + listUnit.m_StartPos.x;
                    float py = (listUnit.m_EndPos.y - listUnit.m_StartPos.y) * rate + listUnit.m_StartPos.y;
                    listUnit.m_TeamUnit.transform.localPosition = new Vector3(px, py, 0.0f);
                }
            }
        }
    }

    // ドラッグ中のオブジェクトを通知
    public void DragUnit(GameObject dragUnit)
    {
        m_SceneMenu.DragObject(dragUnit);
    }

    /// <summary>
    /// Passes the dragged card's unit parameters, or null when dragging stops, to every main-unit
    /// and deck card through SwapDeckUnitParam; list cards are not told.
    /// </summary>
    public void DragNixSign(GameObject dragUnit)
    {
        M_UNIT_PARAM param = null;
        if (dragUnit != null)
        {
            param = dragUnit.GetComponent<Menu_Team_Unit>().GetUnitParamCalc();
        }
        foreach (Transform child in m_Deck_KGH.transform)
        {
            child.gameObject.GetComponent<Menu_Team_Unit>().SwapDeckUnitParam(param);
        }
        foreach (Transform child in m_Deck_Units.transform)
        {
            child.gameObject.GetComponent<Menu_Team_Unit>().SwapDeckUnitParam(param);
        }
        // m_UnitRootのはドラッグとかないので略
    }

    // マウスオーバーしたオブジェクトを通知
    public void OverUnit(GameObject overUnit, int in_out, Vector3 baseScale)
    {
        // Forwards a hover to the scene only in swap mode. A deck card is always a valid target, a
        // list card only when the focused card came from the deck, and any other card is ignored.
        if (m_FocusUnit.GetTeamUnit() != null)
        {
            // 選択中のユニットがデッキ用しか対応していない
            bool effective = false;
            if (overUnit.GetComponent<Menu_Team_Unit>().DispType == Menu_Team_Unit.eDispType.DECK)
            {
                effective = true;
            }
            else
            if ( overUnit.GetComponent<Menu_Team_Unit>().DispType == Menu_Team_Unit.eDispType.LIST )
            {
                if (m_FocusUnit.GetSelectedDsipType() == Menu_Team_Unit.eDispType.DECK)
                {
                    effective = true;
                }
            }

            if (effective)
            {
                m_SceneMenu.OverObject(overUnit, in_out, baseScale);
            }
        }
    }

    //! ユニット選択かを取得する
    public bool Is_FocusUnitChangeMode()
    {
        // True only when the swap panel is active and the focus unit reports change mode.
        return m_ChangeUnitRoot.GetActive() && m_FocusUnit.IsChangeMode() ? true : false;
    }

    //! 選択ユニットの移動開始
    public bool IsActive_ChangeUnit()
    {
        return m_ChangeUnitRoot.GetActive();
    }
    /// <summary>
    /// Starts dragging the focused card and hands the dragged object to the scene, only in swap
    /// mode with a focused card.
    /// </summary>
    public void FocusDragUnit()
    {
        if (m_ChangeUnitRoot.GetActive())
        {
            if (m_FocusUnit.GetTeamUnit() != null)
            {
                DragUnit(m_FocusUnit.DragStart());
            }
        }
    }

    // ドラッグ中のオブジェクトをドロップされた事を通知
    public void DropUnit(GameObject dropUnit)
    {
        // The scene handles the drop first, then swap mode closes.
        m_SceneMenu.DropObject(dropUnit);
        DeckChanageUnit_Pop();
    }

    // バトル用の⾃陣営デッキのインデックスに該当する箇所に選択していたユニット表⽰を切り替える
    public void DeckSwapFocusUnit(Menu_Team_Unit deckUnit)
    {
        // Swap mode closes before the scene swaps the focused card into deckUnit's slot.
        DeckChanageUnit_Pop();
        m_SceneMenu.DeckSwapUnit(m_FocusUnit.GetTeamUnit(), deckUnit);
    }

    // ユニットをソート
    public void ClickSort()
    {
        // Ignored while the mask blocks input, so a sort cannot start during a running page
        // change, and ignored when the dropdown value equals the saved order.
        if (m_Mask.GetComponent<Image>().raycastTarget)
        {
            return;
        }

        T_USER_DATA userData = AppManager.GameData.GetUserData();
        if (m_Sort_Dropdown.value == AppPlayerPrefs.Data.m_SortOrder)
        {
            return;
        }
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        // Blocks input until Update sees the cards finish changing; setting m_PageChangeDir to -1
        // below arms that check.
        m_Mask.GetComponent<Image>().raycastTarget = true;

        // 描画情報の取得
        AppPlayerPrefs.Data.m_SortOrder = m_Sort_Dropdown.value;
        AppPlayerPrefs.SaveData();
        // dispUpdate is true because the sort key changed, so each card's shown sort value must
        // change too.
        UpdateSort( true, (ESort)AppPlayerPrefs.Data.m_SortOrder, AppPlayerPrefs.Data.m_IsAscending );
        SetupUnit();

        // 画⾯をスクロール演出する
        m_PageChangeDir = -1;
    }

    /// <summary>
    /// Applies a new filter mask, lays out the list, then refreshes every card with reload
    /// requested.
    /// </summary>
    public void SetUnitFilter(uint filter)
    {
        m_FilterFlag = filter;
        SetupUnit();
        RefreshUnit( true );
    }

    private bool CheckUnitFilter(UNIT_INFO unitInfo)
    {
        // Decides whether a card passes the filter. Before any filter check, while the tutorial
        // flag is neither 100 nor 0, every unit whose base stage ID is not 0 is rejected.
        uint flag = m_FilterFlag;

        uint cmp = 0;

        // チュートリアルを行っている場合、チェックを実行しない
        if (AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag != 100 &&
            AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag != 0 &&
            unitInfo.ParamBase.m_StageID != 0)
        {
            return false;
        }

        // 何もフィルタされてなければ true を返す
        if (flag == 0)
        {
            // With no filter bits set, every unit passes.
            return true;
        }

        // 攻撃タイプ
        {
            // A category is checked only when some of its bits are set, and the unit passes it
            // when the bit for its own value is set. Flag 0x12 has attack bit 1 and move bit 0, so
            // only units with attack type 1 and move type 0 pass, and feature goes unchecked.
            cmp  = flag & 0x0000000F;
            if (cmp != 0)
            {
                cmp = 1U << (int)unitInfo.ParamCalc.m_AttackType;
                if ((flag & cmp) == 0)
                {
                    return false;
                }
            }
        }

        // 移動タイプ
        flag >>= 4;
        {
            // After the shift, the move-type bits sit at positions 0 to 3.
            cmp  = flag & 0x0000000F;
            if (cmp != 0)
            {
                cmp = 1U << (int)unitInfo.ParamCalc.m_MoveType;
                if ((flag & cmp) == 0)
                {
                    return false;
                }
            }
        }

        // 特性タイプ
        flag >>= 4;
        {
            // Features use eight bits, which are bits 8 to 15 of the original mask.
            cmp  = flag & 0x000000FF;
            if (cmp != 0)
            {
                cmp = 1U << (int)unitInfo.ParamCalc.m_Feature;
                if ((flag & cmp) == 0)
                {
                    return false;
                }
            }
        }

        return true;
    }

    // 表示フィルター
    public void ClickFilter()
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        // Opens the filter popup, passing this screen and the current mask.
        SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_FilterWindow").GetComponent<Menu_FilterWindow>().Setup(this, m_FilterFlag);
    }

    //! ユニット交換処理へ移る
    public void DeckChanageUnit(Menu_Team_Unit teamUnit)
    {
        // Enters swap mode for a card without the menu window flag.
        DeckChanageUnit_Push(teamUnit, false);
    }

    /// <summary>
    /// Opens swap mode on teamUnit and returns the focus card's object. Scroll motion is stopped
    /// first so the list does not drift under the panel. Any previous selection is closed before
    /// the new one opens, and deck cards learn which unit is being handled through DragNixSign.
    /// </summary>
    public GameObject DeckChanageUnit_Push(Menu_Team_Unit teamUnit, bool menuWindow = false)
    {
        m_ScrollView.GetComponent<ScrollRect>().StopMovement();
        m_ScrollView.GetComponent<ScrollRect>().velocity = new Vector2(0.0f, 0.0f);

        m_ChangeUnitRoot.SetActive(true);

        if (m_FocusUnit.GetSelected() != null)
        {
            m_FocusUnit.Close();
        }
        m_FocusUnit.Open(teamUnit, menuWindow);
        m_UnitStatus.Open(m_FocusUnit.GetTeamUnit());

        DragNixSign(teamUnit.gameObject);

        return m_FocusUnit.GetTeamUnit().gameObject;
    }

    // 終了時にリストをボタンの上に表示してしまうので再起動に飛ばす
    public void Cleanup()
    {
        GameObject deckObject;
        // An open dropdown keeps a "Dropdown List" child. Each one found is hidden and destroyed,
        // then swap mode is closed.
        deckObject = Util.FindObject(m_Deck_Dropdown.gameObject, "Dropdown List");
        if (deckObject != null)
        {
            m_Deck_Dropdown.Hide();
            Destroy(deckObject);
        }

        deckObject = Util.FindObject(m_Sort_Dropdown.gameObject, "Dropdown List");
        if (deckObject != null)
        {
            m_Sort_Dropdown.Hide();
            Destroy(deckObject);
        }
        DeckChanageUnit_Pop();
    }

    //! ユニット交換処理の終了
    public void DeckChanageUnit_Pop()
    {
        // Does nothing unless swap mode is active. Otherwise it restores vertical scrolling,
        // closes the focus and status panels, releases the scene's drag stop and clears the drag
        // hint on deck cards.
        if (m_ChangeUnitRoot.GetActive())
        {
            m_ScrollView.GetComponent<ScrollRect>().vertical = true;
            m_FocusUnit.Close();
            m_UnitStatus.Close();
            m_ChangeUnitRoot.SetActive(false);
            GetSceneMenu().SetDragStop(false);

            AppManager.GameData.GetUserData();

            DragNixSign(null);
        }
    }

    //! ユニット一覧ソート
    private void UpdateSort(bool dispUpdate, ESort order, bool asc)
    {
        // Sorts the entries inside each group; the groups keep the order set by PickupDispList.
        // When dispUpdate is true, deck and list cards first refresh for the saved sort key.
        GameData gameData = AppManager.GameData;

        if (dispUpdate)
        {
            foreach (Menu_Team_Unit unit in m_ListDeck)
            {
                unit.RefreshSort((ESort)AppPlayerPrefs.Data.m_SortOrder);
            }
            foreach (ListUnit listUnit in m_ListUnit)
            {
                listUnit.m_TeamUnit.RefreshSort((ESort)AppPlayerPrefs.Data.m_SortOrder);
            }
        }
        
        foreach (DISP_UNIT unit in m_dispUnitList)
        {
            // Descending swaps the arguments, which reverses the whole comparison including the ID
            // tie-break, so entries with equal keys then run from high ID to low.
            if ( asc )
            {
                unit.m_List.Sort((a, b) => SortExec(ref order, ref gameData, ref a, ref b));
            }
            else
            {
                unit.m_List.Sort((a, b) => SortExec(ref order, ref gameData, ref b, ref a));
            }
        }
    }

    /// <summary>
    /// Three-way compare for floats, where a difference truncated to int would turn small gaps into
    /// 0; 0.8 against 0.5 gives 1.
    /// </summary>
    private int SortFloatResult(float a_float, float b_float)
    {
        if (a_float < b_float)
        {
            return -1;
        }
        else
        if (a_float > b_float)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Compares by the chosen key and falls back to unit ID, so entries with equal keys keep a
    /// fixed order. Under cost, costs 3 and 5 give -2 and the cost-3 unit comes first, while equal
    /// costs compare IDs. An order matching no case leaves 0 and sorts by ID alone.
    /// </summary>
    private int SortExec(ref ESort order, ref GameData gameData, ref UNIT_INFO a, ref UNIT_INFO b)
    {
        int result = 0;
        switch (order)
        {
            case ESort.eSORT_CLASS:
                //!! ユニットのクラス順
                result = a.Data.m_ClassID - b.Data.m_ClassID;
                break;
            // Names are compared with string.CompareTo, which is culture-sensitive.
            case ESort.eSORT_NAME:
                //!! ユニットの名前順
                result = a.ParamCalc.GetName().CompareTo(b.ParamCalc.GetName());
                break;
            case ESort.eSORT_LV:
                //!! ユニットのレベル順
                result = a.Level - b.Level;
                break;
            case ESort.eSORT_COST:
                //!! ユニットのコスト順
                result = a.ParamCalc.m_Cost - b.ParamCalc.m_Cost;
                break;
            case ESort.eSORT_KIND:
                //!! ユニットの特性順
                result = (int)a.ParamCalc.m_Feature - (int)b.ParamCalc.m_Feature;
                break;
            case ESort.eSORT_HP:
                //!! ユニットのHP順
                result = a.HpMax - b.HpMax;
                break;
            case ESort.eSORT_ATTACK_SEC:
                //!! ユニットの攻撃秒間順
                result = SortFloatResult(a.AttackSec, b.AttackSec);
                break;
        }
        if (result == 0)
        {   // ID だけはオーソドックスに上から並ぶ+
            return a.ID - b.ID;
        }
        return result;
    }

    //! 所持ユニット数を更新
    public void UpdatePossessionCount()
    {
        //所持ユニット数を取得する
        m_PossessionCount.GetComponent<Menu_Possession_Count>().UpdateText( AppManager.UserData.GetHaveUnitNum(), M_UNIT_PARAM_DICT.Instance.GetUnitMax() );
    }

    //! 所持アイテム数表示を更新する
    public void RefreshUnit(bool isReload = false)
    {
        // Refreshes the owned count, then asks every active card under the three roots and both
        // focus cards to refresh. If any card returns true, the list is fully regrouped, resorted
        // and laid out.
        UpdatePossessionCount();

        // ユニットの表⽰を更新
        bool reload = false;
        // GetComponentsInChildren without includeInactive skips inactive objects, so hidden list
        // cards are not refreshed here.
        foreach (Menu_Team_Unit patern in m_Deck_KGH.GetComponentsInChildren<Menu_Team_Unit>())
        {
            reload |= patern.RefreshCore(isReload);
        }
        foreach (Menu_Team_Unit patern in m_Deck_Units.GetComponentsInChildren<Menu_Team_Unit>())
        {
            reload |= patern.RefreshCore(isReload);
        }
        foreach (Menu_Team_Unit patern in m_UnitRoot.GetComponentsInChildren<Menu_Team_Unit>())
        {
            reload |= patern.RefreshCore(isReload);
        }
        Menu_Team_Unit selectUnit = m_FocusUnit.GetSelected();
        if (selectUnit != null)
        {
            reload |= selectUnit.RefreshCore(isReload);
        }
        Menu_Team_Unit changeUnit = m_FocusUnit.GetTeamUnit();
        if (changeUnit != null)
        {
            reload |= changeUnit.RefreshCore(isReload);
        }

        RefreshBatch();

        // Groups are cleared before PickupDispList so their delimiter objects are destroyed rather
        // than duplicated.
        if (reload)
        {
            // ユニットの交換のみを行った場合はソートとフィル
            ClearDispList();
            PickupDispList();
            UpdateSort( false, (ESort)AppPlayerPrefs.Data.m_SortOrder, AppPlayerPrefs.Data.m_IsAscending );
            SetupUnit();
            // Set after SetupUnit so the cards snap to their new places on the next frame instead
            // of sliding.
            m_UnitListMoveTimer = c_UnitListMoveTimer;
        }

        m_UnitStatus.Refresh();
    }

    /// <summary>
    /// Counts growth badges across the same active cards RefreshUnit visits and sends news flag 3
    /// as true when any card has one. The scene's user info is refreshed only if that scene
    /// instance exists.
    /// </summary>
    public void RefreshBatch()
    {
        int batchNum = 0;

        foreach (Menu_Team_Unit patern in m_Deck_KGH.GetComponentsInChildren<Menu_Team_Unit>())
        {
            batchNum += patern.IsGrowthBatch() ? 1 : 0;
        }
        foreach (Menu_Team_Unit patern in m_Deck_Units.GetComponentsInChildren<Menu_Team_Unit>())
        {
            batchNum += patern.IsGrowthBatch() ? 1 : 0;
        }
        foreach (Menu_Team_Unit patern in m_UnitRoot.GetComponentsInChildren<Menu_Team_Unit>())
        {
            batchNum += patern.IsGrowthBatch() ? 1 : 0;
        }
        Menu_Team_Unit selectUnit = m_FocusUnit.GetSelected();
        if (selectUnit != null)
        {
            batchNum += selectUnit.IsGrowthBatch() ? 1 : 0;
        }
        Menu_Team_Unit changeUnit = m_FocusUnit.GetTeamUnit();
        if (changeUnit != null)
        {
            batchNum += changeUnit.IsGrowthBatch() ? 1 : 0;
        }

        AppManager.UserData.SendNewsFlag(3, batchNum > 0);

        if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
        {
            SingletonSceneBase<Scene_MenuCube>.Instance.UpdateUserInfo();
        }

    }



    // Deckの名前を変更する
    public void ClickNameChange()
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_DeckNameChangePopup").GetComponent<Menu_DeckNameChangePopup>().Setup(this, m_Deck_Dropdown.value);
    }

    // DeckSlotの名前表示を最新のものに更新する
    public void RefreshDeckName()
    {
        // Rebuilds the deck dropdown entries as "number. name" with numbers starting at 1, then
        // writes the caption for the current value directly; value 0 with deck name Alpha shows
        // "1. Alpha".
        GameData gameData = AppManager.GameData;

        m_Deck_Dropdown.options.Clear();
        for (int i = 0; i < gameData.GetDeckSlotNum(); ++i)
        {
            m_Deck_Dropdown.options.Add(new Dropdown.OptionData() { text = string.Format("{0}. {1}", (i + 1), gameData.GetDeckSlot(i).GetName() ) } );
        }

        int select = m_Deck_Dropdown.value;
        m_Deck_Dropdown.transform.Find("Label").GetComponent<Text>().text = string.Format( "{0}. {1}", (select + 1), gameData.GetDeckSlot(select).GetName() );
    }

    /// <summary>
    /// True as soon as any main, deck or list card has a growth badge. Unlike RefreshBatch it walks
    /// the stored lists, so hidden list cards count too.
    /// </summary>
    public bool IsGrowthBatch()
    {
        foreach (Menu_Team_Unit unit in m_ListKGH)
        {
            UNIT_INFO info = unit.GetUnitInfo();

            if (unit.IsGrowthBatch())
            {
                return true;
            }

        }

        foreach (Menu_Team_Unit unit in m_ListDeck)
        {
            UNIT_INFO info = unit.GetUnitInfo();

            if (unit.IsGrowthBatch())
            {
                return true;
            }

        }

        foreach (ListUnit listUnit in m_ListUnit)
        {
            if (listUnit.m_TeamUnit.IsGrowthBatch())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Shows the held count of ITEM_ID.KING_CHIP.
    /// </summary>
    public void UpdateUserInfo()
    {
        T_USER_DATA userData = AppManager.GameData.GetUserData();

        //王冠チップ数
        m_KingChipNum.GetComponent<Text>().text = userData.GetHaveItemNum(ITEM_ID.KING_CHIP).ToString();
    }

    /// <summary>
    /// Opens the unit window for teamUnit and, if the unit is in a list of more than one card, lets
    /// the window slide through that list. Main units are searched first, then deck slots, then
    /// m_ListHave. m_LoopIndex keeps the found position, or -1 if the unit is in none of them, in
    /// which case no slide action is set.
    /// </summary>
    public void PopupUnitWindow(Menu_Team_Unit teamUnit)
    {
        Menu_Profile_UnitWindow unitWindow = PopupUnitWindowCore(teamUnit.GetUnitData());
        int unit_id = teamUnit.GetUnitData().m_UnitID;
        Action<Menu_Profile_UnitWindow, int> loop = null;

        if ((m_LoopIndex = m_ListKGH.FindIndex( x => x.GetUnitData().m_UnitID == unit_id ) ) != -1) {
            if (m_ListKGH.Count > 1)
            {
                loop = (win, x) =>{ PopupUnitWindowLoop(win, x, m_ListKGH); };
            }
        }
        else
        if ((m_LoopIndex = m_ListDeck.FindIndex( x => x.GetUnitData().m_UnitID == unit_id ) ) != -1) {
            if (m_ListDeck.Count > 1)
            {
                loop = (win, x) =>{ PopupUnitWindowLoop(win, x, m_ListDeck); };
            }
        }
        else
        if ((m_LoopIndex = m_ListHave.FindIndex( x => x.GetUnitData().m_UnitID == unit_id ) ) != -1) {
            if (m_ListHave.Count > 1)
            {
                loop = (win, x) =>{ PopupUnitWindowLoop(win, x, m_ListHave); };
            }
        }

        if (loop != null)
        {
            unitWindow.SetSlideAction(loop);
        }
    }

    /// <summary>
    /// Moves m_LoopIndex by move and wraps at the ends: with 5 cards, index 0 and move -1 go to 4,
    /// and index 4 and move +1 go to 0. Any open swap mode is closed, then a new window opens on
    /// that unit and inherits the current window's slide action so sliding keeps working.
    /// </summary>
    private void PopupUnitWindowLoop(Menu_Profile_UnitWindow unitWindow, int move, List<Menu_Team_Unit> list)
    {
        CloseSelectMenu();
        m_LoopIndex += move;
        if (m_LoopIndex < 0)
        {
            m_LoopIndex = list.Count - 1;
        }
        else

        if (m_LoopIndex >= list.Count)
        {
            m_LoopIndex = 0;
        }

        PopupUnitWindowCore(list[m_LoopIndex].GetUnitData()).SetSlideAction(unitWindow.GetSlideAction());

    }

    /// <summary>
    /// Creates the unit window popup through the scene and fills it with unitData.
    /// </summary>
    private Menu_Profile_UnitWindow PopupUnitWindowCore(T_UNIT_DATA unitData)
    {
        Menu_Profile_UnitWindow unitWindow = GetSceneMenu().PopupCreate("Menu_Profile_UnitWindow").GetComponent<Menu_Profile_UnitWindow>();
        unitWindow.SetUnitData(unitData, false);
        return unitWindow;
    }

    /// <summary>
    /// Opens the unit window on the unit in element 6 of m_ListDeck, the seventh deck slot, after
    /// setting the static tab and menu settings on Menu_Profile_UnitWindow; m_ListDeck must hold at
    /// least seven cards.
    /// </summary>
    public void OpenTutorialUnit()
    {   
        // ユニット画面の初期表示を操作ユニットを指定
        Menu_Profile_UnitWindow.SetCurrentTab(1);
        // ユニットのクエスト対応
        Menu_Profile_UnitWindow.SetMenuTeam(this);   

        T_UNIT_DATA unitData = m_ListDeck[6].GetUnitData();
        // PopupCreateは「前」じゃないとダメ
        SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_Profile_UnitWindow").GetComponent<Menu_Profile_UnitWindow>().SetUnitData(unitData, false);
    }
}
