/*
 * Runs the battle scene's startup as a step machine that can be resumed. InitScene is called again
 * and again. Each call moves m_InitStep through as many stages as it can, and the call returns
 * false whenever it has to wait for the server, the Photon room, other clients or asset loading.
 * Along the way it stores room and stage data, creates the physics worlds, chooses replay
 * recording, swaps setup data with the other clients, sets up and starts CPU players, asks the
 * server to start the battle and fills in the opponent and replay headers. The public Set methods
 * store data received from other clients on the Battle_Player at that index. Each one ignores a
 * null table or an index outside it. Camera shake and formation position helpers follow.
 */
using UnityEngine;
using Photon;
using SimpleSync;

public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
	/// <summary>
	/// 初期化
	/// </summary>
	protected override bool InitScene()
	{
		BattleRoom battle_room = AppManager.GameData.GetBattleRoom();
		eBattleType battle_type = battle_room.m_BattleType;
		int room_num = PhotonNetwork.GetRoomList().Length;
		int player_num_human = AppManager.GameData.GetBattleRule().m_PlayerNum_Human;

		// The stages are separate ifs, not else-ifs, so a stage that finishes without returning
		// falls straight into the next one in the same call. START runs once: BattleMainStart and
		// PreloadCommon, then INIT in the same call.
		if (m_InitStep == BATTLE_INIT_STATE.START)
		{
			// 戦闘開始チェック
			BattleMainStart();
			// Pre用読み込み
			PreloadCommon();

			m_InitStep = BATTLE_INIT_STATE.INIT;
		}
		if (m_InitStep == BATTLE_INIT_STATE.INIT)
		{
			// Repeated on every retry of this stage, but SetMatchingText only acts the first time,
			// because it ignores a step that is not higher than the last one.
			SetMatchingText(1);
			// Returning false leaves m_InitStep at INIT, so the base scene init and the
			// server-task check are tried again on the next call before CreateBasePlayer runs.
			if (base.InitScene() == false)
			{
				return false;
			}
			if (AppManager.Server.IsTaskEnd() == false)
			{
				return false;
			}

			// 戦闘に必要な情報を初期化
			CreateBasePlayer();

			// A rejoining client detours through REJOIN_CHECK. A watcher has m_RejoinSetupFlag set
			// whether or not it is rejoining.
			if (SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsRejoin())
			{
				m_InitStep = BATTLE_INIT_STATE.REJOIN_CHECK;
			}
			else
			{
				m_InitStep = BATTLE_INIT_STATE.BATTLE_INIT;
			}

			if (SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching() == true)
			{
				m_RejoinSetupFlag = (int)REJOIN_STEP.REJOIN_SETUP;
			}
		}

		/// 再入場処理
		if (m_InitStep == BATTLE_INIT_STATE.REJOIN_CHECK)
		{
			// m_RejoinStep 0 sends the rejoin request, 1 polls PhotonNetwork.inRoom, and any later
			// value moves on. Steps 0 and 1 return, so at most one happens per call.
			if (m_RejoinStep == 0)
			{
				// 再入場要求
				SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().RejoinRoom();
				m_RejoinSetupFlag = (int)REJOIN_STEP.REJOIN_SETUP;
				m_RejoinStep++;
				return false;
			}
			else if (m_RejoinStep == 1)
			{
				// 再入場確認
				if (PhotonNetwork.inRoom == true)
				{
					m_RejoinStep++;
				}
				return false;
			}
			else
			{
				// 戦闘初期化
				m_InitStep = BATTLE_INIT_STATE.BATTLE_INIT;
			}
		}

		/// SimpleSyncコンポーネント追加
		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_INIT)
		{
			// Recording starts only when no replay mode is set yet, IsPlayerAndBattlePlay is true
			// and the battle is ARENA or FRIEND_SINGLE. A loaded replay keeps LOAD_REPLAY.
			if (AppGlobalParam.m_ReplayMode == ReplayMode.NONE
				&& IsPlayerAndBattlePlay() == true)
			{
				if (battle_type == eBattleType.ARENA
					|| battle_type == eBattleType.FRIEND_SINGLE)
				{
					// リプレイ記録可能バトルなら記録開始
					AppGlobalParam.m_ReplayMode = ReplayMode.RECORD_REPLAY;
					ReplayUtils.SetStageID(m_StageID);
				}
			}
			// The sync manager is set up only if no instance exists yet: the Photon message queue
			// is turned back on, the connection manager's event handler is registered and the game
			// speed is set to 1.0.
			if (!SingletonMonoBehaviour<SimpleSyncManager>.IsInstance())
			{
				PhotonNetwork.isMessageQueueRunning = true;
				SingletonMonoBehaviour<SimpleSyncManager>.Instance.SyncInit();
				SingletonMonoBehaviour<SimpleSyncManager>.Instance.AddEventListener(
					SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().OnEventDataReceived);
				SingletonMonoBehaviour<SimpleSyncManager>.Instance.SetGameSpeed(1.0f);
			}
			// This stage always returns, so BATTLE_INIT2 runs on the next call.
			m_InitStep = BATTLE_INIT_STATE.BATTLE_INIT2;
			return false;
		}

		// 対戦相手データ
		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_INIT2)
		{
			// A player saves the room data and goes to BATTLE_INIT3. A watcher asks for the battle
			// mode data and waits in BATTLE_WATCH_INIT.
			if (!SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching())
			{ // 観戦ではない
				PhotonConnectManager.SaveRoomData(m_StageID);

				m_InitStep = BATTLE_INIT_STATE.BATTLE_INIT3;
			}
			else
			{// 観戦者要求
				RequestWatchingBattleModeData();
				m_InitStep = BATTLE_INIT_STATE.BATTLE_WATCH_INIT;
			}
		}

		// 観戦者用モードデータ
		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_WATCH_INIT)
		{
			// Until m_WatchTagMatchBattle turns true, every call reports a timeout check with this
			// label and waits.
			if (m_WatchTagMatchBattle == false)
			{
				MatchingTimeout("BATTLE_INIT_STATE.BATTLE_WATCH_INIT");
				return false;
			}

			m_InitStep = BATTLE_INIT_STATE.BATTLE_INIT3;
		}

		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_INIT3)
		{
			// シーン変更完了待ち
			if (CheckChangeSceneAllPlayer() == false)
			{
				MatchingTimeout("CheckChangeSceneAllPlayer");
				return false;
			}

			m_InitStep = BATTLE_INIT_STATE.BATTLE_INIT4;
		}

		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_INIT4)
		{
			// 戦闘モード生成リクエスト
			if (m_RoomOwnerID == AppManager.GameData.GetUserData().m_UserID)
			{
				// リプレイモードなら要求しない
				if (AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY)
				{
					if (m_TaskBattleMatching.IsStateOK() == false)
					{
						return false;
					}
				}
			}

			// 全プレイヤーの戦闘モードが設定されるのを待つ
			if (CheckBattleModeAllPlayer() == false)
			{
				MatchingTimeout("CheckBattleModeAllPlayer");
				return false;
			}

			m_InitStep = BATTLE_INIT_STATE.BATTLE_INIT5;
		}

		// 戦闘データ初期化
		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_INIT5)
		{
			// SetupBattleMode runs before SetupGameCommon, and both run once, after every player's
			// battle mode is known.
			SetupBattleMode();

			SetupGameCommon();

			m_InitStep = BATTLE_INIT_STATE.BATTLE_SYNC_INIT;
		}

		/// SimpleSync初期化
		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_SYNC_INIT)
		{
			SetMatchingText(2);

			m_InitStep = BATTLE_INIT_STATE.BATTLE_UNIT_SETUP1;

			// Unit debug mode skips the whole unit setup chain and goes to BATTLE_DEBUG_INIT.
			if (SingletonMonoBehaviour<AppManager>.Instance.isUnitDebugMode == true)
			{ // デバッグモード
				m_InitStep = BATTLE_INIT_STATE.BATTLE_DEBUG_INIT;
			}
		}

		/// ユニットセットアップ
		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_UNIT_SETUP1)
		{
			SetMatchingText(3);

			if (IsPlayer())
			{
				// プレイヤーセットアップ
				SetupPlayer();
			}

			m_SendCounter = 0;
			m_InitStep = BATTLE_INIT_STATE.BATTLE_UNIT_SETUP2;
		}

		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_UNIT_SETUP2)
		{
			SetMatchingText(4);
			// プレイヤー情報らしきものをすべての端末に送信する前に
			// シーンの変更が済んでいることを確認しておく
			if (CheckStartSequence((int)START_SEQUENCE.SETUP_USER_DATA) == false)
			{
				MatchingTimeout("BATTLE_INIT_STATE.BATTLE_UNIT_SETUP2");
				return false;
			}

			// A player builds and sends its own setup data. A watcher asks for everyone's data
			// instead.
			if (IsPlayer())
			{
				// プレイヤーの送信データセットアップ
				SetupMyUserData();

				// 送信データを送る
				SendSetupUserData();
			}
			else
			{ // 観戦者
				RequestWatchingAllSetupUserData();
			}

			m_InitStep = BATTLE_INIT_STATE.BATTLE_UNIT_SETUP3;
		}

		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_UNIT_SETUP3)
		{
			// プレイヤーデータ受信
			if (AllPlayerSetupEnd() == false)
			{
				MatchingTimeout("AllPlayerSetupEnd");
				return false;
			}

			m_InitStep = BATTLE_INIT_STATE.BATTLE_UNIT_SETUP4;
		}

		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_UNIT_SETUP4)
		{
			// AIデータ要求
			if (AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY)
			{
				// The AI user task is created only once, by a battle-playing player with at least
				// one CPU player and not in a replay. The second argument is true for
				// non-tag-match battles. Returning right after the request means the next call
				// finds m_TaskAIUser set and moves on to SETUP5.
				int cpu_num = GetTotalCPUPlayerNum();
				if (IsPlayerAndBattlePlay() == true && cpu_num > 0)
				{
					// リプレイモードではない司令塔です
					if (m_TaskAIUser == null)
					{
						// 受信したのちは、マルチバトルの場合味方のユーザーIDは見れないので、できるの自分と敵のユーザーIDが返ってくる。
						//　username取得用に送ってる状態
						m_TaskAIUser = new SERVER_TASK_AI_USER(cpu_num, (m_TagMatchBattle == false));
						m_TaskAIUser.Request();
						return false;
					}
				}
			}

			m_InitStep = BATTLE_INIT_STATE.BATTLE_UNIT_SETUP5;
		}

		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_UNIT_SETUP5)
		{
			// AIデータ受信
			if (m_TaskAIUser != null)
			{
				// If no AI task was made, this wait is skipped. Otherwise the stage waits until
				// the task reports OK.
				if (m_TaskAIUser.IsStateOK() == false)
				{
					return false;
				}
			}
			// userName取得が終わったので初期化処理追加
			if (AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY)
			{ // リプレイ再生用
				SetupPlayerReplay();
			}
			else if(IsWatchGame() == false)
			{

				// CPU numbers run across both teams, own team first. For example, one CPU ally and
				// two CPU opponents get 0, 1 and 2. Watchers set up no CPU players here.
				m_AIUserNo = 0;

				foreach (Battle_Player player in m_DefTeam.GetPlayerList())
				{
					if (!player.IsHuman())
					{
						SetupPlayerCPU(player, true, m_AIUserNo);
						m_AIUserNo ++;
					}
				}

				foreach (Battle_Player player in GetOpponentTeam().GetPlayerList())
				{
					if (!player.IsHuman())
					{
						SetupPlayerCPU(player, false, m_AIUserNo);
						m_AIUserNo ++;
					}
				}
			}

			m_InitStep = BATTLE_INIT_STATE.BATTLE_UNIT_SETUP6;
		}

		// 非人間プレイヤーの戦闘開始処理
		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_UNIT_SETUP6)
		{
			// Only a client for which IsPlayerAndBattlePlay is true starts the CPU players. All
			// clients still move on to SETUP7.
			if (IsPlayerAndBattlePlay() == true)
			{// 人間がバトルを生成し、戦闘開始していい状態
				foreach (Battle_Player player in m_DefTeam.GetPlayerList())
				{
					if (!player.IsHuman())
					{
						PlayerCPUBattleStart(player);
					}
				}
				foreach (Battle_Player player in GetOpponentTeam().GetPlayerList())
				{
					if (!player.IsHuman())
					{
						PlayerCPUBattleStart(player);
					}
				}
			}

			m_InitStep = BATTLE_INIT_STATE.BATTLE_UNIT_SETUP7;
		}

		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_UNIT_SETUP7)
		{
			// Every player has to reach the READY sequence before the battle start request or the
			// asset wait below.
			if (CheckStartSequence((int)START_SEQUENCE.READY) == false)
			{
				MatchingTimeout("BATTLE_INIT_STATE.BATTLE_UNIT_SETUP7");
				return false;
			}

			// 戦闘開始要求
			if (IsPlayerAndBattlePlay() == true && m_TaskBattleStart == null)
			{
				// リプレイモードではない司令塔です。
				string battleID = "";
				foreach(Battle_Player value in m_DefTeam.GetPlayerList())
				{
					if (value.GetPlayerNo() != m_MyPlayer.GetPlayerNo())
					{
						if (battleID != "")
						{
							battleID += ", ";
						}
						battleID += value.GetPlayerInfo().m_UserID.ToString();
					}
				}
				foreach(Battle_Player value in m_DefTeam.GetOpponentTeam().GetPlayerList())
				{
					if (value.GetPlayerNo() != m_MyPlayer.GetPlayerNo())
					{
						if (battleID != "")
						{
							battleID += ", ";
						}
						battleID += value.GetPlayerInfo().m_UserID.ToString();
					}
				}
				m_TaskBattleStart = new SERVER_TASK_BATTLE_START(AppManager.GameData.UserID, (int)battle_room.m_BattleType, m_RoomName, GetTeamID(), m_DeckUnitJson, "[" + battleID + "]", m_RoomOwnerID);
				switch (battle_room.m_BattleType)
				{
					case eBattleType.STORY: m_TaskBattleStart.Request_Story(s_StoryChapter, s_StoryEpisode, m_SelectSlot); break;
					case eBattleType.FRIEND_SINGLE:
					case eBattleType.FRIEND_MULTI: m_TaskBattleStart.Request_Friend(AppManager.GameData.GetBattleRoom().m_GeneralID); break;
					case eBattleType.TOURNAMENT: m_TaskBattleStart.Request_Tournament(AppManager.GameData.GetBattleRoom().m_GeneralID); break;
					case eBattleType.LIMITED_EVENT: m_TaskBattleStart.Request_LimitedEvent(AppManager.GameData.GetBattleRoom().m_GeneralID); break;
					default: m_TaskBattleStart.Request(); break;
				}
				return false;
			}

			/// B準備
			SetMatchingText(5);
			// -1 means the starting busy count has not been taken yet. It is stored once, and the
			// loading meter starts only if something is loading.
			if (m_PreloadNum == -1)
			{
				m_PreloadNum = AssetBundleSystem.GetBusyNum();
				if (m_PreloadNum > 0)
				{
					SingletonMonoBehaviour<AppManager>.Instance.StartLoadingMeter();
				}
			}
			if (m_PreloadNum > 0)
			{
				// Progress is 1 minus remaining divided by starting, with the ratio capped at 1.
				// For example, 8 at the start with 2 still busy gives 0.25, so the meter shows
				// 0.75.
				float meter = (float)AssetBundleSystem.GetBusyNum() / (float)m_PreloadNum;
				if (meter > 1.0f) meter = 1.0f;
				SingletonMonoBehaviour<AppManager>.Instance.SetLoadingMeter(1.0f - meter);
			}
			if (AssetBundleSystem.IsBusy())
			{
				return false;
			}

			// Watchers and rejoining clients raise one request, guarded by m_UnitRequestFlag: the
			// watcher request sends 0, the rejoin request sends the player number. They then wait
			// until the unit detail, skill detail and status data end flags are all set.
			if (SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching() ||
				SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsRejoin())
			{// 観戦時と再入場時はユニット、スキルデータが必要
				if (!m_UnitRequestFlag)
				{
					if (SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching())
					{
						RaiseEvent((byte)NetworkEventCode.UNIT_SKILL_DATA_REQUEST, 0);
					}
					else
					{
						RaiseEvent((byte)NetworkEventCode.REJOIN_REQUEST, GetPlayerNo());
					}
					m_UnitRequestFlag = true;
					return false;
				}
				if (m_RejoinUnitDetailEnd == false ||
					m_RejoinSkillDetailEnd == false ||
					m_RejoinStatusDataEnd == false)
				{
					return false;
				}
			}
			{
				/// ゲーム共通初期化
				float ai_lv = 1.0f;
				if (battle_type == eBattleType.STORY)
				{
					ai_lv = m_StoryBattleStage.AILV;
				}
				else if (battle_type == eBattleType.EVENT_SARA)
				{
					ai_lv = m_EventSara.AILV;
				}
				if (m_TagMatchBattle == true && IsWatchGame() == false)
				{
					ai_lv = m_TagMatchData.AILV;
					m_WatchTagMatchBattleAILevel = ai_lv;
				}
				if (m_TagMatchBattle == true && IsWatchGame() == true)
				{
					// タッグマッチ観戦時はwatch_tag_battle_levelを利用
					ai_lv = m_WatchTagMatchBattleAILevel;
				}
				if (m_TagMatchBattle == false && battle_type == eBattleType.ARENA)
				{
					ai_lv = 0.7f;
					int rank_id = AppManager.UserData.m_T_ARENA_RANK.m_RankID;
					switch (rank_id)
					{
						case 1: { ai_lv = 0.1f; } break;
						case 2: { ai_lv = 0.1f; } break;
						case 3: { ai_lv = 0.2f; } break;
						case 4: { ai_lv = 0.3f; } break;
						case 5: { ai_lv = 0.7f; } break;
						case 6: { ai_lv = 0.7f; } break;
						default: break;
					}
				}
				if (battle_type == eBattleType.LIMITED_EVENT)
				{
					ai_lv = 0.8f;
					int battle_num = EVENT_BATTLE_LIMIT_DATA.BattleNum;
					switch (battle_num)
					{
						case 0: { ai_lv = 0.3f; } break;
						case 1: { ai_lv = 0.4f; } break;
						case 2: { ai_lv = 0.5f; } break;
						case 3: { ai_lv = 0.6f; } break;
						case 4: { ai_lv = 0.7f; } break;
						case 5: { ai_lv = 0.8f; } break;
						default: break;
					}
				}
				// Side 0 is always set up with 1.0. Only side 1 gets the ai_lv chosen above.
				m_TeamFromSide[0].PlayerBattleInit(1.0f);
				m_TeamFromSide[1].PlayerBattleInit(ai_lv);

				int team_num = m_TeamFromSide[1].GetTeamPlayerNum();
				// One opponent uses the single header. Otherwise the multi header is used, and
				// each emblem or name is filled only while the UI array has a slot for that index,
				// so opponents beyond the slots are not shown.
				if (team_num == 1)
				{
					m_OppHeaderL.SetActive(m_IsViewHeaderL);
					m_OppHeaderL_Multi.SetActive(false);
					m_OppEmblemObject.GetComponent<Menu_EmblemContent>().SetupNoResponse(m_TeamFromSide[1].GetTeamEmblem(0), m_TeamFromSide[1].GetTeamTwitterEmblemURL(0));
					m_OppTextPlayerName.GetComponent<UnityEngine.UI.Text>().text = m_TeamFromSide[1].GetTeamName(0);
				}
				else
				{
					m_OppHeaderL.SetActive(false);
					m_OppHeaderL_Multi.SetActive(m_IsViewHeaderL);
					for (int i=0; i < team_num; ++i)
					{
						if (m_OppEmblemObject_Multi.Length > i)
						{
							m_OppEmblemObject_Multi[i].GetComponent<Menu_EmblemContent>().SetupNoResponse(m_TeamFromSide[1].GetTeamEmblem(i), m_TeamFromSide[1].GetTeamTwitterEmblemURL(i));
						}
						if (m_OppTextPlayerName_Multi.Length > i)
						{
							m_OppTextPlayerName_Multi[i].GetComponent<UnityEngine.UI.Text>().text = m_TeamFromSide[1].GetTeamName(i);
						}
					}
				}
				m_OppTextWinPoint.GetComponent<UnityEngine.UI.Text>().text = m_TeamFromSide[1].GetTeamWinPoint().ToString();

				// リプレイ再生時の表示
				if (AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY)
				{
					if (m_TagMatchBattle)
					{
						// 敵の戦績情報ボタンを非表示
						m_BackInfoOpenCloseBtn.SetActive(false);

						m_ReplayMyNamePlate.SetActive(true);
						m_ReplayMyEmblemObject.GetComponent<Menu_EmblemContent>().SetupNoResponse(m_TeamFromSide[0].GetTeamEmblem(0), m_TeamFromSide[0].GetTeamTwitterEmblemURL(0));
						m_ReplayMyTextPlayerName.GetComponent<UnityEngine.UI.Text>().text = m_TeamFromSide[0].GetTeamName(0);

						m_ReplayPartnerNamePlate.SetActive(true);
						m_ReplayPartnerEmblemObject.GetComponent<Menu_EmblemContent>().SetupNoResponse(m_TeamFromSide[0].GetTeamEmblem(1), m_TeamFromSide[0].GetTeamTwitterEmblemURL(1));
						m_ReplayPartnerTextPlayerName.GetComponent<UnityEngine.UI.Text>().text = m_TeamFromSide[0].GetTeamName(1);
					}
					else
					{
						// 敵の戦績情報ボタンを表示
						m_BackInfoOpenCloseBtn.SetActive(true);

						m_ReplayMyNamePlate.SetActive(true);
						m_ReplayMyEmblemObject.GetComponent<Menu_EmblemContent>().SetupNoResponse(m_TeamFromSide[0].GetTeamEmblem(0), m_TeamFromSide[0].GetTeamTwitterEmblemURL(0));
						m_ReplayMyTextPlayerName.GetComponent<UnityEngine.UI.Text>().text = m_TeamFromSide[0].GetTeamName(0);
					}

					// 自分の戦績情報ボタンを表示
					m_FrontInfoOpenCloseBtn.SetActive(true);

					// 情報ボタンオフセット
					Vector3 pos = m_BackInfoOpenCloseBtn.transform.localPosition;
					pos.y = 5.7f;
					m_BackInfoOpenCloseBtn.transform.localPosition = pos;
					pos = m_FrontInfoOpenCloseBtn.transform.localPosition;
					pos.y = -5.7f;
					m_FrontInfoOpenCloseBtn.transform.localPosition = pos;
				}

				// Watchers see both info buttons and the own plate. The buttons go to y plus or
				// minus 5.3 when the rule has exactly 2 players in total, and plus or minus 4.9
				// otherwise.
				if (IsWatchGame() == true)
				{
					m_BackInfoOpenCloseBtn.SetActive(true);
					m_FrontInfoOpenCloseBtn.SetActive(true);
					m_ReplayMyNamePlate.SetActive(true);
					m_ReplayMyEmblemObject.GetComponent<Menu_EmblemContent>().SetupNoResponse(m_TeamFromSide[0].GetTeamEmblem(0), m_TeamFromSide[0].GetTeamTwitterEmblemURL(0));
					m_ReplayMyTextPlayerName.GetComponent<UnityEngine.UI.Text>().text = m_TeamFromSide[0].GetTeamName(0);
					// 情報ボタンオフセット
					if (AppManager.GameData.GetBattleRule().m_PlayerNum_Total != 2)
					{
						Vector3 pos = m_BackInfoOpenCloseBtn.transform.localPosition;
						pos.y = 4.9f;
						m_BackInfoOpenCloseBtn.transform.localPosition = pos;
						pos = m_FrontInfoOpenCloseBtn.transform.localPosition;
						pos.y = -4.9f;
						m_FrontInfoOpenCloseBtn.transform.localPosition = pos;
					}
					else
					{
						Vector3 pos = m_BackInfoOpenCloseBtn.transform.localPosition;
						pos.y = 5.3f;
						m_BackInfoOpenCloseBtn.transform.localPosition = pos;
						pos = m_FrontInfoOpenCloseBtn.transform.localPosition;
						pos.y = -5.3f;
						m_FrontInfoOpenCloseBtn.transform.localPosition = pos;
					}
				}

				// 通信が切れてたらバトル状態の表示
				if (SingletonMonoBehaviour<AppManager>.Instance.IsPhotonConnectJoinedRoom() == false)
				{
					m_DebugText.GetComponent<UnityEngine.UI.Text>().text = "通信:OFF";
				}

				SetMatchingText(6);

				// The normal path and the debug path both push the temporary cache and then go to
				// BATTLE_UNIT_END.
				AssetBundleSystem.PushTempCacheData();
				m_InitStep = BATTLE_INIT_STATE.BATTLE_UNIT_END;
			}
		}
		
		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_DEBUG_INIT)
		{
			// Debug init sets the fixed camera size on the stage camera and copies it to the unit
			// camera.
			m_State = eState.UNIT_DEBUG_INIT;
			m_StageCamera.GetComponent<Camera>().orthographicSize = m_camera_size_fixed;
			m_UnitCamera.GetComponent<Camera>().orthographicSize = m_StageCamera.GetComponent<Camera>().orthographicSize;
			BackGroundCameraZoomAnimKick();
			bDebugUnitFlag = true;
			
			SetMatchingText(6);

			AssetBundleSystem.PushTempCacheData();
			m_InitStep = BATTLE_INIT_STATE.BATTLE_UNIT_END;
		}

		if (m_InitStep == BATTLE_INIT_STATE.BATTLE_UNIT_END)
		{
			/// 戦闘での各プレイヤー初期化終了
			SetMatchingText(7);
			// Own-team players finish with true, opponents with false. Only the first opponent's
			// user ID is given to the connection manager as the matching user, and only outside
			// unit debug mode and replay playback.
			foreach (Battle_Player player in m_DefTeam.GetPlayerList())
			{
				player.InitEnd(true);
			}
			bool first_userid = false;
			foreach (Battle_Player player in GetOpponentTeam().GetPlayerList())
			{
				player.InitEnd(false);
				if (SingletonMonoBehaviour<AppManager>.Instance.isUnitDebugMode == false &&
					AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY &&
					first_userid == false)
				{
					// マッチング対象のユーザーIDを設定しています
					SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().SetMatchingUserId(player.GetPlayerInfo().m_UserID);
					// 今の所は先頭のプレイヤーのみ利用する
					first_userid = true;
				}
			}

			// This runs only when no replay is loaded. Tag match data goes in first, with null
			// unless this is a tag match.
			if(AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY)
			{
				// リプレイデータ生成に使うデータの設定
				ReplayUtils.SetTagMatchData(m_TagMatchBattle, m_TagMatchBattleLevel, m_TagMatchBattle ? m_TagMatchData : null);
				// ユーザーデータ記録　必ず最後に行う
				ReplayUtils.SetUserData(m_UserDataText);
			}

			m_InitStep = BATTLE_INIT_STATE.BATTLE_START;
		}

		// 戦闘開始要求結果が帰ってきていない
		if (m_TaskBattleStart != null)
		{
			if (m_TaskBattleStart.IsStateOK() == false)
			{
				return false;
			}
		}
