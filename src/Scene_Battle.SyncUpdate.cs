/*
 * Advances the battle scene by one synchronized tick through a state machine over m_State. Each
 * call first adds the fixed delta to the stage battle time and counts down the tap-error timer,
 * then runs the branch for the current state. Most branches either return early while they wait on
 * a fade, an animation, a server task or a dialog, or set m_State so the next tick carries on from
 * there. A normal battle runs INIT, INTRO, INTRO_END, START, MAIN and then a chain of result
 * states whose steps go through SetResultNext. Rejoin and watch sessions skip fades and event
 * windows and restore saved rejoin data instead. Fields such as m_EventUI, m_IntroAnim and
 * m_StateTime are reused by several states, so their meaning depends on which state set them last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleSync;
using Firebase.Analytics;
using eCHANCE_TYPE = M_CHANCE_SYSTEM.eType;

public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
	/// <summary>
	/// The per-tick counters below step by AppManager.Instance.FixedDeltaTime rather than frame
	/// time, so each call moves them by the same amount.
	/// </summary>
	public void SyncUpdate()
	{
		StepLog("Scene_Battle ------------------------------------------------");

		// Debug children are destroyed on every tick, so anything placed under m_Node_Stage_Debug
		// lasts at most until the next call.
		Util.GameObjectChildDestroy( m_Node_Stage_Debug );

		var battak_stage = AppManager.Instance.GetBattleInfoStage();
		battak_stage.m_BattleTime += AppManager.Instance.FixedDeltaTime;

		// The tap-error timer counts down and is clamped at zero: 0.01 left with a 0.02 step gives
		// -0.01, which is reset to 0.
		m_TapErrorTime -= AppManager.Instance.FixedDeltaTime;
		if(m_TapErrorTime < 0.0f) m_TapErrorTime = 0.0f;

		//////////////////////////////////
		//ステートによる処理わけ
		switch( m_State )
		{
		case eState.INIT:
			// A tutorial starts with no unit or deck selected and with the selection error hidden.
			if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL )
			{
				SetUnitAllUnSelect();
				SetDeckAllUnSelect();
				UnitSelectErrorHide();
			}
			SetMatchingText(8);
			// Blur starts at full strength. The max blur size is always 5 times m_BlurRate, so 1.0
			// gives 5.0 here, and INTRO lowers it as the background scales up.
			m_BlurRate = 1.0f;
			m_Gauss.maxBlurSize = 5.0f * m_BlurRate;

			// The announcement prefab holds the countdown object. MAIN later drives this animator
			// for the timer messages and m_CountUI for the last seconds.
			m_announcementUI = AppManager.Resource.Global_Prefab("UI_battle_announcement_new");
			Util.SetParentAndLayer(m_announcementUI, m_Node_Chat);
			m_announcementUI.transform.localPosition = Vector3.zero;

			m_CountUI = m_announcementUI.transform.Find("UI_battle_countdown").gameObject;
			m_CountUI.SetActive(true);

			//操作ガイド
			m_Event_Battle_Guide = Event_Battle_Guide.Create(AppManager.GetPopupNode());

			//チャンス演出
			if(m_TaskBattleStart != null)
			{
				// A chance event is made only when the start task's chance type is not NONE. Its
				// data is also handed to ReplayUtils, and the LOAD_REPLAY branch below reads it
				// back from there.
				if(m_TaskBattleStart.m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_ChanceType != eCHANCE_TYPE.NONE)
				{
					m_Event_ChanceSystem = Event_Chance_Bounus.Create(m_Node_Chat, m_TaskBattleStart.m_CHANCE_DATA);
					if(m_Event_ChanceSystem != null)
					{
						ReplayUtils.SetChanceData( m_Event_ChanceSystem.GetChanceData() );
					}

					//データ送信(チャンス戦作成)
					Parameter param01 = new Parameter("level", m_TaskBattleStart.m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_ChanceID);
					Parameter param02 = new Parameter("num", (int)m_TaskBattleStart.m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_ChanceType);
					// The chance ID is logged as level and the chance type's integer value as num.
					FirebaseAnalytics.LogEvent("chancebattle_create", param01, param02);
				}
			}
			else if(AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY)
			{
				// In a replay, the chance event is rebuilt only for tag matches, and only when the
				// replay holds chance data.
				if( m_TagMatchBattle && ReplayUtils.GetChanceData() != null ) {
					m_Event_ChanceSystem = Event_Chance_Bounus.Create(m_Node_Chat, ReplayUtils.GetChanceData());
				}
			}
			else if( IsWatchGame() == true && m_WatchChanceData != null )
			{
				// Watch mode builds the chance event from the chance data kept for watching.
				m_Event_ChanceSystem = Event_Chance_Bounus.Create(m_Node_Chat, m_WatchChanceData);
			}
			// Unity's bool conversion is false when no chance event was created, so this block
			// runs only when one exists.
			if(m_Event_ChanceSystem)
			{
				// The first player of the opposing team supplies the enemy player info that the
				// chance event shows.
				var player = GetOpponentTeam().GetPlayerList()[0];
				//タッグ戦ならば
				//敵の情報はチャンスデータから取得する
				if( m_TagMatchBattle == true && m_TagMatchData.BOSS.Length > 0 ) {
					// The shown enemy is built from the first BOSS entry: a new unit data with its
					// ID, set up with its class level, its level plus GetTagMatchUnitLevel() and
					// its skill level. For example, LV 30 with a plus of 5 sets it up at level 35.
					var plus_level = GetTagMatchUnitLevel();
					T_UNIT_DATA data = new T_UNIT_DATA();
					data.m_UnitID = m_TagMatchData.BOSS[0].ID;
					UNIT_INFO info = new UNIT_INFO();
					info.SetDataParam(data);
					info.BattleCalcSetupLevel(m_TagMatchData.BOSS[0].CLASS_LV, m_TagMatchData.BOSS[0].LV + plus_level, m_TagMatchData.BOSS[0].SKILL_LV);
					m_Event_ChanceSystem.SetEnemy(player.GetPlayerInfo(), info);
				} else {
					// Otherwise the opponent's formation unit at index 0 is shown.
					m_Event_ChanceSystem.SetEnemy(player.GetPlayerInfo(), player.GetFormationUnitInfo(0));
				}

				//チャンス演出用BGMを再生
				if(m_StageBgm != null && !string.IsNullOrEmpty(m_Event_ChanceSystem.GetChanceData().m_M_CHANCE_SYSTEM.m_BgmName))
				{
					// The chance BGM replaces the stage BGM and is forced to loop, so START plays
					// it with PlayBGM and not as a jingle. Its file path is built under
					// Sound/BGM/.
					m_StageBgm.m_Loop = true;
					m_StageBgm.m_Name = m_Event_ChanceSystem.GetChanceData().m_M_CHANCE_SYSTEM.m_BgmName;
					m_StageBgm.m_File = "Sound/BGM/" + m_StageBgm.m_Name;
				}
				if( !string.IsNullOrEmpty(m_Event_ChanceSystem.GetChanceData().m_M_CHANCE_SYSTEM.m_JingleWin) )
				{
					// A named win jingle overwrites slot 0 of m_BM_SINGLE.
					m_BM_SINGLE[0] = AppManager.Resource.LoadAudioOnce("Sound/JINGLE/" + m_Event_ChanceSystem.GetChanceData().m_M_CHANCE_SYSTEM.m_JingleWin);
				}
			}
			if(m_StageBgm != null)
			{
				// If a different BGM is playing, it is stopped and the clip is loaded now so START
				// can play it. If the same name is already playing, m_StageBgm is cleared, so
				// START neither stops nor restarts it.
				if( AppManager.Audio.GetNameBGM() != m_StageBgm.m_Name)
				{
					AppManager.Audio.StopBGM();
					//再生BGMが同じなら再生しない
					m_StageBgm.m_Clip = AppManager.Resource.LoadAudioOnce(m_StageBgm.m_File);
				}
				else
				{
					m_StageBgm = null;
				}
			}
			// m_EventCall is played in INTRO_END, and m_EventUI drives the intro when there is no
			// chance event.
			m_EventCall = Make_UI_battle_call();
			m_EventUI = Make_UI_battle_start();
			
			//チャンス中はチャンスイベントが優先する
			if(m_Event_ChanceSystem)
			{
				// With a chance event, its animator plays first. INTRO switches to m_EventUI's
				// animator once it ends.
				m_IntroAnim = m_Event_ChanceSystem.GetAnimator();
			}
			else
			{
				m_IntroAnim = m_EventUI.GetComponent<Animator>();
			}
			
			m_State = eState.INTRO;

			Util.FileLog("BattleStart");

			//マッチングの準備
			m_MatchingTimeoutTime = 0.0f;
			// m_StateTime is the base for the zoom lerp. It is reset again when the zoom is
			// kicked.
			m_StateTime = Time.time;
			//王ヒールガード状態にする
			if(AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.EVENT_SARA)
			{
				// Guards are set only on a fresh start, never on rejoin or watch, and not in
				// EVENT_SARA, which has its own setup below.
				if(!AppManager.Instance.GetConnectManager().IsRejoin() && !AppManager.Instance.GetConnectManager().IsWatching())
				{
					foreach( Battle_Player player in m_PlayerFromNo ) {
						// In tag matches, players numbered 2 and 3 get no king healer guard.
						if( m_TagMatchBattle == false || (player.GetPlayerNo() != 2 && player.GetPlayerNo() != 3) ) {
							SetupKingHealerGuard(player);
						}
					}
				}
			}
			// In tag matches, player 2 gets the healer guard instead.
			if( m_TagMatchBattle == true ) {
				foreach( Battle_Player player in m_PlayerFromNo ) {
					if( m_TagMatchBattle == true && player.GetPlayerNo() == 2 ) {
						SetupHealerGuard(player);
					}
				}
			}

			// 砂限定
			if(AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)
			{
				// In EVENT_SARA, player 0 gets the king healer guard and player 1 the healer
				// guard. This block has no rejoin or watch check, so it also runs then.
				foreach( Battle_Player player in m_PlayerFromNo )
				{
					if(player.GetPlayerNo() == 0) SetupKingHealerGuard(player);
					if(player.GetPlayerNo() == 1) SetupHealerGuard(player);
				}
			}

			// Boss and start units are set up only after all guards have been applied.
			BossSetup();
			StartUnitSetup();

			break;
		case eState.INTRO:
			//マッチング成功を待つ
			bool alloc_finish = CheckStartSequence(4);
			if(!alloc_finish)
			{
				MatchingTimeout("eState.INTRO");
				return;
			}
			//開始演出
			if(!AppManager.Instance.GetConnectManager().IsRejoin() && !AppManager.Instance.GetConnectManager().IsWatching())
			{
				// On a fresh start, the first pass begins a 0.3 s fade-in and breaks, and later
				// passes return while the fade runs. This means the intro animation starts only
				// after the fade.
				if(!m_FadeStartFlag)
				{
					AppManager.Instance.FadeIn(0.3f);
					m_FadeStartFlag = true;
					break;
				}
				if(AppManager.Instance.IsFade())
				{
					return;
				}
			}
			
			// The intro is kicked once: the game speed is fixed to the current global setting, the
			// chance event plays if there is one, and the animator's start bool is set.
			if(!m_PlayIntroFlag)
			{
				//イントロ開始時にゲームスピードを最新の値に固定
				SimpleSyncManager.Instance.SetGameSpeed(AppGlobalParam.m_GameSpeed);

				if(m_Event_ChanceSystem)
				{
					m_Event_ChanceSystem.PlayStart();
				}

				m_IntroAnim.SetBool("start", true);
				m_PlayIntroFlag = true;
			}
			// The animator's "end" bool marks the end of its animation. If the animator that ended
			// is the chance one, control moves to m_EventUI's animator, with boss data copied
			// first for team chance types. anim_end is then cleared so the intro keeps running.
			bool anim_end = m_IntroAnim.GetBool("end");
			if(anim_end)
			{
				if(m_IntroAnim != m_EventUI.GetComponent<Animator>())
				{
					if(m_Event_ChanceSystem != null && m_Event_ChanceSystem.GetChanceData().m_M_CHANCE_SYSTEM.IsTeam())
					{
						m_Event_ChanceSystem.SetBossDataCopy(m_EventUI);
					}

					m_IntroAnim = m_EventUI.GetComponent<Animator>();
					m_IntroAnim.SetBool("start", true);
					anim_end = false;
				}
			}
			// Animator speed follows the game speed on every tick, so a speed of 2 plays the intro
			// twice as fast.
			m_IntroAnim.speed = SimpleSyncManager.Instance.GetGameSpeed();

			//リジョイン時はカットで
			Vector3 scale;	
			float cam_size;
			// On rejoin or watch, once both detail loads are done, units and skills are rebuilt
			// and the instance count and each player's unique number are restored. anim_end is
			// then forced true, which cuts the intro short.
			if(AppManager.Instance.GetConnectManager().IsRejoin() || AppManager.Instance.GetConnectManager().IsWatching())
			{
				if( m_RejoinUnitDetailEnd && m_RejoinSkillDetailEnd )
				{
					RejoinUnitCreate();
					RejoinSkillCreate();

					//リジョイン時のインスタンスカウント設定
					SimpleSyncManager.Instance.ForceSetInstanceCount(m_RejoinInstanceCount);

					//リジョイン時のユニークID
					foreach(var player_key in m_PlayerFromNo)
					{
						if( m_RejoinUniqNo.ContainsKey(player_key.GetPlayerNo()) )
						{
							player_key.SetUniqNo( m_RejoinUniqNo[player_key.GetPlayerNo()] );
						}
					}

					anim_end = true;
				}
			}

			// By default the current camera size and background scale are kept. The blur rate
			// below is derived from that scale.
			scale = m_Node_BackGround.transform.localScale;
			cam_size = ((Component)m_StageCamera).GetComponent<Camera>().orthographicSize;
			// When the intro ends, the camera snaps to the fixed size and the scale is taken as
			// one, which makes the blur rate 0. The state then moves to INTRO_END, with a fade-in
			// on rejoin or watch.
			if(anim_end)
			{
				if(m_Event_ChanceSystem != null)
				{
					m_Event_ChanceSystem.Stop();
				}

				BackGroundCameraZoomAnimKick();
				cam_size = m_camera_size_fixed;
				scale = Vector3.one;
				m_State = eState.INTRO_END;
				AppManager.Instance.ClickEffectEnable = false;
				if(AppManager.Instance.GetConnectManager().IsRejoin() || AppManager.Instance.GetConnectManager().IsWatching())
				{
					AppManager.Instance.FadeIn(0.3f);
				}
			}
			else if( m_ZoomCameraKick == false)
			{
				// Before the zoom starts, the animator's "zoom" bool kicks it off, and m_StateTime
				// is set as the zoom's start time.
				if(m_IntroAnim.GetBool("zoom"))
				{
					BackGroundCameraZoomAnimKick();
					m_StateTime = Time.time;
				}
			}
			else
			{
				// The animator's zoom_time is divided by the game speed, so a 1.0 s zoom takes 0.5
				// s at speed 2. Progress is clamped to 1 and eased. For example, with start 6 and
				// fixed 4, an eased value of 0.5 gives a size of 5.
				float lerp_time = m_IntroAnim.GetFloat("zoom_time");
				float speed_rate = 1.0f / (float)SimpleSyncManager.Instance.GetGameSpeed();
				lerp_time *= speed_rate;

				float l = (Time.time - m_StateTime) / lerp_time; 
				if(l > 1.0f) l = 1.0f;
				cam_size = Util.easeInOutSine(l, 0, 1.0f, 1.0f);	//スタートサイズからズームサイズへの割合
				cam_size = m_camera_size_start + cam_size * (m_camera_size_fixed - m_camera_size_start);
			}
			((Component)m_StageCamera).GetComponent<Camera>().orthographicSize = cam_size;
			((Component)m_UnitCamera).GetComponent<Camera>().orthographicSize = ((Component)m_StageCamera).GetComponent<Camera>().orthographicSize;

			//拡大率を見てブラー率を決定する
			m_BlurRate = 1.0f - (scale.x - m_start_scale) / (1.0f - m_start_scale);
			// The rate above is 1 at m_start_scale and 0 at scale 1. For example, a start of 0.5
			// and a scale of 0.75 give 1 - 0.25/0.5 = 0.5, which makes the blur size 2.5.
			m_Gauss.maxBlurSize = 5.0f * m_BlurRate;
			break;
		case eState.INTRO_END:
			//リジョイン時はここでUIを出現
			if( AppManager.Instance.GetConnectManager().IsRejoin() || AppManager.Instance.GetConnectManager().IsWatching() )
			{
				// Rejoin and watch go straight to START with decks moved and the info UI shown.
				// They skip the king check and the call animation.
				m_State = eState.START;
				for (int a = 0; a < (int)eFieldSide.NUM; a++)
				{
					m_TeamFromSide[a].MoveDeck_Slot();
				}
				m_Node_Info.SetActive(true);
				m_Node_Info.GetComponent<Animator>().SetBool("end", false);
				// Update(0) applies the cleared "end" bool in this same frame.
				m_Node_Info.GetComponent<Animator>().Update(0.0f);
				SetupRightCountUI();
				break;
			}

			//キングの生成に成功しているかを検査する
			bool king_end = true;
			// A tag match needs the front team's king and the back team leader's king. EVENT_SARA
			// checks only the front team, and other battles check every side. The tick returns
			// until all checks pass.
			if (m_TagMatchBattle == true) {
				if (m_TeamFromSide[(int)eFieldSide.FRONT].IsKingDispose() == false ) {
					king_end = false;
				}
				if (m_TeamFromSide[1].GetTeamLeader().IsKingDispose() == false ) {
					king_end = false;
				}
			}else 
			//サラフィル限定
			if(AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)
			{
				if (m_TeamFromSide[(int)eFieldSide.FRONT].IsKingDispose() == false ) {
					king_end = false;
				}
			}
			else {
				for (int a = 0; a < (int)eFieldSide.NUM; a++) {
					if (m_TeamFromSide[a].IsKingDispose() == false ) {
						king_end = false;
					}
				}
			}
			if (king_end == false) {
				return;
			}

			//全ユニットを表示する
			for (int a = 0; a < (int)eFieldSide.NUM; a++)
			{
				// Units are made visible only once the king checks have passed.
				foreach (Battle_StageUnit unit in m_TeamFromSide[a].GetBattleUnitList() ) {
					unit.gameObject.SetActive(true);
				}
			}

			m_State = eState.START;
			// Only a fresh start switches the connection acceptance mode to START.
			if( !AppManager.Instance.GetConnectManager().IsRejoin() && !AppManager.Instance.GetConnectManager().IsWatching() )
			{
				AppManager.Instance.GetConnectManager().SetAcceptanceMode( PhotonConnectManager.eAcceptance.START );
			}

			for (int a = 0; a < (int)eFieldSide.NUM; a++)
			{
				m_TeamFromSide[a].MoveDeck_Slot();
			}
			// The call animation gets m_EventPattern and the game speed, and Update(0) applies
			// them in this frame.
			m_EventCall.SetActive(true);
			m_EventCall.GetComponent<Animator>().SetBool("start", true);
			m_EventCall.GetComponent<Animator>().SetInteger("pattern", m_EventPattern);
			m_EventCall.GetComponent<Animator>().speed = SimpleSyncManager.Instance.GetGameSpeed();
			m_EventCall.GetComponent<Animator>().Update(0.0f);
			m_Node_Info.SetActive(true);
			m_Node_Info.GetComponent<Animator>().SetBool("end", false);
			m_Node_Info.GetComponent<Animator>().Update(0.0f);
			SetupRightCountUI();
			break;
		case eState.START:
			//チュートリアルが哲哉と戦闘中に陽菜が攻撃ユニットに触れてしまい、説明から外れてしまうのを阻止
			if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL )
			{
				// In a tutorial, unit selection is cleared on every START tick, so a touch cannot
				// pull the tutorial off its guided steps.
				SetUnitAllUnSelect();
			}

			//イベントウィンドウ待ち
			bool wait_end = true;
			//リジョインならイベントウィンドウ処理をしない
			if( !AppManager.Instance.GetConnectManager().IsRejoin() && !AppManager.Instance.GetConnectManager().IsWatching() && m_EventCall != null && !m_EventCall.GetComponent<Animator>().GetBool("end") )
			{
				wait_end = false;	//終わるまでウェイトかかる
			}

			if ( !wait_end )
			{
				return;
			}

			//UIが生きていたら殺す
			if(m_EventUI)
			{
				// The intro UIs are destroyed and the fields set to null. The result states reuse
				// m_EventUI for their own windows and test it for null.
				Destroy(m_EventUI);
				m_EventUI = null;
			}
			if(m_EventCall)
			{
				Destroy(m_EventCall);
				m_EventCall = null;
			}

			//デッキドラッグ可能
			for (int a = 0; a < (int)eFieldSide.NUM; a++)
			{
				m_TeamFromSide[a].Deck_DragEnable(true);
			}

			//ユニット全員にバトルスタートを伝える
			for (int a = 0; a < (int)eFieldSide.NUM; a++)
			{
				// Index 0 maps to FRONT and any other index to BACK.
				List<Battle_StageUnit> list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(a == 0 ? eFieldSide.FRONT : eFieldSide.BACK).GetBattleUnitList();
				for(int i = 0; i < list.Count; i++)
				{
					list[i].BattleStart();
				}
			}

			//バトルスタートしたのでMainへ
			m_State = eState.MAIN;

			//BGM再生
			if(m_StageBgm != null)
			{
				// A looping clip is played with PlayBGM and any other clip as a jingle. m_StageBgm
				// is cleared afterwards, so it plays only once.
				AppManager.Audio.StopBGM();

				if(m_StageBgm.m_Loop)
				{
					AppManager.Audio.PlayBGM(m_StageBgm.m_Clip);
				}
				else
				{
					AppManager.Audio.StopBGM();
					AppManager.Audio.PlayJingle(m_StageBgm.m_Clip);
				}
				m_StageBgm = null;
			}

			//チュートリアルならスキップボタン出現
			if(AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL)
			{
				// In a tutorial, the guide's SkipBtn is shown and wired to TutorialEndButton.
				GameObject skip_btn = m_Event_Battle_Guide.transform.Find("SkipBtn").gameObject;
				skip_btn.SetActive(true);
				AddMouseClickEvent( skip_btn, TutorialEndButton);
			}

			//終了タイマ設定
			m_EndTime = DEF_TIME;

			//リジョイン時はバトル進行中のタイム差からタイマと残り時間を調整し、処理を強制スキップさせる
			if( AppManager.Instance.GetConnectManager().IsRejoin() || AppManager.Instance.GetConnectManager().IsWatching() )
			{
				// Rejoin and watch restore m_ReStartTime as the start. The elapsed value, (synced
				// frames now - start) / m_MatchingTimeoutLimit, is checked against the same
				// thresholds as MAIN's announcements to fast-forward the speed flags and
				// m_announcementStep. For example, passing the first two thresholds leaves the
				// step at 2 with only the 2x flag set.
				m_StartTime = m_ReStartTime;
				float rejoin_time = (SimpleSyncManager.Instance.GetNowSyncedFrames() - m_StartTime) / m_MatchingTimeoutLimit;

				if(rejoin_time >= DEF_TIME - 120.0f)
				{
					if(M_SYSTEM.Setting.m_DoubleTimeEvent)
					{
						m_bSpeed1_5Time = true;
						m_bSpeed2Time = false;
					}
					m_announcementStep++;
				}
				if(rejoin_time >= DEF_TIME - 60.0f)
				{
					m_bSpeed1_5Time = false;
					m_bSpeed2Time = true;
					m_announcementStep++;
				}
				if(rejoin_time >= DEF_TIME - m_MatchingTimeoutLimit)
				{
					m_announcementStep++;
				}
			}
			else
			{
				// A fresh start records the current synced frame count as the start.
				m_StartTime = SimpleSyncManager.Instance.GetNowSyncedFrames();
			}
			break;
		case eState.MAIN:
			// A pause request pauses the sync only when it is not already paused.
			if( m_PauseSwitchFlg && !SimpleSyncManager.Instance.IsPaused() )
			{
				SimpleSyncManager.Instance.PauseSync();
			}

			//仮タイマ
			float timenow = SyncGetTimer();
			// With m_TimeStop set, elapsed time is held at 0, so the displayed time stays at
			// m_EndTime.
			if(AppGlobalParam.m_TimeStop)
			{
				timenow = 0;
			}

			//タイマー演出
			float disp_time = (m_EndTime - timenow);
			// m_NowDispTime keeps the real remaining time. The tutorial's forced-zero flag then
			// sets disp_time to -1, which keeps later ticks in the time-up branch.
			m_NowDispTime = disp_time;
			if(m_TutorialLastForceTimerZeroFlg)
			{
				disp_time = -1;
			}

			//リジョイン中は以下のMain処理は行わなくして良い
			if( m_RejoinSetupFlag == 1 )
			{
				break;
			}

			//拡大処理
			TapTargetUnitUpdate();
			//ガイド専用処理
			TutorialUpdate();
			//デッキ側ユニット判定
			UpdateDeckUnitJudgement();
			UpdateCollisionScale();
			//ステージギミック
			StageGimmickUpdate();
			//ライブビュー
			LiveViewUpdate();

			//マッチングの準備
			if ( (disp_time) < m_MatchingTimeoutLimit && m_CloseAcceptanceFlag == false )
			{
				AppManager.Instance.GetConnectManager().SetAcceptanceMode( PhotonConnectManager.eAcceptance.CLOSE );
				m_CloseAcceptanceFlag = true;
			}

			if( m_bExtTime == false )
			{
				// Each case breaks, so at most one announcement step advances per tick, and none
				// while m_bExtTime is set.
				switch( m_announcementStep )
				{
					// At DEF_TIME - 120 elapsed, the 1.5x flag is set only when the double-time
					// event is on, but the step advances either way.
					case 0:
						//120秒前
						if (timenow >= DEF_TIME - 120.0f)
						{
							if(M_SYSTEM.Setting.m_DoubleTimeEvent)
							{
								m_bSpeed1_5Time = true;
								m_bSpeed2Time = false;
							}
							m_announcementStep++;
						}
						break;
					// At DEF_TIME - 60, timer message 1 is shown and the 2x flag replaces the 1.5x
					// one.
					case 1:
						//60秒前 speed 2
						if (timenow >= DEF_TIME - 60.0f)
						{
							m_announcementUI.GetComponent<Animator>().SetInteger("timer", 1);
							m_announcementUI.GetComponent<Animator>().SetBool("timer_display", true);					
							m_bSpeed1_5Time = false;
							m_bSpeed2Time = true;
							m_announcementStep++;
						}
						break;
					case 2:
						// At DEF_TIME - m_MatchingTimeoutLimit, timer message 2 is shown.
						if (timenow >= DEF_TIME - m_MatchingTimeoutLimit)
						{
							m_announcementUI.GetComponent<Animator>().SetInteger("timer", 2);
							m_announcementUI.GetComponent<Animator>().SetBool("timer_display", true);	
							m_announcementStep++;
						}
						break;
				}
			}

			//コール用
			m_TimeCounter = Mathf.FloorToInt(timenow*Application.targetFrameRate);

			//残り0秒か?
			if( disp_time < 0.0f || m_ReplayGameEnd )
			{
				// Time is up or the replay has ended. is_result decides whether the winner is set
				// on this tick, and a tutorial holds it back.
				bool is_result = true;
				// On the first time-up tick of a tutorial, attack, move and cost are stopped and
				// the skip message is shown. When the player clicks it, they restart, the king is
				// killed and a 10 s counter starts. The result then follows once that counter goes
				// below zero.
				if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL )
				{
					//最終ターンはタイマストップ
					is_result = false;	
					m_TutorialLastForceTimerZeroFlg = true;
					disp_time = 0.0f;
					//最終ターンウィンドウを表示しているか
					if(!m_TutorialLastWaindowFlg)
					{
						//ウィンドウが閉じたか
						if(!m_Event_Battle_Guide.IsEnd())
						{
							//プレイヤーはクリックで閉じる
							if(m_Event_Battle_Guide.IsHISO_MESSAGE_Click())
							{
								//ウィンドウ終了
								m_Event_Battle_Guide.Close();
								m_TutorialLastWaindowFlg = true;
								SetAllPlayerAttackStart();
								SetAllPlayerMoveStart();
								SetAllPlayerCostStart();

								TutorialKingKill();
								m_TutorialLastWaindowCounter = 10.0f;
							}
						}
						else
						{
							//タイマー経過で最終ターンウィンドウを表示する
							SetAllPlayerAttackStop();
							SetAllPlayerMoveStop();
							SetAllPlayerCostStop();
							m_Event_Battle_Guide.PlayHisoWindow("mesTutorial_Skip_100", new Vector2(0, 0));

						}
					}
					else
					{
						// At a 0.1 step, the 10.0 counter goes below zero after about 100 ticks.
						m_TutorialLastWaindowCounter -= AppManager.Instance.FixedDeltaTime;
						if(m_TutorialLastWaindowCounter < 0.0f)
						{
							is_result = true;
						}
					}
				}
				if(is_result)
				{
					//ユニット数カウント
					int side_hero_count = 0;
					int side_enemy_count = 0;
					List<Battle_StageUnit> list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT).GetBattleUnitList();
					for(int i = 0; i < list.Count; i++)
					{
						Battle_StageUnit unit = list[i];
						if( unit.GetUnitParamCalc().m_UnitID >= 0 && unit.GetUnitParamCalc().m_UnitID <= 12 )
						{
							side_hero_count++;
						}
					}
					list = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK).GetBattleUnitList();
					for(int i = 0; i < list.Count; i++)
					{
						Battle_StageUnit unit = list[i];
						if( unit.GetUnitParamCalc().m_UnitID >= 0 && unit.GetUnitParamCalc().m_UnitID <= 12 )
						{
							side_enemy_count++;
						}
						if( unit.IsBoss() )
						{
							side_enemy_count++;
						}
					}

					// In STORY or tag matches, any enemy left makes the count 3 to 0, so BACK
					// wins. With none left, the raw counts are compared.
					if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY || m_TagMatchBattle == true )
					{
						if ( side_enemy_count > 0 )
						{
							side_enemy_count = 3;
							side_hero_count = 0;
						}
					}

					disp_time = 0.0f;
					// Equal counts pass eFieldSide.NUM as a draw. For example, 2 heroes against 1
					// enemy make FRONT the winner.
					if( side_hero_count == side_enemy_count )
					{
						SetResultWinner(eFieldSide.NUM);	//引き分け
					}
					else if(side_hero_count > side_enemy_count)
					{
						SetResultWinner(eFieldSide.FRONT);
					}
					else if(side_hero_count < side_enemy_count)
					{
						SetResultWinner(eFieldSide.BACK);
					}
				}
			}
			else if( disp_time < 11.0f )
			{
				// Under 11 s left, the countdown animator gets the truncated whole seconds (9.7
				// becomes 9), and only when that number changes.
				int count = (int)disp_time;
				if ( m_OldCountDownTime != count )
				{
					m_CountUI.GetComponent<Animator>().SetInteger("count", count);
				}
				m_OldCountDownTime = count;
			}

			// Camera tremor and both world steps, with fixed arguments, run on every MAIN tick
			// after the timer logic.
			CameraTremorUpdate();

			//世界を更新
			m_GroundWorld.Update(0.1f, 10 );
			m_SkyWorld.Update(0.1f, 10 );
			
			//リプレイ終了検知
			if( AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY && disp_time == 0.0f)
			{
				m_ReplayGameEnd = true;
			}
			
			// SetDispTime gets the adjusted value: 0 once a result is set or during the tutorial's
			// last turn.
			SetDispTime( disp_time );
			break;
		case eState.UNIT_DEBUG_INIT:
			// A debug unit with ID 1 is added at both default king positions, one per side, set to
			// attack and not invincible. The state then fades in and moves to UNIT_DEBUG.
			T_UNIT_DATA data_debug = new T_UNIT_DATA();	
			data_debug.m_UnitID = 1;				//ソーニャ
			UNIT_INFO u_info_debug = new UNIT_INFO();
			u_info_debug.SetDataParam(data_debug);
			u_info_debug.BattleCalcSetup(0);
			Battle_PlayerTeam t1 = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.FRONT);
			int pl_no = t1.GetPlayerNoFromIndex(0);
			Battle_StageUnit unit_debug = t1.FindPlayer(pl_no).CmdAddStageUnit(u_info_debug, m_pos_king_def_front, false, false,1.0f,0,true);
			unit_debug.m_DebugAttack = true;
			unit_debug.m_DebugInvincible = false;
			Battle_PlayerTeam t2 = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide(eFieldSide.BACK);
			pl_no = t2.GetPlayerNoFromIndex(0);
			Battle_StageUnit unit_debug2 = t2.FindPlayer(pl_no).CmdAddStageUnit(u_info_debug, m_pos_king_def_back, false, false,1.0f,0,true);
			unit_debug2.m_DebugAttack = true;
			unit_debug2.m_DebugInvincible = false;
			AppManager.Instance.FadeIn(0.3f);
			m_State = eState.UNIT_DEBUG;	
		
			break;
		case eState.UNIT_DEBUG:
			// UNIT_DEBUG runs only collision scale, tremor, tap targeting and the world steps,
			// with no timer or result.
			UpdateCollisionScale();
			CameraTremorUpdate();
			TapTargetUnitUpdate();
			m_GroundWorld.Update(0.1f, 10 );
			m_SkyWorld.Update(0.1f, 10 );
			break;
		case eState.TUTORIAL_RETRY:
			CameraTremorUpdate();
			TutorialRetryWindow();
			break;
		case eState.RESULT_DELAY:
			// tremor holds CameraTremorUpdate's result. It gates ending the info UI, raising the
			// blur and turning off the cameras below.
			bool tremor = CameraTremorUpdate();

			//ゴミ掃除をして指示を受け付けなくする
			int remain = 0;
			// For each player, HP gauges are hidden and non-king units are collected. In tag or
			// multi battles, the local player's king is skipped, and its status root is stored
			// once as m_PosAdjustObj.
			foreach( Battle_PlayerTeam team in m_TeamFromSide )
			{
				foreach( Battle_Player p in team.GetPlayerList() )
				{
					var units = p.GetBattleUnitList();
				 	List<Battle_StageUnit> machine = new List<Battle_StageUnit>();
					for(int i = 0; i < units.Count; i++)
					{
						if( !units[i].IsKing() )
						{
							machine.Add(units[i]);
						}
						if( units[i].IsKing() && p.GetPlayerNo() == m_MyPlayer.GetPlayerNo() )
						{
							if( m_TagMatchBattle == true || IsMultiBattle() == true ) {
								if(m_PosAdjustObj == null)
								{
									//カメラ座標を拡大調整する
									m_PosAdjustObj = units[i].GetStatusRoot();
									m_PosAdjust = m_PosAdjustObj.transform.position;
								}
								continue;
							}
						}
						units[i].SetHpGaugeActive(false);
					}
					// Each collected unit with a positive m_DeathDelay counts as remaining and is
					// decremented. When it reaches 0, it is set to -1 and dealt HpMax+1 forced
					// damage, so a delay of 3 finishes on the third tick.
					for(int i = 0; i < machine.Count; i++)
					{
						if(machine[i].m_DeathDelay > 0)
						{
							remain++;
							machine[i].m_DeathDelay--;
							if(machine[i].m_DeathDelay == 0)
							{
								machine[i].m_DeathDelay = -1;
								machine[i].SetForceDamage(machine[i].GetUnitInfo().HpMax+1, true, false, false, true, true, machine[i], true);
							}
						}
					}
				}
			}
			// While any delay remains, m_StateTime is pushed to 1.5 s past the current timer.
			if( remain != 0 )
			{
				m_StateTime = SyncGetTimer() + 1.5f;	//猶予を貰う
				break;
			}
			// While m_Node_UI has children, m_StateTime is kept at least 0.2 s ahead of the timer.
			if(m_Node_UI.transform.childCount > 0)
			{
				float time = SyncGetTimer() + 0.2f;
				if(m_StateTime < time)
				{
					m_StateTime = time;
				}
				break;
			}

			{
				// Outside replay loading, the state waits here until the timer reaches
				// m_StateTime.
				if( AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY && SyncGetTimer() < m_StateTime )
				{
					break;
				}
			}

			// The info UI is told to end once the tremor result is true.
			if(tremor && !m_Node_Info.GetComponent<Animator>().GetBool("end"))
			{
				m_Node_Info.GetComponent<Animator>().SetBool("end", true);
			}

			if(((Component)m_StageCamera).gameObject.GetActive())
			{
				// Blur rises by 0.05 per tick up to 1, so going from 0 to full takes 20 ticks.
				if(!tremor || m_BlurRate < 1.0f)
				{
					m_BlurRate += 0.05f;
					if(m_BlurRate > 1.0f) m_BlurRate = 1.0f;
					m_Gauss.maxBlurSize = 5.0f * m_BlurRate;
				}
			}

			// Every tick within the first 2 s after m_StateTime ends the record, sends the exit
			// notice, cleans up the sync and deletes the last room data. It also sends the result
			// once and eases the camera back.
			float anim_time = SyncGetTimer() - m_StateTime;
			float size = m_camera_size_start;
			if( anim_time > 2.0f)
			{
				AnimatorStateInfo state = m_Node_Info.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
				// After 2 s, once the info-out animation has finished and tremor is true, the
				// cameras and info UI are turned off. An active pause is released, and the result
				// demo starts.
				if(state.IsName("UI_battle_info_out") && state.normalizedTime >= 1.0f && tremor)
				{
					((Component)m_StageCamera).gameObject.SetActive(false);
					((Component)m_UnitCamera).gameObject.SetActive(false);
					m_Node_Info.SetActive(false);
					if( m_BattlePause != 0 )
					{
						BattlePauseButton();
					}

					SetResultDemo();
				}
			}
			else
			{
				// ゲーム終了したら記録を終了する
				SimpleSyncManager.Instance.EndRecord();

				// ゲーム終了したら退出連絡を送信しておく
				SimpleSyncManager.Instance.SendExitNotice(true);
				//ここで通信を落としておく(戦場全部終了)
				SimpleSyncManager.Instance.CleanUp();
				PhotonConnectManager.DeleteLastRoomData();
				
				//結果送信は演出開始と見た目で同時に行う
				if(m_SendResultFlg)
				{
					// m_SendResultFlg is cleared before sending, so the result is sent once even
					// though this branch runs on several ticks.
					m_SendResultFlg = false;
					SendBattleResult();
				}

				//カメラを元に戻す
				float l = (anim_time - 0.5f) / 1.0f; 
				// From 0.5 s to 1.5 s the size eases from the fixed size to the start size. At 1.0
				// s, l is 0.5.
				if(l < 0f) l = 0f;
				else if(l > 1f) l = 1f;
				float e = Util.easeInOutQuad(l, 0, 1.0f, 1.0f);	//スタートサイズからズームサイズへの割合
				size = m_camera_size_fixed + e * (m_camera_size_start - m_camera_size_fixed);

				if( m_PosAdjustObj != null ) {
					m_PosAdjustObj.SetActive(false);
				}
			}
			// The size is written only while the stage camera is active, so nothing is written
			// after the cameras are turned off.
			if(((Component)m_StageCamera).gameObject.GetActive())
			{
				((Component)m_StageCamera).GetComponent<Camera>().orthographicSize = size;
				((Component)m_UnitCamera).GetComponent<Camera>().orthographicSize = ((Component)m_StageCamera).GetComponent<Camera>().orthographicSize;
			}
			break;

		//アニメーション表示
		case eState.RESULT_DEMO:
		{
			// This state waits until m_EventUI's current animation is not looping and has reached
			// a normalizedTime of 1, and until the server task ends. With no m_EventUI, only the
			// server task is awaited.
			bool end = true;
			if(m_EventUI != null)
			{
				AnimatorStateInfo state = m_EventUI.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
				if ( state.loop || state.normalizedTime < 1.0f)
				{
					end = false;
				}
			}
			if(!end || !AppManager.Server.IsTaskEnd())
			{
				return;
			}

			m_State = eState.RESULT_DEMO2;
			break;
		}

		case eState.RESULT_DEMO2:
			//受信が終わるまで待つ
			if( IsHumanBattleMain() && m_TaskBattleResult != null && !m_TaskBattleResult.IsStateOK() )
			{
				return;
			}

			//リザルト表示
			SetResultStart();
			break;

		//リザルトUI表示
		case eState.RESULT:
			bool dialog = true;
			if(m_EventUI != null)
			{
				//表示用演出を開始しておく
				float rate = (SyncGetTimer() - m_StateTime) / (0.5f / 3.0f);
				if(rate > 1.0f) rate = 1.0f;
				rate = 1.0f - 0.5019608f * rate;
				((Graphic)m_RawImage).color = new Color(rate, rate, rate, 1.0f);

				//演出ダイアログが全て閉じているか
				AnimatorStateInfo state = m_EventUI.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
				// The state moves on only when the "wait" state has reached a normalizedTime of 1.
				if( state.IsName("wait") )
				{
					if( state.normalizedTime < 1f )
					{
						dialog = false;
					}
				}
				else
				{
					dialog = false;
				}
			}
			if( !dialog )
			{
				return;
			}

			AppManager.Instance.ClickEffectEnable = true;
			m_State = eState.RESULT_WAIT;
			//スクリーンタップがあるならダイアログ処理を挟む
			if( m_EventUI.transform.Find("ScreenTap") != null )
			{
				m_EventUI.GetComponent<CanvasGroup>().blocksRaycasts = true;
			}
			else
			{
				SetResultNext();
			}
			break;

		//面白リザルトUI表示
		case eState.MESSAGE:
			bool message = true;
			if(m_EventUI != null)
			{
				AnimatorStateInfo state = m_EventUI.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
				//通常
				if( state.IsName("end") || state.IsName("end_noStar") )
				{
					if( state.normalizedTime < 1f )
					{
						message = false;
					}
				}
				else
				{
					message = false;
				}
			}
			if( !message )
			{
				return;
			}

			SetResultNext();
			break;
			
		case eState.CHANCE_WINDOW:
			// While a chance play is active, the state waits for IsWait. Without one, it advances
			// at once.
			if(m_Event_ChanceSystem != null && m_Event_ChanceSystem.GetPlayID() != Event_Chance_Bounus.ePlayID.NONE)
			{
				if(m_Event_ChanceSystem.IsWait() == false)
				{
					return;
				}
				SetResultNext();
				break;
			}
			SetResultNext();
			break;
		
		case eState.REWARD_WINDOW:
			//通信リザルト受信中は開かない
			if( m_TaskBattleResult != null && !m_TaskBattleResult.IsStateOK() )
			{
				return;
			}

			bool reward_dialog = true;
			// At the reward limit, a popup is made once and given SetResultNext through SetFunc.
			// reward_dialog stays false, so this state never advances by itself.
			if( m_TaskBattleResult != null && m_TaskBattleResult.m_RewardLimit )	//受取上限になったら
			{
				if(m_EventUI == null)
				{
					m_EventUI = AppManager.Resource.Global_Prefab("Menu_MessagePopup");		//モーダルウィンドウ
					Util.SetParentAndLayer(m_EventUI, m_Node_UI);
					m_EventUI.transform.localPosition = Vector3.zero;
					m_EventUI.GetComponent<Menu_MessagePopup>().SetFunc(SetResultNext, true);
					m_EventUI.GetComponent<Menu_MessagePopup>().AddMessage(M_MESSAGE_MULTI_DICT.UI.FindText("mesBattle_RewardLimit"));
				}

				reward_dialog = false;
			}
			else if( m_TaskBattleResult != null && m_TaskBattleResult.m_mainRewardData != null && m_TaskBattleResult.m_mainRewardData.Count > 0 )
			{
				//報酬データ
				if(m_EventUI == null)
				{
					reward_dialog = false;
					m_EventUI = AppManager.Resource.Global_Prefab("Battle_ResultRewardWindow");
					Util.SetParentAndLayer(m_EventUI, m_Node_Chat);
					m_EventUI.transform.localPosition = Vector3.zero;
					m_EventUI.GetComponent<Battle_ResultRewardWindow>().SetAutoClose(false);
					m_EventUI.GetComponent<Battle_ResultRewardWindow>().SetupAll(m_TaskBattleResult.m_mainRewardData, "mesBattle_Rewards_Title");
				}
				else
				{
					reward_dialog = m_EventUI.GetComponent<Battle_ResultRewardWindow>().IsEnd();
				}
			}
			if( !reward_dialog )
			{
				return;
			}
			SetResultNext();
			break;

		case eState.FOLLOW_WINDOW:
			if( m_TaskBattleResult != null && !m_TaskBattleResult.IsStateOK() )
			{
				return;
			}

			bool dialog_follow = true;
			// The follow window opens only when there are candidates and the friend count is below
			// the maximum. It uses the same create-then-wait pattern.
			if(m_TaskBattleResult != null && m_TaskBattleResult.m_CanFriendList.Count > 0 && m_TaskBattleResult.m_FRIEND_INFO.GetNum_Waku() < m_TaskBattleResult.m_FRIEND_INFO.m_MaxFriend)
			{
				if( m_EventUI == null )
				{
					dialog_follow = false;

					//友達管理
					m_EventUI = AppManager.Resource.Scene_Prefab("Battle_ResultFollowWindow");
					Util.SetParentAndLayer(m_EventUI, m_Node_Chat);
					m_EventUI.transform.localPosition = Vector3.zero;
					m_EventUI.GetComponent<Battle_ResultFollowWindow>().SetAutoClose(false);
					m_EventUI.GetComponent<Battle_ResultFollowWindow>().Setup(m_TaskBattleResult.m_FRIEND_INFO.GetNum_Waku(), m_TaskBattleResult.m_FRIEND_INFO.m_MaxFriend, m_TaskBattleResult.m_CanFriendList);
				}
				else
				{
					dialog_follow = m_EventUI.GetComponent<Battle_ResultFollowWindow>().IsEnd();
				}
			}
			if( !dialog_follow )
			{
				return;
			}
			SetResultNext();
			break;
			
		case eState.CHANCE_WAIT:
			// The state waits until the chance play ID returns to NONE.
			if(m_Event_ChanceSystem != null && m_Event_ChanceSystem.GetPlayID() != Event_Chance_Bounus.ePlayID.NONE)
			{
				return;
			}
			SetResultNext();
			break;

		//ガイドメッセージ
		case eState.CBT_WINDOW_OPEN:
			// Once the guide has ended, End is called. Otherwise a touch closes it, but only while
			// it is not already closing, so one touch closes it once.
			if(m_Event_Battle_Guide.IsEnd())
			{
				End();
				break;	
			}
			//キーイベント誤反応を防ぐ
			if(m_Event_Battle_Guide.IsClose() || !AppManager.Input.IsTouch() )
			{
				return;
			}
			//キー待ちで解放
			m_Event_Battle_Guide.Close();
			break;
		
		//観戦用報酬表示
		case eState.REWARD_WINDOW_WATCH:
			//通信リザルト受信中は開かない
			if( m_TaskBattleWatch == null || m_TaskBattleWatch.IsStateOK() )
			{
				bool reward_dialog_watch = true;
				if( m_TaskBattleWatch != null && m_TaskBattleWatch.m_mainRewardData != null && m_TaskBattleWatch.m_mainRewardData.Count > 0 )
				{
					//報酬データ
					if( m_EventUI == null )
					{
						reward_dialog_watch = false;
						m_EventUI = AppManager.Resource.Global_Prefab("Battle_ResultRewardWindow");
						Util.SetParentAndLayer(m_EventUI, m_Node_Chat);
						m_EventUI.transform.localPosition = Vector3.zero;
						m_EventUI.GetComponent<Battle_ResultRewardWindow>().SetAutoClose(false);
						m_EventUI.GetComponent<Battle_ResultRewardWindow>().SetupAll(m_TaskBattleWatch.m_mainRewardData, "mesBattle_Rewards_Title");
					}
					else
					{
						reward_dialog_watch = m_EventUI.GetComponent<Battle_ResultRewardWindow>().IsEnd();
					}
				}
				if( reward_dialog_watch )
				{
					SetResultNext();
				}
			}
			break;
		// RESULT_WAIT, CBT_WINDOW_CLOSE and END do nothing here, and m_State must be changed
		// outside this method to leave them.
		case eState.RESULT_WAIT:
			break;
		case eState.CBT_WINDOW_CLOSE:
			break;
		case eState.END:
			break;
		}
	}
}
