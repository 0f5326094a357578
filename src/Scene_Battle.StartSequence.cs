/*
 * Runs the battle scene's start-up handshake, made of check methods that are polled repeatedly
 * until every player has reached a stage. Each check returns true once all entries in
 * m_PlayerFromNo report the stage; otherwise it rebroadcasts, through RaiseEvent, the status of
 * this client and of its non-human players whenever m_SendCounter runs out. The checks share
 * m_SendCounter and m_MatchingTimeoutTime. A finished check zeroes both, so the next check sends
 * on its first call. Rejoin, watching and replay-load modes bypass most checks, and
 * SetupBattleMode derives the tag-match settings from the modes the players chose.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleSync;

//バトルシーン
public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
	// セットアップデータの取得
	public void RequestWatchingAllSetupUserData()
	{
		if( !SimpleSyncManager.IsInstance() ){ return; }

		// m_SendCounter works as a 3-second throttle. Once it reaches zero it is refilled and
		// m_SendEnd is cleared, so the request goes out at most once per refill. With a
		// FixedDeltaTime of 0.02, that is one send every 150 calls.
		m_SendCounter -= AppManager.Instance.FixedDeltaTime;
		if( 0 >= m_SendCounter ){
			m_SendCounter = 3.0f;
			m_SendEnd = false;
		}

		if( !m_SendEnd ){
			// The request carries no data beyond the event code, so 0 is passed as the payload.
			RaiseEvent( (byte)EventCode.COMMAND_SETUP_USER_DATA_REQUEST, 0 );		// コマンド送信
			m_SendEnd = true;
		}
	}

	// セットアップデータのシンクロ
	public void SendSetupUserData()
	{
		if( !SimpleSyncManager.IsInstance() ){ return; }

		m_SendCounter -= AppManager.Instance.FixedDeltaTime;
		if( 0 >= m_SendCounter ){
			m_SendCounter = 3.0f;
			m_SendEnd = false;
		}

		if( !m_SendEnd ){
			// The local data is stored under its own ID only when that key is absent, so an
			// existing entry is never overwritten.
			var playerNo = m_SetupUserData.m_ID;
			var info = azSerializer.Serialize( m_SetupUserData );

			// 自分のデータをコピーする
			if( !m_UserDataText.ContainsKey( playerNo ) ){
				m_UserDataText[playerNo] = m_SetupUserData;
			}

			RaiseEvent( (byte)EventCode.COMMAND_SETUP_USER_DATA, info );		// コマンド送信
			m_SendEnd = true;
		}
	}


	// 全プレイヤーが戦闘切り替えシーンが終わったか?
	public bool CheckChangeSceneAllPlayer()
	{
		// 再接続の時
		if( AppManager.Instance.GetConnectManager().IsRejoin() ){

			// Step 2 announces this player's scene change exactly once, and the increment keeps it
			// from being resent. Every rejoin call reports success no matter which step it is on.
			if( 2 == m_RejoinStep ){
				RaiseEvent( (byte)EventCode.REJOIN_CHANGE_SCENE_FINISH, m_MyPlayer.GetPlayerNo() );		// コマンド送信
				SetPlayerChangeSceneFinish( m_MyPlayer.GetPlayerNo() );
				m_RejoinStep++;
			}
			return true;
		}

		// 観戦の時
		if( AppManager.Instance.GetConnectManager().IsWatching() ){
			// Watchers send this event on every call rather than waiting for other players.
			RaiseEvent( (byte)EventCode.COMMAND_SETUP_END, 0 );
			return true;
		}

		// リプレイの時
		if( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY ){
			return true;
		}

		bool ret = true;
		foreach(var pl in m_PlayerFromNo ){
			if( !pl.m_BattleSceneChangeFinish ){ ret = false; }
		}

		if( !ret ){
			// The counter is tested before it is decremented, so a counter zeroed by an earlier
			// check makes the first call send at once. Only this client and non-human players are
			// announced, and each is also marked finished locally.
			if( 0 >= m_SendCounter ){
				foreach(var pl in m_PlayerFromNo ){
					if( pl == m_MyPlayer || !pl.IsHuman() ){
						RaiseEvent( (byte)EventCode.PLAYER_CHANGE_SCENE_FINISH, pl.GetPlayerNo() );		// コマンド送信
						SetPlayerChangeSceneFinish( pl.GetPlayerNo() );
					}
				}

				m_SendCounter = m_ReSendWaitTime;
			}

			m_SendCounter -= AppManager.Instance.FixedDeltaTime;
			// The timeout accumulates real frame time, while the resend counter counts down in
			// fixed time steps.
			m_MatchingTimeoutTime += Time.deltaTime;
			return false;
		}

		m_SendCounter = 0.0f;
		m_MatchingTimeoutTime = 0.0f;

		return true;
	}

	// 全プレイヤーが起動シーケンスが終わったか?
	public bool CheckStartSequence( byte _step )
	{
		// 再接続、リプレイ、観戦の時はスルー
		if( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY || AppManager.Instance.GetConnectManager().IsRejoin() ){
			// Replay and rejoin still record their own step locally. Watchers record nothing.
			SetStartSequenceStep( m_MyPlayer.GetPlayerNo(), _step );
			return true;
		}else if( AppManager.Instance.GetConnectManager().IsWatching() ){
			return true;
		}

		bool ret = true;
		foreach(var pl in m_PlayerFromNo ){
			// A player passes when its step is at least _step, so players that are further ahead
			// also count as finished.
			if( pl.m_StartSequenceStep < _step ){ ret = false; }
		}

		// 未終了のクライアントがいたら一定時間ごとに再送する
		if( !ret ){
			if( 0 >= m_SendCounter ){
				foreach(var pl in m_PlayerFromNo ){
					if( pl == m_MyPlayer || !pl.IsHuman() ){
						RaiseEvent( (byte)EventCode.COMMAND_START_SEQUENCE_RESULT, (int)_step );		// コマンド送信
						SetStartSequenceStep( pl.GetPlayerNo(), _step );
					}
				}
				m_SendCounter = m_ReSendWaitTime;
			}
			m_SendCounter -= AppManager.Instance.FixedDeltaTime;
			m_MatchingTimeoutTime += Time.deltaTime;
			return false;
		}

		m_SendCounter = 0.0f;
		m_MatchingTimeoutTime = 0.0f;

		return true;
	}

	// 全プレイヤーが戦闘モードの選択が終わったか?
	public bool CheckBattleModeAllPlayer()
	{
		// 再接続、観戦の時はスルー
		if( AppManager.Instance.GetConnectManager().IsRejoin() || AppManager.Instance.GetConnectManager().IsWatching() || AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY ){ return true; }

		bool ret = true;
		foreach( var pl in m_PlayerFromNo ){
			// A mode of -2 marks a player whose choice has not been recorded yet.
			if( pl.m_StartBattleMode == -2 ){ ret = false; }
		}

		// 未終了のクライアントがいたら自分が終了時にもう一度要求する
		if( !ret ){
			if( 0 >= m_SendCounter ){
				foreach(var pl in m_PlayerFromNo ){
					if( pl == m_MyPlayer || !pl.IsHuman() ){
						int battleMode = -1;
						// Only the room owner, and only when the chance system is team-based,
						// sends m_ChanceValue. Every other sender sends -1, which SetupBattleMode
						// treats as no tag match.
						if( m_RoomOwnerID == AppManager.GameData.GetUserData().m_UserID && m_TaskBattleMatching.m_CHANCE_DATA.m_M_CHANCE_SYSTEM.IsTeam() ){
							battleMode = m_TaskBattleMatching.m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_ChanceValue;
						}
						RaiseEvent( (byte)EventCode.COMMAND_BATTLE_MODE_RESULT, battleMode );		// コマンド送信
						SetStartBattleMode( pl.GetPlayerNo(), battleMode );
					}
				}
				m_SendCounter = m_ReSendWaitTime;
			}

			m_SendCounter -= AppManager.Instance.FixedDeltaTime;
			m_MatchingTimeoutTime += Time.deltaTime;
			return false;
		}

		m_SendCounter = 0.0f;
		m_MatchingTimeoutTime = 0.0f;

		return true;
	}

	// 全プレイヤーが戦闘セットアップを終えたか?
	public bool CheckBattleSetupFinishAllPlayer()
	{
		// 再接続、観戦の時はスルー
		if( AppManager.Instance.GetConnectManager().IsRejoin() || AppManager.Instance.GetConnectManager().IsWatching() || AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY ){ return true; }

		bool ret = true;
		foreach(var pl in m_PlayerFromNo ){
			if( !pl.m_BattleSetupFinish ){ ret = false; }
		}

		// 未終了のクライアントがいたら自分が終了時にもう一度要求する
		if( !ret ){
			if( 0 >= m_SendCounter ){
				foreach(var pl in m_PlayerFromNo ){
					if( pl == m_MyPlayer || !pl.IsHuman() ){
						RaiseEvent( (byte)EventCode.PLAYER_SETUP_FINISH, pl.GetPlayerNo() );		// コマンド送信
						SetPlayerSetupFinish( pl.GetPlayerNo() );
					}
				}
				m_SendCounter = m_ReSendWaitTime;
			}

			m_SendCounter -= AppManager.Instance.FixedDeltaTime;
			m_MatchingTimeoutTime += Time.deltaTime;
			return false;
		}

		m_SendCounter = 0.0f;
		m_MatchingTimeoutTime = 0.0f;

		return true;
	}

	public void SetupBattleMode()
	{
		// 観戦時は勝ち抜き戦にしない
		if( IsWatchGame() ){ return; }

		// リプレイの時は勝ち抜き戦モードの有無とレベル取ってきて勝ち抜き戦情報を作て終わり
		if( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY ){
			m_TagMatchBattle = ReplayUtils.GetTagMatchBattle();
			m_TagMatchBattleLevel = ReplayUtils.GetTagMatchBattleLevel();
			m_TagMatchData = ReplayUtils.GetTagMatchData();
			return;
		}

		// 勝ち抜き戦を開始するか?
		bool battleFlag = false;
		if( !AppGlobalParam.m_SinglePlay ){
			// The first player in m_PlayerFromNo whose mode is neither -2 nor -1 decides the
			// level. For example, modes [-1, 3, 5] give level 3.
			foreach( var pl in m_PlayerFromNo ){
				if( pl.m_StartBattleMode == -2 ){ continue; }
				if( pl.m_StartBattleMode == -1 ){ continue; }
				
				battleFlag = true;
				m_TagMatchBattleLevel = pl.m_StartBattleMode;
				break;
			}
		}else{
			if( m_MyPlayer.m_StartBattleMode != -2 && m_MyPlayer.m_StartBattleMode != -1 ){
				battleFlag = true;
				m_TagMatchBattleLevel = m_MyPlayer.m_StartBattleMode;
			}
		}

		// 勝ち抜き戦を開始するか?
		m_TagMatchBattle = battleFlag;
		if( m_TagMatchBattle ){
			// If the level has no data, a default M_TAG_MATCH_DATA is used, so m_TagMatchData is
			// never null while a tag match is on. With no tag match, m_TagMatchData keeps its
			// previous value.
			if( (m_TagMatchData = AppManager.GameData.GetTagMatchData(m_TagMatchBattleLevel) ) == null ){
				m_TagMatchData = new M_TAG_MATCH_DATA();
			}
		}
	}

	// 全プレイヤーのセットアップ情報が来ているか
	public bool AllPlayerSetupEnd()
	{
		// リプレイの時はスルー
		if( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY ){ return true; }

		if( m_TeamFromSide[0].IsSetupEnd() && m_TeamFromSide[1].IsSetupEnd() ){
			m_SendCounter = 0;
			m_MatchingTimeoutTime = 0.0f;
			return true;
		}else{
			// Players push their own data, while watchers only ask for everyone's data. Both paths
			// are throttled by the same counter.
			if( IsPlayer() ){
				SendSetupUserData();
			}else{
				RequestWatchingAllSetupUserData();			// 観戦者のみセットアップデータ要求する
			}

			m_MatchingTimeoutTime += Time.deltaTime;
			return false;
		}
	}

	// CPUのプレイヤーの数を取得する
	public int GetTotalCPUPlayerNum()
	{
		int num = 0;
		// CPU players are counted across both m_DefTeam and the opponent team.
		foreach( var pl in m_DefTeam.GetPlayerList() ){
			if( !pl.IsHuman() ){ num++; }
		}
		foreach( var pl in GetOpponentTeam().GetPlayerList() ){
			if( !pl.IsHuman() ){ num++; }
		}
		return num;
	}

	// Android バックボタンを押した
	protected override bool AndroidBack()
	{
		var type = AppManager.GameData.GetBattleRoom().m_BattleType;
		// This test depends on eBattleType's declaration order, since it accepts every value up to
		// FAORITE_RANDOM plus EVENT_SARA. Returning true reports that the back press was handled.
		if( type <= eBattleType.FAORITE_RANDOM || type == eBattleType.EVENT_SARA ){ // 観戦とフレンド対戦のみ反応
			// 一時停止中でなければ観戦を終了する
			if( m_WatchingBattlePause == 0 ){
				WatchingBattleEndButton();
				return true;
			}
		}

		return false;
	}
}
