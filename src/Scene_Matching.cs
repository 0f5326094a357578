/*
 * Drives free-battle matchmaking as a state machine advanced once per ExecScene call. INIT clears
 * the single-play and timeout flags. START arms two randomized timers, connects and moves to MAIN.
 * MAIN polls the connect manager each frame: a full room or a rejoin leads to TO_BATTLE, and
 * forced-CPU conditions, timeouts or repeated failed rooms call ToBattle_CPU. ToBattle_CPU sets
 * the single-play flag, disconnects and goes back to START. A cancel goes through CANCEL back to
 * the menu scene, and END is a terminal state that nothing handles.
 */
using UnityEngine;
using System;

public class Scene_Matching : SingletonSceneBase<Scene_Matching> {
	protected override void Start() {
		base.Start();
		Util.FileLog("FreeBattle Matching Start");
	}

	enum eState {
		INIT,
		START,
		MAIN,
		CANCEL,
		TO_BATTLE,
		END,
	}
	eState m_State;

	bool m_CancelFlag = false;
	float m_TimeOutTimer;
	int m_TimeOutCounter;
	/// <summary>
	/// Set once a rank or timeout fallback to CPU has fired, so that fallback runs only once; INIT
	/// clears it, and so does a Photon disconnect seen in single or friend play.
	/// </summary>
	bool m_TimeOutStartFlg;

	protected override bool AndroidBack() {
		// Returns true only when this press actually set the cancel flag, that is, in MAIN and not
		// already cancelling.
		bool isPrev = m_CancelFlag;
		OnClickCancel();
		return isPrev != m_CancelFlag;
	}

	const float CPUWAIT_BASETIME = 5.0f;
    const float CPUWAIT_RANDTIME = 5.0f;

    float m_CPUTimeWaitTimer;

