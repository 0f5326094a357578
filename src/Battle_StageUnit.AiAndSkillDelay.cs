/*
 * Handles the per-unit battle logic that runs on the fixed time step: delayed skills, view-space
 * positions, unit setup, tap-skill decisions for CPU or auto-battle units, boss behaviours and
 * syncing physics back to the unit. Delayed skills wait in m_EffectStackList; CreateSkillDelay
 * adds entries and SkillDelayUpdata counts them down by FixedDeltaTime and fires CreateSkill when
 * they expire. AITapExec decides when a unit uses its tap skill and sends the choice through
 * m_Player.SyncUnitClick rather than acting at once. Most timers here count down by
 * FixedDeltaTime, so these methods are meant to be called once per fixed step.
 */
using UnityEngine;
using System.Collections.Generic;
using obroBex.Dynamics;
using obroBex.Collision;
using SimpleSync;



public partial class Battle_StageUnit : SimpleSyncObject
{
	//========================================
	//========================================
	public void CreateSkillDelay(float _count, SkillType _type, Battle_StageUnit _unit, Battle_StageUnit _target_unit, Vector3 _target_pos, float _range, float _speed, bool _cancel)
	{
		// Queues one delayed skill and, for the attack types in the switch, a matching charge
		// skill that starts half a second earlier. The charge types are not cases in the switch,
		// so the recursive call queues nothing further and the recursion stops after one level.
		EffectStack temp = new EffectStack();

		temp._count			= _count;
		temp._type			= _type;
		temp._unit			= _unit;
		temp._target_unit	= _target_unit;
		temp._target_pos	= _target_pos;
		temp._range			= _range;
		temp._speed			= _speed;
		temp._cancel		= _cancel;


		// スタックして
		m_EffectStackList.Add(temp);



		// チャージタイムを作る
		SkillType charge_skill = SkillType.NONE;
		switch( temp._type )
		{
			case SkillType.ATTACK_FIRE_RANGE:		charge_skill = SkillType.ATTACK_ACCUM_FIRE;				break;
			case SkillType.ATTACK_DARK_RANGE:		charge_skill = SkillType.ATTACK_ACCUM_DARK;				break;
			case SkillType.ATTACK_ELECTRIC_RANGE:	charge_skill = SkillType.ATTACK_ACCUM_ELECTRIC;			break;
			case SkillType.ATTACK_ACHRO_RANGE:		charge_skill = SkillType.ATTACK_ACCUM_ACHRO;			break;
			case SkillType.ATTACK_ICE_RANGE:		charge_skill = SkillType.ATTACK_ACCUM_ICE;				break;
			case SkillType.ATTACK_HEAL_RANGE:		charge_skill = SkillType.ATTACK_ACCUM_HEAL;				break;

			case SkillType.ATTACK_ACHRO_HOLY:		charge_skill = SkillType.ATTACK_ACCUM_ACHRO_HOLY;		break;
			case SkillType.ATTACK_ACHRO_HOLY_RANGE:	charge_skill = SkillType.ATTACK_ACCUM_ACHRO_HOLY;		break;
			case SkillType.ATTACK_ACHRO_SHINEN:		charge_skill = SkillType.ATTACK_ACCUM_ACHRO_SHINEN;		break;
			case SkillType.ATTACK_ACHRO_SHINEN_RANGE:	charge_skill = SkillType.ATTACK_ACCUM_ACHRO_SHINEN;		break;
			case SkillType.ATTACK_ACHRO_ELLVERN:	charge_skill = SkillType.ATTACK_ACCUM_ACHRO_ELLVERN;		break;
			case SkillType.ATTACK_ACHRO_ELLVERN_RANGE:	charge_skill = SkillType.ATTACK_ACCUM_ACHRO_ELLVERN;		break;
			case SkillType.ATTACK_ACHRO_EILEEN:		charge_skill = SkillType.ATTACK_ACCUM_ACHRO_EILEEN;		break;
			case SkillType.ATTACK_ACHRO_EILEEN_RANGE:	charge_skill = SkillType.ATTACK_ACCUM_ACHRO_EILEEN;		break;
			case SkillType.ATTACK_ACHRO_MIZELL:		charge_skill = SkillType.ATTACK_ACCUM_ACHRO_MIZELL;		break;
			case SkillType.ATTACK_ACHRO_MIZELL_RANGE:	charge_skill = SkillType.ATTACK_ACCUM_ACHRO_MIZELL;		break;
			case SkillType.ATTACK_ACHRO_KANA:		charge_skill = SkillType.ATTACK_ACCUM_ACHRO_KANA;		break;
			case SkillType.ATTACK_ACHRO_KANA_RANGE:	charge_skill = SkillType.ATTACK_ACCUM_ACHRO_KANA;		break;
			case SkillType.ATTACK_ACHRO_TIAMAT:		charge_skill = SkillType.ATTACK_ACCUM_ACHRO_TIAMAT;		break;
			case SkillType.ATTACK_ACHRO_TIAMAT_RANGE:	charge_skill = SkillType.ATTACK_ACCUM_ACHRO_TIAMAT;		break;

			case SkillType.ATTACK_FIRE:				charge_skill = SkillType.ATTACK_ACCUM_FIRE;				break;
			case SkillType.ATTACK_DARK:				charge_skill = SkillType.ATTACK_ACCUM_DARK;				break;
			case SkillType.ATTACK_ELECTRIC:			charge_skill = SkillType.ATTACK_ACCUM_ELECTRIC;			break;
			case SkillType.ATTACK_ACHRO:			charge_skill = SkillType.ATTACK_ACCUM_ACHRO;			break;
			case SkillType.ATTACK_ICE:				charge_skill = SkillType.ATTACK_ACCUM_ICE;				break;
			case SkillType.ATTACK_ICE_SMALL:		charge_skill = SkillType.ATTACK_ACCUM_ICE;				break;
			case SkillType.ATTACK_HEAL:				charge_skill = SkillType.ATTACK_ACCUM_HEAL;				break;
		}
		//--------
		if( charge_skill != SkillType.NONE )
		{
			// The charge entry fires 0.5 s before the main skill, clamped at zero. For example,
			// _count 2.0 gives a charge at 1.5, while _count 0.3 gives a charge at 0, which also
			// makes the recursive call run an update pass at once.
			float skill_accumulate_time = _count - 0.5f;
			if( skill_accumulate_time < 0.0f ) skill_accumulate_time = 0.0f;

			CreateSkillDelay(
				skill_accumulate_time,
				charge_skill,
				temp._unit,
				temp._target_unit,
				temp._target_pos,
				temp._range,
				temp._speed,
				temp._cancel);
		}




		// A zero delay runs a full update pass now instead of waiting for the next fixed step.
		// That pass counts down every pending entry, not only the new one.
		if( _count == 0.0f )
		{
			// 即時発動
			SkillDelayUpdata();
		}
	}

