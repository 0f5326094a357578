/*
 * Ends a battle: it settles the winner, drives the result presentation, reports results to the
 * server and leaves the scene. SetResultWinner runs first; it records m_WinnerPlayerSide,
 * m_BattleResult and m_WinnerUserID, forces the losing side's units down and moves m_State from
 * MAIN to RESULT_DELAY. SetResultDemo then moves RESULT_DELAY (or TUTORIAL_RETRY) to RESULT_DEMO
 * and builds either the win performance or the draw/lose announcement. SendBattleResult reads
 * m_BattleResult and m_WinnerUserID to build server tasks for this player and, on the master
 * client, for CPU players, and it stores the player's task in m_TaskBattleResult. End later reads
 * that task to choose the next scene and sets m_State to END.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
    /// <summary>
    /// Adds up m_DamagePoint over every unit of every player in the stage battle info and returns 0
    /// when there are no players or units; each value is cast to int before it is added, so any
    /// fractional part is dropped unit by unit.
    /// </summary>
    public int ComputeBattleScore()
    {
        var battleInfo = AppManager.Instance.GetBattleInfoStage();
        int score = 0;
        for(int i = 0; i < battleInfo.m_Player.Count; i++)
        {
            var playerInfo = battleInfo.m_Player[i];
            for (int j = 0; j < playerInfo.m_Unit.Count; j++)
            {
                var unitInfo = playerInfo.m_Unit[j];
                score += (int)unitInfo.m_DamagePoint;
            }
        }
        return score;
    }

    /// <summary>
    /// Gives the same value as ComputeBattleScore; SendBattleResult passes it as the score in the
    /// player's result task.
    /// </summary>
    public int GetBattleScore()
    {
        return ComputeBattleScore();
    }

    //バトル終了
    public void End()
	{
		// Stops synchronisation, turns replay recording/loading and watching off in both global
		// places, then disconnects and re-enables click effects, so the next scene starts outside
		// battle mode.
		SimpleSync.SimpleSyncManager.Instance.EndSync();
		AppGlobalParam.m_ReplayMode = SimpleSync.ReplayMode.NO_REPLAY;
		SimpleSync.ReplayRecord.m_ReplayMode = SimpleSync.ReplayMode.NO_REPLAY;
		AppGlobalParam.m_WatchingMode = false;
		AppGlobalParam.m_WatchingUserID =-1;
		AppManager.Instance.GetConnectManager().Disconnect();
		AppManager.Instance.ClickEffectEnable = true;

		AppManager.Audio.StopJingle();

		// User data is reloaded from storage and the game-data dirty flag is cleared, so edits
		// made during the battle are not treated as pending.
		AppManager.UserData.LoadUserData();
		AppManager.GameData.UserData_Dirty = false;

        var battleScore = ComputeBattleScore();

		// The battle log is sent to the server only when the stage info's m_EndFlg is not set.
		if (!AppManager.Instance.GetBattleInfoStage().m_EndFlg) {
			SERVER_TASK_BATTLE_LOG taskBattleLog = new SERVER_TASK_BATTLE_LOG (AppManager.Instance.SaveBattleInfo());
			taskBattleLog.Request ();
		}
        // A matching timeout goes back to Matching; a cleared episode hands off to the scenario
        // with "MenuCube" as the scene after it; every other case goes straight to MenuCube. The
        // episode branch relies on m_TaskBattleResult from SendBattleResult and calls no
        // ChangeScene here.
        if (this.m_MatchingTimeoutFlag)
        {
            AppManager.Instance.ChangeScene("Matching", true);
        }
        else if(m_TaskBattleResult != null && m_TaskBattleResult.m_ClearFlag_Episode)
        {
            if (m_TaskBattleResult.m_ClearFlag_Episode)
                Scene_Scenario.SetScenarioEpisode(0, s_StoryChapter, s_StoryEpisode, 1, "MenuCube");
        }
        else
        {
            AppManager.Instance.ChangeScene("MenuCube", true);
        }
		// END is set only after the scene requests above have been made.
		m_State = eState.END;
	}

	//勝者判定
	public eFieldSide CheckResult()
	{	
		// Compares the total scores of the two teams; equal scores give eFieldSide.NUM, which the
		// rest of this code treats as a draw. Example: FRONT 3, BACK 3 gives NUM; FRONT 4, BACK 3
		// gives FRONT.
		int score_f = m_TeamFromSide[(int)eFieldSide.FRONT].GetScore();
		int score_b = m_TeamFromSide[(int)eFieldSide.BACK].GetScore();

		eFieldSide winner_side = eFieldSide.NUM;

		if ( score_f > score_b )
		{
			winner_side = eFieldSide.FRONT;
		}
		else if ( score_f < score_b )
		{
			winner_side = eFieldSide.BACK;
		}
		return winner_side;
	}
    /// <summary>
    /// A winner of NUM (draw) does nothing at all, not even stopping the BGM. Otherwise the loser
    /// is the opposite side, and each of its players has its living units put down.
    /// </summary>
    public void LosePlayerUnitDead(eFieldSide winner_player_side) {
        if (winner_player_side != eFieldSide.NUM) {
            eFieldSide lose_player_side = (winner_player_side == eFieldSide.FRONT) ? eFieldSide.BACK : eFieldSide.FRONT;

            // king_bomb collects across all losing players, so the SE plays once however many
            // kings explode. bomb_king is declared outside the loop, so once a boss clears it, it
            // stays false for every later player.
            bool king_bomb = false;
            bool bomb_king = true;

            // 負けたプレイヤーのユニットをすべて死亡させる
            foreach (var player in m_TeamFromSide[(int)lose_player_side].GetPlayerList()) {
                var unitList = player.GetBattleUnitList();
                var king_arr = new List<Battle_StageUnit>();
                var unit_arr = new List<Battle_StageUnit>();

                // ストーリーで敗北側がボス（かつ、ボスステージ）のとき、キングは退場しない
                if (lose_player_side == eFieldSide.BACK) {
                    if ((AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY ||
                         AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)) {
                        // ストーリー or イベントサラバトルで相手がボスの場合
                        if (isBossStage()) {
                            // 負けたプレイヤーユニットにボスがいたら、キングは退場させない
                            foreach (var unit in unitList) {
                                if (unit.IsBoss()) {
                                    bomb_king = false;
                                }
                            }
                        }
                    }
                }

                // With bomb_king false both lists stay empty, so that player's units get no death
                // delay and no explosion. Units with HP at or below 0 are skipped.
                if (bomb_king) {
                    for (int i = 0; i < unitList.Count; i++) {
                        if (unitList[i].m_HpNow > 0) {
                            if (unitList[i].IsKing()) {
                                king_arr.Add(unitList[i]);
                            } else {
                                unit_arr.Add(unitList[i]);
                            }
                        }
                    }
                }
                for (int i = 0; i < unit_arr.Count; i++) {
                    unit_arr[i].m_DeathDelay = 15;
                }

                // Each living king gets an explosion effect at its position and forced damage of
                // its HpMax + 1, one more than its maximum HP, so the amount exceeds any HP it has
                // left.
                for (int i = 0; i < king_arr.Count; i++) {
                    king_bomb = true;
                    king_arr[i].CreateEffectOneShot(king_arr[i].gameObject.transform.parent, "fire_explosion01c", king_arr[i].GetPosition());
                    king_arr[i].SetForceDamage(king_arr[i].GetUnitInfo().HpMax + 1, true, false, false, true, true, king_arr[i], true);
                }
            }
            if (king_bomb) {
                PlaySE(this.GetBTSEName(eBTSEID.SE_BT_impact_bomb_king));
            }
            // BGM stops for every non-draw result, even when no king exploded.
            AppManager.Audio.StopBGM();
        }
    }

	//バトル終了時、プレイヤーユニットを止める
	public void OnPlayerUnitPause( eFieldSide side )
	{
		// Used for draws: the team for the given side pauses its player units.
		m_TeamFromSide[(int)side].OnPlayerUnitPause();
	}

    /// <summary>
    /// Looks through the opponent team's players; while no positive ID has been found, each player
    /// is asked for GetLastAttackUnitID on KING, then GUARD, then HEALER. The first positive ID
    /// wins and later players cannot replace it. Example: KING gives -1 and GUARD gives 42, so the
    /// result is 42. Zero or negative results become 0.
    /// </summary>
    int GetBattle_MVP_UnitID() {
        int MVP_unitID = 0;

        foreach(var battlePlayer in GetOpponentTeam().GetPlayerList()) {
            if (MVP_unitID <= 0) MVP_unitID = battlePlayer.GetLastAttackUnitID(eJobTitle.KING);
            if (MVP_unitID <= 0) MVP_unitID = battlePlayer.GetLastAttackUnitID(eJobTitle.GUARD);
            if (MVP_unitID <= 0) MVP_unitID = battlePlayer.GetLastAttackUnitID(eJobTitle.HEALER);
        }

        if (MVP_unitID <= 0) MVP_unitID = 0;

        return MVP_unitID;
    }

    /// <summary>
    /// Only in TUTORIAL: closes the guide, unpauses time and sets both the target and current fade
    /// alpha to 0, writing the value straight to the mask so the fade clears at once.
    /// </summary>
    public void TutorialEnd()
    {
        if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL)
        {
            this.m_Event_Battle_Guide.Close();
            m_TimePause = false;
            m_TutorialFadeAlphaTarget = 0;
            m_TutorialFadeAlpha = 0;
            GetTutorialMask().GetComponent<TutorialMask2D>()._Alpha = m_TutorialFadeAlpha;
        }
    }

    //マルチ
    public bool IsMultiBattle()
    {

        // Only FREE_MULTI and FRIEND_MULTI count as multi battles.
        if( (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI || 
            AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ))
        {
            return true;
        }
        return false;
    }

    //食べた（倒した）数（スコアのためだけど、名前を変えずに使っている）
    public int GetStarCount( eFieldSide _m_side )
    {
        // In STORY the count ignores _m_side and counts the king, guard and healer units in the
        // FRONT team's unit list without checking whether they are dead. Every other type returns
        // the opposing team's dead job-title count; for example, FRONT gives BACK's
        // GetJobTitleDeadNum.
        eFieldSide opponentSide = (_m_side == eFieldSide.FRONT) ? eFieldSide.BACK : eFieldSide.FRONT;

        if ( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY )
        {
            int num = 0;
            foreach ( Battle_StageUnit unit in SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( eFieldSide.FRONT ).GetBattleUnitList() ) {
                if ( unit.IsKing() || unit.IsGuard() || unit.IsHealer() ) {
                    num++;
                }
            }
            return num;
        }
        return m_TeamFromSide[(int)opponentSide].GetJobTitleDeadNum();
    }

    /// <summary>
    /// Chooses the request variant by battle type. oppId and user_id_table are passed only for
    /// ARENA, FRIEND_SINGLE/FRIEND_MULTI and FREE_MULTI. TUTORIAL sends nothing, and PRACTICE,
    /// EVENT_SARA and any unlisted type use the plain Request. The TimeWatch logs how long
    /// dispatching takes under the given label.
    /// </summary>
    public void TaskBattleResultRequest(SERVER_TASK_BATTLE_RESULT _task, int oppId, string user_id_table) {
        {
			TimeWatch tetWatch = new TimeWatch();	tetWatch.Start();	

            switch (AppManager.GameData.GetBattleRoom().m_BattleType) {
				case eBattleType.STORY: {
                    _task.Request_Story(s_StoryChapter, s_StoryEpisode, m_SelectSlot);
                    break;
				}
				case eBattleType.ARENA: {
                    _task.Request_Arena(AppManager.UserData.m_T_ARENA_RANK.m_RankID, oppId, user_id_table, this.m_CPU_T_USER_PROFILE);
                    break;
				}
				case eBattleType.FRIEND_SINGLE:
				case eBattleType.FRIEND_MULTI: {
                    _task.Request_Friend(AppManager.GameData.GetBattleRoom().m_GeneralID, oppId, user_id_table, this.m_CPU_T_USER_PROFILE);
                    break;
				}
                case eBattleType.FREE_MULTI:
                    {
                        _task.Request_Free(AppManager.UserData.m_T_ARENA_RANK.m_RankID, oppId, user_id_table, this.m_CPU_T_USER_PROFILE);
                        break;
                    }
                case eBattleType.TOURNAMENT: {
                    _task.Request_Tournament(AppManager.GameData.GetBattleRoom().m_GeneralID);
                    break;
                }
                case eBattleType.LIMITED_EVENT: {
                    _task.Request_LimitedEvent(AppManager.GameData.GetBattleRoom().m_GeneralID);
                    break;
                }
                case eBattleType.TUTORIAL: // チュートリアルなら何もしない
                    break;
                case eBattleType.PRACTICE:
                case eBattleType.EVENT_SARA:
                default: {
                    _task.Request();
                    break;
                }
            }

            tetWatch.Stop("TaskBattleResultRequest");
		}
    }

	public void SendBattleResult()
    {
        // Watchers and replay viewers skip everything below, including the auto-play End call.
        if ( IsPlayer() ) // 試合に参加してない観戦・リプレイの場合は何もしない
        {
            // Stays -1 outside ARENA; in ARENA the loop overwrites it, so the last opponent
            // player's user ID is kept.
            int opponent_id = -1;

            // アリーナ対戦：対戦相手のuser_idを取得
            if ( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.ARENA )
            {
                foreach ( var battlePlayer in m_DefTeam.GetOpponentTeam().GetPlayerList() )
                {
                    opponent_id = battlePlayer.GetPlayerInfo().m_UserID;
                }
            }

            // 味方のuser_idリストを文字列化する
            string mateUserIdTable = "";
            // Builds a comma-separated list of own-team players other than me and, when this is
            // not a tag match, opponent players whose player number differs from mine. A non-empty
            // list is wrapped in brackets, for example 101 and 102 give "[101, 102]"; an empty
            // list stays "".
            foreach ( var battlePlayer in m_DefTeam.GetPlayerList() )
            {
                if ( battlePlayer.GetPlayerNo() != m_MyPlayer.GetPlayerNo() )
                {
                    if ( !string.IsNullOrEmpty( mateUserIdTable ) ) mateUserIdTable += ", ";
                    mateUserIdTable += battlePlayer.GetPlayerInfo().m_UserID;
                }
            }
            //関係者取得用引数の実装
            if ( !m_TagMatchBattle )
            {
                foreach ( var battlePlayer in m_DefTeam.GetOpponentTeam().GetPlayerList() )
                {
                    if ( battlePlayer.GetPlayerNo() != m_MyPlayer.GetPlayerNo() )
                    {
                        if ( !string.IsNullOrEmpty( mateUserIdTable ) ) mateUserIdTable += ", ";
                        mateUserIdTable += battlePlayer.GetPlayerInfo().m_UserID;
                    }
                }
            }
            if ( !string.IsNullOrEmpty( mateUserIdTable ) ) mateUserIdTable = "[" + mateUserIdTable + "]";

            // バトルデータ生成終了
            BattleInfoEnd(m_WinnerUserID);

            // バトルデータをjson文字列化
            string battle_log = "";
            battle_log = AppManager.Instance.SaveBattleInfo();

            //-----------
            if ( IsPlayerAndBattlePlay() ) {
                // The MVP unit is reported only on a WIN; otherwise 0 is sent.
                int kaiden_unit_id = 0;
                if(m_BattleResult == GameData.eBattleResult.WIN)
                {
                    kaiden_unit_id = GetBattle_MVP_UnitID();
                }
				// リプレイデータが存在するか
				string simpleSyncReplayData = "";
				// Replay data is attached only when recording and only by the master client; all
				// other clients send "".
				if( AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.RECORD_REPLAY && PhotonNetwork.isMasterClient == true ){
					TimeWatch t1 = new TimeWatch();	t1.Start();	
					
					simpleSyncReplayData = SimpleSync.SimpleSyncManager.Instance.GetSaveRecord();

					t1.Stop("GetReplay");
				}

                // Kept in a field because End later reads m_ClearFlag_Episode from this task.
                m_TaskBattleResult = new SERVER_TASK_BATTLE_RESULT(AppManager.GameData.UserID, (int)AppManager.GameData.GetBattleRoom().m_BattleType, m_RoomName, (int)this.m_BattleResult, GetStarCount(m_MyPlayer.GetFieldSide()), kaiden_unit_id, battle_log, GetBattleScore() , simpleSyncReplayData);
                this.TaskBattleResultRequest(m_TaskBattleResult, opponent_id, mateUserIdTable);

                //-----------
                // CPU（ストーリーの味方、ストーリーや闘技場の敵、友情戦の疑似対戦相手）の結果送信
                // マスタークライアントだけが送信する。
                if ( PhotonNetwork.isMasterClient ) {
                    if ( TaskCreateCheckMode() ) {
                        foreach ( var battlePlayer in m_DefTeam.GetPlayerList() )
                        {
                            if ( battlePlayer.GetPlayerType() == eGameMode.CPU )
                            {
                                SERVER_TASK_BATTLE_RESULT teamCpuResult = new SERVER_TASK_BATTLE_RESULT(
                                    battlePlayer.GetPlayerInfo().m_UserID,
                                    (int)AppManager.GameData.GetBattleRoom().m_BattleType,
                                    m_RoomName,
                                    (int)this.m_BattleResult,
                                    GetStarCount(battlePlayer.GetFieldSide()),
                                    0,
                                    "",
                                    0,
									"");
                                TaskBattleResultRequest(teamCpuResult, opponent_id, "[]");
                            }
                        }

                        // Opponent CPUs get the inverted result: WIN becomes LOSE, LOSE becomes
                        // WIN, and DRAW stays DRAW. This user's ID is passed as their opponent ID.
                        GameData.eBattleResult opponentResult = GameData.eBattleResult.DRAW;
                        if ( m_BattleResult == GameData.eBattleResult.WIN ) opponentResult = GameData.eBattleResult.LOSE;
                        else if ( m_BattleResult == GameData.eBattleResult.LOSE ) opponentResult = GameData.eBattleResult.WIN;
                        foreach ( var battlePlayer in m_DefTeam.GetOpponentTeam().GetPlayerList() )
                        {
                            if ( battlePlayer.GetPlayerType() == eGameMode.CPU )
                            {
                                SERVER_TASK_BATTLE_RESULT teamCpuResult = new SERVER_TASK_BATTLE_RESULT(
                                    battlePlayer.GetPlayerInfo().m_UserID,
                                    (int)AppManager.GameData.GetBattleRoom().m_BattleType,
                                    m_RoomName,
                                    (int)opponentResult,
                                    GetStarCount(battlePlayer.GetFieldSide()),
                                    0,
									"",
                                    0,
									"");
                                TaskBattleResultRequest(teamCpuResult, AppManager.GameData.UserID, "[]");
                            }
                        }
                    }
                }
				//-----------
            }
            // In auto-play mode the battle is torn down at once after results are sent.
            if ( AppManager.Instance.isAutoPlayMode ) {
                Util.FileLog("BattleEnd");
                this.End();
            }
        }
    }

    //バトル終了時の描き始め
    public void SetResultWinner( eFieldSide winner_side )
    {
		SyncGetTimer();

        // Once an end time is recorded and the synced timer has passed it, later calls are
        // ignored.
        if (m_BattleEndTime != 0 && m_BattleEndTime < SyncGetTimer()) {
            return;
        }

        // Only a call made in MAIN or RESULT_DELAY processes the result, and this method leaves
        // the state at RESULT_DELAY.
        if (this.m_State == eState.MAIN || this.m_State == eState.RESULT_DELAY) {  // ここを通ったいずれか一方が、情報処理をし、残りはここを通過しないとダメ。（リプレイ重複実行防止）

            Util.SetParentAndLayer( this.m_AutoBattleBtnRoot, this.m_Node_Info_Footer );

            if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL)
            {
                this.m_Event_Battle_Guide.transform.Find("SkipBtn").gameObject.SetActive(false);
            }

            if(this.m_WatchingBattleMessageWindow != null)
            {
                this.m_WatchingBattleMessageWindow.GetComponent<Menu_MessagePopup>().ClickClose();
            }

            GameObject anouncementui = this.m_announcementUI;
            // Cancels the running announcement animation and raises EndOfTheMatch.
            anouncementui.GetComponent<Animator>().SetBool("cancel", true);
            EndOfTheMatch = true;

            if ( m_EventUI != null )
            {
                Destroy( m_EventUI );
                m_EventUI = null;
            }
            TutorialEnd();

            // checkFlag is set when a second non-draw winner arrives on the same timer tick as the
            // recorded end time while a winner is already recorded. At the end the side is reset
            // to NUM, after m_BattleResult and m_WinnerUserID have already been set from
            // winner_side.
            bool checkFlag = false; if ( m_BattleEndTime == SyncGetTimer() && m_WinnerPlayerSide != eFieldSide.NUM && winner_side != eFieldSide.NUM ) {
                checkFlag = true;
            }
            m_WinnerPlayerSide = winner_side;

            m_StateTime = SyncGetTimer();
			
			// リプレイのバトル終了コードがない場合の後方互換
			if( m_BattleEndTime == 0 ){
				// Falls back to the current synced time when no end time was recorded.
				m_BattleEndTime = SyncGetTimer();
			}

            if(m_WinnerPlayerSide != eFieldSide.NUM)
            {
                // Loser units are forced down only when the first player on the losing team has a
                // dead KING.
                if ( m_TeamFromSide[(int)m_WinnerPlayerSide].GetOpponentTeam().GetPlayerList()[0].IsJobTitleDead(eJobTitle.KING) ) {
                    LosePlayerUnitDead(m_WinnerPlayerSide);
                }
            }
            else
            {
                OnPlayerUnitPause(eFieldSide.FRONT);
                OnPlayerUnitPause(eFieldSide.BACK);
            }

            // A draw keeps -1 and DRAW. Otherwise the winner ID comes from the first player of the
            // winning team, and the result is WIN when that side is m_DefTeam's side and LOSE when
            // it is not.
            m_WinnerUserID = -1;
            if (m_WinnerPlayerSide == eFieldSide.NUM)
            {
                m_BattleResult = GameData.eBattleResult.DRAW;
            }
            else
            {
                m_WinnerUserID = m_TeamFromSide[(int)m_WinnerPlayerSide].GetPlayerList()[0].GetPlayerInfo().m_UserID;
                if (m_WinnerPlayerSide == m_DefTeam.GetFieldSide())
                {
                    m_BattleResult = GameData.eBattleResult.WIN;
                }
                else
                {
                    m_BattleResult = GameData.eBattleResult.LOSE;
                }
            }

            // Hides the king and item areas and zeroes the king area's alpha so no field overlays
            // stay up during the result.
            if( GetKingArea() != null )
	        {
                GetKingArea().SetActive(false);
				GetKingArea().GetComponent<KingArea2D>()._Alpha = 0.0f;
                GetItemArea().SetActive(false);
	        }
	        
	        if( GetKingMoveArea() != null )
	        {
	            GetKingMoveArea().SetActive(false);
            }


            {
                // Stops king, skill and looping unit SEs for every player on both teams.
                List<Battle_Player> list_ = m_DefTeam.GetPlayerList();
                for ( int i = 0; i < list_.Count; i++ )
                {
                    Battle_Player wkItem = list_[i];


                    wkItem.KingSEStop( );
                    wkItem.SkillSEALllStop( );
                    wkItem.UnitLoopSEStop( );
                }
                list_ = m_DefTeam.GetOpponentTeam().GetPlayerList();
                for ( int i = 0; i < list_.Count; i++ )
                {
                    Battle_Player wkItem = list_[i];


                    wkItem.KingSEStop( );
                    wkItem.SkillSEALllStop( );
                    wkItem.UnitLoopSEStop( );
                }
            }

			if( checkFlag ){
				m_WinnerPlayerSide = eFieldSide.NUM;
			}

			m_State = eState.RESULT_DELAY;

        }
    }

    public void SetResultWatchRequest( GameData.eBattleResult battleResult) {

        // Creates the watch result task from the current m_BattleResult and sends it; the task is
        // kept in m_TaskBattleWatch.
        m_TaskBattleWatch = new SERVER_TASK_BATTLE_WATCH(AppManager.GameData.UserID, (int)AppManager.GameData.GetBattleRoom().m_BattleType, m_RoomName, (int)this.m_BattleResult);
        m_TaskBattleWatch.Request();
    }

    //バトル終了時のリザルト演出開始
    public void SetResultDemo()
    {
        // Moving to RESULT_DEMO here means a repeat call finds neither accepted state and does
        // nothing.
        if (this.m_State == eState.RESULT_DELAY || this.m_State == eState.TUTORIAL_RETRY ) {
            m_State = eState.RESULT_DEMO;

			// Fades the playing SE out over 0.3.
			m_PlaySE.StopFade(0.3f);

            if (m_EventUI != null)
            {
				Destroy(m_EventUI);
				m_EventUI = null;
			}

            // When a loaded replay is reversed, FRONT and BACK are swapped before the side is
            // compared with m_DefTeam's side; NUM stays NUM.
            if (AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY) {
                if (GetReverseFlg()) {
                    if (m_WinnerPlayerSide == eFieldSide.BACK) {
                        m_WinnerPlayerSide = eFieldSide.FRONT;
                    } else if (m_WinnerPlayerSide == eFieldSide.FRONT) {
                        m_WinnerPlayerSide = eFieldSide.BACK;
                    }
                }
            }

            // The win performance appears only when the winner is m_DefTeam's side and the
            // tutorial was not skipped; draws, losses and skipped tutorials reuse the announcement
            // instead.
            if (m_WinnerPlayerSide == m_DefTeam.GetFieldSide() && !m_TutorialSkipFlg)
            {
                m_EventUI = AppManager.Resource.Global_Prefab("UI_battle_win_performance_01");
                // The Animator "win" value is 0 when the opponent has 3 or more dead job titles,
                // otherwise 1.
                m_EventUI.GetComponent<Animator>().SetInteger("win", GetOpponentTeam().GetJobTitleDeadNum() >= 3 ? 0 : 1);

                Util.SetParentAndLayer(m_EventUI, m_Node_UI);
                m_EventUI.transform.localPosition = Vector3.zero;

                // Falls back to the unit in deck slot 0 when no MVP was found.
                int MVP_unitID = GetBattle_MVP_UnitID();
                if (MVP_unitID <= 0) {
                    MVP_unitID = m_MyPlayer.GetDeckUnitInfo(0).ID;
                }
                // Slots whose picture is the same sprite as the one loaded for ID 0 are left
                // unchanged.
                Sprite baseSprite = AppManager.Resource.LoadUnitPict(0, 0);
                int lastUnitID = 0;

                // Slot 0 shows the MVP, and its own unit is held in lastUnitID until the MVP's own
                // slot is reached, which then shows it. Example: deck 5, 7, 9 with MVP 9 gives 9,
                // 7, 5 and lastUnitID 0. With MVP 12, which is not in the deck, it gives 12, 7, 9
                // and lastUnitID stays 5.
                for (int i = 0; i < m_MyPlayer.GetDeckUnitNum(); i++) {
                    int unitID = m_MyPlayer.GetDeckUnitInfo(i).ID;
                    if (i == 0) {
                        lastUnitID = unitID;
                        unitID = MVP_unitID;
                    } else if (unitID == MVP_unitID) {
                        unitID = lastUnitID;
                        lastUnitID = 0;
                    }
                    Sprite sprite = AppManager.Resource.LoadUnitPict(unitID, 0);
                    if (baseSprite != sprite) {
                        // Nodes are named unit00, unit01 and so on; only Image children whose
                        // names start with "unit_" get the sprite.
                        string unitName = string.Format("unit{0:D2}", i);
                        GameObject unit_node = Util.FindDeep(m_EventUI, unitName);
                        if (unit_node != null) {
                            foreach (Transform unit_pict in unit_node.transform) {
                                if (unit_pict.name.IndexOf("unit_") == 0) {
                                    var unit_image = unit_pict.GetComponent<Image>();
                                    if (unit_image != null) {
                                        unit_image.sprite = sprite;
                                    }
                                }
                            }
                        }
                    }
                }

                // A unit left over from the swap is shown in node "unit08", which is activated
                // first.
                if (lastUnitID > 0) {
                    Sprite sprite = AppManager.Resource.LoadUnitPict(lastUnitID, 0);
                    if (baseSprite != sprite) {
                        string unitName = string.Format("unit{0:D2}", 8);
                        GameObject unit_node = Util.FindDeep(m_EventUI, unitName);
                        if (unit_node != null) {
                            unit_node.SetActive(true);
                            foreach (Transform unit_pict in unit_node.transform) {
                                if (unit_pict.name.IndexOf("unit_") == 0) {
                                    var unit_image = unit_pict.GetComponent<Image>();
                                    if (unit_image != null) {
                                        unit_image.sprite = sprite;
                                    }
                                }
                            }
                        }
                    }
                }

            }else{
                // Draws play "UI_battle_fin" on the announcement; a loss keeps its current
                // animation.
                if (m_WinnerPlayerSide == eFieldSide.NUM)
                {
                    // 引き分けの場合
                    this.m_announcementUI.GetComponent<Animator>().Play("UI_battle_fin", -1);
                }

                // The announcement is handed over to m_EventUI and its field is cleared, so later
                // cleanup that destroys m_EventUI covers it.
                m_EventUI = this.m_announcementUI;
                this.m_announcementUI = null;
            }
        }
    }
}
