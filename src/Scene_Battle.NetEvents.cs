/*
 * Receives the battle's network events and acts on each one according to its event code, and also
 * rebuilds units for a player rejoining a running battle. The master client answers requests
 * (observer data, battle mode, the full command log, rejoin data). A watching client stores the
 * battle mode and the players' data it is sent, and a rejoining client stores the unit list, skill
 * list and status that arrive, setting a flag as each one comes in. RejoinUnitCreate then turns
 * the stored units back into stage units in two passes: first it creates them, then it links their
 * target references. The file also holds the pause, end and disconnect popups, debug commands and
 * the scene's field declarations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Diagnostics;

using obroBex.Common;
using obroBex.Dynamics;
using SimpleSync;

public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
	//--------------------------------
	// 再参加情報構築用の
	// ローカル変数
	//--------------------------------
	private Dictionary<int, int> m_RejoinUniqNo = new Dictionary<int, int>();
	/// <summary>
	/// Unit list received in CMD_SEND_UNIT_DETAIL; the whole object is replaced on each receipt and
	/// read by RejoinUnitCreate.
	/// </summary>
	private SimpleSync.SendUnitDataList m_RejoinUnitList = new SimpleSync.SendUnitDataList();
	/// <summary>
	/// Skill list received in CMD_SEND_SKILL_DETAIL; it is replaced on each receipt.
	/// </summary>
	private SimpleSync.SendSkillDataList m_RejoinSkillList = new SimpleSync.SendSkillDataList();

    /// <summary>
    /// Turns the sender's network ID into a player number, then handles the event by its code. Some
    /// cases return early when this client is not in the required role (master or watching), and
    /// the rest fall through to break.
    /// </summary>
    public void OnEventDataReceived(byte _eventCode, object _content, int _senderId)
	{
		// The checks below assume a positive sender ID, so every later step can rely on _senderId
		// being at least 1.
		if (_senderId <= 0)
		{
			// マスタークライアントからのイベントは無効
			// ローカルからのイベントも無効
			return;
		}

		// The default player number is sender ID minus one (sender 3 gives player 2). A player
		// whose m_NetworkPlayerID equals the sender replaces it. The loop does not break, so if
		// several players match, the last one wins.
		int playerNo = _senderId > 0 ? _senderId - 1 : 0;
		foreach (Battle_Player _player in m_PlayerFromNo)
		{
			if (_player.m_NetworkPlayerID == _senderId)
			{
				playerNo = _player.GetPlayerNo();
			}
		}

		switch (_eventCode)
		{
			//観戦者設定依頼イベント
			case (int)eBattleMultiEventID.REQUEST_OBSERVER_USE_DATA:
				// Only the master client answers an observer's request; it sends one
				// watching-player event per player index.
				if (!PhotonNetwork.isMasterClient)
				{
					return;
				}
				
				//プレイヤー分繰り返し
				for (int i = 0; i < m_PlayerFromNo.Count; i++)
				{
					SendWatchingPlayer(i);
				}
				return;
			
			//はじめてルームに入場した場合のルームマスタークライアント
			case (int)eBattleMultiEventID.CMD_MASTER_CLIENT:
				// This event needs no action here.
				break;

            // 対戦モード
            case (int)eBattleMultiEventID.CMD_BATTLE_MODE:
                if (!PhotonNetwork.isMasterClient)
                {
                    return;
                }
                // The master replies with its battle mode; on other clients the event is ignored.
                SendBattleMode();
                break;

            // 対戦モード
            case (int)eBattleMultiEventID.CMD_WATCH_BATTLE_MODE:
                // Only a client in watching mode takes on the broadcast battle mode; content that
                // fails to decompress (null) is dropped.
                if (!SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching())
                {
                    return;
                }

                string battleModeContentJsonText = DecompressEventContent(_content);
                if (battleModeContentJsonText == null)
                {
                    return;
                }

                BattleModeData battleModeReceiveData = azSerializer.Deserialize<BattleModeData>(battleModeContentJsonText);
                m_TagMatchBattle = battleModeReceiveData.m_TagMatchBattle;
                m_TagMatchBattleLevel = battleModeReceiveData.m_TagMatchBattleLevel;
                m_WatchTagMatchBattleAILevel = battleModeReceiveData.m_TagMatchBattleAILevel;
                m_TagMatchData = battleModeReceiveData.m_TagMatchData;
                m_WatchChanceData = battleModeReceiveData.m_ChanceData;

                // Marks that a watched battle mode has been received, after all the mode fields
                // are copied.
                m_WatchTagMatchBattle = true;
                break;

            //ユーザー情報
            case (int)eBattleMultiEventID.CMD_USE_DATA:
				// playerNo must be a valid index into m_PlayerFromNo. Data is applied only while
				// that player has no entry units, so a second copy of the same user data arriving
				// later is ignored.
				string contentJson = DecompressEventContent(_content);

				if (m_PlayerFromNo[playerNo].GetEntryUnitList().Count != 0 || contentJson == null)
				{
					//同期前
					return;
				}
				SetupUserData userData = azSerializer.Deserialize<SetupUserData>(contentJson);
				// Only the first user data per player is kept in m_UserDataText; a later copy for
				// the same player does not replace it.
				if (!m_UserDataText.ContainsKey(playerNo))
				{
					m_UserDataText[playerNo] = userData;
				}

				//自分以外のプレイヤーの情報を設定
				SetPlayerInfoParam(playerNo, userData.m_playerInfo);
				//最初のデータはユニットバトル用のユニット１つ目を
				for (int i = 0; i < userData.m_main_Info_List.Count; i++)
				{
					// Main and unit entries are set by their list position; sub units below are
					// passed without an index.
					SetPlayerMainParam(playerNo, i, userData.m_main_Info_List[i]);
				}
				for (int i = 0; i < userData.m_unit_Info_List.Count; i++)
				{
					SetPlayerUnitParam(playerNo, i, userData.m_unit_Info_List[i]);
				}
				//サブユニットデータ
				for (int i = 0; i < userData.m_sub_Info_List.Count; i++)
				{
					SetPlayerSubUnitParam(playerNo, userData.m_sub_Info_List[i]);
				}
				break;

			//データ作成完了
			case (int)eBattleMultiEventID.CMD_SETUP_FINISH_DATA:
			    // The content must be a boxed int, or the cast throws. The index comes from the
			    // content, not from the sender's player number; the same holds for the next case.
			    int index = (int)_content;
				SetPlayerChangeSceneFinish(index);
				break;

			//出撃が整った
			case (int)eBattleMultiEventID.CMD_CLIENT_START:
			    int setIndex = (int)_content;
				SetPlayerSetupFinish(setIndex);
				break;

			//CMD開始要請
			case (int)eBattleMultiEventID.CMD_START_SEQUENCE_STEP:
			    int step = (int)_content;
				// The step value is narrowed to a byte, so only values 0–255 keep their meaning.
				SetStartSequenceStep(playerNo, (byte)step);
				break;

			//バトル開始要請
			case (int)eBattleMultiEventID.CMD_START_BATTLE_MODE:
			    int battleMode = (int)_content;
				SetStartBattleMode(playerNo, battleMode);
				break;

			//スタンプ発動
			case (int)eBattleMultiEventID.CMD_STAMP:
			    int no = (int)_content;
				PushChatStampPlayer(playerNo, no);
				break;

			//終了チェック受け取り
			case (int)eBattleMultiEventID.CMD_CLIENT_END:
			case (int)eBattleMultiEventID.CMD_SERVER_END:
				// Both end events allow the battle to end; only the server end event also updates
				// the spectator state first.
				if (_eventCode == (int)eBattleMultiEventID.CMD_SERVER_END)
				{
					SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.UpdateSpectator();
				}

				//終了できる！
				m_SendEnd = false;
				// Clears the pending-end flag and turns on resend mode, whichever end event
				// arrived.
				m_ReSendMode = true;
				break;

			//全コマンド要求
			case (int)eBattleMultiEventID.CMD_REQUEST_ALL_CMD:
				if (!PhotonNetwork.isMasterClient)
				{
					return;
				}
				// The master sends its whole command log to the requesting player and tags the
				// reply with CMD_SEND_ALL_CMD, which the case below handles.
				SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.RequestAllCmd(playerNo, (int)eBattleMultiEventID.CMD_SEND_ALL_CMD);
				break;

			//全コマンド受信
			case (int)eBattleMultiEventID.CMD_SEND_ALL_CMD:
				if (!SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching())
				{
					return;
				}
				// Content that is not a string becomes null through the as cast before it is
				// handed to SetAllCmd.
				string allCmdJson = _content as string;
				SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.SetAllCmd(allCmdJson);
				break;

			//途中参加向け
			//マスタークラインアント：参加側:ユニットデータ要求
			case (int)eBattleMultiEventID.CMD_REJOIN_REQUEST:
			// Both request codes get the same reply from the master: a request for unit details,
			// the skill list, and then a status packet. A non-master client does nothing for these
			// codes.
			case (int)eBattleMultiEventID.CMD_EVENT_RECEIVED_REJOIN_REQUESTED:
				{
					// 中断復帰時：ユニット取得要求
					// 参加側の ActorNumber
					if (PhotonNetwork.isMasterClient)
					{
						// The sender's actor number is passed through so the unit detail reply
						// goes with CMD_SEND_UNIT_DETAIL for that rejoining player.
						SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.RejoinRequestUnit(_senderId, (int)eBattleMultiEventID.CMD_SEND_UNIT_DETAIL, false);
						SendSkillDetailList(_senderId);

						// The status holds the current sync tick, the battle start time, each
						// player's unique number keyed by player number, and the sync instance
						// count. A rejoining client uses these to continue numbering and timing
						// where the battle is now.
						SimpleSync.SendStatusData data = new SimpleSync.SendStatusData();
						data.tick = SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.GetTick();
						data.startTime = m_StartTime;
						data.uniqNo = new SimpleSync.SerializableDictionary<int, int>();
						foreach (var p in m_PlayerFromNo)
						{
							data.uniqNo[p.GetPlayerNo()] = p.GetUniqNo();
						}
						data.instanceCount = SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.GetInstanceCount();

						string json = azSerializer.Serialize(data);
						RaiseEvent((byte)eBattleMultiEventID.CMD_SEND_REJOIN_DATA, json);
					}
				}
				break;

			//中断復帰時：ユニット取得要求に対する返答
			case (int)eBattleMultiEventID.CMD_SEND_UNIT_DETAIL:
				{
					// The rejoin payloads are unzipped with SimpleZip directly, not with
					// DecompressEventContent, so the payload must be a zipped string.
					string unitJson = Assets.SimpleZip.Zip.Decompress(_content as string);
					m_RejoinUnitList = azSerializer.Deserialize<SimpleSync.SendUnitDataList>(unitJson);
					// Marks the unit list as received; the skill and status cases set their own
					// flags in the same way.
					m_RejoinUnitDetailEnd = true;
				}
				break;

			//中断復帰時
			case (int)eBattleMultiEventID.CMD_SEND_SKILL_DETAIL:
				{
					string skillJson = Assets.SimpleZip.Zip.Decompress(_content as string);
					m_RejoinSkillList = azSerializer.Deserialize<SimpleSync.SendSkillDataList>(skillJson);
					m_RejoinSkillDetailEnd = true;
				}
				break;

			//中断復帰時
			case (int)eBattleMultiEventID.CMD_SEND_REJOIN_DATA:
				{
					string statusJson = Assets.SimpleZip.Zip.Decompress(_content as string);
					SimpleSync.SendStatusData data = azSerializer.Deserialize<SimpleSync.SendStatusData>(statusJson);
					foreach (var n in data.uniqNo)
					{
						// Copies each player's unique number into m_RejoinUniqNo one entry at a
						// time, merging into the entries that are already there.
						m_RejoinUniqNo[n.Key] = n.Value;
					}
					m_ReStartTick = data.tick;
					m_ReStartTime = data.startTime;
					m_RejoinInstanceCount = data.instanceCount;

					m_RejoinStatusDataEnd = true;
				}
				break;

			//中断復帰時
			case (int)eBattleMultiEventID.CMD_REJOIN_COMPLETE:
				// Rejoin is finished; the sync manager is told to complete it.
				SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.RejoinComplete();
				break;

			case (int)eBattleMultiEventID.CMD_REJOIN_USE_DATA:
				// This event needs no action here.
				break;
			//ここまで

			case (int)eBattleMultiEventID.REQUEST_OBSERVER_START:
				// Starts watch mode in the sync manager.
				SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.WatchStart();
				break;

			//観戦者受信イベント
			case (int)eBattleMultiEventID.REQUEST_WATCHING_USERID:
			{
				//プレイヤー取得
				string playerID = DecompressEventContent(_content);
	
				// The decompressed content must be the text of an integer user ID; int.Parse
				// throws on anything else before AddViewUser is reached.
				AddViewUser(int.Parse(playerID));
				break;
			}

			//データ同期用
			case (int)eBattleMultiEventID.CMD_WATCH_USER:
				{
					// Player sync for observers applies only while watching; content that fails to
					// decompress is dropped.
					if (!SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching())
					{
						return;
					}

					//プレイヤー取得
					string playerData = DecompressEventContent(_content);
					if (playerData == null)
					{
						return;
					}
	
					//該当プレイヤーを上書き
					WatchingUserData watchPlayerData = azSerializer.Deserialize<WatchingUserData>(playerData);
					int userNo = watchPlayerData.m_Index;
					// Indexes 0 to Count are accepted, and Count itself is allowed. With two
					// players, index 2 appends a third player and index 3 is rejected.
					if (userNo < 0 || userNo > m_PlayerFromNo.Count)
					{
						return;
					}
	
					// An index equal to Count creates a new player from the battle/Player prefab,
					// typed as CPU, and appends it, so the list grows by exactly one.
					if (userNo >= m_PlayerFromNo.Count)
					{
						//新規追加
						GameObject new_player = AppManager.Resource.Scene_Prefab("battle/Player");
						Battle_Player newPlayer = new_player.GetComponent<Battle_Player>();
						//追加分
						newPlayer.SetPlayerType(eGameMode.CPU);
	
						m_PlayerFromNo.Add(newPlayer);
					}

					Battle_Player battlePlayer = m_PlayerFromNo[userNo];
					// A player is filled only while it has no entry units, so repeated sync events
					// never overwrite a player that is already set up.
					if (battlePlayer.GetEntryUnitList().Count == 0)
					{
						//playerNumberを直接代入
						battlePlayer.SetPlayerNo(watchPlayerData.m_PlayerNo);
						// The network ID is copied as well, so later events from that sender are
						// matched to this player by the lookup at the top.
						battlePlayer.m_NetworkPlayerID = watchPlayerData.m_NetworkPlayerID;
						battlePlayer.m_StartBattleMode = watchPlayerData.m_StartBattleMode;
						//プレイヤー情報
						SetPlayerInfoParam(userNo, watchPlayerData.m_playerInfo);
						//総司令と控えと予備のスキルパラメーター
						battlePlayer.m_PlayerKingParamCount = watchPlayerData.m_PlayerKingParamCount;
						battlePlayer.m_PlayerUnitParamCount = watchPlayerData.m_PlayerUnitParamCount;
						//出撃ユニットの情報
						battlePlayer.SetEntryUnitList(watchPlayerData.m_EntryUnitInfoList);
						battlePlayer.SetEntrySubUnitList(watchPlayerData.m_EntrySubUnitInfoList);
					}
				}
				break;
		}
    }
    //----------------------------------------
    // 再開ボタン
    //----------------------------------------
    public void ResumeWindowBattleEnd()
    {
        // m_PauseSwitchFlg keeps a second popup from opening while one is already showing.
        if (m_PauseSwitchFlg)
        {
            return;
        }
        // Needs a live sync manager that is not paused. This path stops sync instead of pausing
        // it, and the popup's OK calls ResumeButtonOK, which ends the battle.
        if (SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.IsInstance()
            && !SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.IsPaused()
            )
        {
            SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.StopSync();

            GameObject window = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
            window.name = "Menu_BattleEndMessagePopup";
            window.transform.parent = AppManager.GetPopupNode().transform;
            window.transform.localPosition = Vector3.zero;
            window.GetComponent<Menu_MessagePopup>().SetFunc(ResumeButtonOK, true);
            window.GetComponent<Menu_MessagePopup>().AddMessage(M_MESSAGE_MULTI_DICT.UI.FindText("mesBattle_Stop"));
            window.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.OK_TAP);
            m_PauseSwitchFlg = true;
        }
    }

    //----------------------------------------
    // 再開(OK)
    //----------------------------------------
    public void ResumeButtonOK()
    {
        // Clears the popup flag before ending the battle through ClickMenu.
        m_PauseSwitchFlg = false;
        ClickMenu();
    }

    /// <summary>
    /// Pauses sync and shows a popup whose OK calls ResumeWindowBattleButtonResume. Unlike the end
    /// popup, it does not check m_PauseSwitchFlg first; it only requires a live manager that is not
    /// paused.
    /// </summary>
    public void ResumeWindowBattlePause()
    {
        if (SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.IsInstance()
            && !SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.IsPaused()
            )
        {
            SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.PauseSync();

            GameObject window = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
            window.name = "Menu_BattleEndMessagePopup";
            window.transform.parent = AppManager.GetPopupNode().transform;
            window.transform.localPosition = Vector3.zero;
            window.GetComponent<Menu_MessagePopup>().SetFunc(ResumeWindowBattleButtonResume, true);
            window.GetComponent<Menu_MessagePopup>().AddMessage(M_MESSAGE_MULTI_DICT.UI.FindText("mesBattle_Return"));
            window.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.OK_TAP);
            m_PauseSwitchFlg = true;
        }
    }

    //----------------------------------------
    // 再開ボタン
    //----------------------------------------
    public void ResumeWindowBattleButtonResume()
    {
        // Runs sync again only if it is paused. The popup flag is cleared only when a sync manager
        // exists.
        if (SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.IsInstance())
        {
            if (SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.IsPaused())
            {
                SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.RunSync();
            }
            m_PauseSwitchFlg = false;
        }
    }

    /// <summary>
    /// Pauses sync and shows a fixed disconnect message; its OK ends the battle. This popup does
    /// not set m_PauseSwitchFlg.
    /// </summary>
    public void ErrorDisconnectedWindowBattleEnd()
    {
        if (SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.IsInstance()
            && !SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.IsPaused()
            )
        {
            SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.PauseSync();

            GameObject window = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
            window.name = "Menu_BattleEndMessagePopup";
            window.transform.parent = AppManager.GetPopupNode().transform;
            window.transform.localPosition = Vector3.zero;
            window.GetComponent<Menu_MessagePopup>().SetFunc(ErrorDisconnectedButtonOK, true);
            window.GetComponent<Menu_MessagePopup>().AddMessage("通信が切断されました。\nバトルを終了します。");
            window.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.OK_TAP);
        }
    }

    public void ErrorDisconnectedButtonOK()
    {
        ClickMenu();
    }

    /// <summary>
    /// Unity calls this with false when the app returns to the foreground. Only practice, story,
    /// EVENT_SARA and tutorial battles then get the pause popup; other battle types do nothing
    /// here.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            switch (AppManager.GameData.GetBattleRoom().m_BattleType)
            {
                case eBattleType.PRACTICE: ResumeWindowBattlePause(); break;
                case eBattleType.STORY: ResumeWindowBattlePause(); break;
                case eBattleType.EVENT_SARA: ResumeWindowBattlePause(); break;
                case eBattleType.TUTORIAL: ResumeWindowBattlePause(); break;
            }

        }
    }

	//----------------------------------------
	// 中断時のユニット作成
	//----------------------------------------
	private void RejoinUnitCreate()
	{
		// 基本ステータスのみで作成
		// 他は別の処理で上書き
		m_UnitDataManageList = new List<UnitDataManage>();
		// The list is created first because RequestAddUnit, TargetIdConvert and SearchTargetUnit
		// all read it. It is set back to null afterwards, so those methods are valid only inside
		// this call.
		for (int i = 0; i < m_RejoinUnitList.Count; ++i)
		{
			RequestAddUnit(m_RejoinUnitList[i]);
		}
		// Targets are linked only after every unit exists, because a unit may target one that
		// appears later in the list.
		TargetIdConvert();
		m_UnitDataManageList = null;
	}

	//----------------------------------------
	// 中断時のスキルの作成
	//----------------------------------------
	private void RejoinSkillCreate()
	{
		// 今はスキル詳細ないのでスキップ
		for (int i = 0; i < m_RejoinSkillList.Count; ++i)
		{

		}
	}

	//----------------------------------------
	// 中断時ユニット作成
	//----------------------------------------
	private void RequestAddUnit(SimpleSync.SendUnitData _data)
	{
		// Units with an out-of-range player number are skipped without creating anything.
		if (_data.playerNo < 0 || _data.playerNo >= m_PlayerFromNo.Count)
		{
			return;
		}
		Battle_Player player = m_PlayerFromNo[_data.playerNo];
		UNIT_INFO ui = null;
		// Takes the first entry unit whose ID matches, or whose sub unit ID matches. In the sub
		// unit case a sub unit info is built from that entry, and the search stops at the first
		// hit.
		for (int i = 0; i < player.GetEntryUnitList().Count; ++i)
		{
			UNIT_INFO unitinfo = player.GetEntryUnitList()[i];
			if (unitinfo.ID == _data.UnitID)
			{
				ui = unitinfo;
				break;
			}
			else if (unitinfo.ParamCalc.m_SubUnitID == _data.UnitID)
			{
				ui = unitinfo.CreateSubUnitInfo("m_SubUnitID");
				break;
			}
		}
		if (ui != null)
		{
			// The sender's instance number is set before the unit is created and is applied again
			// afterwards along with the owner IDs.
			SimpleSyncObject.SetForceInstance(_data.instance);
			// If no unit info matched, or creation returns null, the unit is dropped and is not
			// added to the manage list.
			Battle_StageUnit stageUnit = player.CmdAddStageUnit(ui.ID, _data.pos, false, false, _data.hpPar, 0, true);
			if (stageUnit != null)
			{
				stageUnit.m_UniqNo = _data.UniqNo;
                SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.ForceSetInstance(_data.OwnerId, _data.LocalOwnerId, stageUnit, _data.instance);

				stageUnit.m_TargetPos = _data.m_TargetPos;
				stageUnit.m_AttackPos = _data.m_AttackPos;
				stageUnit.m_MoveWaitTime = _data.m_MoveWaitTime;
				stageUnit.m_OldAttackCount = _data.m_OldAttackCount;
				stageUnit.m_AttackWaitTime = _data.m_AttackWaitTime;
				stageUnit.m_FreezeTime = _data.m_FreezeTime;
				stageUnit.m_FreezeValue = _data.m_FreezeValue;
				stageUnit.m_StoneTime = _data.m_StoneTime;
				stageUnit.m_GhostTime = _data.m_GhostTime;
				stageUnit.m_LightningTime = _data.m_LightningTime;
				stageUnit.m_PoisonTime = _data.m_PoisonTime;
				stageUnit.m_PoisonCount = _data.m_PoisonCount;
				stageUnit.m_PoisonTiming = _data.m_PoisonTiming;
				stageUnit.m_PoisonValue = _data.m_PoisonValue;
				stageUnit.m_ContinuationDamageTime = _data.m_ContinuationDamageTime;
				stageUnit.m_ContinuationDamageCount = _data.m_ContinuationDamageCount;
				stageUnit.m_ContinuationDamageTiming = _data.m_ContinuationDamageTiming;
				stageUnit.m_ContinuationDamageValue = _data.m_ContinuationDamageValue;
				stageUnit.m_SpecialTapSkillAttackTime = _data.m_SpecialTapSkillAttackTime;
				stageUnit.m_SpecialTapSkillAttackType = _data.m_SpecialTapSkillAttackType;
				stageUnit.m_RaysTime = _data.m_RaysTime;
				stageUnit.m_RaysValue = _data.m_RaysValue;
				stageUnit.m_HealTime = _data.m_HealTime;
				stageUnit.m_HealCount = _data.m_HealCount;
				stageUnit.m_HealTiming = _data.m_HealTiming;
				stageUnit.m_HealValue = _data.m_HealValue;
				stageUnit.m_ParalysisTime = _data.m_ParalysisTime;
				stageUnit.m_ParalysisCount = _data.m_ParalysisCount;
				stageUnit.m_SleepTime = _data.m_SleepTime;
				stageUnit.m_SleepCount = _data.m_SleepCount;
				stageUnit.m_SubstitutionTime = _data.m_SubstitutionTime;
				stageUnit.m_GuardDefenceTime = _data.m_GuardDefenceTime;
				stageUnit.m_GuardDefenceValue = _data.m_GuardDefenceValue;
				stageUnit.m_AvoidanceTime = _data.m_AvoidanceTime;
				stageUnit.m_ItemAttackDownTime = _data.m_ItemAttackDownTime;
				stageUnit.m_ItemAttackDownValue = _data.m_ItemAttackDownValue;
				stageUnit.m_ConfusionTime = _data.m_ConfusionTime;
				stageUnit.m_ConfusionCount = _data.m_ConfusionCount;
				stageUnit.m_ConfusionAttackTime = _data.m_ConfusionAttackTime;
				stageUnit.m_AttackPowerUpTime = _data.m_AttackPowerUpTime;
				stageUnit.m_AttackPowerUpCount = _data.m_AttackPowerUpCount;
				stageUnit.m_AttackPowerUpCorrectValue = _data.m_AttackPowerUpCorrectValue;
				stageUnit.m_AttackPowerDownTime = _data.m_AttackPowerDownTime;
				stageUnit.m_AttackPowerDownCount = _data.m_AttackPowerDownCount;
				stageUnit.m_AttackPowerDownCorrectValue = _data.m_AttackPowerDownCorrectValue;
				stageUnit.m_MagicPowerUpTime = _data.m_MagicPowerUpTime;
				stageUnit.m_MagicPowerUpCount = _data.m_MagicPowerUpCount;
				stageUnit.m_MagicCorrectValue = _data.m_MagicCorrectValue;
				stageUnit.m_SpeedDownTime = _data.m_SpeedDownTime;
				stageUnit.m_SpeedDownValue = _data.m_SpeedDownValue;
				stageUnit.m_SpeedUpTime = _data.m_SpeedUpTime;
				stageUnit.m_SpeedUpValue = _data.m_SpeedUpValue;
				stageUnit.m_AttackSpeedUpTime = _data.m_AttackSpeedUpTime;
				stageUnit.m_AttackSpeedUpValue = _data.m_AttackSpeedUpValue;
				stageUnit.m_SecondAttackDeadTime = _data.m_SecondAttackDeadTime;
				stageUnit.m_AddDamageTime = _data.m_AddDamageTime;
				stageUnit.m_DyingAttackPowerUpTime = _data.m_DyingAttackPowerUpTime;
				stageUnit.m_DyingAttackPowerUpCount = _data.m_DyingAttackPowerUpCount;
				stageUnit.m_DyingAttackPowerUpTiming = _data.m_DyingAttackPowerUpTiming;
				stageUnit.m_DyingAttackPowerUpHealValue = _data.m_DyingAttackPowerUpHealValue;
				stageUnit.m_DyingAttackPowerUpAttackValue = _data.m_DyingAttackPowerUpAttackValue;
				stageUnit.m_KamaitachiTime = _data.m_KamaitachiTime;
				stageUnit.m_KamaitachiCount = _data.m_KamaitachiCount;
				stageUnit.m_KamaitachiTiming = _data.m_KamaitachiTiming;
				stageUnit.m_KamaitachiValue = _data.m_KamaitachiValue;
				stageUnit.m_TapFlag = _data.m_TapFlag;
				stageUnit.m_TapCount = _data.m_TapCount;
				stageUnit.m_TapTimingCount = _data.m_TapTimingCount;
				stageUnit.m_TapStartTime = _data.m_TapStartTime;
				stageUnit.m_NockBackVec = _data.m_NockBackVec;
				stageUnit.m_NockBackTime = _data.m_NockBackTime;
				stageUnit.m_NockBackPower = _data.m_NockBackPower;
				stageUnit.m_NockBackStopTime = _data.m_NockBackStopTime;
				stageUnit.m_BombExecCount = _data.m_BombExecCount;
				stageUnit.m_MoveControlExecFlag = _data.m_MoveControlExecFlag;
				stageUnit.m_State = _data.m_State;
				stageUnit.m_HealerExecCount = _data.m_HealerExecCount;
				stageUnit.m_GuardExecCount = _data.m_GuardExecCount;
                // Copies all timers, counts and values for status effects, knockback and taps from
                // the sender. Tap count reset is turned off so the copied tap state is kept.
                stageUnit.m_DisableTapCountReset = true;

				// Each created unit is paired with its received data, so TargetIdConvert can read
				// the IdTag references that cannot be set yet.
				UnitDataManage management = new UnitDataManage();
				management.stageUnit = stageUnit;
				management.unitData = _data;
				m_UnitDataManageList.Add(management);
			}
		}
	}

	/// <summary>
	/// Replaces the six IdTag references of every rebuilt unit with the stage unit they name; a tag
	/// that finds no unit becomes null.
	/// </summary>
	private void TargetIdConvert()
	{
		foreach (var m in m_UnitDataManageList)
		{
			var target = m;
			target.stageUnit.m_TargetUnit = SearchTargetUnit(target.unitData.m_TargetUnit);
			target.stageUnit.m_TargetHealUnit = SearchTargetUnit(target.unitData.m_TargetHealUnit);
			target.stageUnit.m_OldAttackTargetUnit = SearchTargetUnit(target.unitData.m_OldAttackTargetUnit);
			target.stageUnit.m_PoisonUnit = SearchTargetUnit(target.unitData.m_PoisonUnit);
			target.stageUnit.m_ContinuationDamageUnit = SearchTargetUnit(target.unitData.m_ContinuationDamageUnit);
			target.stageUnit.m_KamaitachiUnit = SearchTargetUnit(target.unitData.m_KamaitachiUnit);
		}
	}

	/// <summary>
	/// A tag with playerNo or uniqNo equal to -1 means no target and returns null.
	/// </summary>
	private Battle_StageUnit SearchTargetUnit(SimpleSync.IdTag _tag)
	{
		if (_tag.playerNo == -1 || _tag.uniqNo == -1)
		{
			return null;
		}

		Battle_StageUnit unit = null;
		// Linear search by owner player number and unique number; the first match wins. For
		// example, tag (1, 5) finds the unit of player 1 whose m_UniqNo is 5, or null if that unit
		// was not rebuilt.
		foreach (var m in m_UnitDataManageList)
		{
			if (m.stageUnit.GetPlayer().GetPlayerNo() == _tag.playerNo
					&& m.stageUnit.m_UniqNo == _tag.uniqNo)
			{
				unit = m.stageUnit;
				break;
			}
		}
		return unit;
	}

	/// <summary>
	/// Gathers every skill of every player into one list, turning unit references into IdTag values
	/// so the receiver can find them by player and unique number. It then serializes the list and
	/// raises CMD_SEND_SKILL_DETAIL.
	/// </summary>
	private void SendSkillDetailList(int _playerId)
	{
		// 全プレイヤーのスキル情報を取りまとめ
		SimpleSync.SendSkillDataList list = new SimpleSync.SendSkillDataList();
		foreach (var p in m_PlayerFromNo)
		{
			foreach (var n in p.GetBattleSkillList())
			{
				SimpleSync.SendSkillData data = new SimpleSync.SendSkillData();
				data.playerNo = n.m_Player.GetPlayerNo();
				data.m_StageUnit = new SimpleSync.IdTag(n.m_StageUnit);
				data.m_StageUnitID = n.m_StageUnitID;
				data.m_SupportUnit = new SimpleSync.IdTag(n.m_SupportUnit);
				data.m_NowPos = n.m_NowPos;
				data.m_Pos_Start = n.m_Pos_Start;
				data.m_TargetUnit = new SimpleSync.IdTag(n.m_TargetUnit);

				list.Add(data);
			}
		}

		string json = azSerializer.Serialize(list);
		RaiseEvent((byte)eBattleMultiEventID.CMD_SEND_SKILL_DETAIL, json);
	}

	/// <summary>
	/// Creates the stopwatch on first use. With _reset true the elapsed time is set to zero first;
	/// otherwise the time keeps adding up from earlier runs.
	/// </summary>
	private void StartStopWatch(bool _reset)
	{
		if (null == m_TestStopWatch)
		{
			m_TestStopWatch = new System.Diagnostics.Stopwatch();
		}

		if (_reset)
		{
			m_TestStopWatch.Reset();
		}
		m_TestStopWatch.Start();
	}

	private void StopStopWatch()
	{
		// If the stopwatch was never started, stopping does nothing.
		if (null == m_TestStopWatch)
		{
			return;
		}
		m_TestStopWatch.Stop();
	}

    //----------------------------------------
    // ボタン
    //----------------------------------------
    public void ClickMenu()
    {
        // The force-end flag is set before End is called, so End sees it.
        m_DebugForceEnd = true;
        End();
    }

    /// <summary>
    /// 0 ends the battle, 1 defeats the opponent team's kings, and 2 defeats this client's own
    /// team's kings; any other number does nothing.
    /// </summary>
    public void DebugCommand(int no)
    {
        switch(no)
        {
            case 0:ClickMenu();break;
            case 1:
            case 2:                   
                {
					List<Battle_Player> team = (no==1)? GetOpponentTeam().GetPlayerList(): GetMyTeam().GetPlayerList();
					foreach(Battle_Player player in team)
						foreach (Battle_StageUnit unit in player.GetBattleUnitList())
							if (unit.IsKing())
							{
								// The barrier count is cleared first, then the damage applied is
								// HpMax + 1, one more than maximum HP, for example 1001 for a king
								// with 1000 max HP.
								unit.m_KingBarrierCount = 0;
								m_MyPlayer.SyncForceDamage(player.GetPlayerNo(), unit.m_UniqNo, unit.GetUnitInfo().HpMax+1, true, false, false, true, true, player.GetPlayerNo(), unit.m_UniqNo);
							}

                }
                break;
        }
    }

    public bool IsDebugDeck()
    {
        // Always returns false.
        return false;
    }

    public void Click_DebugDeck()
    {
    }


    //----------------------------------------
    void OnDestroy()
    {
        // Destroys the popup node's children when the scene goes away, so popups opened by this
        // scene do not outlive it.
        if (AppManager.GetPopupNode() != null)
        {
            Util.GameObjectChildDestroy(AppManager.GetPopupNode());
        }
    }

    /// <summary>
    /// King default positions for the two sides, mirrored on y at -4.7 and +4.7.
    /// </summary>
    private Vector3 m_pos_king_def_front = new Vector3(0f, -4.7f, 0f);
    private Vector3 m_pos_king_def_back = new Vector3(0f, 4.7f, 0f);

    private float m_start_scale = 0.620f;
    

    /// <summary>
    /// Camera sizes: 11.0 for the start and 6.8 for the fixed view.
    /// </summary>
    private float m_camera_size_start = 11.0f;
    private float m_camera_size_fixed = 6.8f;

    [SerializeField]
    public float m_ActionPowerMax = 10f;

    float DEF_TIME = 180;

    private SetupUserData m_SetupUserData = new SetupUserData();
    /// <summary>
    /// User data keyed by player number in sorted order; CMD_USE_DATA stores only the first copy
    /// for each player.
    /// </summary>
    private SortedDictionary<int, SetupUserData> m_UserDataText = new SortedDictionary<int, SetupUserData>();

    [SerializeField]
    private Battle_PlayerTeam[] m_TeamFromSide = new Battle_PlayerTeam[(int)eFieldSide.NUM];

	private Dictionary<eBTSEID, string> m_SETable = new Dictionary<eBTSEID, string>();

    [SerializeField] AudioClip[] m_BM_SE = new AudioClip[(int)eBM_SE.SE_NUM];
    [SerializeField] AudioClip[] m_BM_SINGLE = new AudioClip[3];

    float m_TremorPower = 1.0f;
    float m_ReSendWaitTime = 0.5f;

	/// <summary>
	/// Starts at eFieldSide.NUM, which is outside the team array's valid indexes, and the winner
	/// user ID starts at -1.
	/// </summary>
	eFieldSide m_WinnerPlayerSide = eFieldSide.NUM;
	int m_WinnerUserID = -1;

    public List<ViewUserData> m_ViewUserList = new List<ViewUserData>();//観戦者リスト

    bool m_UnitSelectErrorView = true;

    //チュートリアルマスク
    TutorialMaskControl[] m_MaskControl = new TutorialMaskControl[] { new TutorialMaskControl(), new TutorialMaskControl(), new TutorialMaskControl(), new TutorialMaskControl() };

    [SerializeField]
    private float m_ScaleLookingDown = 1f;

    public int m_ExecSerifNo = -1;

    public bool m_AddUnitTapExecFlg = true;

	int m_PreloadNum = -1;

    //--------------------------------
    //--------------------------------
    public List<cRootData> m_Root = new List<cRootData>();                          //ステージ上のブロック情報
    private List<braroToObject> m_MapCollision = new List<braroToObject>();             //動く可能性がある物のみに使用するコリジョン

    private ResourcePreload m_Preload = new ResourcePreload();
    public List<GimmickData> GimmickList = new List<GimmickData>();

    private List<TempUnitInfo> _tempUnitInfoList = new List<TempUnitInfo>();
    public List<GameObject> m_GameObjectList = new List<GameObject>();
    public float _m_scl_plus = 1.05f;
    public float _m_scl_min = 0.001f;

    //チュートリアル用
    public bool m_TutorialTapFlg = true;
    public bool m_TutorialHealExecFlg = true;
    public bool m_TutorialGuardExecFlg = true;

    /// <summary>
    /// Tutorial wait fields start at -1. Each one pairs a side with unit unique numbers for a step
    /// the tutorial waits on.
    /// </summary>
    public int m_DeckSelectMaskDeck = -1;
    public int m_DeckSelectMaskSide = -1;
    public int m_DeckSelectMaskID = -1;
    public int m_DeckSelectMaskUniqNo = -1;

    public int m_DeadWait_Side = -1;
    public int m_DeadWait_UniqNo = -1;
    public int m_DeadWait_UniqNo2 = -1;
    public int m_DeadWait_UniqNo3 = -1;

    public int m_AttackSearchWait_Side = -1;
    public int m_AttackSearchWait_UniqNo = -1;
    public int m_UnitTapWait_Side = -1;
    public int m_UnitTapWait_UniqNo = -1;
    public int m_UnitDamageWait_Side = -1;
    public int m_UnitDamageWait_UniqNo = -1;
    public int m_HealerTapWait_Side = -1;
    public int m_HealerTapWait_UniqNo = -1;
    public int m_GuardTapWait_Side = -1;
    public int m_GuardTapWait_UniqNo = -1;

    //チュートリアル用
    //--------------------------------

    public bool _isOnFlg = true;

	public bool m_SendResultFlg = true;
}
