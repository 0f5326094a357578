/*
 * Shows the details of one story episode and launches its battles. Setup starts a server request
 * and hides both reward patterns. Update polls that request and runs UpdateContent once it
 * succeeds, which fills the title, recommended level, enemies, deck preview, rewards and buttons.
 * The episode state read from the task's user record picks the layout: below 2 shows pattern 0 and
 * locks the story button, 2 or more shows pattern 1, and 3 or more enables the energy quick-battle
 * buttons. A quick-battle request is handed back to Update, which refreshes the buttons and fills
 * the result window when the response arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu_EpisodeWindow : Menu_PopupWindowBase {
    [SerializeField] private Image m_BG;
    [SerializeField] private Text m_Title;
    [SerializeField] private Text m_RecommendLv;

    [SerializeField] private Text m_DeckNameRoot;    // 敵情報横に表示する、選択デッキ名

    // 機甲神話追加
    [SerializeField] private Text m_Conditions;     // 出撃条件
    [SerializeField] private Text m_Perfect;        // パーフェクト条件
    [SerializeField] private GameObject m_Node_EnemyBoss;
    [SerializeField] private GameObject m_Node_EnemyDeck;
    [SerializeField] private PresetAnimWindow m_Node_DeckWindow;
    [SerializeField] private GameObject m_Node_DeckList;
    /// <summary>
    /// Index 0 is the layout for episode states below 2 and index 1 for states 2 and up. The 10-run
    /// button is always looked up under index 1.
    /// </summary>
    [SerializeField] private GameObject[] m_Node_Pattern = new GameObject[2];
    [SerializeField] private GameObject m_BtnStory;
    [SerializeField] private GameObject m_BtnStory_Help;
    [SerializeField] private Dropdown m_Deck_Dropdown;      // デッキ選択ドロップダウンボックス
    [SerializeField] private Text m_DeckName;				// デッキ名

    /// <summary>
    /// Created by Setup. Every click handler and UpdateContent dereference it, so Setup must run
    /// before any of them.
    /// </summary>
    private SERVER_TASK_EPISODE m_TaskEpisode = null;
    /// <summary>
    /// Latches after the first successful UpdateContent and is never cleared here, so the content
    /// is built at most once per component.
    /// </summary>
    private bool m_TaskSetup = false;
    /// <summary>
    /// Zero-based deck slot index. It is used as the dropdown value and option index, for unit
    /// lookups, and as the deck passed to ClickStoryStart.
    /// </summary>
    private int m_SelectDeckNo = 0;
    /// <summary>
    /// Non-null only from Start_QuickBattle until the Update frame that sees its response, which
    /// then nulls it.
    /// </summary>
    private SERVER_TASK_QUICK m_TaskQuick = null;
    /// <summary>
    /// 0 for a single quick battle, non-zero for ten. It is stored so the parameterless popup
    /// callback Setup_QuickBattle knows which cost to use. It also indexes a two-entry message
    /// array, so only 0 or 1 are usable.
    /// </summary>
    private int m_Type = 0;

    // 初期化 chapter : 指定チャプター / episode : 指定エピソード
    public void Setup( int chapter, int episode ) {
        m_TaskEpisode = new SERVER_TASK_EPISODE( chapter, episode );
        // The request completes asynchronously, and Update detects success through IsStateOK.
        m_TaskEpisode.Request();

        // データが来るまでは見えないようにしておく
        foreach( GameObject obj in m_Node_Pattern ) {
            // Both layouts stay hidden until UpdateContent activates exactly one of them.
            obj.SetActive( false );
        }
    }
    private void Update() {
        if( !m_TaskSetup ) {
            if( m_TaskEpisode != null && m_TaskEpisode.IsStateOK() ){
                // UpdateContent runs before the flag is set, so a throw inside it would retry on
                // the next frame.
                UpdateContent();
                m_TaskSetup = true;
            }
        }

        // クイックバトル用通信
        if( m_TaskQuick != null && m_TaskQuick.IsStateOK() ) {
            // Undoes the MaskBlock(true) set in Start_QuickBattle.
            MaskBlock( false );

            T_USER_DATA		userData	= AppManager.GameData.GetUserData();
            M_STORY_BATTLE	mStory		= m_TaskEpisode.m_M_STORY_BATTLE;

            // ボタン有効無効制御
            GameObject	node	= null;
            node = Util.FindObject( m_Node_Pattern[1], "button_node/coin_button" );
            if( node ) {
                // All three buttons are passed enabled here. Quick battles only start at state 3
                // or above, where UpdateContent also enables them.
                SetButton( node, true, mStory.m_CoinNum, userData.GetCoin() );
            }

            node = Util.FindObject( m_Node_Pattern[1], "button_node/energy_button" );
            if( node ) {
                SetButton( node, true, mStory.m_EnergyNum, userData.GetEnergy() );
            }
            node = Util.FindObject( m_Node_Pattern[1], "button_node/energy_button_10" );
            if( node ) {
                SetButton( node, true, mStory.m_EnergyNum10, userData.GetEnergy() );
            }

            // 結果表示
            m_TaskQuick.m_ResultRewardWindow.SetupList( m_TaskQuick.m_mainRewardData );

            // Clearing the task stops this block from running again on later frames.
            m_TaskQuick = null;
        }
    }

    // ボタンセットアップ
    void SetButton( GameObject btn, bool enable, int use, int have ) {
        // 使用量
        GameObject	textObj		= Util.FindObject( btn, "text" );
        Text		textText	= textObj.GetComponent<Text>();
        // Shows the cost, e.g. use 5 gives "x5". have is only displayed and is not compared with
        // use, so enabling is decided entirely by the caller.
        textText.text = "x" + use.ToString();

        // 所持量
        GameObject	haveTextObj = Util.FindObject( btn, "item_text" );
        MessageLabel haveText	= haveTextObj.GetComponent<MessageLabel>();
        haveText.SetLabel_PlusValue( have );

        // Disabled buttons are tinted gray on the panel, icon and cost text.
        Color		colVal		= ( enable ) ? Color.white : Color.gray;

        // パネル
        Image img = btn.GetComponent<Image>();
        img.color			  = colVal;
        // With raycastTarget off, the panel no longer receives taps, which is what actually
        // disables the button.
        img.raycastTarget	  = enable;

        // アイコン
        GameObject	iconObj		= Util.FindObject( btn, "icon" );
        Image		icon		= iconObj.GetComponent<Image>();
        icon.color				= colVal;

        textText.color			= colVal;
    }

    // アイコンリフレッシュ
    void SetIcon( GameObject icon_root, eApplyType applyType, int applyID, int applyNum, int applyRand ) {
        // 数量
        GameObject numObj = Util.FindObject( icon_root, "num" );
        if( numObj != null ) {
            // A positive applyRand marks a variable quantity, e.g. applyNum 3 with applyRand 1
            // gives "x3～". First-clear rewards pass 0 and regular clear rewards pass 1.
            if( applyRand > 0 ) {
                numObj.GetComponent<Text>().text = string.Format( "x{0:D}～", applyNum );
            } else {
                numObj.GetComponent<Text>().text = string.Format( "x{0:D}", applyNum );
            }
        }

        // アイコン
        Menu_IconCommon menuIcon = Menu_IconCommon.CreateRep( icon_root );
        menuIcon.name = "Menu_IconCommon";
        menuIcon.transform.localPosition = Vector3.zero;
        menuIcon.transform.localScale = new Vector3( 60.0f, 60.0f, 1.0f );
        menuIcon.Setup_ApplyType( applyType, applyID, null );
    }

    // デッキセットアップ
    void UpdateDeckName() {
        // A missing m_DeckNameRoot skips the update entirely, including m_DeckName.
        if( m_DeckNameRoot == null ) {
            return;
        }
        // The deck slot is looked up by the zero-based m_SelectDeckNo.
        string deckName = AppManager.UserData.GetDeckSlot( m_SelectDeckNo ).GetName();
        m_DeckNameRoot.text = deckName;
        m_DeckName.text = deckName;
    }

    // コンテンツ初期化
    void UpdateContent() {
        // Builds the whole window from the episode task's master record (mStory) and user record
        // (tStory).
        M_STORY_BATTLE		mStory		= m_TaskEpisode.m_M_STORY_BATTLE;
        T_STORY_BATTLE		tStory		= m_TaskEpisode.m_T_STORY_BATTLE;
        // Preselects the deck the user stored for this episode.
        m_SelectDeckNo = m_TaskEpisode.m_T_STORY_BATTLE.GetEpisodeDeck( mStory.m_Episode );
        UpdateDeckName();

        GameObject	node	= null;

        // 敵データ
        M_STORY_BATTLE_STAGE mStage =
            AppManager.GameData.GetStoryBattleStage(
                mStory.m_Chapter, mStory.m_Episode );
        if( mStage == null ) {
            // A missing stage master falls back to a default instance, so Setup and the getters
            // below still run on something.
            mStage = new M_STORY_BATTLE_STAGE();
        }
        mStage.Setup();

        // タイトル
        m_Title.text = mStory.GetTitle();
        // Sizes the title rect to its text's preferred size so the layout follows the title
        // length.
        m_Title.rectTransform.sizeDelta = new Vector2( m_Title.preferredWidth, m_Title.preferredHeight );

        // 推奨レベル追加
        int recommendLv = mStage.GetRecommendLv();
        m_RecommendLv.text = string.Format( "{0:D}", recommendLv );

        // 出撃条件追加
        m_Conditions.text = mStory.GetConditions();

        // 背景
        m_BG.sprite = AppManager.Resource.LoadScenarioSprite_TW( mStory.m_BG );

        // 敵ボスユニットリスト
        int num;
        num = mStage.GetBossNum();
        Dictionary<FeatureType, int> unitFeatureList = mStage.GetUnitFeatureList();

        // The boss count label, e.g. "x2", is shown only when there is at least one boss.
        if( num > 0 ) {
            Util.FindObject( m_Node_EnemyBoss, "num" ).GetComponent<Text>().text = "x" + num;
            m_Node_EnemyBoss.SetActive( true );
        } else {
            m_Node_EnemyBoss.SetActive( false );
        }

        // 敵情報
        int	enemyNum = 0;
        // A null UNIT array counts as zero enemies.
        if( mStage.UNIT != null ) {
            enemyNum = mStage.UNIT.Length;
        }
        int idx;
        // The enemy node must have eight children. With 5 enemies, children 0 to 4 are set up and
        // 5 to 7 are hidden. Children inside the count are not reactivated here.
        for( idx=0; idx<8; ++idx ) {
            if( idx < enemyNum ) {
                GameObject obj = m_Node_EnemyDeck.transform.GetChild( idx ).gameObject;
                obj.GetComponent<Menu_EpisodeDeckUnit>().Setup_Enemy( mStage.UNIT[idx] );
            } else {
                m_Node_EnemyDeck.transform.GetChild( idx ).gameObject.SetActive( false );
            }
        }

        // デッキ情報
        if( m_Deck_Dropdown != null ) {
            // ドロップダウンボックスの初期化
            m_Deck_Dropdown.options.Clear();

            for( int i=0; i<AppManager.UserData.GetDeckSlotNum(); ++i) {
                Dropdown.OptionData data = new Dropdown.OptionData();
                // Labels are one-based while the dropdown value is zero-based, e.g. slot 0 named
                // "A" shows "1. A".
                data.text = string.Format("{0}. {1}", i + 1, AppManager.UserData.GetDeckSlot(i).GetName());
                m_Deck_Dropdown.options.Add( data );
            }
            m_Deck_Dropdown.value = m_SelectDeckNo;
            // The caption is written directly so the shown label matches the preselected deck.
            m_Deck_Dropdown.captionText.text = m_Deck_Dropdown.options[m_SelectDeckNo].text;


            for( int i=0; i<8; ++i ) {
                // デッキ情報
                int unitID = AppManager.UserData.GetDeckSlotUnitID( m_SelectDeckNo, i );
                m_Node_DeckList.transform.GetChild( i ).GetComponent<Menu_EpisodeDeckUnit>().Setup_User( unitID );
            }
        }

        // 報酬情報
        int episodeState = tStory.m_EpisodeStateArray[mStory.m_Episode - 1];

        T_USER_DATA userData = AppManager.GameData.GetUserData();
        GameObject patternNode = null;
        if( episodeState < 2 ) {
            // 未クリア
            patternNode = m_Node_Pattern[0];
            Util.SetBtnEnable( m_BtnStory, false );
            m_BtnStory_Help.SetActive( true );
        } else {
            // 挑戦可能
            patternNode = m_Node_Pattern[1];
            Util.SetBtnEnable( m_BtnStory, true );
            m_BtnStory_Help.SetActive( false );
        }

        // パーフェクト条件設定
        if( episodeState == 3 ) {    // クリア済
            m_Perfect.text = M_MESSAGE_MULTI_DICT.GetText( "mesEpsode_Mission_Perfect_3" );
        } else {
            if( mStory.m_Chapter == 1 ) {
                m_Perfect.text = M_MESSAGE_MULTI_DICT.GetText( "mesEpsode_Mission_Perfect_1" );
            } else {
                m_Perfect.text = M_MESSAGE_MULTI_DICT.GetText( "mesEpsode_Mission_Perfect_2" );
            }
        }

        patternNode.SetActive( true );

        // 初クリア報酬
        GameObject parentNode = Util.FindObject( patternNode, "Content_First" );
        if( parentNode ) {
            GameObject iconNode = Util.FindObject( parentNode, "icon_node" );

            // The count comes from m_FirstIDArray. The type and number arrays are read at the same
            // indices, so they must be at least as long.
            int listNum = mStory.m_FirstIDArray.Length;

            // Reward icons fill the children in order, and the extra children are hidden.
            for( int i = 0; i < iconNode.transform.childCount; ++i ) {
                GameObject obj = iconNode.transform.GetChild( i ).gameObject;

                if( i < listNum ) {
                    SetIcon( obj, mStory.m_FirstTypeArray[i], mStory.m_FirstIDArray[i], mStory.m_FirstNumArray[i], 0 );
                    obj.SetActive( true );
                } else {
                    obj.SetActive( false );
                }
            }

            // オブジェクト数が少なければセンタリング
            if( listNum < iconNode.transform.childCount ) {
                Vector3 pos = iconNode.transform.localPosition;
                // The node is shifted right by 80 per unused slot, e.g. 5 children and 3 rewards
                // gives x + 160. The shift adds to the current position, which works because this
                // runs once.
                pos.x += 80 * ( iconNode.transform.childCount - listNum );
                iconNode.transform.localPosition = pos;
            }
        }

        // 通常クリア報酬
        parentNode = Util.FindObject( patternNode, "Content_Clear" );
        if( parentNode ) {
            GameObject iconNode = Util.FindObject( parentNode, "icon_node1" );

            int coin = 0;
            // Regular clear rewards come from the episode task's reward list rather than the
            // master record.
            int listNum = m_TaskEpisode.m_ClearReward.Count;
            int i;

            for( i = 0; i < iconNode.transform.childCount; ++i ) {
                GameObject obj = iconNode.transform.GetChild( i ).gameObject;

                if( i < listNum ) {
                    M_REWARD_APPLY reward = m_TaskEpisode.m_ClearReward[i];
                    SetIcon( obj, reward.m_ApplyType, reward.m_ApplyID, reward.m_ApplyNum, 1 );
                    obj.SetActive( true );

                    coin += reward.m_ApplyNum;
                } else {
                    obj.SetActive( false );
                }
            }

            // オブジェクト数が少なければセンタリング
            if( listNum <= iconNode.transform.childCount ) {
                Vector3 pos = iconNode.transform.localPosition;
                pos.x += 68 * ( iconNode.transform.childCount - listNum );
                iconNode.transform.localPosition = pos;
            }
        }

        // ボタン有効無効制御
        node = Util.FindObject( patternNode, "button_node/coin_button" );
        if( node ) {
            // The coin button is always enabled. Whether enough coins are held is checked only
            // when it is pressed.
            SetButton( node, true, mStory.m_CoinNum, userData.GetCoin() );
        }

        node = Util.FindObject( patternNode, "button_node/energy_button" );
        if( node ) {
            // Energy quick battles require a cleared episode (state 3 or above).
            bool enable = (episodeState >= 3);
            SetButton( node, enable, mStory.m_EnergyNum, userData.GetEnergy() );
        }

        // 10回クイックバトルボタン
        node = Util.FindObject( m_Node_Pattern[1], "button_node/energy_button_10" );
        if( node ) {
            bool enable = ( episodeState >= 3 );
            SetButton( node, enable, mStory.m_EnergyNum10, userData.GetEnergy() );
        }
    }

    // デッキの選択
    public void Click_DropDeck() {
        // Only the direction of the change is kept, e.g. moving from 0 to 3 gives 1. That
        // direction drives the slide animation.
        int dir = m_Deck_Dropdown.value - m_SelectDeckNo;
        dir = Mathf.Clamp( dir, -1, 1 );
        if( dir == 0 ) {
            return;
        }

        for( int i = 0; i < 8; ++i ) {
            Menu_EpisodeDeckUnit		deckUnit		= m_Node_DeckList.transform.GetChild( i ).GetComponent<Menu_EpisodeDeckUnit>();
            // While any slot is still animating, the dropdown is reverted to the current deck and
            // the selection is ignored.
            if( deckUnit.IsChange() ) {
                m_Deck_Dropdown.value = m_SelectDeckNo;
                return;
            }
        }
        m_SelectDeckNo = m_Deck_Dropdown.value;

        for( int i = 0; i < 8; ++i ) {
            int unitID = AppManager.UserData.GetDeckSlotUnitID( m_SelectDeckNo, i );

            // Each slot starts 0.1 s after the previous one. When moving backwards the order is
            // reversed, so slot 7 starts at 0 and slot 0 at 0.7.
            int idx = i;
            if( dir < 0 ) {
                idx = 7 - i;
            }

            float spd = 0.0f;
            spd = 0.1f * idx;

            Menu_EpisodeDeckUnit deckUnit = m_Node_DeckList.transform.GetChild( i ).GetComponent<Menu_EpisodeDeckUnit>();
            deckUnit.Change( dir, spd, unitID );
        }

        // 再生
        AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
    }

    // 挑戦ボタン押下
    public void Click_Story() {
        M_STORY_BATTLE		mStory = m_TaskEpisode.m_M_STORY_BATTLE;
        T_STORY_BATTLE		tStory = m_TaskEpisode.m_T_STORY_BATTLE;

        // Does nothing until the story is playable (state 2 or above).
        if( tStory.m_EpisodeStateArray[mStory.m_Episode - 1] < 2 ) {
            return;
        }

        AppManager.Audio.PlaySE( eResSE.SE_CLICK );
        // Queues a boot menu entry that encodes the chapter and episode, e.g. chapter 2 episode 5
        // gives "Pop:EpisodeWindow_TW:2:5".
        SingletonSceneBase< Scene_MenuCube >.Instance.PushBootMenu( "Pop:EpisodeWindow_TW:" + mStory.m_Chapter + ":" + mStory.m_Episode );

        // シナリオシーン遷移フラグ
        Scene_Scenario.SetScenarioEpisode( 0, mStory.m_Chapter, mStory.m_Episode );
    }
    // コインボタン押下
    public void Click_Coin( ) {
        // No state check here; the coin check happens inside Start_StoryBattle.
        Start_StoryBattle();
    }

    // クイックバトルボタン押下(通常)
    public void Click_Energy( int type ) {
        // 再生
        AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

        M_STORY_BATTLE		mStory		= m_TaskEpisode.m_M_STORY_BATTLE;
        T_STORY_BATTLE		tStory		= m_TaskEpisode.m_T_STORY_BATTLE;

        int needEnergy = mStory.m_EnergyNum;

        m_Type = type;

        if( m_Type != 0 ) {
            needEnergy = mStory.m_EnergyNum10;
        }

        // The confirmation appears only for cleared episodes. Choosing YES calls
        // Setup_QuickBattle, which reads m_Type.
        if( tStory.m_EpisodeStateArray[mStory.m_Episode - 1] >= 3 ) {
            GameObject popupWindowObj = SingletonSceneBase< Scene_MenuCube >.Instance.PopupCreate( "Menu_MessagePopup" );
            popupWindowObj.name = "Menu_MessagePopup";

            string[] cont = new string[] { "mesEpsode_Quick_UseEnegyYesNo", "mesEpsode_Quick10_UseEnegyYesNo" };

            popupWindowObj.GetComponent<Menu_MessagePopup>().SetFunc( Setup_QuickBattle, true );
            // The selected message template gets the energy cost as its first format argument.
            popupWindowObj.GetComponent<Menu_MessagePopup>().AddMessage( string.Format( M_MESSAGE_MULTI_DICT.GetText( cont[m_Type] ), needEnergy.ToString() ) );
            popupWindowObj.GetComponent<Menu_MessagePopup>().SetMode( Menu_MessagePopup.eMode.YES_NO );
        }
    }
    private void Start_StoryBattle() {
        M_STORY_BATTLE		mStory		= m_TaskEpisode.m_M_STORY_BATTLE;
        T_STORY_BATTLE		tStory		= m_TaskEpisode.m_T_STORY_BATTLE;

        T_USER_DATA userData = AppManager.GameData.GetUserData();

        int episodeState = tStory.m_EpisodeStateArray[mStory.m_Episode - 1];

        // 初クリアフラグの設定
        bool is1stClear = false;
        // States 2 and above pass true for both flags.
        if( episodeState >= 2 ) {
            is1stClear = true;
        }

        // Starts the battle when coins cover the cost, then logs an item_use event built from the
        // item master with ID 30 and the coin cost.
        if( mStory.m_CoinNum <= userData.GetCoin() ) {
            SingletonSceneBase< Scene_MenuCube >.Instance.ClickStoryStart(
                mStory.m_Chapter,
                mStory.m_Episode,
                mStory.m_StageID,
                m_SelectDeckNo,
                is1stClear,
                is1stClear
            );

            // ログ送信
            M_ITEM temp = M_ITEM_DICT.Instance.Find( 30 );
            Firebase.Analytics.Parameter Param_id = new Firebase.Analytics.Parameter( "id", ( long )( temp.m_ItemID ) );	//アイテムID（任意）
            Firebase.Analytics.Parameter Param_num = new Firebase.Analytics.Parameter( "num", ( long )( mStory.m_CoinNum ) );	//消費アイテム数
            Firebase.Analytics.Parameter Param_route = new Firebase.Analytics.Parameter( "route", "story" );	//場所（任意）
            Firebase.Analytics.Parameter Param_name = new Firebase.Analytics.Parameter( "name", temp.m_Name_JP );	//アイテム名
            Firebase.Analytics.FirebaseAnalytics.LogEvent( "item_use", Param_id, Param_num, Param_route, Param_name );

            return;
        }

        T_ITEM item = new T_ITEM();
        item.m_ItemID = (int)ITEM_ID.COIN;
        // Asks the shortage window for the deficit, e.g. a cost of 10 with 4 held gives 6.
        item.m_Num = mStory.m_CoinNum - userData.GetCoin();

        SingletonSceneBase< Scene_MenuCube >.Instance.PopupCreate( "Menu_LackWarningWindow" ).GetComponent<Menu_LackWarningWindow>().SetupSearchItem( item );
    }
    /// <summary>
    /// Runs as the confirmation callback. It recomputes the energy cost from m_Type because the
    /// callback receives no arguments.
    /// </summary>
    private void Setup_QuickBattle() {
        M_STORY_BATTLE		mStory		= m_TaskEpisode.m_M_STORY_BATTLE;
        T_STORY_BATTLE		tStory		= m_TaskEpisode.m_T_STORY_BATTLE;

        T_USER_DATA userData = AppManager.GameData.GetUserData();

        int episodeState = tStory.m_EpisodeStateArray[mStory.m_Episode - 1];

        int needEnergy = mStory.m_EnergyNum;
        if( m_Type != 0 ) {
            needEnergy = mStory.m_EnergyNum10;
        }
        if( needEnergy <= userData.GetEnergy() ) {
            Start_QuickBattle( m_Type );
            return;
        }

        T_ITEM item = new T_ITEM();
        item.m_ItemID = (int)ITEM_ID.ENERGY;
        // Asks the shortage window for the energy deficit, e.g. 30 needed with 12 held gives 18.
        item.m_Num = needEnergy - userData.GetEnergy();

        SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate( "Menu_LackWarningWindow" ).GetComponent<Menu_LackWarningWindow>().SetupSearchItem( item );
    }
    private void Start_QuickBattle( int type ) {
        M_STORY_BATTLE		mStory		= m_TaskEpisode.m_M_STORY_BATTLE;
        T_STORY_BATTLE		tStory		= m_TaskEpisode.m_T_STORY_BATTLE;

        int episodeState = tStory.m_EpisodeStateArray[mStory.m_Episode-1];

        // Rechecks the cleared state, so an uncleared episode sends nothing.
        if( episodeState >= 3 ) {
            // Input stays blocked until Update sees the response and unmasks it.
            MaskBlock( true );

            m_TaskQuick = new SERVER_TASK_QUICK( mStory.m_Chapter, mStory.m_Episode , type );
            m_TaskQuick.Request();

            // The result window opens immediately and is stored on the task, so Update can fill it
            // when the response arrives.
            GameObject popupWindowObj = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate( "Battle_ResultRewardWindow" );
            m_TaskQuick.m_ResultRewardWindow = popupWindowObj.GetComponent<Battle_ResultRewardWindow>();

            m_TaskQuick.m_ResultRewardWindow.SetupWindow( "mesBattle_Rewards_Title" );

            // ログ送信
            M_ITEM temp = M_ITEM_DICT.Instance.Find( 100 );
            Firebase.Analytics.Parameter Param_id = new Firebase.Analytics.Parameter( "id", ( long )( temp.m_ItemID ) );	//アイテムID（任意）
            // The logged amount follows the type: 0 gives the single-run cost and any other value
            // gives the ten-run cost.
            Firebase.Analytics.Parameter Param_num = new Firebase.Analytics.Parameter( "num", ( long )( ( type == 0 ) ? mStory.m_EnergyNum : mStory.m_EnergyNum10 ) );	//消費アイテム数
            Firebase.Analytics.Parameter Param_route = new Firebase.Analytics.Parameter( "route", "story" );	//場所（任意）
            Firebase.Analytics.Parameter Param_name = new Firebase.Analytics.Parameter( "name", temp.m_Name_JP );	//アイテム名
            Firebase.Analytics.FirebaseAnalytics.LogEvent( "item_use", Param_id, Param_num, Param_route, Param_name );

            return;
        }
    }
    // デッキビュー
    public void Click_Deck_Arrow( int dir ) {
        // The arrows are ignored while any slot is still animating.
        for( int i = 0; i < 8; ++i ) {
            Menu_EpisodeDeckUnit		deckUnit		= m_Node_DeckList.transform.GetChild( i ).GetComponent<Menu_EpisodeDeckUnit>();
            if( deckUnit.IsChange() ) {
                return;
            }
        }
        m_SelectDeckNo += dir;
        // Wraps around, e.g. with 5 slots, 0 - 1 becomes 4 and 4 + 1 becomes 0. This handles an
        // overshoot of one step in either direction.
        if( m_SelectDeckNo < 0 ) {
            m_SelectDeckNo = AppManager.UserData.GetDeckSlotNum() - 1;
        } else if( m_SelectDeckNo >= AppManager.UserData.GetDeckSlotNum() ) {
            m_SelectDeckNo = 0;
        }

        UpdateDeckName();

        for( int i = 0; i < 8; ++i ) {
            int unitID = AppManager.UserData.GetDeckSlotUnitID( m_SelectDeckNo, i );

            // 順序を逆に
            int idx = i;
            if( dir < 0 ) {
                idx = 7 - i;
            }

            // 再生速度を調節
            float spd = 0.0f;
            // The delays form two rows of four: idx 0 to 3 give 0, 0.1, 0.2, 0.3 and idx 4 to 7
            // give 0.1, 0.2, 0.3, 0.4.
            if( idx < 4 ) {
                spd = 0.1f * idx;
            } else {
                spd = 0.1f + 0.1f * ( idx - 4 );
            }

            Menu_EpisodeDeckUnit deckUnit = m_Node_DeckList.transform.GetChild( i ).GetComponent<Menu_EpisodeDeckUnit>();
            deckUnit.Change( dir, spd, unitID );
        }

        // 再生
        AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
    }

    public void Click_Deck_Open() {
        // Refills all eight slots from the current deck before showing them, so the list matches
        // m_SelectDeckNo.
        for( int i = 0; i < 8; ++i ) {
            int unitID = AppManager.UserData.GetDeckSlotUnitID( m_SelectDeckNo, i );
            m_Node_DeckList.transform.GetChild( i ).GetComponent<Menu_EpisodeDeckUnit>().Setup_User( unitID );
        }

        // Activates the deck window's parent before ReStart so the animation runs on a visible
        // object.
        m_Node_DeckWindow.transform.parent.gameObject.SetActive( true );
        m_Node_DeckWindow.ReStart();

        // 再生
        AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
    }

    public void Click_Deck_Close() {
        // Closes through the window's own close routine with the close sound.
        m_Node_DeckWindow.ActiveClose( eResSE.SE_WIN_CLOSE );
    }

    public void Click_FeatureDiagram() {
        SingletonSceneBase<Scene_MenuCube>.Instance.PopFeatureDiagramWindow();
    }
}
