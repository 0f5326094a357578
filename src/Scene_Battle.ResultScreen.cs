/*
 * Builds the battle result screen and then steps it forward one tap at a time. SetResultStart runs
 * only in the RESULT_DEMO2 state. It loads the result prefab under the UI node, sets animator
 * flags from deaths, mode and winner, fills in names, emblems, points and unit icons, copies
 * reward amounts into Scene_MenuCube statics, and moves to RESULT. SetResultNext is the tap
 * callback that moves m_State through message, chance, reward and follow windows before calling
 * End. The shared state is m_State, m_EventUI and m_Event_ChanceSystem. The rest of the file holds
 * helpers for the synced timer, the remaining-time label, chat stamps and stage coordinates.
 */
using Firebase.Analytics;
using Ionic.Zlib;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using SimpleSync;
using ChanceType = M_CHANCE_SYSTEM.eType;

///<summary>
///対戦シーン
///</summary>
public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
	/// <summary>
	/// Used to colour side 0's names by comparing player numbers, and read by IsDrawAutoBattle, so
	/// it must be set before either runs.
	/// </summary>
	private Battle_Player m_MyPlayer;//自身の持ち主

	/// <summary>
	/// リザルト開始
	/// </summary>
	public void SetResultStart()
	{
		// Any other state makes the call do nothing, so once the state becomes RESULT, repeated
		// calls are ignored.
		if (m_State == eState.RESULT_DEMO2)
		{
			AppManager.Audio.StopBGM();
			AppManager.Audio.StopJingle();

			m_Node_UI.GetComponent<Image>().enabled = true;

			// Any earlier event UI is destroyed first, so only one result prefab sits under the UI
			// node.
			if (m_EventUI != null)
			{
				Destroy(m_EventUI);
				m_EventUI = null;
			}
			m_EventUI = AppManager.Resource.Global_Prefab("UI_battle_play_result_01");
            // Raycasts on the prefab's root group start off; the replay button below turns them on
            // for its own child group.
            m_EventUI.GetComponent<CanvasGroup>().blocksRaycasts = false;

            {
				m_EventUI.transform.SetParent(m_Node_UI.transform, false);
				m_EventUI.transform.localPosition = new Vector3(0, 0, 0);
				GameObject obj;

				
				Animator anim = m_EventUI.GetComponent<Animator>();

				// Only the first player of each side supplies the death flags and the three unit
				// icons; partners get only a name, an emblem and points.
				Battle_Player    player1 = m_TeamFromSide[0].GetPlayerList()[0];
				Battle_Player    player2 = m_TeamFromSide[1].GetPlayerList()[0];

				anim.SetBool("p1_k_dead", player1.IsJobTitleDead(eJobTitle.KING));
				anim.SetBool("p1_g_dead", player1.IsJobTitleDead(eJobTitle.GUARD));
				anim.SetBool("p1_h_dead", player1.IsJobTitleDead(eJobTitle.HEALER));

				anim.SetBool("p2_k_dead", player2.IsJobTitleDead(eJobTitle.KING));
				anim.SetBool("p2_g_dead", player2.IsJobTitleDead(eJobTitle.GUARD));
				anim.SetBool("p2_h_dead", player2.IsJobTitleDead(eJobTitle.HEALER));

				anim.SetBool("multi", false);
				anim.SetBool("multi_chance", false);

				// "multi" is set for free and friend multi rooms; a team chance event below clears
				// it and sets "multi_chance" instead, so the two flags never end up both true.
				if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI || AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI)

				{
					anim.SetBool("multi", true);
				}

				if (m_Event_ChanceSystem != null)
				{
					if (m_Event_ChanceSystem.GetChanceData().m_M_CHANCE_SYSTEM.IsTeam())
					{
						anim.SetBool("multi", false);
						anim.SetBool("multi_chance", true);
						if (AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY)
						{
							// マルチ　リプレイ
							// 表示だけ変更するフラグを追加
							anim.SetBool("replay", true);
						}
						m_Event_ChanceSystem.SetBossDataCopy(m_EventUI);
					}
				}

				// The analytics event is sent only in live play, not in replay loading or
				// watching, and only when the chance type is not NONE.
				if (AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY &&
					false == IsWatchGame())
				{
					if (m_Event_ChanceSystem != null &&
						m_Event_ChanceSystem.GetChanceData().m_M_CHANCE_SYSTEM.m_ChanceType != ChanceType.NONE)
					{
						// チャンスイベントかつ観戦以外はアニメイベント発行
						ulong enemy_id = 0;

						// 味方座標が0
						if (m_WinnerPlayerSide == eFieldSide.FRONT)
						{
							enemy_id = 1;
						}

						Parameter param_id = new Parameter("id", (long)enemy_id);
						// The level and num parameters come from the battle-start task's chance
						// data, not from m_Event_ChanceSystem, cast to long.
						Parameter param_level = new Parameter("level", (long)m_TaskBattleStart.m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_ChanceID);
						Parameter param_num = new Parameter("num", (long)m_TaskBattleStart.m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_ChanceType);
						FirebaseAnalytics.LogEvent("chancebattle_end", param_id, param_level, param_num);
					}
				}
				

				// The "result" integer maps as follows: 3 for a replay outside tag matches, 2 when
				// the winner is NUM, 0 for a front win, 1 otherwise. The BGM uses the same index 0
				// to 2 in m_BM_SINGLE; a replay starts no BGM here, because both tracks were
				// stopped above.
				if (m_TagMatchBattle == false && AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY)
				{
					/// リプレイ
					anim.SetInteger("result", 3);
				}
				else
				{

					if (m_WinnerPlayerSide == eFieldSide.NUM)
					{
						// 三つ巴
						anim.SetInteger("result", 2);
						AppManager.Audio.PlayBGM(m_BM_SINGLE[2]);
					}
					else if (m_WinnerPlayerSide == eFieldSide.FRONT)
					{
						// 勝ち
						anim.SetInteger("result", 0);
						AppManager.Audio.PlayBGM(m_BM_SINGLE[0]);
					}
					else
					{
						// 負け
						anim.SetInteger("result", 1);
						AppManager.Audio.PlayBGM(m_BM_SINGLE[1]); 
					}
				}

				/// 名前／エンブレム
				Battle_PlayerTeam side;

				// Side 0 fills the "player1" slots and side 1 fills the "player2" slots.
				side = m_TeamFromSide[0];

				obj = m_EventUI.transform.Find("player1/player1_name/player1_name").gameObject;
				obj.GetComponent<Text>().text = side.GetPlayerList()[0].GetName();

				// A name matching m_MyPlayer's player number is tinted cyan and any other is
				// tinted orange; only side 0's names are recoloured this way.
				if (side.GetPlayerList()[0].GetPlayerNo() == Scene_Battle.Instance.m_MyPlayer.GetPlayerNo())
				{
					//自分
					obj.GetComponent<Text>().color = new Color32(157, 255, 224, 255);
				}
				else
				{
					//敵
					obj.GetComponent<Text>().color = new Color32(236, 146, 10, 255);
				}

				obj = m_EventUI.transform.Find("player1/player1_name/player1_emblem/Menu_EmblemContent").gameObject;
				obj.GetComponent<Menu_EmblemContent>().Setup(side.GetPlayerList()[0].GetEmblem(), side.GetPlayerList()[0].GetTwitterEmblemURL());
				
				obj = m_EventUI.transform.Find("player1/player1_name/player1_winpoint").gameObject;
				// The win-point label is blank in multi rooms or when the arena rank ID is 1, and
				// otherwise shows the player's win point. The mode block further down may
				// overwrite it.
				if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
					AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ||
					AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1)
				{
					obj.GetComponent<Text>().text = "";
				}
				else
				{
					obj.GetComponent<Text>().text = side.GetPlayerList()[0].GetWinPoint().ToString();
				}

				// The partner slots are filled only when the side has two or more players.
				if (side.GetPlayerList().Count > 1)
				{
					obj = m_EventUI.transform.Find("player1/player1_name/partner1_name").gameObject;
					obj.GetComponent<Text>().text = side.GetPlayerList()[1].GetName();

					if (side.GetPlayerList()[1].GetPlayerNo() == Scene_Battle.Instance.m_MyPlayer.GetPlayerNo())
					{
						//自分
						obj.GetComponent<Text>().color = new Color32(157, 255, 224, 255);
					}
					else
					{
						//敵
						obj.GetComponent<Text>().color = new Color32(236, 146, 10, 255);
					}

					obj = m_EventUI.transform.Find("player1/player1_name/partner1_emblem/Menu_EmblemContent").gameObject;
					obj.GetComponent<Menu_EmblemContent>().Setup(side.GetPlayerList()[1].GetEmblem(), side.GetPlayerList()[1].GetTwitterEmblemURL());

					obj = m_EventUI.transform.Find("player1/player1_name/partner1_winpoint").gameObject;
					if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
						AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ||
						AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1)
					{
						obj.GetComponent<Text>().text = "";
					}
					else
					{
						obj.GetComponent<Text>().text = side.GetPlayerList()[1].GetWinPoint().ToString();
					}
				}

				// Each icon is looked up by casting a job title to an index into the entry unit
				// list. Side 0's slots chr01 to chr03 take king, healer and guard, in that order.
				obj = m_EventUI.transform.Find("player1/player1_chr/chr01/icon_mask/icon_main").gameObject;
				obj.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(player1.GetEntryUnitList()[(int)eJobTitle.KING].ID);

				obj = m_EventUI.transform.Find("player1/player1_chr/chr02/icon_mask/icon_main").gameObject;
				obj.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(player1.GetEntryUnitList()[(int)eJobTitle.HEALER].ID);
				
				obj = m_EventUI.transform.Find("player1/player1_chr/chr03/icon_mask/icon_main").gameObject;
				obj.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(player1.GetEntryUnitList()[(int)eJobTitle.GUARD].ID);

				side = m_TeamFromSide[1];

				obj = m_EventUI.transform.Find("player2/player2_name/player2_name").gameObject;
				obj.GetComponent<Text>().text = side.GetPlayerList()[0].GetName();

				obj = m_EventUI.transform.Find("player2/player2_name/player2_emblem/Menu_EmblemContent").gameObject;
				obj.GetComponent<Menu_EmblemContent>().Setup(side.GetPlayerList()[0].GetEmblem(), side.GetPlayerList()[0].GetTwitterEmblemURL());

				obj = m_EventUI.transform.Find("player2/player2_name/player2_winpoint").gameObject;
				if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
					AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ||
					AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1)
				{
					obj.GetComponent<Text>().text = "";
				}
				else
				{
					obj.GetComponent<Text>().text = side.GetPlayerList()[0].GetWinPoint().ToString();
				}

				if (side.GetPlayerList().Count > 1)
				{
					obj = m_EventUI.transform.Find("player2/player2_name/partner2_name").gameObject;
					obj.GetComponent<Text>().text = side.GetPlayerList()[1].GetName();

					obj = m_EventUI.transform.Find("player2/player2_name/partner2_emblem/Menu_EmblemContent").gameObject;
					obj.GetComponent<Menu_EmblemContent>().Setup(side.GetPlayerList()[1].GetEmblem(), side.GetPlayerList()[1].GetTwitterEmblemURL());

					obj = m_EventUI.transform.Find("player2/player2_name/partner2_winpoint").gameObject;
					if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
						AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ||
						AppManager.UserData.m_T_ARENA_RANK.m_RankID == 1)
					{
						obj.GetComponent<Text>().text = "";
					}
					else
					{
						obj.GetComponent<Text>().text = side.GetPlayerList()[1].GetWinPoint().ToString();
					}
				}

				// Side 1's slots chr01 to chr03 take king, guard and healer, in that order.
				obj = m_EventUI.transform.Find("player2/player2_chr/chr01/icon_mask/icon_main").gameObject;
				obj.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(player2.GetEntryUnitList()[(int)eJobTitle.KING].ID);

				obj = m_EventUI.transform.Find("player2/player2_chr/chr02/icon_mask/icon_main").gameObject;
				obj.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(player2.GetEntryUnitList()[(int)eJobTitle.GUARD].ID);

				obj = m_EventUI.transform.Find("player2/player2_chr/chr03/icon_mask/icon_main").gameObject;
				obj.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(player2.GetEntryUnitList()[(int)eJobTitle.HEALER].ID);


				// When a result task exists, its arena point is copied to the menu static first.
				// Then each ITEM reward for coin, star or arena point overwrites its static, and a
				// later entry for the same item wins. Without a task, the statics stay as they
				// were and arena_add_point stays 0.
				int arena_add_point = 0;
				if (m_TaskBattleResult != null)
				{
					Scene_MenuCube.s_Add_ArenaPoint = m_TaskBattleResult.m_ArenaPoint;
					if (m_TaskBattleResult != null && m_TaskBattleResult.m_mainRewardData != null && m_TaskBattleResult.m_mainRewardData.Count > 0)
					{
						foreach (var rwd in m_TaskBattleResult.m_mainRewardData)
						{
							if (rwd.m_ApplyType == eApplyType.ITEM)
							{
								switch ((ITEM_ID)rwd.m_ApplyID)
								{
									case ITEM_ID.COIN: Scene_MenuCube.s_Add_Coin = rwd.m_ApplyNum; break;
									case ITEM_ID.STAR: Scene_MenuCube.s_Add_Star = rwd.m_ApplyNum; break;
									case ITEM_ID.ARENA_POINT: Scene_MenuCube.s_Add_ArenaPoint = rwd.m_ApplyNum; break;
								}
							}
						}
					}
					arena_add_point = m_TaskBattleResult.m_ArenaPoint;
				}
				// Both of side 0's point-gain labels are cleared. After this step, text refers to
				// the player1 label, which the branches below fill.
				Text text = m_EventUI.transform.Find("player1/player1_name/partner1_get_winpoint").GetComponent<Text>();
				text.text = "";
				text = m_EventUI.transform.Find("player1/player1_name/player1_get_winpoint").GetComponent<Text>();
				text.text = "";

				// For an arena match with rank above 1 that is not being watched, a positive gain
				// shows with a plus sign: 15 gives "+15", while 0 gives "0" and -12 gives "-12". A
				// partner on side 0 shows the same value.
				if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.ARENA &&
					AppManager.UserData.m_T_ARENA_RANK.m_RankID > 1 &&
					IsWatchGame() == false)
				{
					text.gameObject.SetActive(true);
					if (arena_add_point > 0)
					{
						text.text = "+" + arena_add_point;
					}
					else
					{
						text.text = "" + arena_add_point;
					}
					if (m_TeamFromSide[0].GetPlayerList().Count > 1)
					{
						text = m_EventUI.transform.Find("player1/player1_name/partner1_get_winpoint").GetComponent<Text>();
						text.text = "";
						text.gameObject.SetActive(true);
						if (arena_add_point > 0)
						{
							text.text = "+" + arena_add_point;
						}
						else
						{
							text.text = "" + arena_add_point;
						}
					}
				}
				else if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TOURNAMENT ||
						AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.LIMITED_EVENT)
				{
					obj = m_EventUI.transform.Find("player1/player1_name/player1_winpoint").gameObject;
					obj.GetComponent<Text>().text = m_TaskBattleStart.m_BattlePoint.ToString();
					obj = m_EventUI.transform.Find("player2/player2_name/player2_winpoint").gameObject;
					obj.GetComponent<Text>().text = m_TaskBattleStart.m_OppBattlePoint.ToString();
					text.text = "";
					if (0 < m_TaskBattleResult.m_AddBattlePoint)
					{
						text.text = "+" + m_TaskBattleResult.m_AddBattlePoint;
					}
				}
				else
				{
					// All other modes clear all four win-point labels, overriding whatever the
					// code above wrote into them.
					m_EventUI.transform.Find("player1/player1_name/player1_winpoint").GetComponent<Text>().text = "";
					m_EventUI.transform.Find("player1/player1_name/partner1_winpoint").GetComponent<Text>().text = "";
					m_EventUI.transform.Find("player2/player2_name/player2_winpoint").GetComponent<Text>().text = "";
					m_EventUI.transform.Find("player2/player2_name/partner2_winpoint").GetComponent<Text>().text = "";
				}
				// story_state is 1 for story, tutorial and NOT_USED rooms. It becomes 2 after a
				// front-side story win when the count of front units that are king, healer or
				// guard is 2 in chapter 1, or 3 in later chapters. For example, chapter 2 with
				// three such units gives 2.
				if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY ||
					AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL ||
					AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.NOT_USED)
				{
					//対戦ケースデータ
					anim.SetInteger("story_state", 1);

					if (m_WinnerPlayerSide == eFieldSide.FRONT &&
						AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY)
					{
						List<Battle_StageUnit> list = Scene_Battle.Instance.GetTeamFromSide(eFieldSide.FRONT).GetBattleUnitList();
						bool new_unit = false;
						int cnt = 0;
						foreach (Battle_StageUnit unit in list)
						{
							if (unit.IsKing() || unit.IsHealer() || unit.IsGuard())
							{
								cnt++;
							}
						}
						// 各ステージで初倒しました
						if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY)
						{
							if (s_StoryChapter == 1 &&
								cnt == 2)
							{
								new_unit = true;
							}
							if (s_StoryChapter > 1 &&
								cnt == 3)
							{
								new_unit = true;
							}
						}

						if (new_unit)
						{
							anim.SetInteger("story_state", 2);
						}
					}
				}

				// リプレイボタン(戦闘再生)
				if (AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY)
				{
					Transform trans = m_EventUI.transform.Find("result_replay");
					Transform back = trans.Find("root");
					GameObject gmo = trans.gameObject;
					EventTrigger trigger = gmo.GetComponent<EventTrigger>();
					// The trigger is built only when the replay object has none, so the click
					// listener is added once per object. A click reloads the Battle scene through
					// SetReplayOneMore.
					if (trigger == null)
					{
						// イベントトリガーを作成してつける
						trigger = gmo.AddComponent<EventTrigger>();

						//イベントトリガーにEntry(種類)を追加
						if (trigger.triggers == null)
						{
							trigger.triggers = new List<EventTrigger.Entry>();
						}
						EventTrigger.Entry entry = new EventTrigger.Entry();
						entry.eventID = EventTriggerType.PointerClick;
						entry.callback.AddListener((x) => SetReplayOneMore());
						trigger.triggers.Add(entry);

						// リプレイ用ボタン登録でPresetAnimButtonスクリプトが取得されず、ボタンのエフェクトが動かなくなってしまうので追記
						gmo.AddComponent<PresetAnimButton>();

						// リザルト上で戦闘再生ボタンを表示
						back.GetComponent<CanvasGroup>().blocksRaycasts = true;
					}
				}

				// The tap area is optional; when present, each tap goes to SetResultNext.
				Transform tapScreen = m_EventUI.transform.Find("ScreenTap");
				if (tapScreen != null)
				{
					AddMouseClickEvent(tapScreen.gameObject, SetResultNext);
				}

				// SetResultNext acts on RESULT_WAIT rather than RESULT; a tap that arrives while
				// the state is still RESULT falls through to End.
				m_State = eState.RESULT;
				m_StateTime = SyncGetTimer();
			}
		}
	}
	// --------------------------------------------------
	private float SyncGetTimer()
	{
		if (m_TimePause == true)
		{
			m_StartTime = SimpleSyncManager.Instance.GetNowSyncedFrames();
		}
		return ((SimpleSyncManager.Instance.GetNowSyncedFrames() - m_StartTime) / m_MatchingTimeoutLimit);
	}
	// --------------------------------------------------
	public float GetNowDispTime() {
		// Reports the stored display time less one.
		return (m_NowDispTime - 1.0f);
	}
	// --------------------------------------------------
	public void AddViewUser(int _userID)
	{
		ViewUserData work;
		foreach(ViewUserData userData in m_ViewUserList)
		{
			if(userData.m_ID == _userID)
			{
				userData.m_AliveCount = 6.0f;
				return;
			}
		}
		work = new ViewUserData();
		
		work.m_ID = _userID;
		work.m_AliveCount = 6.0f;
		m_ViewUserList.Add(work);
	}

	/// <summary>
	/// リザルト開始から進行Callback
	/// </summary>
	public void SetReplayOneMore()
	{
		// 戦闘再生
		SingletonMonoBehaviour<AppManager>.Instance.ChangeScene("Battle", true);
	}

	/// <summary>
	/// リザルト開始から進行Callback
	/// </summary>
	public void SetResultNext()
	{
		// The first tap in RESULT_WAIT turns off raycasts, sets the OK flag and moves to MESSAGE
		// without clearing any UI.
		if (m_State == eState.RESULT_WAIT)
		{
			m_EventUI.GetComponent<CanvasGroup>().blocksRaycasts = false;
			m_EventUI.GetComponent<Animator>().SetBool("OKbutton", true);
			m_State = eState.MESSAGE;
			return;
		}

		// Every later tap first destroys all children of the UI node, the result prefab among
		// them.
		Util.GameObjectChildDestroy(m_Node_UI);
		// The guide path applies only when a guide exists and the unlock counter is nonzero. A
		// front win lowers the remaining count by one: a counter of 1 gives 0, which plays the
		// unlock message and boots the menu on TEAM. A counter of 3 after a loss shows 3 wins
		// remaining. The next tap ends the battle.
		if (m_Event_Battle_Guide != null && m_CBT_CharaWinUnlock != 0)
		{
			if (m_State == eState.MESSAGE)
			{
				int count = m_CBT_CharaWinUnlock;
				if (m_WinnerPlayerSide == eFieldSide.FRONT)
				{
					// 残り勝利で解禁
					// 味方勝ち時は、キング勝利ではなく
					count--;
				}

				if (count == 0)
				{
					// 解禁演出
					m_Event_Battle_Guide.Play(Event_Battle_Guide.eAnimType.MASK_MESSAGE, "mesReward_Unlock", count);
					Scene_MenuCube.SetBootMenu(Scene_MenuCube.eMenu.TEAM);
				}
				else
				{
					// 報酬イベント
					m_Event_Battle_Guide.Play(Event_Battle_Guide.eAnimType.MASK_MESSAGE, "mesReward_Rest_Win", count);
				}
				m_State = eState.CBT_WINDOW_OPEN;
				return;
			}
			End();
			return;
		}

		// Hides chat and the chance event. An unskipped tutorial goes to TUTORIAL_RETRY; otherwise
		// the state becomes CHANCE_WINDOW, and the chance result plays only when its play ID is 0,
		// with its own tap area also wired to this method.
		if (m_State == eState.MESSAGE)
		{

			m_ChatBtn.SetActive(false);

			//チャンスイベント非表示
			if (m_Event_ChanceSystem != null)
			{
				m_Event_ChanceSystem.gameObject.SetActive(false);
			}
			// チュートリアルで勝渇敗がでてリザルト表示
			if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL &&
				m_TutorialSkipFlg == false)
			{
				m_State = eState.TUTORIAL_RETRY;
			}
			else
			{
				m_State = eState.CHANCE_WINDOW;
				if (m_Event_ChanceSystem != null &&
					m_Event_ChanceSystem.GetPlayID() == 0)
				{
					m_Event_ChanceSystem.PlayResult(m_BattleResult);
					if (m_Event_ChanceSystem.GetTapScreen() != null)
					{
						AddMouseClickEvent(m_Event_ChanceSystem.GetTapScreen(), SetResultNext);
					}
				}
			}
			return;
		}

		// With a chance system, any play ID but 3 forwards the tap to TapResult and stays in this
		// state. At ID 3, the flow advances only once IsWait is true. Without a chance system, it
		// advances at once.
		if (m_State == eState.CHANCE_WINDOW)
		{
			bool next_flag = false;
			if (m_Event_ChanceSystem != null)
			{
				// チャンスイベントはノーマルについたデリゲートをそのまま進行
				if (m_Event_ChanceSystem.GetPlayID() != 3)
				{
					m_Event_ChanceSystem.TapResult();
				}
				else
				{
					if (m_Event_ChanceSystem.IsWait())
					{
						// ノーマル待機
						next_flag = true;
					}
				}
			}
			else
			{
				next_flag = true;
			}

			if (next_flag)
			{
				// 勝負決着したか
				if (IsWatchGame())
				{
					// 勝渇敗
					if (m_WinnerPlayerSide == eFieldSide.NUM)
					{
						// 引き分け
						SetResultWatchRequest(GameData.eBattleResult.DRAW);
					}
					else
					{
						// 自分が勝負していた場合勝った時の演出にしたいためチェック
						bool won = false;
						foreach (var pl in m_TeamFromSide[(int)m_WinnerPlayerSide].GetPlayerList())
						{
							if(pl.GetPlayerInfo().m_UserID == AppGlobalParam.m_WatchingUserID)
							{
								won = true;
							}
						}

						if(won == false)
						{
							// 負け
							SetResultWatchRequest(GameData.eBattleResult.LOSS);
						}
						else
						{
							// 勝ちまくってもイベント専用リザルトに来る
							// 勝負が終了すれば強制退出
							SetResultWatchRequest(GameData.eBattleResult.WIN);
						}
					}

					// 演出後に終わる
					m_State = eState.REWARD_WINDOW_WATCH;
				}
				else
				{
					// Outside watching, the flow goes on to REWARD_WINDOW; only a tutorial sends
					// the result request here.
					m_State = eState.REWARD_WINDOW;
					if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL)
					{
						m_TaskBattleResult.Request();
					}
				}
			}

			return;
		}

		// The remaining states form a fixed chain: the reward window drops the prefab, the follow
		// window releases a playing chance event from waiting, and the chance wait forwards one
		// last tap before End. Any other state ends directly.
		if (m_State == eState.REWARD_WINDOW)
		{
			//報酬獲得ウィンドウ

			if (m_EventUI != null)
			{
				Destroy(m_EventUI);
				m_EventUI = null;
			}

			m_State = eState.FOLLOW_WINDOW;
			return;
		}

		if (m_State == eState.FOLLOW_WINDOW)
		{
			if (m_EventUI != null)
			{
				Destroy(m_EventUI);
				m_EventUI = null;
			}
			if (m_Event_ChanceSystem != null &&
				m_Event_ChanceSystem.GetPlayID() != 0)
			{
				//チャンスイベント
				m_Event_ChanceSystem.SetWait(false);
			}
			m_State = eState.CHANCE_WAIT;
			return;
		}

		if (m_State == eState.CHANCE_WAIT)
		{
			if (m_Event_ChanceSystem != null &&
				m_Event_ChanceSystem.GetPlayID() != 0)
			{
				//チャンスイベント
				m_Event_ChanceSystem.TapResult();
			}
			End();
			return;
		}

		End();
	}

	/// <summary>
	/// デバッグウィンドウ表示
	/// </summary>
	public void OpenDebugWindow()
	{
		// A second popup is not opened while a child with this name already exists under the chat
		// node.
		if (m_Node_Chat.transform.Find("Battle_DebugPopup") != null)
		{
			return;
		}
		PopupWindow("Battle_DebugPopup", m_Node_Chat);
	}


	/// <summary>
	/// The front side is searched first and the back side second; when neither holds the player
	/// number, nothing happens. The unit is looked up in the whole team's unit list, not just that
	/// player's units.
	/// </summary>
	public void SetUnitPos(int player_no, int _my_id, Vector3 pos)
	{
		Battle_Player player = null;
		if (m_TeamFromSide[(int)eFieldSide.FRONT].FindPlayer(player_no) == null)
		{
			player = m_TeamFromSide[(int)eFieldSide.BACK].FindPlayer(player_no);
		}
		else
		{
			player = m_TeamFromSide[(int)eFieldSide.FRONT].FindPlayer(player_no);
		}

		// The negation works because Battle_Player is a Unity object, so a destroyed player also
		// counts as absent.
		if (!player)
		{ 
			return;
		}

		List<Battle_StageUnit> list = player.GetMyTeam().GetBattleUnitList();
		Battle_StageUnit unit = null;
		// The last unit whose unique number matches is used. When nothing matches, no unit is
		// moved.
		for (int i = 0; i < list.Count; i++)
		{
			Battle_StageUnit work = list[i];
			if (work.m_UniqNo == _my_id)
			{
				unit = work;
			}
		}
		if (unit != null)
		{
			unit.OutPosChangeDirect(pos.x, pos.y);
		}
	}

	/// <summary>
	/// 自動戦闘モードかどうか
	/// </summary>
	/// <returns></returns>
	public int GetAutoBattleMode()
	{
		return m_AutoBattle;
	}
	/// <summary>
	/// 自動戦闘モードかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsAutoBattle()
	{
		// Only the mode value 1 counts as auto battle; GetAutoBattleMode returns the raw value.
		return (m_AutoBattle == 1);
    }

    /// <summary>
    /// Dragを描画上で自動戦闘モードかどうか
    /// IsAutoBattleだと描画と自分がずれてしまうのでこっち使うポ
    /// </summary>
    /// <returns></returns>
    public bool IsDrawAutoBattle()
	{
		// Also false while the local player is dragging a deck unit or has one selected, even in
		// auto mode.
		return (m_MyPlayer.IsDragDeckUnit() == false && 
				m_MyPlayer.IsDeckSelected() == false && 
				m_AutoBattle == 1);
    }

	/// <summary>
	/// チャットを押す
	/// </summary>
	/// <param name="stamp_no"></param>
	public void PushChatStamp(int stamp_no)
	{
		// Records the stamp on the quest, sends it as event code 18 and shows it locally; the AI
		// variant below only shows it.
		SingletonMonoBehaviour<AppManager>.Instance.GetBattleInfoStage().m_Quest.PushChatStamp();
		RaiseEvent(18, stamp_no);
		PushChatStampPlayer(GetPlayerNo(), stamp_no);
	}

	/// <summary>
	/// AIからチャットを押さる
	/// </summary>
	/// <param name="stamp_no"></param>
	public void AIPushChatStamp(int _player_no, int stamp_no)
	{
		PushChatStampPlayer(_player_no, stamp_no);
	}

	/// <summary>
	/// チャット出す
	/// </summary>
	/// <param name="player_no">誰か</param>
	/// <param name="stamp_no">どの番号</param>
	public void PushChatStampPlayer(int player_no, int stamp_no)
	{
		// A player not found on the front side is treated as back side. When the player number
		// matches no index, the position stays 0, and when several match, the last match wins.
		int team_no = 0;
		int positipn_no = 0;
		if (m_TeamFromSide[(int)eFieldSide.FRONT].FindPlayer(player_no) != null)
		{
			//味方側

			for (int i = 0; i < m_TeamFromSide[(int)eFieldSide.FRONT].GetPlayerList().Count; i++)
			{
				if (m_TeamFromSide[(int)eFieldSide.FRONT].GetPlayerNoFromIndex(i) == player_no)
				{
					positipn_no = i;
				}
			}
			team_no = 0;
		}
		else
		{
			//敵側
			for (int i = 0; i < m_TeamFromSide[(int)eFieldSide.BACK].GetPlayerList().Count; i++)
			{
				if (m_TeamFromSide[(int)eFieldSide.BACK].GetPlayerNoFromIndex(i) == player_no)
				{
					positipn_no = i;
				}
			}
			team_no = 1;
		}

		//既に描画されていれば消しに行く
		string name = "StampChat_Player_" + player_no;
		// The popup is named after the player, so a new stamp replaces that player's earlier one
		// and each player has at most one on screen.
		Transform prefab = m_Node_Chat.transform.Find(name);
		if (prefab)
		{
			Destroy(prefab.gameObject);
		}

		// A front-side stamp is also passed to the first back-side player as an AI message.
		if (team_no == 0)
		{
			m_TeamFromSide[(int)eFieldSide.BACK].GetPlayerList()[0].SetAIRecvMessage(stamp_no);
		}
		GameObject obj = PopupWindow("Battle_StampChat", m_Node_Chat);
		Battle_StampChat chat = obj.GetComponent<Battle_StampChat>();
		chat.name = name;
		chat.SetStamp(stamp_no);
		chat.SetPosIndex(team_no, positipn_no);
	}

	/// <summary>
	/// 表示用のバトル残り時間を設定 秒
	/// </summary>
	/// <param name="dispTime">目標時間 秒</param>
	public void SetDispTime(float dispTime)
	{
		// Floors to whole seconds and prints minutes and two-digit seconds; for example, 125.7
		// gives 125, then "2:05".
		int ceilTime = (int)Mathf.FloorToInt(dispTime);
		int minutes = ceilTime / 60;
		int seconds = ceilTime - minutes * 60;
		m_TimeText.GetComponent<Text>().text = minutes.ToString("0") + ":" + seconds.ToString("00");
	}

	/// <summary>
	/// 表示用のバトル残り時間を取る 秒
	/// </summary>
	/// <returns></returns>
	public float GetDispTime()
	{
		// 秒
		float now_sec = SyncGetTimer();
		// The debug time stop makes the elapsed time 0, so the full end time is returned.
		if (AppGlobalParam.m_TimeStop)
		{
			// デバッグ用の時間ストップ
			now_sec = 0.0f;
		}
		return m_EndTime - now_sec;
	}

	/// <summary>
	/// ソール移行タイミングを得る
	/// </summary>
	/// <returns></returns>
	public float GetBossKingMoveTime()
	{
		// 残りが⇒秒以下になったら移行
		return 60.0f;
	}

	/// <summary>
	/// ステージへの座標に変換
	/// </summary>
	/// <param name="pos"></param>
	/// <returns></returns>
	public Vector3 GetInputToStagePos()
	{
		// Converts the UI pointer position into stage-local coordinates.
		Vector3 pos = AppManager.Input.GetPos_UI();
		return GetStageLocalPos(pos);
	}

	public float CalcPriorityZ(float value)
	{
 		// Half of 9.6 is 4.8, so the result is (value - 4.8) * 2; for example, 6.0 gives 2.4 and
 		// 4.8 gives 0.
 		float half_height = 9.6f / 2.0f;
		float target = value - half_height;
		return target * 2.0f;
	}
	public Vector3 GetStageLocalPos(Vector3 worldPos)
	{
		RectTransform stage_rect = m_Node_Stage.GetComponent<RectTransform>();
		// Subtracts only the stage rect's world position, without rotation or scale;
		// GetStageLocalPosToWorld adds it back, so the two are inverses.
		return worldPos - stage_rect.position;
	}

	public Vector3 GetStageLocalPosToWorld(Vector3 stagePos)
	{
		RectTransform stage_rect = m_Node_Stage.GetComponent<RectTransform>();
		return stagePos + stage_rect.position;
	}

	public RectTransform GetStageRect()
	{
		return m_Node_Stage.GetComponent<RectTransform>();
	}
	

	/// <summary>
	/// Always returns 1 and ignores the unit parameter.
	/// </summary>
	public float GetStageUnitAttrRate(M_UNIT_PARAM unitParam)
	{
		//属性なし
		return 1.0f;
	}

	/// <summary>
	/// 座標がステージにあるかどうか
	/// </summary>
	/// <param name="worldPos"></param>
	public bool OnStageWorldPos(Vector3 worldPos)
	{
		return OnStageLocalPos(GetStageLocalPos(worldPos));
	}


	/// <summary>
	/// 座標がステージにあるかどうか
	/// </summary>
	/// <param name="localPos"></param>
	/// <returns></returns>
	public bool OnStageLocalPos(Vector3 localPos)
	{
		RectTransform rect = m_Node_Stage.GetComponent<RectTransform>();
		// An inclusive, symmetric check around the stage's position; it matches the rect area when
		// the pivot is at the centre.
		if (Mathf.Abs(localPos.x) <= rect.rect.width / 2.0f)
		{
			if (Mathf.Abs(localPos.y) <= rect.rect.height / 2.0f)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 座標がステージにあるか調べて、ステージ内に自軍制限込みで収める
	/// </summary>
	/// <param name="_player"></param>
	/// <param name="localPos"></param>
	/// <param name="size"></param>
	/// <returns></returns>
	public bool OnStageMyFieldLocalPosCalc(Battle_Player _player, ref Vector2 localPos,float size)
	{
		// Keeps each side on its own half. For the front side, y is capped at -2.5 × size, so size
		// 1 turns y 0.3 into -2.5; for the back side, y is raised to at least +2.5 × size. The
		// clamped position is then passed to OnStageLocalPosCalc, and its result is returned.
		if(_player.GetFieldSide() == eFieldSide.FRONT)
		{
			if (localPos.y > -size * 2.5f)
			{
				localPos.y = -size * 2.5f;
			}
		}
		else 
		{
			if (localPos.y < size * 2.5f)
			{
				localPos.y = size * 2.5f;
			}
		}

		return OnStageLocalPosCalc(ref localPos, size);
	}
}
