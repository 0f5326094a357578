/*
 * Wraps Photon networking for battle matchmaking: connecting, reading room custom properties, and
 * choosing whether to create or join a room. On each lobby room-list update,
 * OnReceivedRoomListUpdate does one of three things. It creates a room through CreateCustomRoom,
 * or it enters a serving-battle mode, or it joins the first listed room whose properties match the
 * local BattleRoom and arena rules. Room state lives in custom properties under string keys, and
 * the acceptance value is an ACCEPTANCE_TYPE string indexed by eAcceptance. m_SinglePlayStart and
 * m_ServingBattle are set during connection, joining and list updates, and read by IsRoomUserMax
 * and GetServingBattleFlag. Static helpers keep the last room name and stage in player prefs.
 */
using UnityEngine;
using System.Collections.Generic;

using ROOM_DATA = ExitGames.Client.Photon.Hashtable;
using ExitGames.Client.Photon;

public class PhotonConnectManager : Photon.MonoBehaviour
{
    /// <summary>
    /// Values index ACCEPTANCE_TYPE, so OPEN is "open", BATTLE_INIT "init", START "start" and CLOSE
    /// "close". A new member needs a string at the same position in that array.
    /// </summary>
    public enum  eAcceptance
    {
        OPEN = 0,
        BATTLE_INIT,
        START,
        CLOSE,
    }
    /// <summary>
    /// These strings are stored under the Acceptance room property and compared when filtering
    /// rooms in OnReceivedRoomListUpdate.
    /// </summary>
    private readonly string[] ACCEPTANCE_TYPE = { "open", "init", "start", "close" };

    //===================================================
    public string messageText = "";

    public int send_count = 0;

    public int recv_count = 0;

    //===================================================
    public int		NET_MAX = 1000;

    //===================================================
    public int		VIEW_MAX = 10;

    string rejoinRoomName = "";

    public bool pause_flg;


    public int send_offset = 0;
    public int recv_offset = 0;

    bool rejoinFlag = false;

    //==================================================================
    public class ROOM_MONITOR_INFO
    {
        public string name;
        public bool   open;
        public int    count;
        public bool   check_flg;
    }
    public List<ROOM_MONITOR_INFO> m_RoomMonitorInfo = new List<ROOM_MONITOR_INFO>();

    //==================================================================
	public static string MakeRoomName()
    {
        // Combines the current time, to the second, with the user ID padded to eight digits. A
        // user ID of 42 gives a name ending in _00000042. Two names made by the same user within
        // one second are identical.
        string _datetime = AppDateTime.GetNow().ToString("yyyyMMddHHmmss");
        int    _userID = AppManager.UserData.m_UserID;
        
        return string.Format("{0}_{1:D8}", _datetime, _userID);
    }

    private const int PLAYER_TTL = 180000;
    private const int EMPTYROOM_TTL =  0;

    /// <summary>
    /// 0 means no serving battle. OnReceivedRoomListUpdate writes 1 for a beginner battle and 2 for
    /// a losing-streak battle. Disconnect is the only shown reset to 0.
    /// </summary>
    private int m_ServingBattle = 0;
    private const string PROPERTY_ROOM_OWNER_ID = "OwnerID";
	private const string PROPERTY_ACCEPTANCE_ROOM = "Acceptance";

    // 募集人数
    private const string PROPERTY_MAX_PLAYER_NUM = "MaxPlayerNum";

    //==================================================================
    private bool m_SinglePlayStart = false;
    /// <summary>
    /// Set as soon as Connect starts, not when Photon confirms the connection. Only Disconnect
    /// clears it, so IsConnect reports what was requested rather than Photon's actual state.
    /// </summary>
    private bool m_ConnectFlg = false;
    private float m_ScrollPos;

    void Start()
    {
        pause_flg = false;

	    m_SinglePlayStart = false;
    }

    public bool GetPauseState()
    {
        return pause_flg;
    }

    //==================================================================
    public void QueStart()
    {
	}

    //==================================================================
    public void QueStop()
    {
	}