    protected override void ExecScene() {
		switch(m_State) {
		case eState.INIT: {
				m_State = eState.START;
				AppGlobalParam.m_SinglePlay = false;
				m_TimeOutStartFlg = false;
				ResourcePreload.SetPreloadGlobal_BattleCommonCache(true);
				AppManager.Instance.m_MatchingStartTime = AppDateTime.GetNow();
            }
			break;
		case eState.START: {
				// Adds a random extra in tenths of a second to the base, so with a base of 10 and
				// a random part of 3 the room timeout lands between 10 and 13 seconds.
				m_TimeOutTimer = M_SYSTEM.Setting.MATCH_TIMEOUT_BASETIME + UnityEngine.Random.Range(0, M_SYSTEM.Setting.MATCH_TIMEOUT_RANDTIME * 10) * 0.1f;
                // Gives a 5 to 10 second wait before falling back to CPU while the server still
                // reports an ongoing battle.
                m_CPUTimeWaitTimer = CPUWAIT_BASETIME + UnityEngine.Random.Range(0.0f, CPUWAIT_RANDTIME);
                
                AppManager.GameData.SetBattleRule();
				AppManager.Instance.GetConnectManager().Connect(AppManager.GameData.UserID.ToString());
                AppManager.Instance.Tips_PushMessage();
                m_State = eState.MAIN;
			}
			break;
		case eState.MAIN: {
				if(!AppGlobalParam.m_SinglePlay) {
					// While multiplayer is still intended, any of these conditions switches to CPU
					// play at once: one human player or fewer, unit debug, single auto-play, or
					// loading a replay.
					if(AppManager.GameData.GetBattleRule().m_PlayerNum_Human <= 1 || AppManager.Instance.isUnitDebugMode ||
						(AppManager.Instance.isAutoPlayMode && AppManager.Instance.isSingleAutoPlay) ||
						AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY) {
						ToBattle_CPU();
					}
				}

				
				//ランクマッチ
				if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.ARENA)
				{
					// In arena mode, a player at rank ID 1 who is not watching is sent straight to
					// CPU play, once.
					if (m_TimeOutStartFlg == false && AppGlobalParam.m_WatchingMode == false &&
						AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1)
					{
						m_TimeOutStartFlg = true;
						ToBattle_CPU();
					}
					//排他エラーで直前まで戦っていたか？
					else if (AppManager.Instance.GetConnectManager().GetServingBattleFlag() > 0)
					{
						// A nonzero serving flag means the server still sees an earlier battle, so
						// the player waits out the random CPU timer instead of matching.
						m_CPUTimeWaitTimer -= Time.deltaTime;
						if (m_CPUTimeWaitTimer < 0)
						{
							ToBattle_CPU();
						}
					}
					else
					{
						if (AppManager.Instance.GetConnectManager().IsRoomUserMax())
						{
							ToBattle_Player();
						}
						else if (AppManager.Instance.GetConnectManager().IsRejoin())
						{
							ToBattle_Rejoin();
						}

						// After more than the configured number of timed-out rooms, the player
						// falls back to CPU play; a limit of -1 turns this off. With a limit of 2,
						// the third timeout triggers it.
						if (m_TimeOutStartFlg == false && AppGlobalParam.m_WatchingMode == false &&
							M_SYSTEM.Setting.MATCH_TIMEOUT_MAX_COUNT != -1 && m_TimeOutCounter > M_SYSTEM.Setting.MATCH_TIMEOUT_MAX_COUNT)
						{
							m_TimeOutStartFlg = true;
							ToBattle_CPU();
						}
					}
				}
				else
				{
					// ランクマッチ以外
					if (AppManager.Instance.GetConnectManager().IsRoomUserMax())
					{
						ToBattle_Player();
					}
					else if (AppManager.Instance.GetConnectManager().IsRejoin())
					{
						ToBattle_Rejoin();
					}

					//リミテッド
					if(AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.LIMITED_EVENT)
					{
						if(m_TimeOutStartFlg == false && M_SYSTEM.Setting.MATCH_TIMEOUT_MAX_COUNT != -1 && m_TimeOutCounter > M_SYSTEM.Setting.MATCH_TIMEOUT_MAX_COUNT)
						{
							m_TimeOutStartFlg = true;
							ToBattle_CPU();
						}
					}
				}
				
				// Fades out and disconnects now; CANCEL then waits for the fade to end before
				// leaving the scene.
				if(m_CancelFlag) {
					AppManager.Audio.PlaySE(eResSE.SE_CANCEL);
					AppManager.Instance.FadeOut(0.3f);
                    AppManager.Instance.GetConnectManager().Disconnect();
					m_State = eState.CANCEL;
				}

				if(!AppGlobalParam.m_SinglePlay &&
                    AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.FRIEND_SINGLE &&
                    AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.FRIEND_MULTI) {
					if(AppManager.Instance.GetConnectManager().GetServingBattleFlag() == 0) {
						// The room timer only counts down while no earlier battle is being served.
						m_TimeOutTimer -= UnityEngine.Time.deltaTime;
                        int roomState = AppManager.Instance.GetConnectManager().GetRoomState();
						if(roomState == 0) {
							if(m_TimeOutTimer <= 0) {
								// When the room times out in state 0, it is closed to new players
								// and the timer is reset to 0.1 s, so the next expiry check
								// happens shortly after; return skips the rest of this frame.
								AppManager.Instance.GetConnectManager().SetAcceptanceMode(PhotonConnectManager.eAcceptance.CLOSE);
								m_TimeOutTimer = 0.1f;
								return;
                            }
						}
                        else if(roomState == 1 || roomState == -1) {
							if(m_TimeOutTimer <= 0) {
								Debug.Log("Disconnect User[" + AppManager.Instance.GetConnectManager().GetRoomUserCount() + "]");
								// When the timer expires in state 1 or -1, the player leaves the
								// room and the timeout counter goes up. Returning to START
								// re-rolls the timers and reconnects.
								AppManager.Instance.GetConnectManager().Disconnect();
								m_TimeOutCounter++;
                                m_State = eState.START;
								return;
							}
						}
					}
				}
                else if(AppManager.Instance.GetConnectManager().IsConnect()) {
                    // In single or friend play, a Photon disconnect while the manager still
                    // reports a connection restarts matching from START.
                    if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
                    {
                        m_TimeOutStartFlg = false;
                        m_State = eState.START;
                    }
                }
            }
			break;
		case eState.CANCEL: {
				if(!AppManager.Instance.IsFade()) {
                    if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_SINGLE ||
                        AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI) { 
                        // For friend battles, a cancel request is sent to the server only when the
                        // arena point is positive.
                        if (AppManager.GameData.GetBattleRoom().m_ArenaPoint > 0) {
                            //鬼になった場合だけキャンセル送信
                            var request = new SERVER_TASK_FRIEND_REQUEST_BATTLE();
                            request.CancelBattle(AppManager.GameData.GetBattleRoom().m_GeneralID);
                        }
                    }
                    AppManager.Instance.Tips_PopMessage();
                    AppManager.Instance.ChangeScene("MenuCube", true);
					m_State = eState.END;
				}
			}
			break;
		case eState.TO_BATTLE: {
				if(AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_SINGLE ||
                    AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI) {
                    // The friend-battle receive call is sent only when the arena point is zero,
                    // the complement of the cancel case.
                    if (AppManager.GameData.GetBattleRoom().m_ArenaPoint == 0) {
                        //バトルに進む場合だけレシーブ送信
                        var request = new SERVER_TASK_FRIEND_REQUEST_BATTLE();
                        request.ReceiveBattle(AppManager.GameData.GetBattleRoom().m_GeneralID);
                    }
                }
                if(AppManager.Instance.GetConnectManager().isMaster())
                {
                	// Only the room master switches the acceptance mode to battle init.
                	AppManager.Instance.GetConnectManager().SetAcceptanceMode(PhotonConnectManager.eAcceptance.BATTLE_INIT);
				}
			    // Stops Photon from dispatching incoming messages while the battle scene loads, so
			    // they are held until the queue runs again.
			    PhotonNetwork.isMessageQueueRunning = false;           
            	AppManager.Instance.ChangeScene("Battle", true);
				m_State = eState.END;
			}
			break;
		}
	}

	void ToBattle_Watching() {
		m_State = eState.TO_BATTLE;
	}

	void ToBattle_Player() {
		m_State = eState.TO_BATTLE;
	}

	void ToBattle_Rejoin() {
		m_State = eState.TO_BATTLE;
	}

	/// <summary>
	/// Leaves the current connection and restarts from START with single play set, so the MAIN
	/// checks that only apply to multiplayer are skipped.
	/// </summary>
	void ToBattle_CPU() {
		AppGlobalParam.m_SinglePlay = true;
		AppManager.Instance.GetConnectManager().Disconnect();
		m_State = eState.START;
	}

	public void OnClickCancel() {
		// Cancel is accepted only during MAIN and only once, which AndroidBack relies on to report
		// whether the press did anything.
		if(m_State != eState.MAIN) {
			return;
		}

		if(m_CancelFlag) {
			return;
		}

		m_CancelFlag = true;
	}
}