	/// <summary>
	/// Rebuilds the pending list each step, keeping entries that are still counting and dropping
	/// those that fire. An entry whose count is already negative is dropped without firing. With a
	/// step of 0.02, a count of 0.05 becomes 0.03, then 0.01, then -0.01, and the skill fires on
	/// the third pass.
	/// </summary>
	public void SkillDelayUpdata()
	{
		List<EffectStack> change_stack = new List<EffectStack>();

		for( int i = 0; i < m_EffectStackList.Count; ++i )
		{
			EffectStack temp = m_EffectStackList[i];

			if( temp._count >= 0.0f )
			{
				// スキルチェック
				temp._count -= m_AppManagerInstance.FixedDeltaTime;
				if( temp._count <= 0.0f )
				{
					// スキル生成
					CreateSkill(temp._type, temp._unit, temp._target_unit, temp._target_pos, temp._range, temp._speed );
				}
				else
				{
					// 継続
					change_stack.Add(temp);
				}
			}
		}

		// Swapping in the new list removes the fired entries and the skipped negative ones
		// together.
		m_EffectStackList = change_stack;
	}


	//--------
	public Vector3 GetViewPosition()
	{
		Vector3 pos = m_Pos;

		// When the view is reversed, both x and y are mirrored. The depth is then recalculated
		// from the mirrored y so that draw order still follows screen height.
		if( m_SceneBattleInstance.GetReverseFlg() )
		{
			pos.x *= -1.0f;
			pos.y *= -1.0f;
			pos.z  = m_Player.CalcPriorityZ(pos.y);
		}

		return pos;
	}

