/*
 * Holds helper types for the battle scene: a per-unit record list keyed by unit id, and
 * GimmickData, which turns one GimmickInfo entry into a timed stage hazard. A caller builds one
 * GimmickData per gimmick and calls exec on every fixed step; exec dispatches on the gimmick type
 * to a state machine whose m_GimmickState and m_TimingCounter persist between calls. The floor,
 * iron ball and wind timers count down by AppManager's FixedDeltaTime, and most transitions fire
 * when the counter drops below zero or below the notice time. The enums name the scene's init
 * steps, start and rejoin stages, story states, deck sound effects and top-level scene states.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene_Battle : SingletonSceneBase<Scene_Battle>
{
	/// <summary>
	/// Level values for one unit, stored in _tempUnitInfoList.
	/// </summary>
	public class TempUnitInfo
    {
		public int id;
		public int class_lv;
		public int lv;
		public int skill_lv;
    }

	// ユニットIDごとに1件。既にあれば上書き
	void AddTempUnitInfo(int _id, int _class_lv, int _lv, int _skill_lv)
	{
		// Only a new entry gets its id set; a found entry keeps its id and only its three levels
		// change, so no id ever appears twice.
		TempUnitInfo info = GetTempUnitInfo(_id);
		if (info == null)
		{
			info = new TempUnitInfo();
			info.id = _id;
			_tempUnitInfoList.Add(info);
		}
		info.class_lv = _class_lv;
		info.lv = _lv;
		info.skill_lv = _skill_lv;
	}

	// 無ければnull
	TempUnitInfo GetTempUnitInfo(int _id)
	{
		// Linear search, so cost grows with the number of stored units.
		return _tempUnitInfoList.Find(t => t.id == _id);
	}

	/// <summary>
	/// Runtime state of one stage gimmick, built from a GimmickInfo and advanced by exec.
	/// </summary>
	public class GimmickData
	{
		/// <summary>
		/// Step of the active state machine; 0 means not yet started, and each Exec method gives
		/// the other values its own meaning.
		/// </summary>
		private int m_GimmickState = 0;
		private List<Battle_StageSkill> m_GimmickObj = new List<Battle_StageSkill>();
        /// <summary>
        /// Countdown decreased by FixedDeltaTime on each floor, iron ball or wind step; stays -1
        /// until a state sets it.
        /// </summary>
        private float m_TimingCounter = -1;
		/// <summary>
		/// Full length of the current wind phase, used as the divisor when ramping wind power and
		/// loop volume.
		/// </summary>
		private float m_TimingCounterMax;
		private string m_GimmickName = "";
		/// <summary>
		/// Positions from GimmickInfo.POS, with z filled from CalcPriorityZ of y.
		/// </summary>
		private List<Vector3> m_Pos = new List<Vector3>();
		/// <summary>
		/// Iron ball targets chosen at the warning; cleared and refilled each warning so the drop
		/// in state 2 hits the same spots.
		/// </summary>
		private List<Vector3> m_GimmickPos = new List<Vector3>();
		/// <summary>
		/// Iron ball pattern 0 toggles this between 0 and 1 on each warning, and m_Adj takes the
		/// matching sign (+1 or -1) for x.
		/// </summary>
		private int m_Side;
		private float m_Adj;
		/// <summary>
		/// Wind direction sign, redrawn as +1 or -1 each time wind starts; only pattern 0 uses it
		/// when pushing units.
		/// </summary>
		private float m_LRRand = 1;

		private eGimmickType m_GimmickType;
		private int m_GimmickSubNo;
		private int m_BallTypeNo;

		/// <summary>
		/// Counts floor and iron ball warnings and completed wind ramp-ups; IsFirstExec reads it.
		/// </summary>
		private int m_ExecCounter = 0;

		private SkillType m_SkillType;
		private float m_Range;
		private float m_StartTimming;
		private float m_StartTimmingRand;
		private float m_Timming;
		private float m_TimmingRand;
		private float m_ExecTimming;
		private float m_ExecTimmingRand;
		private float m_Notice;
		private float m_WindPower;
		/// <summary>
		/// Upper bound for m_WindPower; the constructor sets it from GimmickInfo.Power.
		/// </summary>
		private float m_WindPowerMax = 0.005f;
		private float m_Damage;
		private float m_NockBack;
		private float m_ReactionTime;
		private float m_ReactionValue;
		private float m_DamageTiming;
		private float m_DamageValue;

		/// <summary>
		/// Looping sound started by a floor or wind phase, kept so the phase end can stop it.
		/// </summary>
		private SoundPlay m_LoopSE = null;

		/// <summary>
		/// Wind effects at x = -2 (left) and x = 2 (right); a pattern may create only one of them,
		/// leaving the other null.
		/// </summary>
		private Battle_StageSkill m_WindLeft = null;
		private Battle_StageSkill m_WindRight = null;

		public GimmickData(GimmickInfo _gimmick)
		{
			m_GimmickState = 0;
			m_GimmickObj = new List<Battle_StageSkill>();
			m_TimingCounter = -1;
			m_ExecCounter = 0;

			m_GimmickType = _gimmick.GimmickType;
			m_GimmickSubNo = _gimmick.GimmickSubNo;
			m_BallTypeNo = _gimmick.BallTypeNo;

			// Only floor damage and iron ball choose a skill type here: floor damage by sub
			// number, which also sets the animator bool name, and iron ball by ball type. Unlisted
			// numbers leave m_SkillType at its default.
			switch (m_GimmickType)
			{
				case eGimmickType.FLOOR_DAMAGE:
					switch (m_GimmickSubNo)
					{
						case 0:
							m_GimmickName = "toge";
							m_SkillType = SkillType.EF_GIMMICK_FLOOR_DAMAGE_A;
							break;
						case 1:
							m_GimmickName = "dark";
							m_SkillType = SkillType.EF_GIMMICK_FLOOR_DAMAGE_B;
							break;
						case 2:
							m_GimmickName = "hole";
							m_SkillType = SkillType.EF_GIMMICK_FLOOR_DAMAGE_C;
							break;
						case 3:
							m_GimmickName = "ice";
							m_SkillType = SkillType.EF_GIMMICK_FLOOR_DAMAGE_D;
							break;

						default: break;
					}
					break;

				case eGimmickType.IRON_BALL:
					switch (m_BallTypeNo)
					{
						case 0: m_SkillType = SkillType.GIMMICK_IRON_BALL_TIMING_A; break;
						case 1: m_SkillType = SkillType.GIMMICK_IRON_BALL_TIMING_B; break;
						case 2: m_SkillType = SkillType.GIMMICK_IRON_BALL_TIMING_C; break;
						case 3: m_SkillType = SkillType.GIMMICK_IRON_BALL_TIMING_D; break;
						case 4: m_SkillType = SkillType.GIMMICK_IRON_BALL_TIMING_E; break;
						default: break;
					}
					break;

				case eGimmickType.WIND:
					break;

				default:
					break;
			}

			// Each ...Rand value is the upper end of a random extra added to its base, e.g. base 3
			// with Rand 2 gives a wait between 3 and 5.
			m_Range				= _gimmick.Range;
			m_Notice			= _gimmick.Notice;
			m_StartTimming		= _gimmick.StartTimming;
			m_StartTimmingRand	= _gimmick.StartTimmingRand;
			m_Timming			= _gimmick.StandByTimming;
			m_TimmingRand		= _gimmick.StandByTimmingRand;
			m_ExecTimming		= _gimmick.ExecTimming;
			m_ExecTimmingRand	= _gimmick.ExecTimmingRand;
			
			// Power serves as the wind strength cap.
			m_WindPowerMax		= _gimmick.Power;
			m_Damage			= _gimmick.Damage;
			m_NockBack			= _gimmick.NockBack;
			m_ReactionTime		= _gimmick.ReactionTime;
			m_ReactionValue		= _gimmick.ReactionValue;
			m_DamageTiming		= _gimmick.DamageTiming;
			m_DamageValue		= _gimmick.DamageValue;

			// Scene_Battle.Instance must already exist, since each position's z comes from its
			// CalcPriorityZ.
			for (int i=0; i<_gimmick.POS.Length; ++i)
			{
				m_Pos.Add(new Vector3(_gimmick.POS[i].X, _gimmick.POS[i].Y, Scene_Battle.Instance.CalcPriorityZ(_gimmick.POS[i].Y)));
			}
		}

		/// <summary>
		/// Floor hazard cycle: 0 spawns one skill per position, 1 waits the start delay, 2 shows
		/// the warning once the counter falls below m_Notice, 3 activates at zero, 4 runs for the
		/// exec time, 5 cools down and returns to 2.
		/// </summary>
		public void ExecFloorDamage()
		{
			// The counter drops before the switch, so a value set in a state starts counting down
			// on the next call.
			m_TimingCounter -= AppManager.Instance.FixedDeltaTime;

			// Skills are created by the opponent team's first player and attributed to its king or
			// boss; that team must have at least one player.
			Battle_Player bp = Scene_Battle.Instance.GetOpponentTeam().GetPlayerList()[0];
			switch (m_GimmickState)
			{
				case 0:
					for (int i = 0; i < m_Pos.Count; ++i)
					{
						Battle_StageSkill dmy = bp.CreateSkill(m_SkillType, bp.GetKingOrBoss(), m_Pos[i], m_Range, false);
						dmy.SetGimmickInfo(bp.GetKingOrBoss(), m_Damage, m_NockBack, m_ReactionTime, m_ReactionValue, m_DamageTiming, m_DamageValue);
						m_GimmickObj.Add(dmy);
					}
					// Example: start 2 with rand 1 waits between 2 and 3 before the first standby.
					m_TimingCounter = m_StartTimming + Random.Range(0.0f, m_StartTimmingRand);
					m_GimmickState = 1;
					break;

				case 1:
					if (m_TimingCounter < 0)
					{
						// Example: notice 1 and standby 4 show the warning about 3 into the wait
						// and fire the hazard about 1 later.
						m_TimingCounter = m_Timming + Random.Range(0.0f, m_TimmingRand);
						m_GimmickState = 2;
					}
					break;

				case 2:
					if (m_TimingCounter < m_Notice)
					{
						Scene_Battle.Instance.PlayBTSE(eBTSEID.SE_GMK_floor_sign);
						foreach (Battle_StageSkill dmy in m_GimmickObj)
						{
							dmy.GetEffect(0).GetComponent<Animator>().SetBool("omen", true);
						}
						++m_ExecCounter;
						m_GimmickState = 3;
					}
					break;

				case 3:
					if (m_TimingCounter < 0)
					{
						// Sub 0 plays a one-shot sound; subs 1 to 3 start a loop that state 4
						// stops.
						switch (m_GimmickSubNo)
						{
							case 0:Scene_Battle.Instance.PlayBTSE(eBTSEID.SE_GMK_floor_niddle);break;
							case 1:m_LoopSE = Scene_Battle.Instance.PlayBTLoopSE(eBTSEID.SE_GMK_floor_poison_lp);break;
							case 2:m_LoopSE = Scene_Battle.Instance.PlayBTLoopSE(eBTSEID.SE_GMK_floor_blackhole_lp);break;
							case 3:m_LoopSE = Scene_Battle.Instance.PlayBTLoopSE(eBTSEID.SE_GMK_floor_blizzard_lp);break;
						}
						foreach (Battle_StageSkill dmy in m_GimmickObj)
						{
							// The bool named by m_GimmickName starts the active animation; state 4
							// sets it back to false.
							dmy.GetEffect(0).GetComponent<Animator>().SetBool(m_GimmickName, true);
						}
						m_TimingCounter = m_ExecTimming + Random.Range(0.0f, m_ExecTimmingRand);
						m_GimmickState = 4;
					}
					break;

				case 4:
					if (m_TimingCounter < 0)
					{
						foreach (Battle_StageSkill dmy in m_GimmickObj)
						{
							dmy.GetEffect(0).GetComponent<Animator>().SetBool(m_GimmickName, false);
						}
						if (m_LoopSE != null)
						{
							m_LoopSE.Stop();
							m_LoopSE = null;
						}
						// Cooldown uses the base standby without the random extra; state 5 then
						// draws a full standby and returns to the warning step.
						m_TimingCounter = m_Timming;
						m_GimmickState = 5;
					}
					break;

				case 5:
					if (m_TimingCounter < 0)
					{
						m_TimingCounter = m_Timming + Random.Range(0.0f, m_TimmingRand);
						m_GimmickState = 2;
					}
					break;
			}
		}

		/// <summary>
		/// Iron ball cycle: 0 draws a standby, 1 warns and marks targets once the counter falls
		/// below m_Notice, 2 drops balls on those targets at zero and returns to 1.
		/// </summary>
		public void ExecIronBall()
		{
			Battle_Player bp = Scene_Battle.Instance.GetOpponentTeam().GetPlayerList()[0];
			float range = m_Range;
			m_TimingCounter -= AppManager.Instance.FixedDeltaTime;
			switch (m_GimmickState)
			{
				case 0:
					// No start delay here, unlike the floor and wind gimmicks.
					m_TimingCounter = m_Timming + Random.Range(0.0f, m_TimmingRand);
					m_GimmickState = 1;
					break;

				case 1:
					if (m_TimingCounter < m_Notice)
					{
						++m_ExecCounter;
						Scene_Battle.Instance.PlayBTSE(eBTSEID.SE_GMK_ironball_sign);
                        m_GimmickPos.Clear();
						switch (m_GimmickSubNo)
						{
							case 0:
								// Pattern 0 alternates: m_Side starts at 0, so the first warning
								// keeps x as given, the next mirrors it, and so on.
								if (m_Side == 0)
								{
									m_Adj = 1;
									m_Side = 1;
								}
								else
								{
									m_Adj = -1;
									m_Side = 0;
								}
								Vector3 pos = new Vector3(m_Pos[0].x * m_Adj, m_Pos[0].y, 0);
								m_GimmickPos.Add(new Vector3(pos.x, pos.y, Scene_Battle.Instance.CalcPriorityZ(pos.y)));
								// The second target is the first reflected through the origin,
								// e.g. (3, 1) pairs with (-3, -1).
								pos.x *= -1;
								pos.y *= -1;
								m_GimmickPos.Add(new Vector3(pos.x, pos.y, Scene_Battle.Instance.CalcPriorityZ(pos.y)));
								break;

							case 1:
								Vector3 _pos = new Vector3(m_Pos[0].x, m_Pos[0].y, 0);
                                // Pattern 1 picks one quadrant reflection using
                                // SimpleSync.ssRandom rather than UnityEngine.Random; any result
                                // other than 1 to 3 keeps the position unchanged.
                                switch (SimpleSync.ssRandom.rand_s32(4))
                                {
                                    case 1: _pos.x *= -1;break;
                                    case 2: _pos.x *= -1;_pos.y *= -1;break;
                                    case 3: _pos.y *= -1;break;
                                }
								m_GimmickPos.Add(new Vector3(_pos.x, _pos.y, Scene_Battle.Instance.CalcPriorityZ(_pos.y)));
								break;

							case 2:
								// Pattern 2 targets all four reflections of the first position at
								// once.
								Vector3 p0 = new Vector3(m_Pos[0].x, m_Pos[0].y, 0);
								Vector3 p1 = new Vector3(m_Pos[0].x * -1, m_Pos[0].y, 0);
								Vector3 p2 = new Vector3(m_Pos[0].x, m_Pos[0].y * -1, 0);
								Vector3 p3 = new Vector3(m_Pos[0].x * -1, m_Pos[0].y * -1, 0);
								m_GimmickPos.Add(new Vector3(p0.x, p0.y, Scene_Battle.Instance.CalcPriorityZ(p0.y)));
								m_GimmickPos.Add(new Vector3(p1.x, p1.y, Scene_Battle.Instance.CalcPriorityZ(p1.y)));
								m_GimmickPos.Add(new Vector3(p2.x, p2.y, Scene_Battle.Instance.CalcPriorityZ(p2.y)));
								m_GimmickPos.Add(new Vector3(p3.x, p3.y, Scene_Battle.Instance.CalcPriorityZ(p3.y)));
								break;
						}
						for (int i=0;i < m_GimmickPos.Count;++i)
						{
							// Target markers only; the damaging skill is created in state 2.
							bp.CreateSkill(SkillType.GIMMICK_IRON_BALL_TARGET, bp.GetKingOrBoss(), m_GimmickPos[i], range, false);
						}
						m_GimmickState = 2;
					}
					break;

				case 2:
					if (m_TimingCounter < 0)
					{
						for (int i=0;i < m_GimmickPos.Count;++i)
						{
							Battle_StageSkill dmy = bp.CreateSkill(SkillType.GIMMICK_IRON_BALL, bp.GetKingOrBoss(), m_GimmickPos[i], range, false);
							// Ball type sets the animator state value and impact sound; type 4
							// plays no sound, and unlisted types keep state 1 with no sound.
							int state = 1;
							switch (m_BallTypeNo)
							{
								case 0:
									state = 5;
									Scene_Battle.Instance.PlayBTSE(eBTSEID.SE_GMK_ironball_iron);
									break;
								case 1:
									state = 2;
									Scene_Battle.Instance.PlayBTSE(eBTSEID.SE_GMK_ironball_bomb);
									break;
								case 2:
									state = 1;
									Scene_Battle.Instance.PlayBTSE(eBTSEID.SE_GMK_ironball_blizzard);
									break;
								case 3:
									state = 3;
									Scene_Battle.Instance.PlayBTSE(eBTSEID.SE_GMK_ironball_thunder);
									break;
								case 4:
									state = 4;
									break;
							}
							dmy.GetEffect(0).GetComponent<Animator>().SetInteger("state",state);
							// A second skill of the type chosen in the constructor carries the
							// damage settings at the same spot.
							dmy = bp.CreateSkill(m_SkillType, bp.GetKingOrBoss(), m_GimmickPos[i], range, false);
							dmy.SetGimmickInfo(bp.GetKingOrBoss(), m_Damage, m_NockBack, m_ReactionTime, m_ReactionValue, m_DamageTiming, m_DamageValue);
						}
						// A fresh standby is drawn, so the time from warning to drop is about
						// m_Notice every cycle.
						m_TimingCounter = m_Timming + Random.Range(0.0f, m_TimmingRand);
						m_GimmickState = 1;
					}
					break;
			}
		}

		/// <summary>
		/// Wind cycle: 0 draws a start delay, 1 draws the first standby, 2 spawns effects and a
		/// muted loop, 3 ramps power up, 4 ramps it down, 5 stays calm and returns to 2. After the
		/// switch, every call pushes moving units on both teams.
		/// </summary>
		public void ExecWind()
		{
			// Unlike floor and iron ball, wind effects are created through the first player of
			// GetMyTeam.
			Battle_Player bp = Scene_Battle.Instance.GetMyTeam().GetPlayerList()[0];
			m_TimingCounter -= AppManager.Instance.FixedDeltaTime;
			switch (m_GimmickState)
			{
				case 0:
					m_TimingCounter = m_StartTimming + Random.Range(0.0f, m_StartTimmingRand);
					m_GimmickState = 1;
					break;

				case 1:
					if (m_TimingCounter < 0)
					{
						m_TimingCounterMax = m_Timming + Random.Range(0.0f, m_TimmingRand);
						m_TimingCounter = m_TimingCounterMax;
						m_GimmickState = 2;
					}
					break;

				case 2:
					if (m_TimingCounter < 0)
					{
						Vector3 pos = new Vector3(0,0,0);

						// Even odds for the direction sign used by pattern 0.
						if (Random.Range(0,100) < 50)
						{
							m_LRRand = 1;
						}
						else
						{
							m_LRRand = -1;
						}

						switch (m_GimmickSubNo)
						{
							// Pattern 0 puts opposite-direction effects on the two sides, swapped
							// by the sign; patterns 1 to 5 place fixed effects whatever the sign.
							case 0:
								if (m_LRRand < 0)
								{
									pos.x = -2;
									m_WindLeft = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_UP, bp.GetKingOrBoss(), pos, 20, false);
									m_WindLeft.GetEffect(0).transform.localPosition = pos;
									m_WindLeft.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
									pos.x = 2;
									m_WindRight = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_DOWN, bp.GetKingOrBoss(), pos, 20, false);
									m_WindRight.GetEffect(0).transform.localPosition = pos;
									m_WindRight.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
								}
								else
								{
									pos.x = -2;
									m_WindLeft = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_DOWN, bp.GetKingOrBoss(), pos, 20, false);
									m_WindLeft.GetEffect(0).transform.localPosition = pos;
									m_WindLeft.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
									pos.x = 2;
									m_WindRight = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_UP, bp.GetKingOrBoss(), pos, 20, false);
									m_WindRight.GetEffect(0).transform.localPosition = pos;
									m_WindRight.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
								}
								break;

							case 1:
								pos.x = -2;
								m_WindLeft = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_DOWN, bp.GetKingOrBoss(), pos, 20, false);
								m_WindLeft.GetEffect(0).transform.localPosition = pos;
								m_WindLeft.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
								pos.x = 2;
								m_WindRight = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_DOWN, bp.GetKingOrBoss(), pos, 20, false);
								m_WindRight.GetEffect(0).transform.localPosition = pos;
								m_WindRight.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
								break;

							case 2:
								pos.x = -2;
								m_WindLeft = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_DOWN, bp.GetKingOrBoss(), pos, 20, false);
								m_WindLeft.GetEffect(0).transform.localPosition = pos;
								m_WindLeft.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
								break;

							case 3:
								pos.x = 2;
								m_WindRight = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_DOWN, bp.GetKingOrBoss(), pos, 20, false);
								m_WindRight.GetEffect(0).transform.localPosition = pos;
								m_WindRight.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
								break;

							case 4:
								pos.x = -2;
								m_WindLeft = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_UP, bp.GetKingOrBoss(), pos, 20, false);
								m_WindLeft.GetEffect(0).transform.localPosition = pos;
								m_WindLeft.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
								break;

							case 5:
								pos.x = 2;
								m_WindRight = bp.CreateSkill(SkillType.EF_GIMMICK_WIND_UP, bp.GetKingOrBoss(), pos, 20, false);
								m_WindRight.GetEffect(0).transform.localPosition = pos;
								m_WindRight.GetEffect(0).GetComponent<Animator>().SetBool("end",false);
								break;
						}

						// Ramp-up length is stored in m_TimingCounterMax for the ratio in state 3.
						m_TimingCounterMax = m_Timming + Random.Range(0.0f, m_TimmingRand);
						m_TimingCounter = m_TimingCounterMax;
						m_GimmickState = 3;
						m_LoopSE = Scene_Battle.Instance.PlayBTLoopSE(eBTSEID.SE_GMK_wind_lp);
						if (m_LoopSE != null)
						{
							// Starts muted so state 3 can fade it in with the power.
							m_LoopSE.SetVolume(0.0f);
						}
					}
					break;

				case 3:
					if (m_TimingCounter < 0)
					{
						++m_ExecCounter;
						m_TimingCounterMax = m_Timming + Random.Range(0.0f, m_TimmingRand);
						m_TimingCounter = m_TimingCounterMax;
						m_GimmickState = 4;
					}
					//任意秒数まで強くする
					var w = 1 - m_TimingCounter / m_TimingCounterMax;
					m_WindPower = m_WindPowerMax * w;
					if (m_LoopSE != null)
					{
						m_LoopSE.SetVolume(w);
					}
					break;

				case 4:
					if (m_TimingCounter < 0)
					{
						// The bool check skips a side this pattern did not create.
						if (m_WindLeft)
						{
							m_WindLeft.GetEffect(0).GetComponent<Animator>().SetBool("end",true);
						}
						if (m_WindRight)
						{
							m_WindRight.GetEffect(0).GetComponent<Animator>().SetBool("end",true);
						}
						m_TimingCounterMax = m_Timming + Random.Range(0.0f, m_TimmingRand);
						m_TimingCounter = m_TimingCounterMax;
						m_GimmickState = 5;
						if (m_LoopSE != null)
						{
							m_LoopSE.Stop();
							m_LoopSE = null;
						}
					}
					//任意秒数から終了時間まで弱くする
					var w2 = m_TimingCounter / m_TimingCounterMax;
					m_WindPower = m_WindPowerMax * w2;
					if (m_LoopSE != null)
					{
						m_LoopSE.SetVolume(w2);
					}
					break;

				case 5:
					if (m_TimingCounter < 0)
					{
						if (m_WindLeft)
						{
							// References are cleared after removal so state 2 creates new effects
							// next cycle.
							m_WindLeft.DelLoopEffect();
						}
						if (m_WindRight)
						{
							m_WindRight.DelLoopEffect();
						}
						m_WindLeft = null;
						m_WindRight = null;
						m_TimingCounterMax = m_Timming + Random.Range(0.0f, m_TimmingRand);
						m_TimingCounter = m_TimingCounterMax;
						m_GimmickState = 2;
					}
					// Power is held at zero for the whole calm phase.
					m_WindPower = 0;
					break;
			}

			// Side 0 is bp's team and side 1 its opponent, so wind acts on both teams.
			for (int side=0;side < 2;++side)
			{
				List<Battle_StageUnit> list = null;
				if (side == 0)
				{
					list = bp.GetMyTeam().GetBattleUnitList();
				}
				else
				{
					list = bp.GetMyTeam().GetOpponentTeam().GetBattleUnitList();
				}

				foreach (Battle_StageUnit unit in list)
				{
					// Units with zero move speed are not pushed.
					if (unit.GetUnitParamCalc().m_MoveSpeed != 0)
					{
						// Pattern 0 takes its sign from which side of x = 0 the unit is on,
						// flipped by m_LRRand; patterns 2 to 5 push only one half and give 0 on
						// the other; pattern 1 and unlisted patterns keep -1 everywhere.
						float windside = -1;
						switch (m_GimmickSubNo)
						{
							case 0:
								if (unit.GetViewPosition().x > 0)
								{
									windside = 1;
								}
								else
								{
									windside = -1;
								}
								windside *= m_LRRand;
								break;

							case 2:
								if (unit.GetViewPosition().x > 0)
								{
									windside = 0;
								}
								else
								{
									windside = -1;
								}
								break;
							case 3:
								if (unit.GetViewPosition().x > 0)
								{
									windside = -1;
								}
								else
								{
									windside = 0;
								}
								break;
							case 4:
								if (unit.GetViewPosition().x > 0)
								{
									windside = 0;
								}
								else
								{
									windside = 1;
								}
								break;
							case 5:
								if (unit.GetViewPosition().x > 0)
								{
									windside = 1;
								}
								else
								{
									windside = 0;
								}
								break;
						}
						// Example: sensitivity 2, power 0.004 and windside -1 give -0.008 this
						// step.
						unit.OutPosChange(0, unit.GetUnitParamCalc().m_WindSensitive * m_WindPower * windside);
					}
				}
			}

		}

		/// <summary>
		/// One-shot: sets the scene flag on the first call and does nothing afterwards.
		/// </summary>
		public void ExecKingDontMove()
		{
			switch (m_GimmickState)
			{
				case 0:
					Scene_Battle.Instance.m_KingMoveFirstMoveFlg = true;
					m_GimmickState = 1;
					break;
			}
		}

		public void ExecKingAreaScale()
		{
			Battle_Player bp = Scene_Battle.Instance.GetMyTeam().GetPlayerList()[0];
			switch (m_GimmickState)
			{
				case 0:
					// Range acts as a multiplier here, applied once, e.g. scale 1 with range 1.5
					// becomes 1.5.
					bp.m_KingAreaRangeScale *= m_Range;
					m_GimmickState = 1;
					break;
			}
		}

		/// <summary>
		/// Timers only advance while this is called on each fixed step; unknown types do nothing.
		/// </summary>
		public void exec()
		{
			switch (m_GimmickType)
			{
				case eGimmickType.FLOOR_DAMAGE:
					ExecFloorDamage();
					break;

				case eGimmickType.IRON_BALL:
					ExecIronBall();
					break;

				case eGimmickType.WIND:
					ExecWind();
					break;
				case eGimmickType.KING_DONT_MOVE:
					ExecKingDontMove();
					break;
				case eGimmickType.KING_AREA_SCALE:
					ExecKingAreaScale();
					break;

				default: break;
			}
		}

		/// <summary>
		/// True once m_ExecCounter has been raised, i.e. after the first floor or iron ball warning
		/// or the first completed wind ramp-up; never true for the king gimmicks.
		/// </summary>
		public bool IsFirstExec()
		{
			if (m_ExecCounter > 0)
			{
				return true;
			}
			return false;
		}

	}

	/// <summary>
	/// Battle scene init steps, numbered upward from START = 0 in declaration order.
	/// </summary>
	public enum BATTLE_INIT_STATE
	{
		START = 0,
		INIT,
		REJOIN_CHECK,
		BATTLE_INIT,
		BATTLE_INIT2,
		BATTLE_WATCH_INIT,
		BATTLE_WATCH_INIT2,
		BATTLE_INIT3,
		BATTLE_INIT4,
		BATTLE_INIT5,
		BATTLE_SYNC_INIT,
		BATTLE_UNIT_SETUP1,
		BATTLE_UNIT_SETUP2,
		BATTLE_UNIT_SETUP3,
		BATTLE_UNIT_SETUP4,
		BATTLE_UNIT_SETUP5,
		BATTLE_UNIT_SETUP6,
		BATTLE_UNIT_SETUP7,
		BATTLE_DEBUG_INIT,
		BATTLE_UNIT_END,
		BATTLE_START,
	}

	// 起動シーケンスの段階（全プレイヤーがそろうまで待つ）
	public enum START_SEQUENCE
	{
		SETUP_USER_DATA = 1,    //ユーザーデータ設定済み
		READY,                  //準備完了
		INIT_END,               //初期化終了
	}

	// 再接続の段階（m_RejoinSetupFlag）
	public enum REJOIN_STEP
	{
		REJOIN_SETUP = 1,       //再接続のセットアップ中（0は通常）
	}

	public enum STROY_STATE
	{
		INIT,
		EXEC,
		END,
	}

	/// <summary>
	/// Pairs a stage unit with its SimpleSync send data.
	/// </summary>
	private struct UnitDataManage
	{
		public Battle_StageUnit stageUnit;
		public SimpleSync.SendUnitData unitData;
	}

	public enum eBM_SE
	{
		SE_BM_deck_ready = 0,
		SE_BM_deck_ready_01,
		SE_BM_deck_ready_02,
		SE_BM_deck_select_unit,
		SE_BM_deck_set_unit,
		SE_BM_deck_takeoff_unit1,
		SE_BM_deck_takeoff_unit2,

		/// <summary>
		/// SE_NUM equals the number of entries before it (7), so it can size arrays of these
		/// sounds.
		/// </summary>
		SE_NUM
	}

	private enum eState
	{
		INIT,                   //初期化
		INIT_2,                 //初期化後（以降はセットアップデータを再送できる）
		INTRO,                  //CI表記
		INTRO_END,              //CI表記終了
		START,                  //スタート表示
		MAIN,                   //メイン
		RESULT_DELAY,           //結果表示前ディレイ
		RESULT_DEMO,			//敗北時失敗時の演出
		RESULT_DEMO2,			//結果表示前ディレイ前半戦
		RESULT,					//結果表示
		RESULT_WAIT,            //結果時の入力待ち
		MESSAGE,                //メッセージの表示
		CHANCE_WINDOW,          //チャンス報酬表示(ウィンドウ展開)
		REWARD_WINDOW,			//リザルト報酬一覧表示(ウィンドウ展開)
		FOLLOW_WINDOW,          //フォロー画面移行(ウィンドウ展開)
		CHANCE_WAIT,            //チャンス報酬の入力待ち
		CBT_WINDOW_OPEN,        //CBTウィンドウオープン
		CBT_WINDOW_CLOSE,       //CBTウィンドウクローズ
		UNIT_DEBUG_INIT,		//ユニットデバッグ開始
		UNIT_DEBUG,             //ユニットデバッグ中
		TUTORIAL_RETRY,			//チュートリアルの機会特別処理
		REWARD_WINDOW_WATCH,	//観戦リザルト報酬一覧表示(ウィンドウ展開)
		END,
	}
}