// 全員が戦闘開始可能になるまで待つ（ここまできたら戦闘前演出の開始）
		if (CheckStartSequence((int)START_SEQUENCE.INIT_END) == false)
		{
			MatchingTimeout("INIT_STEP_END");
			return false;
		}

		// 設定からポストエフェクト取得
		SetPostEffect(AppPlayerPrefs.Data.m_Option_PostEffect);

		return true;
	}

	/// <summary>
	/// 戦闘開始チェック: takes this battle's room, owner, stage and deck slot, the stage data of
	/// story, tutorial and event battles, makes the ground and sky physics worlds, and (room
	/// owner, not a replay) asks the server for the battle's matching, which BATTLE_INIT4 waits for.
	/// </summary>
	private void BattleMainStart()
	{
		BattleRoom battle_room = AppManager.GameData.GetBattleRoom();
		T_USER_DATA user_data = AppManager.GameData.GetUserData();

		// Room name, owner and stage are read once, in the START stage. The owner ID decides below
		// and in BATTLE_INIT4 who handles the matching task.
		m_RoomName = AppManager.Instance.GetConnectManager().GetRoomName();
		m_RoomOwnerID = AppManager.Instance.GetConnectManager().GetRoomOwnerUserID();
		m_StageID = battle_room.m_GameStage;
		m_StageData = M_STAGE_LIST.Instance.FindID(m_StageID);
		// The user's selected deck slot is the default. Story battles replace it with
		// s_StoryDeckSlot.
		m_SelectSlot = user_data.GetDeckSlotSelectID();

		switch (battle_room.m_BattleType)
		{
			case eBattleType.STORY:
				m_SelectSlot = s_StoryDeckSlot;
				m_StoryBattleStage = AppManager.GameData.GetStoryBattleStage(s_StoryChapter, s_StoryEpisode);
				// The story table does not run Setup when it loads, so it runs here.
				m_StoryBattleStage.Setup();
				break;
			case eBattleType.TUTORIAL:
				// The stage is named after the tutorial step that starts it (BATTLE_1, BATTLE_3), as
				// Scene_MenuCube chooses it.
				int tutorial = (AppGlobalParam.m_TutorialDebugNo != -1) ? AppGlobalParam.m_TutorialDebugNo : user_data.m_T_USER_PROFILE.m_TutorialFlag;
				m_TutorialBattleStage = AppManager.GameData.GetTutorialBattleStage(((eTutorial)tutorial).ToString());
				m_isTutorialOn = true;
				break;
			case eBattleType.EVENT_SARA:
				m_EventSara = AppManager.GameData.GetEventSara(battle_room.m_GeneralID);
				break;
		}

		// 物理ワールド（地上・空中）。Bodies that leave this box freeze.
		obroBex.Collision.ceP2DAABB world_aabb;
		// Both worlds get the same 40 by 40 box centred on the origin.
		world_aabb.m_LowerBound = new Vector2(-20.0f, -20.0f);
		world_aabb.m_UpperBound = new Vector2(20.0f, 20.0f);
		m_GroundWorld = new obroBex.Dynamics.braroToWorld(world_aabb);
		m_SkyWorld = new obroBex.Dynamics.braroToWorld(world_aabb);

		// マッチング問い合わせ（ルームオーナーのみ）
		if (m_RoomOwnerID == user_data.m_UserID && AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY)
		{
			m_TaskBattleMatching = new SERVER_TASK_BATTLE_MATCHING(user_data.m_UserID, (int)battle_room.m_BattleType, m_RoomName, battle_room.m_GeneralID);
			m_TaskBattleMatching.Request();
		}
	}

	/// <summary>
	/// 戦闘初期化ステップから読み込むテキストIDを設定
	/// </summary>
	private void SetMatchingText(int _step)
	{
		// The message only moves forward. A repeated or lower step does nothing, so stages that
		// wait and call this every frame load their message once.
		if (m_MatchingStep < _step)
		{
			bool is_watcher = SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching();
			bool is_strory = AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY;
			bool is_event_side_story = AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA;
			bool is_practice = AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.PRACTICE;
			bool is_tutorial = AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL;
			bool is_replay = AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY;
			// Story, tutorial, practice, side-story event and replay playback count as no-opponent
			// flows. They load "sys00000" with true where an opponent flow would load a named
			// message with false.
			bool is_refuse_self_switch = is_strory || is_tutorial || is_practice || is_event_side_story ? true : is_replay;
			switch (_step)
			{
				case 1:
					if (is_refuse_self_switch)
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("sys00000", true);
					}
					else
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("mesCom_StagePreparation", false);
					}
					break;
				case 3:
					if (is_watcher)
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("mesCom_ParticipantInfo", false);
					}
					else if (is_refuse_self_switch)
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("sys00000", true);
					}
					else
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("mesCom_OpponentInfo", false);
					}
					break;
				case 4:
					if (is_watcher == false && is_refuse_self_switch)
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("sys00000", true);
					}
					break;
				// Steps 2, 5 and 8 only advance m_MatchingStep. Any value outside 1 to 8 loads the
				// generic please-wait message.
				case 6:
					if (is_watcher)
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("mesCom_ProgressStatus", false);
					}
					else if (is_refuse_self_switch)
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("sys00000", true);
					}
					else
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("mesCom_WaitOpponentInfo", false);
					}
					break;
				case 7:
					if (is_watcher == false && is_refuse_self_switch)
					{
						SingletonMonoBehaviour<AppManager>.Instance.Load_Message("sys00000", true);
					}
					break;
				case 2:
				case 5:
				case 8:
					break;
				default:
					SingletonMonoBehaviour<AppManager>.Instance.Load_Message("mesCom_PleaseWait", false);
					break;
			}
			m_MatchingStep = _step;
		}
	}

	/// <summary>
	/// プレイヤー情報受信
	/// </summary>
	/// <param name="_playerID"></param>
	/// <param name="_playerInfo"></param>
	public void SetPlayerInfoParam(int _playerID, PLAYER_INFO _playerInfo)
	{
		// Every receiver below uses this same guard, so data for an index that is not there is
		// dropped without error.
		if (m_PlayerFromNo == null || _playerID < 0 || _playerID >= m_PlayerFromNo.Count)
		{
			return;
		}
		Battle_Player battle_player = m_PlayerFromNo[_playerID];
		battle_player.SetPlayerInfo(_playerInfo);
		battle_player.m_PlayerNameFlag = true;
	}

	/// <summary>
	/// プレイヤー中央ユニット情報受信
	/// </summary>
	/// <param name="_playerID"></param>
	/// <param name="_id"></param>
	/// <param name="_unitInfo"></param>
	public void SetPlayerMainParam(int _playerID, int _id, UNIT_INFO _unitInfo)
	{
		if (m_PlayerFromNo == null || _playerID < 0 || _playerID >= m_PlayerFromNo.Count)
		{
			return;
		}
		Battle_Player battle_player = m_PlayerFromNo[_playerID];
		// At most 1 + 2 = 3 entries are kept. For example, a fourth call for the same player is
		// ignored.
		int all_count = 1 + 2;
		if (battle_player.m_PlayerKingParamCount < all_count)
		{
			battle_player.SetEntryUnit(_unitInfo);
			battle_player.m_PlayerKingParamCount++;
		}
	}

	/// <summary>
	/// プレイヤーロード完了受信
	/// </summary>
	/// <param name="_playerID"></param>
	public void SetPlayerChangeSceneFinish(int _playerID)
	{
		if (m_PlayerFromNo == null || _playerID < 0 || _playerID >= m_PlayerFromNo.Count)
		{
			return;
		}
		m_PlayerFromNo[_playerID].m_BattleSceneChangeFinish = true;
	}

	/// <summary>
	/// プレイヤー戦闘開始確認取得
	/// </summary>
	/// <param name="_playerID"></param>
	public void SetPlayerSetupFinish(int _playerID)
	{
		if (m_PlayerFromNo == null || _playerID < 0 || _playerID >= m_PlayerFromNo.Count)
		{
			return;
		}
		m_PlayerFromNo[_playerID].m_BattleSetupFinish = true;
	}

	/// <summary>
	/// プレイヤー戦闘開始シーケンスステップ取得処理
	/// </summary>
	/// <param name="_playerID"></param>
	/// <param name="_step"></param>
	public void SetStartSequenceStep(int _playerID, byte _step)
	{
		if (m_PlayerFromNo == null || _playerID < 0 || _playerID >= m_PlayerFromNo.Count)
		{
			return;
		}
		Battle_Player battle_player = m_PlayerFromNo[_playerID];
		// The step only goes up. For example, a stored 3 stays 3 when a late 2 arrives.
		if (battle_player.m_StartSequenceStep < _step)
		{
			battle_player.m_StartSequenceStep = _step;
		}
	}
	/// <summary>
	/// 戦闘モード設定
	/// </summary>
	/// <param name="_playerID"></param>
	/// <param name="_mode"></param>
	public void SetStartBattleMode(int _playerID, int _mode)
	{
		if (m_PlayerFromNo == null || _playerID < 0 || _playerID >= m_PlayerFromNo.Count)
		{
			return;
		}

		Battle_Player battle_player = m_PlayerFromNo[_playerID];
		// Unlike the sequence step, the mode is simply overwritten by each call.
		battle_player.m_StartBattleMode = _mode;
	}


	/// <summary>
	/// プレイヤー側ユニット情報受信受信
	/// </summary>
	/// <param name="_playerID"></param>
	/// <param name="_id"></param>
	/// <param name="_unitInfo"></param>
	public void SetPlayerUnitParam(int _playerID, int _id, UNIT_INFO _unitInfo)
	{
		if (m_PlayerFromNo == null || _playerID < 0 || _playerID >= m_PlayerFromNo.Count)
		{
			return;
		}
		Battle_Player battle_player = m_PlayerFromNo[_playerID];
		// There is no cap here: every call adds an entry and increases the count.
		battle_player.SetEntryUnit(_unitInfo);
		battle_player.m_PlayerUnitParamCount ++;
	}

	/// <summary>
	/// プレイヤー側サブユニット情報受信
	/// </summary>
	/// <param name="_playerID"></param>
	/// <param name="_unitInfo"></param>
	public void SetPlayerSubUnitParam(int _playerID, UNIT_INFO _unitInfo)
	{
		if (m_PlayerFromNo == null || _playerID < 0 || _playerID >= m_PlayerFromNo.Count)
		{
			return;
		}
		Battle_Player player = m_PlayerFromNo[_playerID];
		player.SetEntrySubUnit(_unitInfo);
	}

	/// <summary>
	/// カメラ振動
	/// </summary>
	public void SetTremor(float _power)
	{
		// Shake starts at full strength. CameraTremorUpdate reduces this factor on each call.
		m_TremorFrame = 1.0f;
		m_TremorPower = _power;
	}
	public bool CameraTremorUpdate()
	{
		bool end = false;

		// 振動
		Vector3 pos = new Vector3(m_CamPos.x, m_CamPos.y, 0.0f);

		// The factor is multiplied by 0.9 on each shaking call. Starting from 1.0, 22 calls shake,
		// since 0.9 to the power 21 is about 0.109, and the 23rd call returns true. Returning true
		// also puts the camera back at m_CamPos.
		if (m_TremorFrame > 0.1f)
		{
			int rad = Random.Range(0, 360);
			// Deg2Rad converts degrees to radians, so the offset is a random direction whose
			// length is power times the current decay.
			pos.x += Mathf.Sin(Mathf.Deg2Rad * rad) * m_TremorPower * m_TremorFrame;
			pos.y += Mathf.Cos(Mathf.Deg2Rad * rad) * m_TremorPower * m_TremorFrame;
			m_TremorFrame *= 0.9f;
		}
		else
		{
			end = true;
		}

		// The first child of both cameras gets the same x and y and keeps its own z.
		pos.z = m_StageCamera.transform.GetChild(0).localPosition.z;
	    m_StageCamera.transform.GetChild(0).transform.localPosition = pos;
		pos.z = m_UnitCamera.transform.GetChild(0).localPosition.z;
	    m_UnitCamera.transform.GetChild(0).transform.localPosition = pos;

		return end;
	}

	public Vector2 GetPosFromPosID(int _posID)
	{
		// The positions are relative to m_pos_king_def_front. IDs 0 to 2 are 3 higher and IDs 3 to
		// 5 are 1.5 higher, with x minus 2, exactly 0 or plus 2. IDs 6 to 8 use the healer guard
		// offsets. With a base of (0, -4), ID 0 gives (-2, -1) and ID 4 gives (0, -2.5). Other IDs
		// return the base unchanged.
		Vector2 v = m_pos_king_def_front;
		switch (_posID)
		{
		case 0:
			v.x -= 2.0f;v.y += 3.0f;
			break;
		case 1:
			v.x = 0.0f;v.y += 3.0f;
			break;
		case 2:
			v.x += 2.0f;v.y += 3.0f;
			break;
		case 3:
			v.x -= 2.0f;v.y += 1.5f;
			break;
		case 4:
			v.x = 0.0f;v.y += 1.5f;
			break;
		case 5:
			v.x += 2.0f;v.y += 1.5f;
			break;
		case 6:
			v.x -= AppGlobalParam.m_HealerGuardOffsetX;v.y += 0.0f + AppGlobalParam.m_HealerGuardOffsetY;
			break;
		case 7:
			v.x = 0.0f;v.y += 0.0f;
			break;
		case 8:
			v.x += AppGlobalParam.m_HealerGuardOffsetX;v.y += 0.0f + AppGlobalParam.m_HealerGuardOffsetY;
			break;
		}
		return v;
	}

}
