/*
 * Holds the game-wide shared state in one Unity component: the loaded player data, the current
 * battle room and the rule derived from it, and a polled load state machine, plus thin lookups
 * into the master-data dictionaries. Init selects a practice room; afterwards SetBattleRoomType
 * builds a fresh room per battle type and immediately refreshes the rule, and SetStage and SetSeed
 * patch that room in place. Loading is started by Load_Start and advanced by calling Load_End
 * repeatedly until it returns true, after which IsLoadStateOK tells success from failure. Unit
 * queries combine an owned T_UNIT_DATA with its M_UNIT_PARAM master entry to build a UNIT_INFO.
 */
using UnityEngine;
using Firebase.Analytics;
using Firebase.Crashlytics;

/****************************************************************
■ 共通ゲームデータ
 ****************************************************************/
public class GameData : MonoBehaviour
{

	//***********************************************************
	// public
	//***********************************************************
	//-----------------------------------------------------------
	// Resources
	//-----------------------------------------------------------
	[SerializeField] Sprite m_LoadingCircle;//ローディングサークル

	public Sprite GetLoadingSprite() { return m_LoadingCircle; }
	public Texture GetLoadingTexture() { return m_LoadingCircle.texture; }

	/// <summary>
	/// Reads the display name out of the loaded user profile, so it only holds meaningful data once
	/// Load_End has reached the OK state.
	/// </summary>
	public string PlayerName
	{
		get { return m_UserData.m_T_USER_PROFILE.m_DisplayName; }
	}
	public int UserID
	{
		get { return AppPlayerPrefs.UserID; }
	}
	/// <summary>
	/// Plain stored flags; nothing in this class sets or reads them except through these accessors.
	/// </summary>
	public bool UserData_Dirty
	{
		get { return m_UserData_Dirty;}
		set { m_UserData_Dirty = value;}
	}
	public bool MasterData_Dirty
	{
		get { return m_MasterData_Dirty; }
		set { m_MasterData_Dirty = value; }
	}

	//-----------------------------------------------------------
	// ロード管理
	//-----------------------------------------------------------
	public enum eLoadState
	{
		NONE = 0,
		USER_DATA,
		ERROR,
		OK
	}
	/// <summary>
	/// Starts at NONE; Load_Start resets it to NONE and Load_End advances it to USER_DATA and then
	/// to OK or ERROR.
	/// </summary>
	eLoadState m_LoadState = eLoadState.NONE;

	public eLoadState GetLoadState()
	{
		return m_LoadState;
	}
	public bool IsLoadStateOK()
	{
		return ( m_LoadState == eLoadState.OK );
	}

	BattleRoom m_BattleRoomNow = new BattleRoom();
	BattleRoom m_BattleRoomWork = new BattleRoom();	//選択状態の一時保存用
	M_BATTLE_RULE m_BattleRuleNow = new M_BATTLE_RULE();

	//戦闘結果
	public enum eBattleResult {
		DRAW = 0,
		WIN,
		LOSE,
		/// <summary>
		/// LOSS is an alias of LOSE, so both names compare equal and share the value 2.
		/// </summary>
		LOSS = LOSE,
	}

	//-----------------------------------------------------------
	// ゲーム戦闘ルール
	//-----------------------------------------------------------
	public BattleRoom GetBattleRoom() { return m_BattleRoomNow; }

	/// <summary>
	/// Stores a clone of the given room rather than the caller's instance, so later changes to the
	/// passed object do not leak into the current room.
	/// </summary>
	private void SetBattleRoom( BattleRoom roomData )
	{
		m_BattleRoomNow = roomData.Clone();
	}

	public void SetBattleRoomName( string _name ) {
		m_BattleRoomNow.m_RoomName = _name;
	}