   /// <summary>
	/// サーバーへの接続を行います.
	/// </summary>
	public void Connect(string name)
	{
		// Cleared here and set again in OnJoinedRoom when single play is on, so IsRoomUserMax does
		// not see a previous session's single-play start.
		m_SinglePlayStart = false;

		// Networked objects of players who leave stay in the room instead of being removed
		// automatically.
		PhotonNetwork.autoCleanUpPlayerObjects = false;
		// Connects with the project's Photon settings. The game-version string keeps clients with
		// different strings apart.
		PhotonNetwork.ConnectUsingSettings("v1.0");			
		PhotonNetwork.playerName = name;

        m_ConnectFlg = true;
	}

	/// <summary>
	/// サーバーとの接続を切断します.
	/// </summary>
	public void Disconnect()
    {
        PhotonNetwork.Disconnect();

        // Cleared so the next session's matchmaking does not report an old serving-battle mode.
        m_ServingBattle = 0;
        m_ConnectFlg = false;
    }

    public bool IsConnect()
    {
        return m_ConnectFlg;
    }

    public bool isMaster()
	{
		return PhotonNetwork.isMasterClient;
	}

    public int GetReliableCommandCount()
    {
        return PhotonNetwork.ResentReliableCommands;
    }

	/// <summary>
	/// 自分のインスタンスIDを取得します.
	/// </summary>
	public int GetPlayerID()
	{
		return PhotonNetwork.player.ID;
	}

	/// <summary>
	/// ルームの人数を取得します.
	/// </summary>
	public int GetRoomUserCount()
	{
        if (PhotonNetwork.inRoom)
        {
            Room _room = PhotonNetwork.room;
            if (_room == null) { return 0; }
            return _room.PlayerCount;
        }

        return 0;
	}

	/// <summary>
	/// オーナーのユーザIDを取得します.
	/// </summary>
	/// <returns>The room owner user ID.</returns>
	public int GetRoomOwnerUserID()
	{
		// Falls back to the local user ID when not in a room, when the room is null, or when the
		// room has no OwnerID. A caller cannot tell these cases apart from actually owning the
		// room.
		int ret = AppManager.GameData.UserID;
		if( PhotonNetwork.inRoom == true ) {
			Room _room = PhotonNetwork.room;
			if ( _room == null ) { return ret; }
			ROOM_DATA props = _room.CustomProperties;
			if ( props.ContainsKey( PROPERTY_ROOM_OWNER_ID ) == true ) {
				// The cast expects OwnerID to be stored as an int, as both room-creation paths
				// here do.
				ret = (int)props[PROPERTY_ROOM_OWNER_ID];
			}
		}
        return ret;
	}

	/// <summary>
	/// 部屋に入っているかを取得します.
	/// </summary>
	/// <returns>The joined room.</returns>
	public bool IsJoinedRoom()
	{ return PhotonNetwork.inRoom; }

	/// <summary>
	/// 部屋の最大ユーザ数を取得します.
	/// </summary>
	/// <returns>The room max user count.</returns>
	public int GetRoomMaxUserCount()
	{
		if( PhotonNetwork.inRoom == true ) {
            Room _room = PhotonNetwork.room;
            if (_room == null) { return 0; }
            if( _room.CustomProperties.ContainsKey( PROPERTY_MAX_PLAYER_NUM ) == true ) {
                // MaxPlayerNum holds the battle rule's human player count as an int. The method
                // returns 0 when the key is absent or when not in a room.
                return (int)_room.CustomProperties[PROPERTY_MAX_PLAYER_NUM];
            }
        }
        return 0;
	}

	/// <summary>
	/// 部屋の募集状態を取得します
	/// </summary>
	/// <returns>The room acceptance state.</returns>
	public int GetRoomState()
	{
		if( PhotonNetwork.inRoom == true ) {
			// Returns 0 for "open", 1 for "close", and -1 for "init", "start", a missing value or
			// being outside a room. This numbering is separate from eAcceptance, where CLOSE is 3.
			string val = (string)PhotonNetwork.room.CustomProperties[PROPERTY_ACCEPTANCE_ROOM];
			if( val == "open" )
			{
				return 0;
			}
			else
			if( val == "close" )
			{
				return 1;
			}

		}
		
        return -1;
	}


	/// <summary>
	/// 部屋の名前を取得します
	/// </summary>
	public string GetRoomName()
	{
		if( PhotonNetwork.inRoom == true ) {
            Room _room = PhotonNetwork.room;
            if (_room == null) { return ""; }
            return _room.Name;
        }
        return "";
	}

