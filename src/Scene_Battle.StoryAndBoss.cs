/*
 * Runs the scripted side of a battle: speech-bubble dialogue in story battles, placement of boss
 * and starting units for story, event and tag-match battles, the unit-count UI, tap highlighting
 * while dragging, and the boss-defeat presentation. StoryUpdate is a two-state machine. INIT
 * builds the bubble, resets every line's progress and flags units whose death should wait for a
 * line. EXEC either pages through the active line on click or scans for a line whose condition now
 * holds. Showing a line pauses the simulation sync and turns on a flash animator flag, and
 * finishing it resumes both and releases held death animations. AlwaysUpdate calls StoryUpdate
 * every frame before stepping the boss-defeat overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Scene_Battle : SingletonSceneBase<Scene_Battle> {

	// 毎フレーム更新
	public void StoryUpdate() {

		// ストーリー戦？
		if (AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.STORY) {
			return;
		}
		// Nothing runs outside the MAIN battle state, so m_StoryState stays at INIT and the bubble
		// is only built on the first MAIN frame.
		if (m_State != eState.MAIN) {
			return;
		}

		switch (m_StoryState) {
		// INIT runs once and moves straight to EXEC; everything below resets per-battle dialogue
		// state.
		case STROY_STATE.INIT:
			// 吹き出し生成
			m_Fukidashi = AppManager.Resource.Scene_Prefab("Battle_Fukidashi");
			// The bubble is sized to the stage rectangle and closed at once, so nothing shows
			// until a line starts.
			m_Fukidashi.GetComponent <BattleFukidashi>().SetRect(GetStageRect());
			m_Fukidashi.GetComponent<BattleFukidashi>().Close();
			m_Fukidashi.transform.SetParent(GetNode_Fukidashi().transform, false);
			m_StoryState = STROY_STATE.EXEC;
			// An index of -1 and a null target mean no line is active; the completion path in EXEC
			// restores this same pair.
			m_ExecSerifNo = -1;
			m_SerifTarget = null;
			// Every line's completion flag and page counter are cleared here, so page counting
			// starts at the first string.
			for (int i=0; i < m_StoryBattleStage.SERIF.Length; ++i) {
				m_StoryBattleStage.SERIF[i].m_ExecFlg = false;
				m_StoryBattleStage.SERIF[i].m_StringCounter = 0;
				// For a line tied to a unit's death, the matching unit is flagged with
				// m_DeathSerif. A unit matches if any one of unique number, boss number or unit ID
				// is equal, and when several match only the last in the list is kept.
				if (m_StoryBattleStage.SERIF[i].TYPE == SERIF_EXEC_TYPE.TARGET_DEAD) {
					// ユニットを探す
					Battle_StageUnit target = null;
					foreach(var u in m_TeamFromSide[(int)m_StoryBattleStage.SERIF[i].TARGET_SIDE].GetBattleUnitList()) {
						if (u.m_UniqNo == m_StoryBattleStage.SERIF[i].TargetUniqNo
							|| u.m_BossNo == m_StoryBattleStage.SERIF[i].TargetBossNo
							|| u.GetUnitParamCalc().m_UnitID == m_StoryBattleStage.SERIF[i].TargetUnitID)
						{
							target = u;
						}
					}
					if (target != null) {
						target.m_DeathSerif = true;
					}
				}
				// A BOSS_DEAD line flags every boss on the back side, not just one.
				if (m_StoryBattleStage.SERIF[i].TYPE == SERIF_EXEC_TYPE.BOSS_DEAD) {
					foreach (var u in m_TeamFromSide[(int)eFieldSide.BACK].GetBattleUnitList()) {
						if (u.IsBoss()) {
							u.m_DeathSerif = true;
						}
					}
				}
			}
			break;
		case STROY_STATE.EXEC:
			// While a line is active, each click advances its page counter instead of scanning for
			// new lines.
			if (IsSerifExec()) {
				if (m_Fukidashi.GetComponent<BattleFukidashi>().IsClick()) {
					m_StoryBattleStage.SERIF[m_ExecSerifNo].m_StringCounter++;
					// With a STRING of three entries, page 0 is shown when the line opens; clicks
					// raise the counter to 1 and 2, opening those pages, and the third click
					// reaches 3, which is not below 3, so the line ends. Pages after the first use
					// the same pointer and offset rules as the first.
					if (m_StoryBattleStage.SERIF[m_ExecSerifNo].m_StringCounter >= m_StoryBattleStage.SERIF[m_ExecSerifNo].STRING.Length) {
						// 実行終了
						m_Fukidashi.GetComponent<BattleFukidashi>().Close();
						// The line is marked finished before its side effects are applied below.
						m_StoryBattleStage.SERIF[m_ExecSerifNo].m_ExecFlg = true;
						if (m_StoryBattleStage.SERIF[m_ExecSerifNo].TYPE == SERIF_EXEC_TYPE.TARGET_DEAD) {
							// ユニットを探す
							Battle_StageUnit target = null;
							foreach(var u in m_TeamFromSide[(int)m_StoryBattleStage.SERIF[m_ExecSerifNo].TARGET_SIDE].GetBattleUnitList()) {
								if (u.m_UniqNo == m_StoryBattleStage.SERIF[m_ExecSerifNo].TargetUniqNo
									|| u.m_BossNo == m_StoryBattleStage.SERIF[m_ExecSerifNo].TargetBossNo
									|| u.GetUnitParamCalc().m_UnitID == m_StoryBattleStage.SERIF[m_ExecSerifNo].TargetUnitID)
								{
									target = u;
								}
							}
							if (target != null) {
								// Only a unit actually held in DEATH_ANIM_SERIF is released: its
								// hold flag is cleared and its state set back to DEATH_ANIM_INIT,
								// which restarts the death animation.
								if (target.m_State == Battle_StageUnit.eState.DEATH_ANIM_SERIF) {
									target.m_DeathSerif = false;
									target.m_State = Battle_StageUnit.eState.DEATH_ANIM_INIT;
								}
							}
						}
						if (m_StoryBattleStage.SERIF[m_ExecSerifNo].TYPE == SERIF_EXEC_TYPE.BOSS_DEAD) {
							foreach (var u in m_TeamFromSide[(int)eFieldSide.BACK].GetBattleUnitList()) {
								// Same release for bosses; a boss not yet held in the serif state
								// is left untouched.
								if (u.IsBoss() && u.m_State == Battle_StageUnit.eState.DEATH_ANIM_SERIF) {
									u.m_DeathSerif = false;
									u.m_State = Battle_StageUnit.eState.DEATH_ANIM_INIT;
								}
							}
						}

						// An EXEC value of "DEATH" gives every matching unit on TARGET_SIDE a
						// death pronouncement with the line's COUNT, unlike the target search
						// above, which keeps only the last match.
						if (m_StoryBattleStage.SERIF[m_ExecSerifNo].EXEC == "DEATH") {
							foreach(var u in m_TeamFromSide[(int)m_StoryBattleStage.SERIF[m_ExecSerifNo].TARGET_SIDE].GetBattleUnitList()) {
								if (u.m_UniqNo == m_StoryBattleStage.SERIF[m_ExecSerifNo].TargetUniqNo
									|| u.m_BossNo == m_StoryBattleStage.SERIF[m_ExecSerifNo].TargetBossNo
									|| u.GetUnitParamCalc().m_UnitID == m_StoryBattleStage.SERIF[m_ExecSerifNo].TargetUnitID)
								{
									u.SetDeathPronouncement(m_StoryBattleStage.SERIF[m_ExecSerifNo].COUNT);
								}
							}
						}
						// Clearing the index and target sends EXEC back to scanning on the next
						// frame, and the flash is switched off with the bubble.
						m_ExecSerifNo = -1;
						m_SerifTarget = null;
						m_BattleFlash.GetComponent<Animator>().SetBool("flash" , false);
						// シミュレーションシンク.
						if (SimpleSync.SimpleSyncManager.IsInstance() && SimpleSync.SimpleSyncManager.Instance.IsPaused()) {
							SimpleSync.SimpleSyncManager.Instance.RunSync();
						}
					} else {
						// 次のセリフ
						m_Fukidashi.GetComponent<BattleFukidashi>().Open(
															m_SerifTarget,
															m_StoryBattleStage.SERIF[m_ExecSerifNo].STRING[m_StoryBattleStage.SERIF[m_ExecSerifNo].m_StringCounter],
															(m_StoryBattleStage.SERIF[m_ExecSerifNo].SIDE != eFieldSide.FRONT) ? BattleFukidashi.eTogeDir.Top : BattleFukidashi.eTogeDir.Bottom,
															(m_StoryBattleStage.SERIF[m_ExecSerifNo].SIDE != eFieldSide.FRONT) ? 0.0f : m_SerifTarget.GetPosHeadOfs(),
															100.0f,
															50.0f);
					}
				}
			} else {
				// 実行する
				for (int i=0; i < m_StoryBattleStage.SERIF.Length; ++i) {
					// Every line is checked each frame while none is active; a line that qualifies
					// becomes the active one.
					if (CheckSerifExec(m_StoryBattleStage.SERIF[i])) {
						// A BOSS_DEAD line whose UniqNo is -1 speaks from whichever boss is
						// currently held in DEATH_ANIM_SERIF. Any other line looks for its speaker
						// on SIDE by unique number, boss number or unit ID.
						m_ExecSerifNo = i;
						// 実行開始
						if (m_StoryBattleStage.SERIF[i].TYPE == SERIF_EXEC_TYPE.BOSS_DEAD && m_StoryBattleStage.SERIF[m_ExecSerifNo].UniqNo == -1) {
							// ボスを探す
							foreach (var u in m_TeamFromSide[(int)eFieldSide.BACK].GetBattleUnitList()) {
								if (u.IsBoss() && u.m_State == Battle_StageUnit.eState.DEATH_ANIM_SERIF) {
									m_SerifTarget = u;
								}
							}
						} else {
							// ユニットを探す
							foreach (var u in m_TeamFromSide[(int)m_StoryBattleStage.SERIF[m_ExecSerifNo].SIDE].GetBattleUnitList()) {
								// The last matching unit becomes the speaker; if none matches, the
								// first unit of that side is used, so that lookup needs the side
								// to have at least one unit.
								if (u.m_UniqNo == m_StoryBattleStage.SERIF[m_ExecSerifNo].UniqNo
									|| u.m_BossNo == m_StoryBattleStage.SERIF[m_ExecSerifNo].BossNo
									|| u.GetUnitParamCalc().m_UnitID == m_StoryBattleStage.SERIF[m_ExecSerifNo].UnitID)
								{
									m_SerifTarget = u;
								}
							}
							// 見つからなかったら一番最初のユニット
							if (m_SerifTarget == null) m_SerifTarget = m_TeamFromSide[(int)m_StoryBattleStage.SERIF[m_ExecSerifNo].SIDE].GetBattleUnitList()[0];
						}
						// The boss branch can leave the target null; then no bubble opens and sync
						// is not paused, although the line index is already set.
						if (m_SerifTarget != null) {
							BattleFukidashi.eTogeDir dir = BattleFukidashi.eTogeDir.Bottom;
							float ofs = m_SerifTarget.GetPosHeadOfs();
							// Back-side speakers get the pointer on top with no offset; front-side
							// speakers get it at the bottom, raised by the unit's head offset.
							if (m_StoryBattleStage.SERIF[m_ExecSerifNo].SIDE != eFieldSide.FRONT) {
								dir = BattleFukidashi.eTogeDir.Top;
								ofs = 0;
							}
							m_BattleFlash.GetComponent<Animator>().SetBool("flash" , true);
							m_Fukidashi.GetComponent<BattleFukidashi>().Open(
																m_SerifTarget,
																m_StoryBattleStage.SERIF[m_ExecSerifNo].STRING[m_StoryBattleStage.SERIF[m_ExecSerifNo].m_StringCounter],
																dir,
																ofs,
																100.0f,
																50.0f);
							// シミュレーションシンク.
							if (SimpleSync.SimpleSyncManager.IsInstance() && !SimpleSync.SimpleSyncManager.Instance.IsPaused()) {
								SimpleSync.SimpleSyncManager.Instance.PauseSync();
							}
						}
					}
				}
			}
			break;
		}
	}

	// ボスステージか？
	public bool isBossStage() {
		// Boss stages are a fixed list: episode 5 of chapters 1 to 10, plus episode 3 of chapters
		// 7 and 10. For example, chapter 7 episode 3 returns true, and chapter 11 episode 5
		// returns false.
		if (s_StoryChapter == 1 && s_StoryEpisode == 5) {
			return true;
		}
		if (s_StoryChapter == 2 && s_StoryEpisode == 5) {
			return true;
		}
		if (s_StoryChapter == 3 && s_StoryEpisode == 5) {
			return true;
		}
		if (s_StoryChapter == 4 && s_StoryEpisode == 5) {
			return true;
		}
		if (s_StoryChapter == 5 && s_StoryEpisode == 5) {
			return true;
		}
		if (s_StoryChapter == 6 && s_StoryEpisode == 5) {
			return true;
		}
		if (s_StoryChapter == 7 && s_StoryEpisode == 3) {
			return true;
		}
		if (s_StoryChapter == 7 && s_StoryEpisode == 5) {
			return true;
		}
		if (s_StoryChapter == 8 && s_StoryEpisode == 5) {
			return true;
		}
		if (s_StoryChapter == 9 && s_StoryEpisode == 5) {
			return true;
		}
		if (s_StoryChapter == 10 && s_StoryEpisode == 3) {
			return true;
		}
		if (s_StoryChapter == 10 && s_StoryEpisode == 5) {
			return true;
		}
		return false;
	}

	// ボスをセットする
	public void BossSetup() {
		// ストーリー戦？
		if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY) {
			// One boss is spawned per BOSS entry of the story stage.
			for (int i=0; i < m_StoryBattleStage.BOSS.Length; ++i) {
				// The first player of the back-side team owns every boss.
				Battle_PlayerTeam t = Scene_Battle.Instance.GetTeamFromSide(eFieldSide.BACK);
				int playerNo = t.GetPlayerNoFromIndex(0);
				Battle_Player p = t.FindPlayer(playerNo);
					
				// ユニットのインスタンス生成(ダミー情報)
				T_UNIT_DATA data = new T_UNIT_DATA();
				// The unit info is built from the ID alone, and its battle levels come from the
				// stage data, not from a player's saved unit.
				data.m_UnitID = m_StoryBattleStage.BOSS[i].ID;
				UNIT_INFO info = new UNIT_INFO();
				info.SetDataParam(data, null);
				// バトル計算用のレベル情報をセット
				info.BattleCalcSetupLevel(m_StoryBattleStage.BOSS[i].CLASS_LV, m_StoryBattleStage.BOSS[i].LV, m_StoryBattleStage.BOSS[i].SKILL_LV);
				// 同じデータが無い場合登録
				if (!p.IsEntrySubUnit(info)) {
					p.SetEntryUnit(info);
				}

				// The spawn position comes straight from the stage data's X and Y, with z fixed at
				// 0.
				Vector3 pos = new Vector3(m_StoryBattleStage.BOSS[i].X, m_StoryBattleStage.BOSS[i].Y, 0.0f);

				// ボスユニットであることを書いておく
				info.ParamCalc.m_BossUnit = 1;

				// ボスの登場
				Battle_StageUnit b = p.CmdPartyAddStageUnit(info.ID, pos, true);

				// m_BossNo is the index into BOSS; StoryUpdate compares it with a line's BossNo
				// and TargetBossNo.
				b.m_BossNo = i;
				b.m_EscapeFlg = m_StoryBattleStage.BOSS[i].EscapeFlg;
				b.m_EscapeSpeed = m_StoryBattleStage.BOSS[i].EscapeSpeed;
				b.m_EscapeLimit = m_StoryBattleStage.BOSS[i].EscapeLimit;
				b.m_BossMoveType = m_StoryBattleStage.BOSS[i].MoveType;
				b.m_BossAI = m_StoryBattleStage.BOSS[i].BossAI;
				b.m_BossTapAI = m_StoryBattleStage.BOSS[i].BossTapAI;
				// The boss is created inactive.
				b.gameObject.SetActive(false);

				// サブユニット
				if (info.ParamCalc.m_SubUnitID != 0) {
					// Each nonzero sub-unit field gets its own info, created from the spawned unit
					// by field name and registered once, like the boss itself.
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_SubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// タップスキルサブユニット
				if (info.ParamCalc.m_TapSkillSubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_TapSkillSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// 二回攻撃サブユニット
				if (info.ParamCalc.m_SecondAttackSubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_SecondAttackSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// 死亡時に追加で発動するスキルサブユニット
				if (info.ParamCalc.m_DeadSkillSubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_DeadSkillSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}
			}
		}

		// イベントサラ？
		if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA) {
			// Event battles place bosses the same way as story battles, using m_EventSara's list.
			for (int i=0; i < m_EventSara.BOSS.Length; ++i) {
				Battle_PlayerTeam t = Scene_Battle.Instance.GetTeamFromSide(eFieldSide.BACK);
				int playerNo = t.GetPlayerNoFromIndex(0);
				Battle_Player p = t.FindPlayer(playerNo);
					
				// ユニットのインスタンス生成(ダミー情報)
				T_UNIT_DATA data = new T_UNIT_DATA();
				data.m_UnitID = m_EventSara.BOSS[i].ID;
				UNIT_INFO info = new UNIT_INFO();
				info.SetDataParam(data, null);
				// バトル計算用のレベル情報をセット
				info.BattleCalcSetupLevel(m_EventSara.BOSS[i].CLASS_LV, m_EventSara.BOSS[i].LV, m_EventSara.BOSS[i].SKILL_LV);
				// 同じデータが無い場合登録
				if (!p.IsEntrySubUnit(info)) {
					p.SetEntryUnit(info);
				}

				Vector3 pos = new Vector3(m_EventSara.BOSS[i].X, m_EventSara.BOSS[i].Y, 0.0f);

				// ボスユニットであることを書いておく
				info.ParamCalc.m_BossUnit = 1;
				// Unlike story bosses, these are also marked as king units.
				info.ParamCalc.m_KingUnit = 1;

				// ボスの登場
				Battle_StageUnit b = p.CmdPartyAddStageUnit(info.ID, pos, true);

				b.m_BossNo = i;
				b.m_EscapeFlg = m_EventSara.BOSS[i].EscapeFlg;
				b.m_EscapeSpeed = m_EventSara.BOSS[i].EscapeSpeed;
				b.m_EscapeLimit = m_EventSara.BOSS[i].EscapeLimit;
				b.m_BossMoveType = m_EventSara.BOSS[i].MoveType;
				b.m_BossAI = m_EventSara.BOSS[i].BossAI;
				b.m_BossTapAI = m_EventSara.BOSS[i].BossTapAI;
				b.gameObject.SetActive(false);

				// サブユニット
				if (info.ParamCalc.m_SubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_SubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// タップスキルサブユニット
				if (info.ParamCalc.m_TapSkillSubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_TapSkillSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// 二回攻撃サブユニット
				if (info.ParamCalc.m_SecondAttackSubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_SecondAttackSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// 死亡時に追加で発動するスキルサブユニット
				if (info.ParamCalc.m_DeadSkillSubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_DeadSkillSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}
			}
		}

		// タグマッチ？
		if (m_TagMatchBattle && !IsWatchGame()) {
			// Tag-match bosses are skipped when watching a game. GetTagMatchUnitLevel adds to each
			// entry's LV: LV 10 with an offset of 5 sets level 15.
			int edit_lv = GetTagMatchUnitLevel();
			for (int i=0; i < m_TagMatchData.BOSS.Length; ++i) {
				Battle_PlayerTeam t = Scene_Battle.Instance.GetTeamFromSide(eFieldSide.BACK);
				int playerNo = t.GetPlayerNoFromIndex(0);
				Battle_Player p = t.FindPlayer(playerNo);
					
				// ユニットのインスタンス生成(ダミー情報)
				T_UNIT_DATA data = new T_UNIT_DATA();
				data.m_UnitID = m_TagMatchData.BOSS[i].ID;
				UNIT_INFO info = new UNIT_INFO();
				info.SetDataParam(data, null);
				// バトル計算用のレベル情報をセット
				info.BattleCalcSetupLevel(m_TagMatchData.BOSS[i].CLASS_LV, m_TagMatchData.BOSS[i].LV + edit_lv, m_TagMatchData.BOSS[i].SKILL_LV);
				// 同じデータが無い場合登録
				if (!p.IsEntrySubUnit(info)) {
					p.SetEntryUnit(info);
				}

				Vector3 pos = new Vector3(m_TagMatchData.BOSS[i].X, m_TagMatchData.BOSS[i].Y, 0.0f);

				// ボスユニットであることを書いておく
				info.ParamCalc.m_BossUnit = 1;
				info.ParamCalc.m_KingUnit = 1;

				// ボスの登場
				Battle_StageUnit b = p.CmdPartyAddStageUnit(info.ID, pos, true);

				// The spawned boss is also registered as the player's king.
				p.SetKingUnit(b);

				b.m_BossNo = i;
				b.m_EscapeFlg = m_TagMatchData.BOSS[i].EscapeFlg;
				b.m_EscapeSpeed = m_TagMatchData.BOSS[i].EscapeSpeed;
				b.m_EscapeLimit = m_TagMatchData.BOSS[i].EscapeLimit;
				b.m_BossMoveType = m_TagMatchData.BOSS[i].MoveType;
				b.m_BossAI = m_TagMatchData.BOSS[i].BossAI;
				b.m_BossTapAI = m_TagMatchData.BOSS[i].BossTapAI;
				b.gameObject.SetActive(false);

				// サブユニット
				if (info.ParamCalc.m_SubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_SubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// タップスキルサブユニット
				if (info.ParamCalc.m_TapSkillSubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_TapSkillSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// 二回攻撃サブユニット
				if (info.ParamCalc.m_SecondAttackSubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_SecondAttackSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// 死亡時に追加で発動するスキルサブユニット
				if (info.ParamCalc.m_DeadSkillSubUnitID != 0) {
					UNIT_INFO sub_info = b.GetUnitInfo().CreateSubUnitInfo("m_DeadSkillSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}
			}
		}
	}

	// 初期ユニットをセットする（タグマッチ、クエストのみ）
	public void StartUnitSetup() {
		// タグマッチ？
		if (m_TagMatchBattle) {
			// Starting units get the same level offset as tag-match bosses, but without boss or
			// king flags and without the watch check.
			int edit_lv = GetTagMatchUnitLevel();
			for (int i=0; i < m_TagMatchData.START_UNIT.Length; ++i) {
				Battle_PlayerTeam t = Scene_Battle.Instance.GetTeamFromSide(eFieldSide.BACK);
				int playerNo = t.GetPlayerNoFromIndex(0);
				Battle_Player p = t.FindPlayer(playerNo);
					
				// ユニットのインスタンス生成(ダミー情報)
				T_UNIT_DATA data = new T_UNIT_DATA();
				data.m_UnitID = m_TagMatchData.START_UNIT[i].ID;
				UNIT_INFO info = new UNIT_INFO();
				info.SetDataParam(data, null);
				// バトル計算用のレベル情報をセット
				info.BattleCalcSetupLevel(m_TagMatchData.START_UNIT[i].CLASS_LV, m_TagMatchData.START_UNIT[i].LV + edit_lv, m_TagMatchData.START_UNIT[i].SKILL_LV);
				// 同じデータが無い場合登録
				if (!p.IsEntrySubUnit(info)) {
					p.SetEntryUnit(info);
				}

				Vector3 pos = new Vector3(m_TagMatchData.START_UNIT[i].X, m_TagMatchData.START_UNIT[i].Y, 0.0f);

				Battle_StageUnit t_stage = p.CmdPartyAddStageUnit(info.ID, pos, true);

				// Starting units are also created inactive.
				t_stage.gameObject.SetActive(false);

				// サブユニット
				if (info.ParamCalc.m_SubUnitID != 0) {
					UNIT_INFO sub_info = t_stage.GetUnitInfo().CreateSubUnitInfo("m_SubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// タップスキルサブユニット
				if (info.ParamCalc.m_TapSkillSubUnitID != 0) {
					UNIT_INFO sub_info = t_stage.GetUnitInfo().CreateSubUnitInfo("m_TapSkillSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// 二回攻撃サブユニット
				if (info.ParamCalc.m_SecondAttackSubUnitID != 0) {
					UNIT_INFO sub_info = t_stage.GetUnitInfo().CreateSubUnitInfo("m_SecondAttackSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}

				// 死亡時に追加で発動するスキルサブユニット
				if (info.ParamCalc.m_DeadSkillSubUnitID != 0) {
					UNIT_INFO sub_info = t_stage.GetUnitInfo().CreateSubUnitInfo("m_DeadSkillSubUnitID");

					// 同じデータがない場合登録
					if (!p.IsEntrySubUnit(sub_info)) {
						p.SetEntryUnit(sub_info);
					}
				}
			}
		}
	}

	// 右のキャラのUIをカウント式に
	private void SetupRightCountUI() {
		// Story battles hide both star nodes and give the front team a count maximum of 2 in
		// chapter 1 or below and 3 after that, passing the boss-stage result along.
		if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY) {
			// 所持人数ノード非表示
			m_TeamFromSide[(int)eFieldSide.FRONT].SetStarObjActive(false);
			m_TeamFromSide[(int)eFieldSide.BACK].SetStarObjActive(false);
			if (s_StoryChapter <= 1) {
				m_TeamFromSide[(int)eFieldSide.FRONT].SetStoryCountMax(2, isBossStage());
			}else {
				m_TeamFromSide[(int)eFieldSide.FRONT].SetStoryCountMax(3, isBossStage());
			}
		}else {
			// 所持人数ノード表示
			m_TeamFromSide[(int)eFieldSide.FRONT].SetStarObjActive(true);
			m_TeamFromSide[(int)eFieldSide.BACK].SetStarObjActive(true);
			// Other battles show the star nodes; a tag match caps the back side at 2, and
			// otherwise both sides get 3.
			if (m_TagMatchBattle) {
				m_TeamFromSide[(int)eFieldSide.FRONT].SetStarCountMax(3);
				m_TeamFromSide[(int)eFieldSide.BACK].SetStarCountMax(2);
			}else {
				m_TeamFromSide[(int)eFieldSide.FRONT].SetStarCountMax(3);
				m_TeamFromSide[(int)eFieldSide.BACK].SetStarCountMax(3);
			}
		}
	}
	// 派遣ユニットはマックス何人？
	public int GetSpecialUnitMax() {
		// Follows the same chapter rule as the story count UI: 2 in chapter 1 or below, otherwise
		// 3.
		if ((AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY)
			&& (s_StoryChapter <= 1)) {
			return 2;
		}
		return 3;
	}

	// BOSSユニットの数
	public int GetBossUnitMax() {
		// Only story battles count their bosses; event and tag-match bosses are not counted here.
		if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY) {
			return m_StoryBattleStage.BOSS.Length;
		}
		return 0;
	}

#region DRAG_SAMPLE
	// ドラッグ操作更新.
	public void TapTargetUnitUpdate() {
		// ドラッグ.
		if (m_MouseDownFlg) {

			// キングドラッグ
			if (m_MouseKingDownFlg) {
				// Dragging the king is handled entirely by the player; no tap highlighting runs in
				// that case.
				m_MyPlayer.UpdateDragKing();
			}else {

				// 入力座標を使って、タッチに適したマーカーの位置を計算します.
				Vector3 v3 = (Vector3)AppManager.Input.GetNowPos_UI();

				// 接地点.
				Vector3 stage_nowpos = GetStageLocalPos(v3);

				// キング以外のユニットからタップ出来る物を探す
				foreach (Battle_StageUnit u in m_MyPlayer.GetBattleUnitList()) {
					// Only non-king units that can currently be tapped and react to taps are
					// tested.
					if (!u.IsKing() && u.IsExecTap() && u.m_TapReactionFlg) {

						Vector2 v1 = (Vector2)stage_nowpos;
						Vector2 v2 = (Vector2)u.GetViewPosition();
						float collisionSize = u.GetUnitParamCalc().m_CollisionSize;

						// Subtracting the collision size makes bigger units easier to hit: with a
						// size of 0.5 and a touch 0.8 from the unit's position, the distance is
						// 0.3.
						float distance = (v1 - v2).magnitude - collisionSize;

						v2 = (Vector2)u.GetViewPosBody();
						float distance2 = (v1 - v2).magnitude - collisionSize;

						v2 = (Vector2)u.GetViewPosHead();
						float distance3 = (v1 - v2).magnitude - collisionSize;

						v2 = u.GetStatusTapIconPos();
						// The status icon uses a fixed radius of 0.4 instead of the collision
						// size.
						float distance4 = (v1 - v2).magnitude - 0.4f;

						// タップエリア取得
						bool area1 = AppGlobalParam.m_TapArea1;
						bool area2 = AppGlobalParam.m_TapArea2;
						bool area3 = AppGlobalParam.m_TapArea3;
						bool area4 = AppGlobalParam.m_TapArea4;
						// Healers and guards ignore the global area settings: their position, body
						// and head count, but their icon never does.
						if (u.IsHealer() || u.IsGuard()) {
							area1 = true;
							area2 = true;
							area3 = true;
							area4 = false;
						}
						// The highlight turns on if any enabled area is within the tap size, and
						// it is recomputed every frame while the press lasts.
						if ((area1 && distance < AppGlobalParam.m_TapSize) ||
							(area2 && distance2 < AppGlobalParam.m_TapSize) ||
							(area3 && distance3 < AppGlobalParam.m_TapSize) ||
							(area4 && distance4 < AppGlobalParam.m_TapSize)) {
							u.TapAreaOn();
						} else {
							u.TapAreaOff();
						}
					}
				}
			}
			// This flag makes the first frame after release clear every highlight once.
			m_MouseUpFlg = true;
		}else if (m_MouseUpFlg) {
			foreach (Battle_StageUnit u in m_MyPlayer.GetBattleUnitList()) {
				u.TapAreaOff();
			}
			m_MouseUpFlg = false;
		}
	}
#endregion

	// どのステートでも毎フレーム更新される処理
	public void AlwaysUpdate()
	{

	  // Dialogue is updated before the boss-defeat presentation every frame, whatever the battle
	  // state.
	  StoryUpdate();

	  if (BossDeadAnimFlg) {
			// The defeat presentation advances from step 0 to 1 to 2 and then ends at 3 with the
			// flag cleared.
			switch (BossDeadStep) {
				// ボスが倒された
				case 0:
					m_EventUI = AppManager.Resource.Scene_Prefab("UI_battle_win_performance_01");
					// The overlay lets raycasts through, so it doesn't block input beneath it.
					m_EventUI.GetComponent<CanvasGroup>().blocksRaycasts = false;
					Util.SetParentAndLayer(m_EventUI, m_Node_UI);
					m_EventUI.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					m_EventUI.GetComponent<Animator>().SetInteger("win", 2);
					GameObject shader = m_EventUI.transform.Find("BossShader").gameObject;
					// The defeated boss's picture is loaded by BossDeadID and applied both as the
					// shader texture and as the image sprite.
					Sprite pict = AppManager.Resource.LoadUnitPict(BossDeadID , 0);
					shader.GetComponent<BossShader>().SetTexture(pict.texture);
					shader.GetComponent<Image>().sprite = pict;
					// SE再生
					PlaySE(GetBTSEName(eBTSEID.SE_EV_bossdead));
					BossDeadStep = 1;
					break;
				case 1:
					// The overlay stays up until its animator sets the "end" bool.
					if (m_EventUI.GetComponent<Animator>().GetBool("end")) {
						BossDeadStep = 2;
					}
					break;
				case 2:
					if (m_EventUI != null) {
						GameObject.Destroy(m_EventUI);
						m_EventUI = null;
					}
					// シミュレーションシンク.
					if (SimpleSync.SimpleSyncManager.IsInstance() && SimpleSync.SimpleSyncManager.Instance.IsPaused()) {
						// Sync is resumed here only if something left it paused, in the same way
						// as when a dialogue line ends.
						SimpleSync.SimpleSyncManager.Instance.RunSync();
					}
					BossDeadStep = 3;
					BossDeadAnimFlg = false;
					break;
		  }
	  }
	}
}