	public Vector3 GetViewPutPosition()
	{
		// Applies the same mirroring and depth rule as GetViewPosition, but to m_PutPos.
		Vector3 pos = m_PutPos;

		if( m_SceneBattleInstance.GetReverseFlg() )
		{
			pos.x *= -1.0f;
			pos.y *= -1.0f;
			pos = new Vector3(pos.x , pos.y, m_Player.CalcPriorityZ(pos.y));
		}

		return pos;
	}

	public Vector3 GetPosition()
	{
		return m_Pos;
	}

	public void SetupDebugInfo(int _mode, bool _attack, bool _invincible, Vector3 sp, Vector3 ep)
	{
		m_DebugMode			= _mode;
		m_DebugAttack		= _attack;
		m_DebugInvincible	= _invincible;
		m_DebugStartPos		= sp;
		m_DebugTargetPos	= ep;
	}


	//-----

	public int GetLineNo(Vector3 _pos)
	{
		// Sorts a position into band 0, 1 or 2 by its distance from y = 0, and the bands are the
		// same on both sides. A y value under 1.8 in size gives 0, above 3.5 gives 2, and anything
		// between, the boundaries included, gives 1. For example, y = -2.0 gives 1 and y = 3.5
		// gives 1.
		int line_no = 0;

		if( _pos.y < 0.0f )
		{
			if( _pos.y > -1.8f )
			{
				line_no = 0;
			}
			else
			if( _pos.y < -3.5f )
			{
				line_no = 2;
			}
			else
			{
				line_no = 1;
			}
		}
		else
		{
			if( _pos.y < 1.8f )
			{
				line_no = 0;
			}
			else
			if( _pos.y > 3.5f )
			{
				line_no = 2;
			}
			else
			{
				line_no = 1;
			}
		}

		return line_no;
	}