	public bool IsRoomUserMax()
	{
		if( PhotonNetwork.inRoom == true ){
			Room _room = PhotonNetwork.room;
			if ( _room != null )
			{
				if ( _room.CustomProperties.ContainsKey( PROPERTY_MAX_PLAYER_NUM ) == true ) {
					int _roomMax = (int)_room.CustomProperties[PROPERTY_MAX_PLAYER_NUM];
					int _roomCount = _room.PlayerCount;

					// A spectator counts one extra player when the room's SinglePlay flag is "1".
					if ( IsWatching() == true )
					{
						if( _room.CustomProperties.ContainsKey( "SinglePlay" ) == true )
						{
							// CreateCustomRoom stores SinglePlay as the string "1" or "0", hence
							// the parse.
							if( int.Parse((string)_room.CustomProperties["SinglePlay"]) == 1 )
							{
								_roomCount++;
							}
						}
					}

					// Checked in order. A player whose single play has started is full at exactly
					// 1. A player in normal play is full when the count equals MaxPlayerNum. A
					// spectator in normal play is full only when the count exceeds MaxPlayerNum.
					// For example, a spectator in a single-play room with MaxPlayerNum 2 and one
					// player counts 2, which is not above 2, so the result is false.
					if( IsWatching() == false && m_SinglePlayStart == true && _roomCount == 1 ){
						return true;
					}
					else
					if( IsWatching() == false && m_SinglePlayStart == false && _roomCount == _roomMax ){
						return true;
					}
					else
					if( IsWatching() == true && m_SinglePlayStart == false && _roomCount > _roomMax ){
						return true;
					}
					else
					if( IsWatching() == false && m_SinglePlayStart == false ){
						return false;
					}
				}
			}
		}
		// Reached when not in a room, when MaxPlayerNum is missing, or when no rule above matched.
		return false;
	}

	public int GetServingBattleFlag()
	{
		return m_ServingBattle;
	}

    /// <summary>
    /// ルームに再入出来るか
    /// </summary>
    public bool IsRejoin()
    {
        return rejoinFlag;
    }

    /// <summary>
    /// ルームに再入場する
    /// </summary>
    public void RejoinRoom()
    {
        if( IsRejoin() == true )
        {
            PhotonNetwork.ReJoinRoom(rejoinRoomName);
        }
    }


    /// <summary>
    /// 部屋の募集状態をかえる
    /// </summary>
    public void SetAcceptanceMode( eAcceptance _mode )
    {
        // Only the Acceptance key is sent, and Photon merges it into the room's existing
        // properties, so the values set at creation remain. Room-list filtering admits players
        // only to "open" rooms and spectators only to "start" rooms. Outside a room the call does
        // nothing.
        if (PhotonNetwork.inRoom)
        {
            ROOM_DATA roomParam = new ROOM_DATA();

            roomParam[PROPERTY_ACCEPTANCE_ROOM] = ACCEPTANCE_TYPE[ (int)_mode ];

            PhotonNetwork.room.SetCustomProperties(roomParam);
        }
    }

    public bool IsWatching()
    {
        return AppGlobalParam.m_WatchingMode;
    }

    /// <summary>
    /// 更新
    /// </summary>
	void Update()
    {
	}


    /// <summary>
    /// ロビーに入った時に呼ばれる
    /// </summary>
    void OnJoinedLobby()
	{
		
	}


    /// <summary>
    /// Photonに接続した時に呼ばれる
    /// </summary>
    void OnConnectedToPhoton()
    {
	}

