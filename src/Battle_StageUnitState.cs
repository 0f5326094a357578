/*
 * Runs the timed battle states of one Battle_StageUnit: ghost, lightning, damage and poison over
 * time, heal over time, paralysis, stun, sleep, confusion, provocation, guard defence and several
 * attack and magic modifiers. Each state keeps a remaining-time field. A Set method starts it, an
 * Update method lowers it by m_AppManagerInstance.FixedDeltaTime on each call, and a Clear method
 * zeroes it, while the matching Is method is true only while the time is above zero. Most Set
 * methods return early for a ghost or stoned unit, ignore a state that is still running, and check
 * m_CurrentUnitParam.m_ResistanceAttr for poison, paralysis, sleep and confusion. Periodic damage
 * and healing go through SetDamage and SetHeal whenever a count field runs down to zero. Looping
 * visuals and sounds are started with CreateSkill, CreateEffectOneShot and PlayBTLoopSE, and the
 * Clear methods end them; guard defence and the provocation aura share m_GuardAura and
 * m_GuardLoopSE.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject
{
	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void GhostClear()
	{
		// Zeroing the time makes IsGhost false at once, so the setters below that return early for
		// ghost units accept states again.
		m_GhostTime = 0;
		// The loop sound is stopped and its reference dropped, so a repeated GhostClear skips this
		// block.
		if( m_GhostSE )
		{
			m_GhostSE.Stop();
			m_GhostSE = null;
		}
		// The colour animation is switched off before GhostReturnExec is called.
		SetColorAnim( ColorAnim.GHOST_OFF );
		GhostReturnExec();
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsGhost()
	{
		// A unit is a ghost only while m_GhostTime is above zero; the early returns at the top of
		// most setters in this class depend on it.
		return m_GhostTime > 0;
	}

	// ----------------------------------------
	//
	// @brief 痺れ状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetLightningTime( float _time )
	{
		// 死亡状態なら無視
		if( IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_LightningTime > 0 ){ return; }

		// Only the ghost check guards this setter, so a stoned unit can still receive it, and a
		// call while it is running does not extend it.
		m_LightningTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void LightningUpdate()
	{
		if( m_LightningTime > 0 )
		{
			// The time drops by one fixed step per call; with a step of 0.02, a time of 3 lasts
			// about 150 calls before LightningClear zeroes it.
			m_LightningTime -= m_AppManagerInstance.FixedDeltaTime;
			if( m_LightningTime <= 0 ){
				LightningClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void LightningClear()
	{
		// Only the time is reset; this state has no visual or sound to remove.
		m_LightningTime = 0;
	}

	// ----------------------------------------
	//
	// @brief ダメージ継続状態にセットする
	//
	// @param _time 状態にかかるターン数
	// @param _timing ダメージ間隔秒数
	// @param _value 継続ダメージ量
	// @param _attack_unit 攻撃ユニット
	//
	// @retval
	//
	// ----------------------------------------
	public void SetContinuationDamageTime( float _time, float _timing, float _value, Battle_StageUnit _attack_unit )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_ContinuationDamageTime > 0 ){ return; }

		// An interval of 0 means one hit right away and no periodic hits later, because
		// ContinuationDamageUpdate only damages while the interval is nonzero. Without an attacker
		// the attacker id passed to SetDamage is 0.
		if( _timing == 0.0f )
		{
			int attack_id = 0;
			if( _attack_unit != null )
			{
				attack_id = _attack_unit.m_CurrentUnitParam.m_UnitID;
			}
			SetDamage( _value, true, false, false, true, true, _attack_unit, attack_id );
		}

		// Reaching this line means the time is zero or below, so the count starts at 0 and the
		// first ContinuationDamageUpdate call already pushes it below zero and deals the first
		// periodic hit.
		if( m_ContinuationDamageTime <= 0.0f )
		{
			m_ContinuationDamageCount = 0;
		}

		// All four values are stored even for an interval of 0, so the state still runs for _time
		// and IsContinuationDamage stays true meanwhile.
		m_ContinuationDamageTiming = _timing;
		m_ContinuationDamageValue = _value;
		m_ContinuationDamageTime = _time;
		m_ContinuationDamageUnit = _attack_unit;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ContinuationDamageUpdate()
	{
		if( m_ContinuationDamageTime > 0 )
		{
			m_ContinuationDamageTime -= m_AppManagerInstance.FixedDeltaTime;
			// The total time and the interval count fall by the same step. Example with interval
			// 1, time 3 and step 0.02: hits land on the first call and then about every 50 calls,
			// near 0, 1 and 2 seconds.
			m_ContinuationDamageCount -= m_AppManagerInstance.FixedDeltaTime;

			if( m_ContinuationDamageCount <= 0 && m_ContinuationDamageTiming != 0.0f )
			{
				int attack_id = 0;
				if( m_ContinuationDamageUnit != null )
				{
					attack_id = m_ContinuationDamageUnit.m_CurrentUnitParam.m_UnitID;
				}
				SetDamage( m_ContinuationDamageValue, true, false, false, true, true, m_ContinuationDamageUnit, attack_id );
				// The count is reloaded from the interval rather than added to the leftover, so
				// any overshoot below zero is dropped and each cycle starts fresh.
				m_ContinuationDamageCount = m_ContinuationDamageTiming;
			}

			if( m_ContinuationDamageTime < 0 )
			{
				// The state ends only once the time is strictly below zero.
				ContinuationDamageClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ContinuationDamageClear()
	{
		m_ContinuationDamageTime = 0;
	}

	// ----------------------------------------
	//
	// @brief 必殺技ダメージ継続状態にセットする
	//
	// @param _time 状態にかかるターン数
	// @param _skill 必殺技の演出切り替えタイプ
	//
	// @retval
	//
	// ----------------------------------------
	public void SetSpecialTapSkillAttackTime( float _time, TapSkillType _skill )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_SpecialTapSkillAttackTime > 0 ){ return; }

		m_SpecialTapSkillAttackTime = _time;
		// The skill type is kept alongside the time; SpecialTapSkillAttackClear zeroes only the
		// time and leaves the type as it was.
		m_SpecialTapSkillAttackType = _skill;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SpecialTapSkillAttackUpdate()
	{
		if( m_SpecialTapSkillAttackTime > 0 )
		{
			m_SpecialTapSkillAttackTime -= m_AppManagerInstance.FixedDeltaTime;
			// Like the damage timer, this ends only once the time is strictly below zero, not when
			// it reaches exactly zero.
			if( m_SpecialTapSkillAttackTime < 0 ){
				SpecialTapSkillAttackClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SpecialTapSkillAttackClear()
	{
		m_SpecialTapSkillAttackTime = 0;
	}

	// ----------------------------------------
	//
	// @brief ダメージ継続状態か
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsContinuationDamage()
	{
		return m_ContinuationDamageTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief ダメージ継続状態にする
	//
	// @param _flg 継続フラグ
	// @param _value 継続ダメージ量
	//
	// @retval
	//
	// ----------------------------------------
	public void SetContinuationDamage( bool _flg, float _timing, float _value, Battle_StageUnit _attack_unit )
	{
		// Stores a standing damage setting with no timer and no ghost, stone or already-active
		// check; each call overwrites every field.
		m_StateContinuationDamageFlag = _flg;
		m_StateContinuationDamageTiming = _timing;
		m_StateContinuationDamageValue = _value;

		// The attacker's unit id is cached next to the reference, with 0 standing in when no
		// attacker is given.
		int attack_id = 0;
		if( _attack_unit != null )
		{
			attack_id = _attack_unit.m_CurrentUnitParam.m_UnitID;
		}
		m_StateContinuationDamageUnit = _attack_unit;
		m_StateContinuationDamageID = attack_id;
	}

	// ----------------------------------------
	//
	// @brief 継続毒状態にセットする
	//
	// @param _flg - 継続フラグ
	// @param _timing - ダメージ秒数
	// @param _value - 毒ダメージ量
	//
	// @retval
	//
	// ----------------------------------------
	public void SetContinuationPoison( bool _flg, float _timing, float _value, Battle_StageUnit _attack_unit )
	{
		// 毒耐性無しか
		if( (m_CurrentUnitParam.m_ResistanceAttr & ResistanceAttr.POISON) != 0 ){
			return;
		}

		// Once past the resistance check, every field is written; unlike SetPoisonTime there is no
		// ghost, stone or already-active check here.
		m_StateContinuationPoisonFlag = _flg;
		m_StateContinuationPoisonTiming = _timing;
		m_StateContinuationPoisonValue = _value;

		int attack_id = 0;
		if( _attack_unit != null )
		{
			attack_id = _attack_unit.m_CurrentUnitParam.m_UnitID;
		}
		m_StateContinuationPoisonUnit = _attack_unit;
		// As with SetContinuationDamage, the attacker id is 0 when no attacker unit is given.
		m_StateContinuationPoisonID = attack_id;
	}

	// ----------------------------------------
	//
	// @brief 毒状態にセットする
	//
	// @param _time - 状態にかかるターン数
	// @param _timing - ダメージ秒数
	// @param _value - 毒ダメージ量
	//
	// @retval
	//
	// ----------------------------------------
	public void SetPoisonTime( float _time, float _timing, float _value, Battle_StageUnit _attack_unit )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_PoisonTime > 0 ){ return; }

		// 毒耐性無しか
		if( (m_CurrentUnitParam.m_ResistanceAttr & ResistanceAttr.POISON) != 0 ){
			return;
		}

		// An interval of 0 deals the whole value once now; PoisonUpdate adds no periodic hits for
		// that interval, though the state still lasts _time.
		if( _timing == 0.0f )
		{
			int attack_id = 0;
			if( _attack_unit != null )
			{
				attack_id = _attack_unit.m_CurrentUnitParam.m_UnitID;
			}
			SetDamage( _value, true, false, false, true, true, _attack_unit, attack_id );
		}

		// Because of the early return for a running poison, the count is reset to 0 here, so the
		// first PoisonUpdate call deals a hit at once.
		if( m_PoisonTime <= 0.0f )
		{
			m_PoisonCount = 0.0f;
		}

		m_PoisonTiming = _timing;
		m_PoisonValue = _value;
		m_PoisonTime = _time;
		// The attacker is stored so later ticks can credit the same unit through its unit id.
		m_PoisonUnit = _attack_unit; 

		// The poison visual is created only while m_StatePoisonSkill is null, using this unit's
		// damage range and throw speed.
		if( m_StatePoisonSkill == null ){
			m_StatePoisonSkill = CreateSkill( SkillType.EF_STATE_POISON, this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed );
		}
	}

	// ----------------------------------------
	//
	// @brief 毒状態かどうか
	//
	// @param _time
	//
	// @retval
	//
	// ----------------------------------------
	public float GetPoisonTime()
	{
		// Returns the remaining time itself rather than a flag; IsPoison tests the same field for
		// being above zero.
		return m_PoisonTime;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void PoisonUpdate()
	{
		if( m_PoisonTime > 0.0f )
		{
			m_PoisonTime -= m_AppManagerInstance.FixedDeltaTime;
			// Example with value 50, interval 0.5, time 2 and step 0.02: SetDamage with 50 runs on
			// the first call and then about every 0.5 seconds, roughly four hits before the time
			// runs out.
			m_PoisonCount -= m_AppManagerInstance.FixedDeltaTime;

			// The nonzero-interval test keeps an interval of 0 from hitting on every call after
			// the immediate hit in SetPoisonTime.
			if( m_PoisonCount <= 0.0f && m_PoisonTiming != 0.0f )
			{
				int attack_id = 0;
				if( m_PoisonUnit != null )
				{
					attack_id = m_PoisonUnit.m_CurrentUnitParam.m_UnitID;
				}
				SetDamage( m_PoisonValue, true, false, false, true, true, m_PoisonUnit, attack_id );
				m_PoisonCount = m_PoisonTiming;
			}

			if( m_PoisonTime < 0 ){
				// PoisonClear also stops the poison loop effect, which a plain zeroing of the time
				// would not do.
				PoisonClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void PoisonClear()
	{
		m_PoisonTime = 0;
		// Only the loop effect is removed; m_StatePoisonSkill keeps its reference.
		if( m_StatePoisonSkill ){
			m_StatePoisonSkill.DelLoopEffect();
		}
	}	

	// ----------------------------------------
	//
	// @brief 毒状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsPoison()
	{
		return m_PoisonTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 継続回復状態にセットする
	//
	// @param _time - 状態にかかるターン数
	// @param _value - 回復するHP値
	//
	// @retval
	//
	// ----------------------------------------
	public void SetContinuationHeal( bool _flg, float _timing, float _value )
	{
		// Only records the standing heal setting; no timer starts and no ghost, stone or active
		// check is made.
		m_StateContinuationHealFlag = _flg;
		m_StateContinuationHealTiming = _timing;
		m_StateContinuationHealValue = _value;
	}

	// ----------------------------------------
	//
	// @brief 回復状態にセットする
	//
	// @param _time - 状態にかかるターン数
	// @param _value - 回復するHP値
	//
	// @retval
	//
	// ----------------------------------------
	public void SetHealTime( float _time, float _timing, float _value )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_HealTime > 0 ){ return; }

		// An interval of 0 gives one instant heal with its effect and no later heals, while the
		// state still runs for _time.
		if( _timing == 0f )
		{
			CreateEffectOneShot( null, "siga_heal_receive01a", GetViewPosition() );
			SetHeal( _value );
		}

		if( m_HealTime <= 0.0f )
		{
			// Unlike poison, the count starts at the full interval, so the first periodic heal
			// comes one interval after the start; with interval 1 and time 2.5, heals land near 1
			// and 2 seconds.
			m_HealCount = _timing;
		}

		m_HealTime = _time;
		m_HealValue = _value;
		m_HealTiming = _timing;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void HealUpdate()
	{
		if( m_HealTime > 0 )
		{
			m_HealTime -= m_AppManagerInstance.FixedDeltaTime;
			m_HealCount -= m_AppManagerInstance.FixedDeltaTime;

			// The interval test stops an interval of 0 from healing on every call after the
			// instant heal.
			if( m_HealCount <= 0 && m_HealTiming != 0.0f )
			{
				// The one-shot effect is spawned at the unit's view position before SetHeal
				// applies the value.
				CreateEffectOneShot( null, "siga_heal_receive01a", GetViewPosition() );
				SetHeal( m_HealValue );
				m_HealCount = m_HealTiming;
			}

			if( m_HealTime < 0 )
			{
				// As with damage over time, the heal state ends only when the time falls strictly
				// below zero.
				HealClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void HealClear()
	{
		// Value and interval stay stored after clearing; only the time is reset.
		m_HealTime = 0;
	}	

	// ----------------------------------------
	//
	// @brief 回復状態かどうか
	//
	// @param _time
	//
	// @retval
	//
	// ----------------------------------------
	public float GetHealTime()
	{
		// Returns the remaining time itself; callers test it against zero.
		return m_HealTime;
	}

	// ----------------------------------------
	//
	// @brief 麻痺状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetParalysisTime( float _time )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_ParalysisTime > 0 ){ return; }

		// 麻痺耐性無しか
		if( (m_CurrentUnitParam.m_ResistanceAttr & ResistanceAttr.PARALYSIS) != 0 ){
			return;
		}

		// 状態にかかるターンに１度、すでに攻撃を受けたかディレイをかける
		if( m_ParalysisTime <= 0.0f )
		{
			// m_ParalysisCount runs a one-second cycle: it starts at 1.0 here, ParalysisUpdate
			// lowers it each step and sets it back to 1.0 when it reaches zero, for as long as
			// paralysis lasts.
			m_ParalysisCount = 1.0f;
		}

		// 麻痺状態演出サーバントスキルを出す
		if( m_StateParalysisSkill == null ){
			// The visual is created only while the field is null, at the unit's view position.
			m_StateParalysisSkill = CreateSkill( SkillType.EF_STATE_PARALYSIS, this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed );
		}

		// The time is set last, after any visual has been created.
		m_ParalysisTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ParalysisUpdate()
	{
		if( m_ParalysisTime > 0.0f )
		{
			m_ParalysisTime -= m_AppManagerInstance.FixedDeltaTime;
			m_ParalysisCount -= m_AppManagerInstance.FixedDeltaTime;

			if( m_ParalysisCount <= 0.0f ){
				// Reloading to 1.0 keeps the count inside the range (0, 1] while paralysis runs.
				m_ParalysisCount = 1.0f;
			}

			if( m_ParalysisTime <= 0.0f ){
				// Paralysis ends when the time reaches zero or below, not only below zero as
				// poison does.
				ParalysisClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ParalysisClear()
	{
		m_ParalysisTime = 0;

		if( m_StateParalysisSkill ){
			// The paralysis loop effect is removed; m_ParalysisCount is left as it was.
			m_StateParalysisSkill.DelLoopEffect();
		}
	}	

	// ----------------------------------------
	//
	// @brief 麻痺状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsParalysis()
	{
		// Reports paralysis time only; stun has its own field and IsStun.
		return m_ParalysisTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 行動不能状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetStunTime( float _time )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_StunTime > 0 ){ return; }

		// 麻痺耐性無しか
		if( (m_CurrentUnitParam.m_ResistanceAttr & ResistanceAttr.PARALYSIS) != 0 ){
			// Stun is blocked by the paralysis resistance bit rather than a flag of its own.
			return;
		}

		// 状態にかかるターンに１度、すでに行動中かディレイをかける
		if( m_StunTime <= 0.0f )
		{
			m_StunCount = 1.0f;
			// Starting a stun also calls SetMoveState and drops the current target, so the unit
			// stops its current action before the stun time begins.
			SetMoveState();
			m_TargetUnit = null;
		}

		// 行動不能演出サーバントスキルを出す
		if( m_StateStunSkill == null ){
			// Stun uses the EF_STATE_PARALYSIS skill type for its visual but keeps it in
			// m_StateStunSkill, so paralysis and stun visuals are created and removed separately.
			m_StateStunSkill = CreateSkill( SkillType.EF_STATE_PARALYSIS, this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed );
		}

		m_StunTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void StunUpdate()
	{
		if( m_StunTime > 0.0f )
		{
			m_StunTime -= m_AppManagerInstance.FixedDeltaTime;
			m_StunCount -= m_AppManagerInstance.FixedDeltaTime;

			if( m_StunCount <= 0.0f ){
				// Same one-second cycle as m_ParalysisCount, starting from the 1.0 set in
				// SetStunTime.
				m_StunCount = 1.0f;
			}

			if( m_StunTime <= 0.0f ){
				StunClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void StunClear()
	{
		m_StunTime = 0;

		// 行動不能演出サーバントスキルを消す
		if( m_StateStunSkill ){
			// Removes the stun loop effect; the move state and target are not changed on the way
			// out.
			m_StateStunSkill.DelLoopEffect();
		}
	}	

	// ----------------------------------------
	//
	// @brief 麻痺状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsStun()
	{
		// True only from m_StunTime; paralysis is reported by IsParalysis.
		return m_StunTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 通常攻撃阻害状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetConfusionAttackTime( float _time )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_ConfusionAttackTime > 0 ){ return; }

		// This state has no resistance check, no visual and no count.
		m_ConfusionAttackTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ConfusionAttackUpdate()
	{
		if( m_ConfusionAttackTime > 0.0f )
		{
			m_ConfusionAttackTime -= m_AppManagerInstance.FixedDeltaTime;
			// The attack hindrance ends as soon as the time reaches zero or below.
			if( m_ConfusionAttackTime <= 0.0f )
			{
				ConfusionAttackClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ConfusionAttackClear()
	{
		// Only the time is reset; there is nothing else to tear down.
		m_ConfusionAttackTime = 0;
	}

	// ----------------------------------------
	//
	// @brief 混乱状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsConfusionAttack()
	{
		// Reads m_ConfusionAttackTime, not m_ConfusionTime used by IsConfusion.
		return m_ConfusionAttackTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 睡眠状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetSleepTime( float _time )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_SleepTime > 0 ){ return; }

		// 睡眠耐性無しか
		if( (m_CurrentUnitParam.m_ResistanceAttr & ResistanceAttr.SLEEP) != 0 ){
			return;
		}

		// 睡眠解除カウント
		if( m_SleepTime <= 0 )
		{
			// m_SleepCount starts at 1.0; SleepUpdate leaves it unchanged, and only
			// SetSleepTimeClear sets it back to 0.
			m_SleepCount = 1.0f;
		}

		// スリープ演出サーバントスキルを出す
		if( m_StateSleepSkill == null ){
			// The sleep visual is created only while the field is null.
			m_StateSleepSkill = CreateSkill( SkillType.EF_STATE_SLEEP, this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed );
		}

		m_SleepTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SleepUpdate()
	{
		if( m_SleepTime > 0 )
		{
			m_SleepTime -= m_AppManagerInstance.FixedDeltaTime;
			// Sleep ends when its time reaches zero or below, and SleepClear then removes the loop
			// effect.
			if( m_SleepTime <= 0.0f ){
				SleepClear();
			}
		}

	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SleepClear()
	{
		m_SleepTime = 0;
		// Only the loop effect is removed; m_StateSleepSkill keeps its reference.
		if( m_StateSleepSkill ){
			m_StateSleepSkill.DelLoopEffect();
		}
	}	

	// ----------------------------------------
	//
	// @brief 時間指定をせずに、睡眠を解除する
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetSleepTimeClear()
	{
		// Goes through SleepClear so the sleep loop effect is removed, then also resets the wake
		// count to 0.
		SleepClear();
		m_SleepTime = 0.0f;
		m_SleepCount = 0.0f;
	}

	// ----------------------------------------
	//
	// @brief 睡眠状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsSleep()
	{
		return m_SleepTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 非隔離状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetAddDamageTime( float _time )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_AddDamageTime > 0 ){ return; }

		// There is no resistance check for this state, and nothing is spawned.
		m_AddDamageTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void AddDamageUpdate()
	{
		if( m_AddDamageTime > 0 )
		{
			m_AddDamageTime -= m_AppManagerInstance.FixedDeltaTime;
			if( m_AddDamageTime <= 0.0f ){
				// The state drops as soon as the time reaches zero or below.
				AddDamageClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void AddDamageClear()
	{
		// AddDamageClear and SetAddDamageTimeClear both only zero the time.
		m_AddDamageTime = 0;
	}

	// ----------------------------------------
	//
	// @brief 時間指定をせずに、非隔離を解除する
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetAddDamageTimeClear()
	{
		// Same effect as AddDamageClear: the time goes to zero and IsAddDamage turns false.
		m_AddDamageTime = 0;
	}

	// ----------------------------------------
	//
	// @brief 非隔離状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsAddDamage()
	{
		return m_AddDamageTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 身代わり状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetSubstitutionTime( float _time )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_SubstitutionTime > 0 ){ return; }

		// No resistance check and no visual; the time alone decides IsSubstitution.
		m_SubstitutionTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SubstitutionUpdate()
	{
		if( m_SubstitutionTime > 0 )
		{
			m_SubstitutionTime -= m_AppManagerInstance.FixedDeltaTime;
			if( m_SubstitutionTime <= 0.0f ){
				// Substitution ends as soon as the time reaches zero or below.
				SubstitutionClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SubstitutionClear()
	{
		// Only the time is zeroed; SetSubstitutionTimeClear does the same.
		m_SubstitutionTime = 0;
	}

	// ----------------------------------------
	//
	// @brief 時間指定をせずに、身代わりを解除する
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetSubstitutionTimeClear()
	{
		m_SubstitutionTime = 0;
	}

	// ----------------------------------------
	//
	// @brief 身代わり状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsSubstitution()
	{
		return m_SubstitutionTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 守備力アップ状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetGuardDefenceUpTime( float _time, float _value, bool _effect_flg )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_GuardDefenceTime > 0 ){ return; }

		// The aura and loop sound start only when requested and only if no aura exists yet;
		// SetProvocationAuraTime fills the same m_GuardAura, so an aura it started is kept instead
		// of a second one being made.
		if( _effect_flg && m_GuardAura == null )
		{
			m_GuardAura = CreateEffectOneShot( null, "heta_hate_circle01a", GetViewPosition() );
			m_GuardLoopSE = m_Player.PlayBTLoopSE( eBTSEID.SE_BT_skill_2 );
		}

		m_GuardDefenceTime = _time;
		// The defence value stays stored after the state ends; GetGuardDefence still returns it.
		m_GuardDefenceValue = _value;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void GuardDefenceUpdate()
	{
		if( m_GuardDefenceTime > 0 )
		{
			m_GuardDefenceTime -= m_AppManagerInstance.FixedDeltaTime;
			if( m_GuardDefenceTime <= 0.0f ){
				// Clearing can happen first in the same call; GuardDefenceClear sets m_GuardAura
				// to null, so the provocation scan below is then skipped.
				GuardDefenceClear();
			}

			if( m_GuardAura != null )
			{
				bool is_effect_off = true;

				// While the aura is shown, the opponent team is scanned; the aura stays only if at
				// least one opponent unit is provoking, so an empty list ends it.
				List<Battle_StageUnit> list_unit = m_Player.GetOpponentTeam().GetBattleUnitList();
				for( int i = 0; i < list_unit.Count; ++i )
				{
					if( list_unit[i].IsProvocation() ){
						is_effect_off = false;
					}
				}

				if( is_effect_off ){
					// Ending the aura sets the Animator bool "end" instead of destroying the
					// object, and the defence time is zeroed too, so IsGuardDefence turns false
					// together with the aura.
					m_GuardAura.GetComponent<Animator>().SetBool( "end", true );
					m_GuardDefenceTime = 0.0f;
					m_GuardAura = null;
					if( m_GuardLoopSE )
					{
						// The loop sound is stopped but m_GuardLoopSE keeps its reference.
						m_GuardLoopSE.Stop();
					}
				}
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void GuardDefenceClear()
	{
		m_GuardDefenceTime = 0;

		if( m_GuardAura )
		{
			// The same "end" trigger is used here as in the update, and the field is set to null
			// so later checks skip it.
			m_GuardAura.GetComponent<Animator>().SetBool( "end", true );
			m_GuardAura = null;
			if( m_GuardLoopSE )
			{
				m_GuardLoopSE.Stop();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public float GetGuardDefence()
	{
		// The value outlives the state, so pair it with IsGuardDefence.
		return m_GuardDefenceValue;		
	}

	// ----------------------------------------
	//
	// @brief 守備力アップ状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsGuardDefence()
	{
		return m_GuardDefenceTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 挑発効果範囲を表示する
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetProvocationAuraTime( float _time )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_ProvocationAuraTime > 0 ){ return; }

		// ガードオーラが出ていなければ出す
		if( m_GuardAura == null ){
			// Shares m_GuardAura and m_GuardLoopSE with guard defence, so an aura already started
			// there is reused.
			m_GuardAura = CreateEffectOneShot( null, "heta_hate_circle01a", GetViewPosition() );
			m_GuardLoopSE = m_Player.PlayBTLoopSE( eBTSEID.SE_BT_skill_2 );
		}

		// The aura time is set whether or not a new aura was made just now.
		m_ProvocationAuraTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ProvocationAuraUpdate()
	{
		if( m_ProvocationAuraTime > 0 )
		{
			m_ProvocationAuraTime -= m_AppManagerInstance.FixedDeltaTime;
			if( m_ProvocationAuraTime <= 0.0f ){
				// When the time runs out, ProvocationAuraClear ends the shared aura and sound.
				ProvocationAuraClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ProvocationAuraClear()
	{
		m_ProvocationAuraTime = 0;

		// 挑発範囲エフェクトクリア
		if( m_GuardAura )
		{
			// Because the aura is shared, this also ends the visual started by
			// SetGuardDefenceUpTime, while m_GuardDefenceTime itself is left unchanged.
			m_GuardAura.GetComponent<Animator>().SetBool( "end", true );
			m_GuardAura = null;
			if( m_GuardLoopSE )
			{
				m_GuardLoopSE.Stop();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetProvocationAuraTimeClear()
	{
		// Only the time is zeroed; the shared aura and its loop sound keep running until
		// GuardDefenceClear or ProvocationAuraClear ends them.
		m_ProvocationAuraTime = 0;
	}

	// ----------------------------------------
	//
	// @brief 挑発状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetProvocationTime( float _time, float _value )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_ProvocationTime > 0 ){ return; }

		// 挑発範囲エフェクトがまだなければ挑発演出を出す
		if( m_ProvocationAura == null ){
			// The mark is placed at the head view position rather than the body position used by
			// the other effects.
			m_ProvocationAura = CreateEffectOneShot( null, "heta_target01a", GetViewPosHead() );
		}

		// The hate line needs a current target; without one, provocation starts with no line.
		if( m_HateLine == null && m_TargetUnit != null )
		{
			Vector3 playerpos = GetViewPosition();
			playerpos = m_TargetUnit.GetViewPosition();
			// The line starts from the target's view position, uses the tap-skill damage range,
			// and gets a fixed speed argument of 50.
			m_HateLine = CreateSkill( SkillType.EF_HATE_LINE, this, m_TargetUnit, playerpos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, 50.0f );
		}

		m_ProvocationTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ProvocationUdate()
	{
		if( m_ProvocationTime > 0 )
		{
			m_ProvocationTime -= m_AppManagerInstance.FixedDeltaTime;
			if( m_ProvocationTime <= 0.0f ){
				// ProvocationClear sets m_ProvocationAura to null, so the position update below is
				// skipped on the call that ends the state.
				ProvocationClear();
			}

			// 挑発範囲演出がまだ残っていたら、座標更新
			if( m_ProvocationAura )
			{
				// Keeps the mark with the unit: x and y come from the head view position and z
				// from the body view position.
				Vector3 pos = GetViewPosHead();
				pos.z = GetViewPosition().z;
				m_ProvocationAura.transform.localPosition = pos;
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ProvocationClear()
	{
		// Ending provocation also calls SetMoveState and drops the target, like the start of a
		// stun or confusion.
		SetMoveState();
		m_TargetUnit = null;
		m_ProvocationTime = 0;

		// 挑発範囲演出クリア
		if( m_ProvocationAura )
		{
			// The mark is ended through its Animator "end" flag and the reference is dropped.
			m_ProvocationAura.GetComponent<Animator>().SetBool( "end", true );
			m_ProvocationAura = null;
		}

		if( m_HateLine != null )
		{
			// The hate line's loop effect is removed and its reference cleared, so the next
			// provocation can create a fresh one.
			m_HateLine.DelLoopEffect();
			m_HateLine = null;
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetProvocationTimeClear()
	{
		// Only zeroes the time; the mark and hate line stay, and ProvocationUdate no longer runs
		// its body, so nothing moves or removes them.
		m_ProvocationTime = 0;
	}

	// ----------------------------------------
	//
	// @brief 挑発状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsProvocation()
	{
		// GuardDefenceUpdate reads this on each opponent unit to decide whether a guard aura stays
		// visible.
		return m_ProvocationTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 敵回避状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetAvoidanceTime( float _time )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_AvoidanceTime > 0 ){ return; }

		// No resistance check and no visual; only the timer is set.
		m_AvoidanceTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void AvoidanceUpdate()
	{
		if( m_AvoidanceTime > 0 )
		{
			m_AvoidanceTime -= m_AppManagerInstance.FixedDeltaTime;
			if( m_AvoidanceTime <= 0.0f ){
				// Avoidance ends as soon as the time reaches zero or below.
				AvoidanceClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void AvoidanceClear()
	{
		// AvoidanceClear and SetAvoidanceTimeClear both only zero the time.
		m_AvoidanceTime = 0;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetAvoidanceTimeClear()
	{
		m_AvoidanceTime = 0;
	}

	// ----------------------------------------
	//
	// @brief 敵回避状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsAvoidance()
	{
		return m_AvoidanceTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief アイテム攻撃力下げ状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetItemAttackDownTime( float _time, float _value )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_ItemAttackDownTime > 0 ){ return; }

		m_ItemAttackDownTime = _time;
		// The reduction value is kept after the state ends; only the time is reset by the Clear
		// methods.
		m_ItemAttackDownValue = _value;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ItemAttackDownUpdate()
	{
		if( m_ItemAttackDownTime > 0 )
		{
			m_ItemAttackDownTime -= m_AppManagerInstance.FixedDeltaTime;
			if( m_ItemAttackDownTime <= 0.0f ){
				// The time alone decides when the reduction stops counting as active.
				ItemAttackDownClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ItemAttackDownClear()
	{
		m_ItemAttackDownTime = 0;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetItemAttackDownTimeClear()
	{
		m_ItemAttackDownTime = 0;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public float GetItemAttackDown()
	{
		// Returns the stored value whether or not the state is active; check IsItemAttackDown
		// first.
		return m_ItemAttackDownValue;
	}

	// ----------------------------------------
	//
	// @brief アイテム攻撃力下げ状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsItemAttackDown()
	{
		return m_ItemAttackDownTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetFlare( float _time )
	{
		// Nothing happens while m_FlareAura already exists, so later calls do not change the
		// animation speed.
		if( m_FlareAura == null )
		{
			m_FlareAura = CreateSkill( SkillType.EF_FLARE_AURA, this, null, GetViewPosBody(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed );
			if( _time == 0 ){
				// A time of 0 is replaced by 1, which keeps the division below from dividing by
				// zero.
				_time = 1f;
			}
			// The speed is the inverse of the time, so the animation spans _time seconds; for
			// example a time of 4 gives speed 0.25.
			m_FlareAura.GetEffect(0).GetComponent<Animator>().SetFloat( "speed", 1.0f / _time );
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void FlareClear()
	{
		if( m_FlareAura )
		{
			// Only the loop effect is removed; m_FlareAura keeps its reference.
			m_FlareAura.DelLoopEffect();
		}
	}

	// ----------------------------------------
	//
	// @brief 行動不能（混乱）状態にセットする
	//
	// @param _time - 状態にかかるターン数
	//
	// @retval
	//
	// ----------------------------------------
	public void SetConfusionTime( float _time )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_ConfusionTime > 0 ){ return; }

		// 混乱耐性無しか
		if( (m_CurrentUnitParam.m_ResistanceAttr & ResistanceAttr.CONFUSION) != 0 ){
			return;
		}

		// 状態にかかるターンに１度、すでに行動中かディレイをかける
		if( m_ConfusionTime <= 0.0f )
		{
			m_ConfusionCount = 1.0f;
			// Starting confusion calls SetMoveState and drops the current target so the unit stops
			// what it was doing.
			SetMoveState();
			m_TargetUnit = null;
		}

		// 行動不能演出サーバントスキルを出す
		if( m_StateConfusionSkill == null ){
			// The loop sound starts only together with the visual, so a unit that already has the
			// visual gets no second sound.
			m_ConfusionSE = PlayBTLoopSE( eBTSEID.SE_BT_skill_404_damage_L );
			m_StateConfusionSkill = CreateSkill( SkillType.EF_STATE_CONFUSION, this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed );
		}

		m_ConfusionTime = _time;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ConfusionUpdate()
	{
		if( m_ConfusionTime > 0.0f )
		{
			m_ConfusionTime -= m_AppManagerInstance.FixedDeltaTime;
			m_ConfusionCount -= m_AppManagerInstance.FixedDeltaTime;

			if( m_ConfusionCount <= 0.0f ){
				// Same one-second cycle as the paralysis and stun counts.
				m_ConfusionCount = 1.0f;
			}

			if( m_ConfusionTime <= 0 ){
				// Confusion ends when its time reaches zero or below.
				ConfusionClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void ConfusionClear()
	{
		m_ConfusionTime = 0;

		// Ending confusion also resets the move state and target, so whatever the confused unit
		// was aiming at is dropped.
		SetMoveState();
		m_TargetUnit = null;

		// The count is zeroed here, unlike the paralysis and stun counts, which their Clear
		// methods leave alone.
		m_ConfusionCount = 0.0f;
		if( m_ConfusionSE )
		{
			// The sound is stopped and the reference dropped, so a repeated clear skips this
			// block.
			m_ConfusionSE.Stop();
			m_ConfusionSE = null;
		}

		// 行動不能演出サーバントスキルを消す
		if( m_StateConfusionSkill ){
			m_StateConfusionSkill.DelLoopEffect();
		}

		// 混乱で攻撃予定ユニットを解除する
		m_Player.ClearTargetUnitSub( m_Player.GetMyTeam().GetBattleUnitList(), this );
		// The opponent team's list is passed as well, so both sides are handled along with this
		// unit.
		m_Player.ClearTargetUnitSub( m_Player.GetOpponentTeam().GetBattleUnitList(), this );
	}

	private bool IsHealUnit()
	{
		// True only for units whose attack type is AttackType.HEAL.
		return ( m_CurrentUnitParam.m_AttackType == AttackType.HEAL );
	}

	// ----------------------------------------
	//
	// @brief 行動不能（混乱）状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsConfusion()
	{
		return m_ConfusionTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief 攻撃力アップ状態にセットする
	//
	// @param _time - 状態にかかるターン数
	// @param _value - 攻撃力アップ値
	//
	// @retval
	//
	// ----------------------------------------
	public void SetContinuationAttackPowerUp( bool _flg, float _value )
	{
		// Stores a standing attack-up setting with no timer; IsAttackPowerUp reads the separate
		// exec flag, not this one.
		m_StateContinuationAttackPowerUpFlag = _flg;
		m_StateContinuationAttackPowerUpValue = _value;
	}

	// ----------------------------------------
	//
	// @brief 攻撃力アップ状態にセットする
	//
	// @param _time - 状態にかかるターン数
	// @param _value - 攻撃力アップ値
	//
	// @retval
	//
	// ----------------------------------------
	public void SetAttackPowerUpTime( float _time, float _value )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// There is no already-active check here, so a new call refreshes both time and value; the
		// count resets only when the time is exactly 0.
		if( m_AttackPowerUpTime == 0 )
		{
			m_AttackPowerUpCount = 0.0f;
		}

		// 攻撃力アップ状態演出サーバントスキルを出す
		if( m_StateAttackPowerUpAura == null )
		{
			// The aura type follows m_StatePosType: BOTTOM picks B, BOTTOM_BIG picks C, and
			// anything else keeps A.
			SkillType skill_type = SkillType.EF_STATE_ATTACK_POWERUP_A;
			if( m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM )
			{
				skill_type = SkillType.EF_STATE_ATTACK_POWERUP_B;
			}
			if( m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM_BIG )
			{
				skill_type = SkillType.EF_STATE_ATTACK_POWERUP_C;
			}
			// The damage range is fixed at 2 rather than taken from the unit parameters.
			m_StateAttackPowerUpAura = CreateSkill( skill_type, this, null, GetViewPosition(), 2f, m_CurrentUnitParam.m_AttackThrowSpeed ); 
		}

		m_AttackPowerUpTime = _time;
		// The time and correction value are stored last.
		m_AttackPowerUpCorrectValue = _value;
	}

	// ----------------------------------------
	//
	// @brief 攻撃力アップ状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsAttackPowerUp()
	{
		// True while the timer runs or while the exec flag is set, so a standing attack-up counts
		// even with no time left.
		return m_AttackPowerUpTime > 0 || m_StateContinuationAttackPowerUpExecFlag ? true : false;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void AttackPowerUpUpdate()
	{
		if( m_AttackPowerUpTime > 0.0f )
		{
			m_AttackPowerUpTime -= m_AppManagerInstance.FixedDeltaTime;

			if( m_AttackPowerUpTime <= 0.0f ){
				AttackPowerUpClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void AttackPowerUpClear()
	{
		m_AttackPowerUpTime = 0;
		// The correction value goes back to 1.0 when the state ends.
		SetAttackPowerUpCorrectValue( 1.0f );

		if( m_StateAttackPowerUpAura ){
			m_StateAttackPowerUpAura.DelLoopEffect();
		}
	}	

	// ----------------------------------------
	//
	// @brief 攻撃力アップ補正値を変化させる
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetAttackPowerUpCorrectValue( float _value )
	{
		m_AttackPowerUpCorrectValue = _value;
	}

	// ----------------------------------------
	//
	// @brief 攻撃力アップ補正値を変化させる
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public float GetAttackPowerUpCorrectValue()
	{
		return m_AttackPowerUpCorrectValue;
	}

	// ----------------------------------------
	//
	// @brief 攻撃力ダウン状態にセットする
	//
	// @param _time - 状態にかかるターン数
	// @param _value - 攻撃力ダウン値
	//
	// @retval
	//
	// ----------------------------------------
	public void SetContinuationAttackPowerDown( bool _flg, float _value )
	{
		m_StateContinuationAttackPowerDownFlag = _flg;
		m_StateContinuationAttackPowerDownValue = _value;
	}

	// ----------------------------------------
	//
	// @brief 攻撃力ダウン状態にセットする
	//
	// @param _time - 状態にかかるターン数
	// @param _value - 攻撃力ダウン値
	//
	// @retval
	//
	// ----------------------------------------
	public void SetAttackPowerDownTime( float _time, float _value )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// すでに状態にかかっていたら更新しない
		if( m_AttackPowerDownTime > 0 ){ return; }

		// After the early return above, the time here is zero or below, and only an exact 0 resets
		// the count.
		if( m_AttackPowerDownTime == 0 )
		{
			m_AttackPowerDownCount = 0.0f;
		}

		// 攻撃力ダウン状態演出サーバントスキルを出す
		if( m_StateAttackPowerDownAura == null )
		{
			// Unlike attack-up, one aura type is used regardless of the unit's state position
			// type.
			m_StateAttackPowerDownAura =  CreateSkill( SkillType.EF_STATE_ATTACK_POWERDOWN, this, null, GetViewPosition(), 2f, m_CurrentUnitParam.m_AttackThrowSpeed );
		}

		m_AttackPowerDownTime = _time;
		// Unlike SetAttackPowerUpTime, a running attack-down is not refreshed by a new call.
		m_AttackPowerDownCorrectValue = _value;
	}

	// ----------------------------------------
	//
	// @brief 攻撃力ダウン状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsAttackPowerDown()
	{
		// Also true while the standing attack-down exec flag is set.
		return m_AttackPowerDownTime > 0 || m_StateContinuationAttackPowerDownExecFlag ? true : false;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void AttackPowerDownUpdate()
	{
		if( m_AttackPowerDownTime > 0.0f )
		{
			m_AttackPowerDownTime -= m_AppManagerInstance.FixedDeltaTime;

			if( m_AttackPowerDownTime <= 0.0f ){
				AttackPowerDownClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void AttackPowerDownClear()
	{
		m_AttackPowerDownTime = 0;
		// The attack-down correction value returns to 1.0 before the aura loop is removed.
		SetAttackPowerDownCorrectValue( 1.0f );

		if( m_StateAttackPowerDownAura ){
			m_StateAttackPowerDownAura.DelLoopEffect();
		}
	}	

	// ----------------------------------------
	//
	// @brief 攻撃力ダウン補正値を変化させる
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetAttackPowerDownCorrectValue( float _value )
	{
		m_AttackPowerDownCorrectValue = _value;
	}

	// ----------------------------------------
	//
	// @brief 攻撃力ダウン補正値を変化させる
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public float GetAttackPowerDownCorrectValue()
	{
		return m_AttackPowerDownCorrectValue;
	}

	// ----------------------------------------
	//
	// @brief 魔力アップ状態にセットする
	//
	// @param _time - 状態にかかるターン数
	// @param _value - 魔力アップ値
	//
	// @retval
	//
	// ----------------------------------------
	public void SetMagicPowerUpTime( float _time, float _value )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_MagicPowerUpTime > 0 ){ return; }

		// After the already-active check, the count is reset only when the time is exactly 0.
		if( m_MagicPowerUpTime == 0 )
		{
			m_MagicPowerUpCount = 0.0f;
		}

		m_MagicPowerUpTime = _time;
		// Magic power-up has no visual; the value is written straight into m_MagicCorrectValue.
		m_MagicCorrectValue = _value;
	}

	// ----------------------------------------
	//
	// @brief 魔力アップ状態かどうか
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public bool IsMagicPowerUp()
	{
		return m_MagicPowerUpTime > 0 ? true : false;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public float GetMagicPowerUpTime()
	{
		// Returns the remaining time itself; IsMagicPowerUp tests it against zero.
		return m_MagicPowerUpTime;
	}	

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public float GetMagicPowerUpValue()
	{
		return m_MagicCorrectValue;
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void MagicPowerUpUpdate()
	{
		if( m_MagicPowerUpTime > 0.0f )
		{
			m_MagicPowerUpTime -= m_AppManagerInstance.FixedDeltaTime;

			if( m_MagicPowerUpTime <= 0.0f ){
				MagicPowerUpClear();
			}
		}
	}

	// ----------------------------------------
	//
	// @brief
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void MagicPowerUpClear()
	{
		m_MagicPowerUpTime = 0;
		// The correction value is reset to 1.0 through SetMagicCorrectValue when the state ends.
		SetMagicCorrectValue( 1.0f );
	}	

	// ----------------------------------------
	//
	// @brief 魔力アップ補正値を変化させる
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public void SetMagicCorrectValue( float _value )
	{
		m_MagicCorrectValue = _value;
	}

	// ----------------------------------------
	//
	// @brief 魔力アップ補正値を変化させる
	//
	// @param
	//
	// @retval
	//
	// ----------------------------------------
	public float GetMagicCorrectValue()
	{
		return m_MagicCorrectValue;
	}

	// ----------------------------------------
	//
	// @brief 瀕死時攻撃力アップ状態にセットする　
	//
	// @param _time - 状態にかかるターン数
	// @param _value - 攻撃力アップ値
	//
	// @retval
	//
	// ----------------------------------------
	public void SetDyingAttackPowerUpTime( float _time, float _timing, float _heal_value, float _attack_value, float _king_attack_value )
	{
		// 死亡状態なら無視
		if( IsStone() || IsGhost() ){ return; }

		// 既に状態にかかっていたら、無視
		if( m_DyingAttackPowerUpTime > 0 ){ return; }

		if( m_DyingAttackPowerUpTime <= 0.0f ){
			m_DyingAttackPowerUpCount = 1.0f;
		}

		// 攻撃力アップ状態演出サーバントスキルを出す
		if( m_StateDyingPowerUpAura == null )
		{
			m_StateDyingPowerUpAura = CreateSkill( SkillType.EF_SUPPORT_ATTACK_AURA, this, null, GetViewPosition(), 2f, m_CurrentUnitParam.m_AttackThrowSpeed );
		}

		m_DyingAttackPowerUpTime = _time;
		// The count set to 1.0 above is overwritten here, so the count starts at _timing.
		m_DyingAttackPowerUpCount = _timing;
		m_DyingAttackPowerUpTiming = _timing;
		m_DyingAttackPowerUpHealValue = _heal_value;
		// A king unit gets _king_attack_value and any other unit gets _attack_value, as decided by
		// IsKing.
		m_DyingAttackPowerUpAttackValue = ( IsKing() == true ) ? _king_attack_value : _attack_value;
	}
}