	//--------
	//	ユニットセットアップ
	public void Setup(int _playerID, UNIT_INFO _unitInfo, Vector3 _pos, bool _effect_flg, bool _se_flg, float _hp_per, int _hop_count, bool _tap_exec_flg)
	{
		Battle_Player tempPlayer = m_SceneBattleInstance.GetPlayerFromNo(_playerID);
		int unitID = _unitInfo.ParamCalc.m_UnitID;
		// The player's UnitSetup runs before the rest of the setup, so the steps that follow build
		// on the unit it prepares.
		tempPlayer.UnitSetup(gameObject, _unitInfo, _pos, _se_flg, _tap_exec_flg);

		if( _se_flg == false ) m_StartVoiceOff = true;

		if( _effect_flg == false ) CreateEffectOneShot(null, "warp_out01a", GetViewPosition());



		m_RushTimming = _unitInfo.ParamCalc.m_SecondAttackTiming;

		// Both timers are seeded from the same second-attack timing value.
		m_SubUnitTimming = _unitInfo.ParamCalc.m_SecondAttackTiming;




		//--------
		if( (_unitInfo.ParamCalc.m_ResistanceAttr & ResistanceAttr.REFLECTION) != 0 )
		{
			m_MirrorAura = CreateSkill(SkillType.EF_MIRROR_AURA, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
		}

		//--------
		if( IsBoss() == true )
		{
			m_BossAura = CreateSkill(SkillType.EF_BOSS_AURA, this, null, GetViewPosBody(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
		}




		//--------

		m_HpNow = m_HpMax * _hp_per;
		// The bar is set to the same value as the current HP, so it starts at the set value and
		// does not slide from full.
		m_HpBar = m_HpNow;

		m_TapCount = _hop_count;

		// A unit that starts with less than full HP shows its HP status at once instead of waiting
		// to take damage.
		if( _hp_per != 1.0f && m_StatusHp.GetActive() == false )
		{
			m_StatusHp.SetActive(true);
			UpdateHpStatus();
		}




		//--------
		UpdateSynchronizePos();
	}

	/// <summary>
	/// Returns true only when the given unit is not CPU-controlled and belongs to the player number
	/// this scene runs as. The result does not depend on this unit.
	/// </summary>
	public bool IsMyUnit(Battle_StageUnit _unit)
	{
		if( _unit.m_Player.GetPlayerType() != eGameMode.CPU )
		{
			if( m_SceneBattleInstance.GetPlayerNo() == _unit.m_Player.GetPlayerNo() )
			{
				return true;
			}
		}
		return false;
	}

	//--------
	public void UpdateTapCircle()
	{
		// Kings, guards and healers never change their circle here. The tap condition below is the
		// same one AITapExec uses in its default branch.
		if( IsKing()  == true ) return;
		if( IsGuard() == true ) return;
		if( IsHealer() == true ) return;

		if( (m_TapTimingCount == 0.0f && m_TapStartTime == 0.0f && m_CurrentUnitParam.m_TapSkillType != TapSkillType.TAP_SKILL_NONE && m_TapCount < 1) ||
			(m_AppManagerInstance.isUnitDebugMode == true && AppGlobalParam.m_DebugTap == true && m_CurrentUnitParam.m_TapSkillType != TapSkillType.TAP_SKILL_NONE) )
		{
			SetColorAnim(ColorAnim.TAP_ON);
			m_CircleID = eCircleType.TAP_SKILL;
		}
		else
		{
			SetColorAnim(ColorAnim.TAP_OFF);
			m_CircleID = eCircleType.NORMAL;
		}
	}




	//--------
	public void TapSkillDelayExec()
	{
		// Fires TapSkillExec(true) once, on the step where the countdown drops below zero.
		if( m_TapSkillDelayTime > 0.0f )
		{
			m_TapSkillDelayTime -= m_AppManagerInstance.FixedDeltaTime;
			if( m_TapSkillDelayTime < 0.0f )
			{
				TapSkillExec(true);
			}
		}
	}

	public void StageUnitDeath()
	{
		// Defeats every opponent unit on this player's half of the view: y < 0 for the BACK side
		// and y > 0 for the FRONT side. Damage of HpMax + 1 is always more than the unit's full
		// HP. One effect is spawned at a fixed point for each unit hit.
		List<Battle_StageUnit> unitlist = m_Player.GetOpponentTeam().GetBattleUnitList();

		for( int i = 0; i < unitlist.Count; ++i )
		{
			Battle_StageUnit unit = unitlist[i];

			if( m_Player.GetFieldSide() == eFieldSide.BACK )
			{
				if( unit.GetViewPosition().y < 0.0f )
				{
					unit.SetDamage(unit.GetUnitInfo().HpMax + 1.0f, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID );
					Vector3 pos = new Vector3(0.0f, -2.8f, 0.0f);
					CreateEffectOneShot(null, "range_guard_appear01a", pos);
				}
			}
			else
			{
				if( unit.GetViewPosition().y > 0.0f )
				{
					unit.SetDamage(unit.GetUnitInfo().HpMax + 1.0f, true, true, false, true, true, this,  m_CurrentUnitParam.m_UnitID );
					Vector3 pos = new Vector3(0.0f, 2.8f, 0.0f);
					CreateEffectOneShot(null, "range_guard_appear01a", pos);
				}
			}
		}
	}



	public bool CheckProvocation()
	{
		// Scores how much pressure attacking opponents put on this side, counting confused units
		// as well. Kings, guards, healers and units on the skipped half of the view are ignored.
		List<Battle_StageUnit> unitlist = m_Player.GetOpponentTeam().GetBattleUnitListPlusConfusion();

		int overlap_count = 0;
	
		for( int i = 0; i < unitlist.Count; ++i )
		{
			Battle_StageUnit unit = unitlist[i];
			if( unit.IsKing() == false && unit.IsGuard() == false && unit.IsHealer() == false )
			{
				bool revers_flg = m_SceneBattleInstance.GetReverseFlg();
				float unit_y    = unit.GetViewPosition().y;

				// These two empty branches exclude units on the half that depends on the field
				// side and the reverse flag. A unit at exactly y = 0 is never excluded.
				if( (m_Player.GetFieldSide() == eFieldSide.FRONT)
				&&	((revers_flg == true  &&  unit_y < 0.0f) ||
					 (revers_flg == false &&  unit_y > 0.0f) ))
				{
				}
				else
				if( (m_Player.GetFieldSide() == eFieldSide.BACK)
				&&	((revers_flg == true  &&  unit_y > 0.0f) ||
					 (revers_flg == false &&  unit_y < 0.0f) ))
				{
				}
				else
				{
					// Each attacking unit adds 1, plus 3 when its target is a king, healer or
					// guard below 30% HP. For example, one attacker on a king at 20% scores 4 and
					// three ordinary attackers score 3, both of which trigger; two ordinary
					// attackers score 2, which does not.
					if( unit.m_State == eState.ATTACK )
					{
						if( unit.m_TargetUnit != null && unit.m_TargetUnit.IsKing()   == true && unit.m_TargetUnit.GetHPPer() < 0.3f ) overlap_count += 3;
						if( unit.m_TargetUnit != null && unit.m_TargetUnit.IsHealer() == true && unit.m_TargetUnit.GetHPPer() < 0.3f ) overlap_count += 3;
						if( unit.m_TargetUnit != null && unit.m_TargetUnit.IsGuard()  == true && unit.m_TargetUnit.GetHPPer() < 0.3f ) overlap_count += 3;

						overlap_count++;
					}
				}
			}
		}

		if( overlap_count >= 3 )
		{
			return true;
		}
		return false;
	}




	/// <summary>
	/// Works in two phases. While the timer is zero it tries TapSkillExec(false), and on success it
	/// starts a wait. Later calls count that wait down and return true once, on the step where it
	/// drops below zero.
	/// </summary>
	private bool TapStatusCheck()
	{
		if( m_StapStatusTIme > 0.0f )
		{
			m_StapStatusTIme -= m_AppManagerInstance.FixedDeltaTime;
			if( m_StapStatusTIme < 0.0f )
			{
				m_StapStatusTIme = 0.0f;

				return true;
			}
		}
		else
		{
			// skill exec
			if( TapSkillExec(false) == true )
			{
				// A lower AI level means a longer pause before the tap is sent. For example, level
				// 1.0 waits 0.1 s, level 0.5 waits 1.0 s and level 0.05 waits 3.0 s.
				m_StapStatusTIme = 0.1f;

				if( m_Player.m_AILevel <= 0.9f ) m_StapStatusTIme = 1.0f;
				if( m_Player.m_AILevel <= 0.1f ) m_StapStatusTIme = 3.0f;
			}
		}
		return false;
	}

	public void AITapExec()
	{
		if( m_AppManagerInstance.isUnitDebugMode == true ) return;
		if( m_Player.m_AttackStop == true || m_AttackStop == true) return;
		if( m_SceneBattleInstance.m_TutorialHealExecFlg		== false ) return;
		if( m_SceneBattleInstance.m_TutorialGuardExecFlg	== false ) return;
		if( m_Player.m_AIStop == true ) return;

		// Only CPU players, auto battle or auto-play mode let the AI tap for a unit.
		bool autoFlag = m_SceneBattleInstance.IsAutoBattle();
		if( m_AppManagerInstance.isAutoPlayMode == true ) autoFlag = true;

		if( m_Player.GetPlayerType() == eGameMode.CPU || autoFlag == true )
		{
			//--------
			if( IsHealer() == true )
			{
				// A healer taps only while it has uses left, its cooldown is at zero and
				// GetHealTargetUnit finds a target. At AI level 0.1 or below, the cooldown is
				// doubled.
				if( m_HealerExecCount > 0 && m_HealerExecTime == 0.0f )
				{
					List<Battle_StageUnit> unitlist = GetPlayer().GetMyTeam().GetBattleUnitList();
					if( m_Player.GetHealTargetUnit(this, unitlist, true) != null )
					{
						m_HealerExecTime = AppGlobalParam.m_HealerExecTime;
						if( GetPlayer().GetAILevel() <= 0.1f ) m_HealerExecTime *= 2.0f;

						m_TapUsed = true;
						m_Player.SyncUnitClick(TapType.TAP_HEALER, m_UniqNo , new Vector2(0,0));
						// ---- その他処理
						InfoAddTap();
					}
				}
			}
			else
			if( IsGuard() == true )
			{
				// A guard taps only when it has uses left, its cooldown is zero and
				// CheckProvocation reaches its threshold.
				if( m_GuardExecCount > 0 && m_GuardExecTime == 0.0f && CheckProvocation() == true )
				{
					m_GuardExecTime = AppGlobalParam.m_GuardExecTime;

					m_TapUsed = true;
					m_Player.SyncUnitClick(TapType.TAP_PROVOCATION, m_UniqNo , new Vector2(0,0));
					// ---- その他処理
					InfoAddTap();
				}
			}
			else
			//--------
			//	ボスのタップスキルAI
			if( IsBoss() == true && m_BossTapAI == 1 )
			{
				// m_TapCount picks the next HP threshold to test, so each threshold fires once and
				// in order, with at most one tap per call. If HP drops from 70% to 10% in one
				// step, only the first tap fires; the second waits until the tap timing count is
				// back at zero.
				float  hp_per  = m_HpNow / m_HpMax;
				bool skill_exec_flg = false;

				if( m_TapTimingCount == 0.0f && m_TapStartTime == 0.0f && m_CurrentUnitParam.m_TapSkillType != TapSkillType.TAP_SKILL_NONE )
				{
					if( hp_per < 0.6f && m_TapCount == 0 )
					{
						skill_exec_flg = true;
					}
					if( hp_per < 0.2f && m_TapCount == 1 )
					{
						skill_exec_flg = true;
					}
				}

				//----
				if( skill_exec_flg == true )
				{
					//-----
					m_TapCount++;
					m_TapTimingCount = m_CurrentUnitParam.m_TapSkillTapTiming;
					m_Player.SyncUnitClick(TapType.TAP_SKILL, m_UniqNo , new Vector2(0,0));
					// ---- その他処理
					InfoAddTap();
				}
			}
			else
			if( IsBoss() == true && m_BossTapAI == 2 )
			{
				// The same scheme as type 1, with three thresholds at 80%, 50% and 20%.
				float  hp_per  = m_HpNow / m_HpMax;
				bool skill_exec_flg = false;

				if( m_TapTimingCount == 0.0f && m_TapStartTime == 0.0f && m_CurrentUnitParam.m_TapSkillType != TapSkillType.TAP_SKILL_NONE )
				{
					if( hp_per < 0.8f && m_TapCount == 0 )
					{
						skill_exec_flg = true;
					}
					if( hp_per < 0.5f && m_TapCount == 1 )
					{
						skill_exec_flg = true;
					}
					if( hp_per < 0.2f && m_TapCount == 2 )
					{
						skill_exec_flg = true;
					}
				}

				//----
				if( skill_exec_flg == true )
				{
					//-----
					m_TapCount++;
					m_TapTimingCount = m_CurrentUnitParam.m_TapSkillTapTiming;
					m_Player.SyncUnitClick(TapType.TAP_SKILL, m_UniqNo , new Vector2(0,0));
					// ---- その他処理
					InfoAddTap();
				}
			}
			else
			if( IsBoss() == true && m_BossTapAI == 3 )
			{
				// The same scheme with thresholds at 90%, 60% and 30%.
				float  hp_per  = m_HpNow / m_HpMax;
				bool skill_exec_flg = false;

				if( m_TapTimingCount == 0.0f && m_TapStartTime == 0.0f && m_CurrentUnitParam.m_TapSkillType != TapSkillType.TAP_SKILL_NONE )
				{
					if( hp_per < 0.9f && m_TapCount == 0 )
					{
						skill_exec_flg = true;
					}
					if( hp_per < 0.6f && m_TapCount == 1 )
					{
						skill_exec_flg = true;
					}
					if( hp_per < 0.3f && m_TapCount == 2 )
					{
						skill_exec_flg = true;
					}
				}

				//----
				if( skill_exec_flg == true )
				{
					//-----
					m_TapCount++;
					m_TapTimingCount = m_CurrentUnitParam.m_TapSkillTapTiming;
					m_Player.SyncUnitClick(TapType.TAP_SKILL, m_UniqNo , new Vector2(0,0));
					// ---- その他処理
					InfoAddTap();
				}
			}
			else
			if( IsBoss() == true && m_BossTapAI == 4 )
			{
				float  hp_per  = m_HpNow / m_HpMax;
				bool skill_exec_flg = false;

				if( m_BossTapAITimingCount == 0.0f )
				{
					// A new interval between 20 and 30 s is drawn only while the counter is at
					// zero, which means once per cycle.
					m_BossTapAITimingMax = 10.0f + 10.0f + SimpleSync.ssRandom.rand_f32(0f,10f);

				}
				m_BossTapAITimingCount += m_AppManagerInstance.FixedDeltaTime;


				// If the interval has passed but the tap gates are closed, the counter keeps
				// running and the tap fires as soon as the gates open. Resetting both values
				// starts a new random interval.
				if( m_TapTimingCount == 0.0f && m_TapStartTime == 0.0f && m_CurrentUnitParam.m_TapSkillType != TapSkillType.TAP_SKILL_NONE
					&& m_BossTapAITimingCount > m_BossTapAITimingMax )
				{
					m_BossTapAITimingCount = 0.0f;
					m_BossTapAITimingMax = 0.0f;

					skill_exec_flg = true;
				}

				//----
				if( skill_exec_flg == true )
				{
					//-----
					m_TapCount++;
					m_TapTimingCount = m_CurrentUnitParam.m_TapSkillTapTiming;
					m_Player.SyncUnitClick(TapType.TAP_SKILL, m_UniqNo , new Vector2(0,0));
					// ---- その他処理
					InfoAddTap();
				}
			}
			else
			if(	(m_TapTimingCount == 0.0f && m_TapStartTime == 0.0f && m_CurrentUnitParam.m_TapSkillType != TapSkillType.TAP_SKILL_NONE && m_TapCount < 1)
			||	(m_AppManagerInstance.isUnitDebugMode == true && AppGlobalParam.m_DebugTap == true && m_CurrentUnitParam.m_TapSkillType != TapSkillType.TAP_SKILL_NONE) )
			{
				// The tap is only sent after TapStatusCheck has run a successful
				// TapSkillExec(false) and its AI-level wait has elapsed.
				if( TapStatusCheck() == true )
				{
					m_TapCount++;
					m_TapUsed = true;

					m_TapTimingCount = m_CurrentUnitParam.m_TapSkillTapTiming;
					m_Player.SyncUnitClick(TapType.TAP_SKILL, m_UniqNo , new Vector2(0,0));
					// ---- その他処理
					InfoAddTap();
				}
			}
		}
	}

	//------
	public void SetDeathPronouncement(float _count)
	{
		// Starts the countdown and shows a one-shot effect on the body. It then attaches the
		// counter effect under the HP status's parent, and DeathCountUpdate refreshes the display
		// right away.
		m_DeathPronouncementTime = _count;

		Vector3 ofset = new Vector3(0.0f, 0.0f, 0.0f);
		CreateEffectOneShot(null, "tap_death01a",   GetViewPosBody());
		m_DeathPronouncement = CreateEffectOneShot(m_StatusHp.gameObject.transform.parent, "state_deathcount01a", ofset);
		DeathCountUpdate();
	}



	//----
	public bool CheckUnitAlive(int _id)
	{
		// A unit counts as alive when this player's GetUnit finds it by that id.
		if( m_Player.GetUnit( _id ) != null )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Works in two phases. When the target is missing, a 5 s timer starts. When the timer runs
	/// out, the target is respawned at m_BossDeadPos only if it is still missing.
	/// </summary>
	public void BossRevive(int _target_id)
	{
		if( m_ReviveTimer > 0.0f )
		{
			m_ReviveTimer -= m_AppManagerInstance.FixedDeltaTime;
			if( m_ReviveTimer <= 0.0f )
			{
				m_ReviveTimer = 0.0f;

				if( !CheckUnitAlive(_target_id) )
				{
					// The respawned unit is given the boss AI that revives this id in turn: AI 2
					// revives 10010008 and gives it AI 3, and AI 3 revives 10010021 and gives it
					// AI 2.
					Battle_StageUnit unit = m_Player.CmdAddStageUnit(_target_id, m_BossDeadPos, true, false, 1.0f, 0, true, null);
					//--------
					if( _target_id == 10010008 ) unit.m_BossAI = 3;
					if( _target_id == 10010021 ) unit.m_BossAI = 2;
				}
			}
		}
		else
		{
			if( !CheckUnitAlive(_target_id) )
			{
				m_ReviveTimer = 5.0f;
			}
		}
	}

	public void AIBossExec()
	{
		// Picks one boss behaviour from m_BossAI. Values other than 1 to 4 and 100 do nothing.
		if( IsBoss() == true )
		{
			if( m_BossAI == 1 )
			{
				BossHealExec();
			}
			else
			if( m_BossAI == 2 )
			{
				BossRevive(10010008);
			}
			else
			if( m_BossAI == 3 )
			{
				BossRevive(10010021);
			}
			else
			if( m_BossAI == 4 )
			{
				BossTapSkillExec();
			}
			else
			if( m_BossAI == 100 )
			{
				BossDivision();
			}
		}
	}





	//-------
	public void TapWait()
	{
		if( m_TapWaitTime > 0.0f )
		{
			m_TapWaitTime -= m_AppManagerInstance.FixedDeltaTime;

			// The backed-up state is restored once the wait runs out. If that state is
			// TAP_WAIT itself, the unit moves instead.
			if( m_TapWaitTime <= 0.0f )
			{
				m_State = m_TapBackupState;
				if( m_State == eState.TAP_WAIT )
				{
					SetMoveState();
				}
			}
		}
	}

	//---	物理演算データの更新
	public void UpdateUnitCollisionSize()
	{
		// The cast expects the physics shape to be a circle. The radius is the unit's collision
		// size multiplied by its current scale.
		if( m_PhysicsCircle != null )
		{
			((braroToCircleShape)m_PhysicsCircle.m_Shape).m_Radius = m_CurrentUnitParam.m_CollisionSize * m_CollisionScale;
		}
	}

	//---	同期座標への反映処理
	void UpdatePhysicsToPosition()
	{
		if( m_PhysicsObject != null )
		{
			// Copies the physics x and y into the unit and takes z from the priority rule, the
			// same one the view positions use.
			m_Pos = new Vector3(
				m_PhysicsObject.GetPosition().x,
				m_PhysicsObject.GetPosition().y,
				m_Player.CalcPriorityZ(m_PhysicsObject.GetPosition().y) );
		}
	}

	//---
	void UpdateBattleInfoUnit()
	{
		// Adds one fixed step to the unit's recorded alive time on each call.
		m_BattleInfoUnit.m_AliveTime += m_AppManagerInstance.FixedDeltaTime;
	}

	//---
	void UpdateDeadTimeInfo()
	{
		// Overwrites the death time with the current stage battle time, so the last call wins.
		m_BattleInfoUnit.m_DeadTime = m_AppManagerInstance.GetBattleInfoStage().m_BattleTime;
	}



	//---	同期更新
	public void SyncUpdate()
	{
	}
}