    /// <summary>
    /// Photonから切断された時に呼ばれる
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        // Reports a disconnect error only when the battle scene exists and its IsHumanBattleMain
        // is true. Disconnects at any other time are ignored here.
        if (SingletonSceneBase<Scene_Battle>.IsInstance() == true && SingletonSceneBase<Scene_Battle>.Instance.IsHumanBattleMain() == true)
        {
            SingletonSceneBase<Scene_Battle>.Instance.SetErrorDisconnected();
        }
    }

	void OnMasterClientSwitched(PhotonPlayer newMasterClient){
		int ids = newMasterClient.ID;
	}

    private int GetArenaPointLimit( int _retryCount )
    {
    	// レートによるマッチング制限
    	int ptLimit	= int.MaxValue;
		// Scans the whole table and keeps the last entry whose RetryCount is above the given
		// count, so table order decides the result. int.MaxValue, meaning no limit, is returned
		// when no entry applies. Example: with entries (RetryCount 3, limit 100) then (RetryCount
		// 6, limit 300), a count of 2 matches both and returns 300. A count of 7 matches neither
		// and returns int.MaxValue.
		for(int i=0; i<M_SYSTEM.Setting.LIMIT_TABLE.Length; i++)
		{
			if( _retryCount < M_SYSTEM.Setting.LIMIT_TABLE[i].RetryCount )
			{ ptLimit = M_SYSTEM.Setting.LIMIT_TABLE[i].PointLimit; }
		}
		return ptLimit;
	}


    /// <summary>
    /// ロビーに参加した時に部屋一覧が更新された時に呼ばれる
    /// </summary>
    void OnReceivedRoomListUpdate()
    {
        // Each rule returns after acting, so later rules apply only when earlier ones did nothing.
        // The order is: create a room for single play, for arena rank 1, or for a friend battle
        // with ArenaPoint 100. Then an arena search may enter a serving battle. Then the list is
        // scanned for a room to join. Finally a room is created, unless spectating or the battle
        // is a friend battle with ArenaPoint 0.
        int _roomCount = PhotonNetwork.GetRoomList().Length;

        BattleRoom _room = AppManager.GameData.GetBattleRoom();
        M_BATTLE_RULE _rule = AppManager.GameData.GetBattleRule();
        // The BattleRoom's type selects the user's battle record, which the beginner and
        // losing-streak checks below read.
        T_BATTLE _battleData = AppManager.UserData.GetBattleData(_room.m_BattleType);

		//===============================================================
		// 1P/2P状態ならルームを建てる
		if( IsWatching() == false && AppGlobalParam.m_SinglePlay == true ) {
            CreateCustomRoom();
            return;
        }

		//===============================================================
		// ランクマッチでランキング１位ならルームを建てる.
		if( IsWatching() == false && _room.m_BattleType == eBattleType.ARENA ) {
			if( AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1 ) {
				CreateCustomRoom();
				return;
			}
		}

		//===============================================================
		// フレンドバトル
		if( _room.m_BattleType == eBattleType.FRIEND_SINGLE
		 || _room.m_BattleType == eBattleType.FRIEND_MULTI ) {
			// For friend battles ArenaPoint selects the role. 100 hosts immediately, 0 only
			// searches and never creates a room (see the end of this method), and any other value
			// searches and then creates.
			if( _room.m_ArenaPoint == 100 ) {
				CreateCustomRoom();
				return;
			}
		}

		//===============================================================
		// ランクマッチなら
		if( IsWatching() == false
		 && _room.m_BattleType == eBattleType.ARENA ) {

			// Serving mode is reset to 0 on AppManager first. m_ServingBattle keeps its earlier
			// value unless a check below sets it.
			SingletonMonoBehaviour<AppManager>.Instance.SetServingBattleMode( 0 );

			//===============================================================
			// 初心者バトルの規定回数を満たしていなければ
			if ( M_SYSTEM.Setting.BEGINNER_SERVING_COUNT > 0 )
			{
				int iWinLose = 0;
				// Mode 0 counts every finished battle (wins, losses and draws), while any other
				// mode counts only wins. Example: with BEGINNER_SERVING_COUNT 5, a record of 2
				// wins, 2 losses and 1 draw totals 5 in mode 0, so no beginner battle. The same
				// record totals 2 in other modes, so it does get a beginner battle.
				if ( M_SYSTEM.Setting.BEGINNER_SERVING_MODE == 0 )
				{
					iWinLose = _battleData.m_Win + _battleData.m_Lose + _battleData.m_Draw;
				}
				else
				{
					iWinLose = _battleData.m_Win;
				}

				if ( iWinLose < M_SYSTEM.Setting.BEGINNER_SERVING_COUNT )
				{
					m_ServingBattle = 1;
                	SingletonMonoBehaviour<AppManager>.Instance.SetServingBattleMode(1);
					// Returning here skips both room search and room creation.
					return;
				}
			}

			//===============================================================
			// 連敗数が指定値以上なら優遇バトルに入る
			if( M_SYSTEM.Setting.SERVING_BATTLE_COUNT != -1 ) {
				if ( _battleData.m_LossingStreak >= M_SYSTEM.Setting.SERVING_BATTLE_COUNT ) {
					m_ServingBattle = 2;
					SingletonMonoBehaviour<AppManager>.Instance.SetServingBattleMode( 2 );
					return;
				}
			}
		}

		//===============================================================
		// アリーナのルーム参加条件に自分のランクと相手のランクを含まれるようにした
		ROOM_DATA CustomProps;
		// A player may join only a room whose values equal these. Arena matches on ArenaRank and
		// other battle types on GeneralID. All values are strings, like the ones CreateCustomRoom
		// stores.
		if( _room.m_BattleType == eBattleType.ARENA ) {
			CustomProps = new ROOM_DATA() {
				{ "RoomLevel"    , _room.GetRoomVersion().ToString() },
				{ "BattleType"   , ((int)_room.m_BattleType).ToString() },
				{ "BattleRuleID" , _room.m_BattleRuleID.ToString() },
				{ "ArenaRank"    , _room.m_ArenaRank.ToString() },
			};
		}
		else {
			CustomProps = new ROOM_DATA() {
				{ "RoomLevel"    , _room.GetRoomVersion().ToString() },
				{ "BattleType"   , ((int)_room.m_BattleType).ToString() },
				{ "BattleRuleID" , _room.m_BattleRuleID.ToString() },
				{ "GeneralID"    , _room.m_GeneralID.ToString() },
			};
		}

		//===============================================================
        // 開発者設定？
		if( AppGlobalParam.m_DeveloperJoint == true || AppManager.UserData.m_T_USER_PROFILE.m_DeveloperID <= 0 ) {
			bool _account_joint = true;
			// Friend battles skip the arena eligibility checks below.
			if ( _room.m_BattleType == eBattleType.FRIEND_SINGLE 
			 ||  _room.m_BattleType == eBattleType.FRIEND_MULTI )
			{
            	_account_joint = false;
			}

			RoomInfo[] _roomList = PhotonNetwork.GetRoomList();
			foreach (RoomInfo _roomData in _roomList)
			{
				// Closed rooms are never joined. For open rooms _OPEN starts true, so a room
				// missing any of the three keys passes this first test.
				if (_roomData.IsOpen == true)
				{
					ROOM_DATA _totalProps = _roomData.CustomProperties;
                    bool      _OPEN = true;
					if( _totalProps.ContainsKey("MaxPlayerNum") == true
					 && _totalProps.ContainsKey("Acceptance") == true
					 && _totalProps.ContainsKey("SinglePlay") == true )
					{
						int    _roomMax   = (int)_totalProps["MaxPlayerNum"];
						int    _SinglePlay = int.Parse((string)_totalProps["SinglePlay"]);
						string acceptance = (string)_totalProps["Acceptance"];

						// A player may join a room that is "open", not single play, and below
						// MaxPlayerNum. A spectator may join a room that is "start" and is either
						// single play or a normal room already full. Example: a normal "start"
						// room with MaxPlayerNum 2 and 2 players admits a spectator but not a
						// player.
						_OPEN = ( ( _roomData.PlayerCount <  _roomMax && acceptance == ACCEPTANCE_TYPE[ (int)eAcceptance.OPEN ] && IsWatching() == false && _SinglePlay == 0 )
						   ||   ( ( _SinglePlay == 0  &&  _roomData.PlayerCount >= _roomMax)   || _SinglePlay == 1 )
						       && acceptance == ACCEPTANCE_TYPE[ (int)eAcceptance.START ] && IsWatching() == true );
					}

                    // With m_DebugMatch on, every check below is skipped, and the first open room
                    // passing the test above is joined.
                    if (AppGlobalParam.m_DebugMatch == false)
                    {
                        // 覗き見した時に部屋名が違えば参加しない
                        if (IsWatching() == false)
                        {
                            if (_OPEN)
                            {
                                // ゲーム内容が違ったら参加しない
                                foreach (object _key in CustomProps.Keys)
                                {
                                    if ((string)CustomProps[_key] != (string)_totalProps[_key])
                                    {
                                        _OPEN = false;
                                        break;
                                    }
                                }
                            }

                            // アリーナの場合は参加条件を満たしているかを確認する
                            if (_account_joint && _room.m_BattleType == eBattleType.ARENA)
                            {
                                // MATCHING_FREE skips the protected-user and recent-opponent
                                // checks, but the point threshold below still applies.
                                if (!M_SYSTEM.Setting.MATCHING_FREE)
                                {

                                    // 前戦った事があるユーザかどうか
                                    if (_totalProps.ContainsKey(PROPERTY_ROOM_OWNER_ID))
                                    {
                                        int _target_userId = (int)_totalProps[PROPERTY_ROOM_OWNER_ID];

                                        if (M_SYSTEM.Setting.MATCHING_PROTECT_USER)
                                        {
                                            if (AppManager.UserData.m_T_MATCHING.IsCheck_Protect(_target_userId))
                                            {
                                                _OPEN = false;
                                                continue;
                                            }
                                        }

                                        // Rejects an owner found among the first SAME_USER_COUNT
                                        // entries of the matching history. With SAME_USER_COUNT 3,
                                        // an owner at index 2 is rejected, while index 3 or not
                                        // found (-1) passes.
                                        int _matching_index = AppManager.UserData.m_T_MATCHING.IndexOf_Public(_target_userId);
                                        if (_matching_index >= 0 && _matching_index < M_SYSTEM.Setting.SAME_USER_COUNT)
                                        {
                                            _OPEN = false;
                                            continue;
                                        }
                                    }
                                }

                                // マッチングポイント閾値
                                if (_OPEN == true)
                                {
                                    // Both sides' retry-based limits must allow the point gap, so
                                    // the stricter one decides. Example: local 1200 and room 1350
                                    // give a gap of 150. Limits of 200 and 100 reject the room,
                                    // because 100 is less than 150.
                                    int _matching_limit = GetArenaPointLimit(_room.m_RetryCount);
                                    int _target_matching_limit = GetArenaPointLimit(int.Parse((string)_totalProps["RetryCount"]));
                                    int _point = System.Math.Abs(_room.m_ArenaPoint - int.Parse((string)_totalProps["ArenaPoint"]));
                                    if (_matching_limit < _point || _target_matching_limit < _point)
                                    {
                                        _OPEN = false;
                                    }
                                }
                            }
                        }
                        else
                        {

                            // フレンド観戦で
                            if (_roomData.Name != _room.m_RoomName)
                            {
                                _OPEN = false;
                            }
                        }
                    }

					if ( _OPEN == true )
					{
						// The room's stage and seed are copied into game data before joining, so
						// this client uses the values its creator stored.
						int _stage = int.Parse( (string)_totalProps["GameStage"] );
						int _seed = int.Parse( (string)_totalProps["Seed"] );
						AppManager.GameData.SetStage( _stage );
						AppManager.GameData.SetSeed( _seed );

						PhotonNetwork.JoinRoom(_roomData.Name);
                        // The first room that qualifies in list order is joined, and no others are
                        // considered.
                        return;
					}
				}
			}
		}

        // Spectators never create a room.
        if (IsWatching() == true)
        { return; }

        // Friend battles with ArenaPoint 0 only join rooms and never host one.
        if( _room.m_BattleType == eBattleType.FRIEND_SINGLE 
		 || _room.m_BattleType == eBattleType.FRIEND_MULTI ) {
			if( _room.m_ArenaPoint == 0 ) {
				return;
			}
		}

        // ★ルームを作成する
        CreateCustomRoom();
	}

	public void CreateSingleRoom()
	{
		SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().Disconnect();
        CreateCustomRoom();
    }

    private void CreateCustomRoom()
    {
        BattleRoom _room = AppManager.GameData.GetBattleRoom();
        M_BATTLE_RULE _rule = AppManager.GameData.GetBattleRule();

        // MaxPlayers 0 means no Photon-side player limit. Capacity is checked instead by comparing
        // PlayerCount with the MaxPlayerNum property.
        RoomOptions _options = new RoomOptions();
        _options.IsVisible = true;
        _options.IsOpen = true;
        _options.MaxPlayers = 0;

        // The seed is kept locally and in the Seed property, which joiners copy in
        // OnReceivedRoomListUpdate, so both sides share it.
        int _seed = UnityEngine.Random.Range(0, int.MaxValue);

        AppManager.GameData.SetSeed( _seed );

        // Most values are strings because joiners parse them or compare them as strings.
        // MaxPlayerNum and OwnerID are ints, to match the int casts in the getters above.
        _options.CustomRoomProperties = new ROOM_DATA()
        {
            { "RoomLevel"            , _room.GetRoomVersion().ToString() },
            { PROPERTY_MAX_PLAYER_NUM, _rule.m_PlayerNum_Human },
            { "BattleType"           , ((int)_room.m_BattleType).ToString() },
            { "BattleRuleID"         , _room.m_BattleRuleID.ToString() },
            { "GeneralID"            , _room.m_GeneralID.ToString() },
            { "ArenaRank"            , _room.m_ArenaRank.ToString() },
            { "ArenaPoint"           , _room.m_ArenaPoint.ToString() },
            { "RetryCount"           , _room.m_RetryCount.ToString() },
            { "GameStage"            , _room.m_GameStage.ToString() },
            { "Seed"                 , _seed.ToString() },
            { "SinglePlay"           , ( AppGlobalParam.m_SinglePlay == true ? "1" : "0" ) },
            { PROPERTY_ROOM_OWNER_ID , AppManager.GameData.UserID },
            { PROPERTY_ACCEPTANCE_ROOM , ACCEPTANCE_TYPE[ (int)eAcceptance.OPEN ] },
        };
        int _count       = 0;
        // Every key is listed for the lobby, since lobby room lists carry only listed properties
        // and the search reads many of them.
        int _table_count = _options.CustomRoomProperties.Keys.Count;
        _options.CustomRoomPropertiesForLobby = new string[ _table_count ];
        foreach( string _key in _options.CustomRoomProperties.Keys )
        {
            _options.CustomRoomPropertiesForLobby[ _count ] = _key;
            _count++;
        }

        // Raised after the properties were built, so this room advertises the old RetryCount.
        // Later searches and creations use the new value through GetArenaPointLimit.
        _room.m_RetryCount++;


        PhotonNetwork.CreateRoom(MakeRoomName(), _options, null);
    }

    void OnPhotonCreateRoomFailed()
    {
        Debug.Log(" + OnPhotonCreateRoomFailed");

        BattleRoom _room = AppManager.GameData.GetBattleRoom();
        M_BATTLE_RULE _rule = AppManager.GameData.GetBattleRule();

        RoomOptions _options = new RoomOptions();
    }

    /// <summary>
    ///  部屋に入室出来なかった時に呼ばれる
    /// </summary>
    void OnPhotonRandomJoinFailed()
    {
        // Creates a room carrying only RoomLevel, MaxPlayerNum, OwnerID and an "open" Acceptance.
        // No seed, stage or SinglePlay value is set here.
        BattleRoom _room = AppManager.GameData.GetBattleRoom();
        M_BATTLE_RULE _rule = AppManager.GameData.GetBattleRule();

        RoomOptions _options = new RoomOptions();
        _options.IsVisible = true;
        _options.IsOpen = true;
        _options.MaxPlayers = 0;
        _options.CustomRoomProperties = new ROOM_DATA()
        {
            { "RoomLevel", _room.GetRoomVersion() },
            { PROPERTY_MAX_PLAYER_NUM, _rule.m_PlayerNum_Human },
            { PROPERTY_ROOM_OWNER_ID, AppManager.GameData.UserID },
            { PROPERTY_ACCEPTANCE_ROOM, ACCEPTANCE_TYPE[ (int)eAcceptance.OPEN ] },
        };
        _options.CustomRoomPropertiesForLobby = new string[] { "CustomProperties" };

        PhotonNetwork.CreateRoom(MakeRoomName(), _options, null);
    }

    /// <summary>
    /// ユーザがルームを生成した時に呼ばれる
    /// </summary>
    public void OnCreatedRoom()
    {
        Debug.Log("room created. -- ROOM_USER_COUNT[" + GetRoomUserCount() + "]");
    }

	/// <summary>
	/// ユーザがルームに入室した時に呼ばれる
	/// </summary>
	void OnJoinedRoom()
	{
		Debug.Log("OnJoinedRoom -- ROOM_USER_COUNT[" + GetRoomUserCount() + "]");

        // マスターでなくて、人数が集まってたらステーキング停止
        if (isMaster() == false)
        {
            if (GetRoomUserCount() == GetRoomMaxUserCount())
            {
                QueStop();
            }
        }

		// Marks single play as started, so IsRoomUserMax treats one player as a full room.
		if( AppGlobalParam.m_SinglePlay == true ) {
			m_SinglePlayStart = true;
		}
	}

    /// <summary>
    /// 他のユーザがルームに入室した時に呼ばれる
    /// </summary>
    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
            // Once the player count reaches MaxPlayerNum, SimpleSync's timeout handling is resumed
            // if its manager exists.
            if (GetRoomUserCount() >= GetRoomMaxUserCount())
            {
                if (SimpleSync.SimpleSyncManager.IsInstance())
                    SimpleSync.SimpleSyncManager.Instance.ResumeTimeOut(true);
            }

        // 人数が集まってたらステーキング停止
        if (GetRoomUserCount() == GetRoomMaxUserCount())
        {
            QueStop();
        }
    }

    // ＃リジョインシステム
    [System.Serializable]
    public struct RoomParam
    {
        /// <summary>
        /// enable marks saved data as valid. When nothing is saved, GetLastRoomData returns enable
        /// false, an empty name and stage 0.
        /// </summary>
        public bool enable;
        public string name;
        public int stage;
    }
    static public void SaveRoomData( int _stage )
    {
        // Saves only while in a room, serializing the room name with the given stage and writing
        // player prefs at once.
        if( PhotonNetwork.inRoom == true ) {
            RoomParam param = new RoomParam();
            param.enable = true;
            param.name = PhotonNetwork.room.Name;
            param.stage = _stage;

            AppPlayerPrefs.Data.m_Node_Entering_Room = azSerializer.Serialize<RoomParam>( param );
            AppPlayerPrefs.SaveData();
        }
    }
    static public RoomParam GetLastRoomData()
    {
        RoomParam _roomParam = new RoomParam();
        _roomParam.enable = false;
        _roomParam.name = "";
        _roomParam.stage = 0;

        string json = AppPlayerPrefs.Data.m_Node_Entering_Room;
        // An empty string, as written by DeleteLastRoomData, leaves the default RoomParam with
        // enable false.
        if( string.IsNullOrEmpty( json ) == false )
        {
            _roomParam = azSerializer.Deserialize<RoomParam>( json );
        }
        return _roomParam;
    }
    static public void DeleteLastRoomData()
    {
        AppPlayerPrefs.Data.m_Node_Entering_Room = "";
        AppPlayerPrefs.SaveData();
    }

    //============================================================================
	/// <summary>.
	/// 遅延同期によるイベントの受信をします.
	/// </summary>
	/// <param name="_eventCode">受け取ったイベントコード.</param>
	/// <param name="_content">受け取った送信データの実体.</param>
	/// <param name="_senderId">送信者.</param>
	public void OnEventDataReceived(byte _eventCode, object _content, int _senderId)
	{
		// Event codes of 50 and below go to the battle scene when it exists. Everything else,
		// including low codes when there is no battle scene, goes to SimpleSync if its manager
		// exists, and is dropped otherwise.
		if( _eventCode <= 50 && SingletonSceneBase<Scene_Battle>.IsInstance() == true )
        {
			SingletonSceneBase<Scene_Battle>.Instance.OnEventDataReceived(_eventCode, _content, _senderId);
        }
		else
		if (SimpleSync.SimpleSyncManager.IsInstance())
		{
			// マルチ(バランス調整モード)-待機状態の場合は、SimpleSync側で取りこぼしをチェックして勝手に補填するので無視
			SimpleSync.SimpleSyncManager.Instance.OnEventDataReceived(_eventCode, _content, _senderId);
		}
	}
    //============================================================================
	public void SetMatchingUserId( int _userId )
	{
		// Records the last opponent on AppManager and resets its reunion retry count to 0.
		SingletonMonoBehaviour<AppManager>.Instance.m_LastMatchUserId = _userId;
		SingletonMonoBehaviour<AppManager>.Instance.m_ReunionRetryCount = 0;
	}

}	//	PhotonConnectManager