	public void SetBattleRoomType( eBattleType battleType )
	{
		// Battle types not handled by the switch keep this default-constructed room.
		BattleRoom p2 = new BattleRoom();

		switch(battleType)
		{
		case eBattleType.PRACTICE:
			{
				// Rule IDs by type: PRACTICE, STORY, EVENT_SARA and TUTORIAL use 0; ARENA,
				// FRIEND_SINGLE, TOURNAMENT and LIMITED_EVENT use 1; FREE_MULTI and FRIEND_MULTI
				// use 2. Every case reads the arena rank and arena point count from the loaded
				// user data and starts at stage 1 with no retries.
				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 0,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;

		case eBattleType.STORY:
			{
				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 0,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;

		case eBattleType.ARENA:
			{
				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 1,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;

		case eBattleType.FREE_MULTI:
			{
				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 2,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;

		case eBattleType.FRIEND_SINGLE:
			{
				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 1,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;

		case eBattleType.FRIEND_MULTI:
			{
				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 2,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;

		case eBattleType.TOURNAMENT:
			{

				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 1,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;
		case eBattleType.LIMITED_EVENT:
			{
				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 1,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;
		case eBattleType.EVENT_SARA:
			{
				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 0,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;
		case eBattleType.TUTORIAL:
			{
				p2 = new BattleRoom()
				{
					m_BattleType = battleType,
					m_BattleRuleID = 0,
					m_ArenaRank = AppManager.UserData.m_T_ARENA_RANK.m_RankID,
					m_ArenaPoint = AppManager.UserData.GetHaveItemNum(ITEM_ID.ARENA_POINT),
					m_RetryCount = 0,
					m_GameStage = 1
				};
			}
			break;
		}

		// The whole room object is replaced, so any name, stage or seed set earlier is lost; call
		// SetBattleRoomName, SetStage and SetSeed after choosing the type.
		SetBattleRoom(p2);
		SetBattleRule();
	}

	public M_BATTLE_RULE GetBattleRule() { return m_BattleRuleNow; }
	public void SetBattleRule() {
		// Must follow every room replacement so the cached rule matches the current room's rule
		// ID; SetBattleRoomType does this itself.
		m_BattleRuleNow = GetBattleRoom().GetRule();
	}

	//-----------------------------------------------------------
	// UserData
	//-----------------------------------------------------------
	T_USER_DATA m_UserData = new T_USER_DATA();
	public T_USER_DATA GetUserData() { return m_UserData; }

	/// <summary>
	/// Changes only the current room, so it has to be called after SetBattleRoomType.
	/// </summary>
	public void SetStage(int stage)
	{

		m_BattleRoomNow.m_GameStage = stage;
	}

	public void SetSeed(int _seed) {
		m_BattleRoomNow.m_Seed = _seed;
	}


	public int GetDeckSlotNum() { return m_UserData.GetDeckSlotNum(); }	//デッキスロット数を取得
	public T_DECK GetDeckSlot(int index) { return m_UserData.GetDeckSlot(index); } // スロットデータの取得

	public int GetDeckNum() { return m_UserData.GetDeckNum(); }	//デッキ人数を取得

	public int GetHaveUnitNum() { return m_UserData.GetHaveUnitNum(); }
	public T_UNIT_DATA GetHaveUnitIndex(int index) { return m_UserData.GetHaveUnitIndex(index); }
	public T_UNIT_DATA FindHaveUnitID(int id) { return m_UserData.FindHaveUnitID(id); }
	public bool IsHaveUnitID(int unit_id) { return m_UserData.IsHaveUnitID(unit_id); }

	//-----------------------------------------------------------
	// MasterData
	//-----------------------------------------------------------
	public M_UNIT_PARAM GetUnitParam(int unit_id) { return M_UNIT_PARAM_DICT.Instance.Find(unit_id); }
	public M_UNIT_ANIM GetUnitAnim(int unit_id) { return M_UNIT_ANIM_DICT.Instance.Find(unit_id); }
	public M_SKILL_DATA GetSkillData(SkillType skill_id) { return M_SKILL_DATA_DICT.Instance.Find(skill_id); }
	public M_STORY_BATTLE_STAGE GetStoryBattleStage(int chapter, int episode){ return M_STORY_BATTLE_STAGE_DICT.Instance.Find(chapter, episode);}
	public M_TAG_MATCH_DATA GetTagMatchData(int no) { return M_TAG_MATCH_DATA_DICT.Instance.Find(no); }
	public M_EVENT_SARA GetEventSara(int no) { return M_EVENT_SARA_DICT.Instance.Find(no); }
	public M_TUTORIAL_BATTLE_STAGE GetTutorialBattleStage(string stage_id) { return M_TUTORIAL_BATTLE_STAGE_DICT.Instance.Find(stage_id); }
	public M_BATTLE_USER_INFO GetBattleUserInfo(int tbl_id) { return M_BATTLE_USER_INFO_DICT.Instance.Find(tbl_id); }

    //次のクラスに行くのに必要なクラス保有数を取得する
    //positiveがプラスの場合しかカウントしない
    public int GetUnitRemain(int id) {
		// Without master data for the ID the answer stays 0.
		M_UNIT_PARAM p1 = GetUnitParam(id);
		int ans = 0;
		if(p1 != null) {
			int classic = p1.m_ClassID;
			// For an owned unit the count starts from its current class and its held duplicates
			// (m_Overlap) are subtracted; an unowned unit starts from the master class with
			// nothing subtracted.
			T_UNIT_DATA p2 = FindHaveUnitID(id);
			if(p2 != null) {
				classic = p2.m_ClassID;
				ans -= p2.m_Overlap;
			}
			// Sums the requirement of every class step from the current class up to class 4. For
			// example, from class 2 with step requirements of 5, 5 and 10 and an overlap of 3, the
			// answer is 20 - 3 = 17.
			for( ;classic < 5;classic ++) {
				// Takes the second entry of the step's material item-number JSON array as that
				// step's required count.
				int[] p3 = JsonHelper.ArryFromJson<int>(M_STEP_PTN_LIST.Instance.FindStep_Class(p1.m_PTN_ID_Class,classic,0).m_Material_ItemNumJson);
				ans += p3[1];
			}
			// A surplus of duplicates would make the answer negative, so it is clamped to 0.
			if(ans < 0) {
				ans = 0;
			}
		}
		return ans;
	}

	//-----------------------------------------------------------
	// 作成要素
	//-----------------------------------------------------------
	//指定したユニットIDのユニット情報を作成する(スキル・レベル等も反映される)
	public UNIT_INFO FindUnitInfo( int id )
	{
		// Returns null for a unit the player does not own; use FindMakeUnitInfo when a preview of
		// an unowned unit is needed.
		T_UNIT_DATA p1 = FindHaveUnitID( id ); // 今のプレイヤーのデータの取得

		UNIT_INFO pUnitInfo = null;
		if( p1 != null )
		{
			M_UNIT_PARAM m3;
			m3 = GetUnitParam( id );

			pUnitInfo = new UNIT_INFO();//情報を作成する
			pUnitInfo.SetDataParam( p1, m3 );
			pUnitInfo.BattleCalcSetup( 0 );
		}
		return pUnitInfo;
	}
	/// <summary>
	/// Unlike FindUnitInfo, an unowned unit is given a temporary T_UNIT_DATA that carries only the
	/// ID and the master class, so it still yields a UNIT_INFO; this relies on master data existing
	/// for the ID.
	/// </summary>
	public UNIT_INFO FindMakeUnitInfo( int id )
	{
		T_UNIT_DATA p1 = FindHaveUnitID( id );
		if( p1 == null )
		{
			p1 = new T_UNIT_DATA();
			p1.m_UnitID = id;
			p1.m_ClassID = GetUnitParam( id ).m_ClassID;
		}

		UNIT_INFO p2 = null;
		if( p1 != null )
		{
			M_UNIT_PARAM m3;
			m3 = GetUnitParam( id );

			p2 = new UNIT_INFO();
			p2.SetDataParam( p1, m3 );
			p2.BattleCalcSetup( 0 );
		}
		return p2;
	}

	/// <summary>
	/// 保有ユニットの特定の番号のパラメータを取る
	/// </summary>
	public M_UNIT_PARAM GetHaveUnitParam( int index )
	{
		//保有ユニットの()番目のパラメータを返す
		//保有ユニットの()番目の番号かユニットのIDを探す
		return GetUnitParam( GetHaveUnitIndex( index ).m_UnitID );
	}

	//-----------------------------------------------------------
	// ロード管理
	//-----------------------------------------------------------
	public void Init()
	{
		// Gives the component a usable room and rule before any battle type is chosen.
		SetBattleRoomType( eBattleType.PRACTICE );
	}

	public bool Load_Start()
	{
		// Must be called before polling Load_End so the first poll starts a fresh user-data load.
		m_LoadState = eLoadState.NONE;

		return true;
	}
	/// <summary>
	/// Meant to be called repeatedly: returns false while loading is in progress and true once the
	/// state is OK or ERROR, leaving the state unchanged from then on.
	/// </summary>
	public bool Load_End()
	{
		//待避ステートも出来る
		switch( m_LoadState )
		{
		// First poll starts the asynchronous user-data load and returns false.
		case eLoadState.NONE: //ゲームデータ取得開始
			m_UserData.LoadUserData();
			m_LoadState = eLoadState.USER_DATA;
		break;

		case eLoadState.USER_DATA: //ゲームデータロード
			// Keeps returning false until the last user-data task has ended.
			if( m_UserData.IsLastTask_End() )
			{
				if( m_UserData.IsLastTask_StateOK() )
				{
					// Applies the language stored in the profile to the app before the load is
					// reported as done.
					SingletonMonoBehaviour<AppManager>.Instance.Language = (eLanguage)m_UserData.m_T_USER_PROFILE.m_Language;

					// Crashlyticsに人ID登録
					Crashlytics.SetUserId(AppConfig.cServerType.ToString() + "_" + m_UserData.m_UserID);
					// For admin accounts, analytics collection is turned off before the state
					// becomes OK; other accounts go straight to OK.
					if(  m_UserData.IsAdminUser() )
					{

						Debug.Log( "This user is administrator. Firebase Analytics logging was disabled.");
						FirebaseAnalytics.SetAnalyticsCollectionEnabled(false);
						m_LoadState = eLoadState.OK;
					} else
						m_LoadState = eLoadState.OK;
				}
				else
					m_LoadState = eLoadState.ERROR;
			}
			// A failed last task moves the state to ERROR, which the next poll reports as
			// finished.
			break;

		default:
			//ロード完了またはエラー
			return true;
		}

		//ロード終了していなかったら常に倒す
		return false;
	}

	//-----------------------------------------------------------
	// 暫定
	//-----------------------------------------------------------
	public int InDeckNo( int id )
	{
		// Scans slots 0 up to the deck size in the currently selected deck and returns the first
		// slot holding the ID, or -1 when the ID is not in that deck.
		int deckMax = GetDeckNum();//デッキの数
		for(int i = 0;i < deckMax ;i ++)
		{
			if( m_UserData.m_T_DECK[m_UserData.m_T_USER_PROFILE.m_DeckSelected].m_UnitID[i] == id )
			{
				return i;
			}
		}

		return -1;
	}

	public bool IsDeck( int id )
	{
		if( InDeckNo( id ) == -1 ) return false;
		return true;
	}
	//-----------------------------------------------------------
	// private
	//-----------------------------------------------------------
	void Init_UserData()
	{
		// Replaces the user data with an empty instance, discarding anything loaded.
		m_UserData = new T_USER_DATA();
	}
	//-----------------------------------------------------------
	// init
	//-----------------------------------------------------------
	bool m_UserData_Dirty;
	bool m_MasterData_Dirty;
}
