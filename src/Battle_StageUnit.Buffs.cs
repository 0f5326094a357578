/*
 * Timed status effects on a battle unit are kept here: each effect has a Set method that starts a
 * countdown and its looping visual, an Update method that subtracts FixedDeltaTime per tick, and a
 * Clear method that zeroes the timer and stops the visual. CalcImpact runs every effect's Update
 * in a fixed order, then handles life drain, tap timers and knockback movement. GetTargetUnit
 * picks the nearest valid enemy or ally, falling back to a boss in story or event battles.
 * GetMoveSpeed, UnitMoveCalc and UnitJumpCalc turn the active effects into per-tick movement and
 * facing.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject
{
    /// <summary>
    /// Runs once per tick from CalcImpact. While the effect lasts, m_DyingAttackPowerUpCount counts
    /// down to each pulse. Each pulse heals and raises attack, then the count resets to
    /// m_DyingAttackPowerUpTiming. With a timing of 2 and a duration of 10, roughly five pulses
    /// fire before the effect ends.
    /// </summary>
    public void DyingAttackPowerUpUpdate()
    {
        //瀕死前攻撃力アップ
        if (m_DyingAttackPowerUpTime > 0)
        {
            // Both timers are decremented on the same tick, so the final pulse can land on the
            // tick the effect expires, because that pulse is checked before expiry.
            m_DyingAttackPowerUpTime -= m_AppManagerInstance.FixedDeltaTime;
            m_DyingAttackPowerUpCount -= m_AppManagerInstance.FixedDeltaTime;
            if (m_DyingAttackPowerUpCount <= 0)
            {
                CreateEffectOneShot(null, "siga_heal_receive01a", GetViewPosition());
                //ヒール
                SetHeal(m_DyingAttackPowerUpHealValue);
                //攻撃力アップ
                m_PowerupAdj += m_DyingAttackPowerUpAttackValue;
                m_DyingAttackPowerUpCount = m_DyingAttackPowerUpTiming;
            }

            if (m_DyingAttackPowerUpTime <= 0)
            {
                // Expiry goes through the full clear, so the aura's loop effect is also stopped.
                DyingAttackPowerUpClear();
            }
        }
    }

    /// <summary>
    /// 瀕死時攻撃力アップクリア
    /// </summary>
    public void DyingAttackPowerUpClear()
    {
        // Zeroing both timers makes IsDyingAttackPowerUp return false and stops further pulses in
        // DyingAttackPowerUpUpdate.
        m_DyingAttackPowerUpTime = 0f;
        m_DyingAttackPowerUpCount = 0f;
        if (m_StateDyingPowerUpAura)
        {
            m_StateDyingPowerUpAura.DelLoopEffect();
        }
    }

    /// <summary>
    /// 瀕死時攻撃力アップ回復完了
    /// </summary>
    public void DyingAttackPowerUpTimeClear()
    {
        // Unlike DyingAttackPowerUpClear, this resets only the timers and leaves
        // m_StateDyingPowerUpAura's loop effect running.
        m_DyingAttackPowerUpTime = 0f;
        m_DyingAttackPowerUpCount = 0f;
    }

    /// <summary>
    /// 瀕死時攻撃力アップチェック
    /// </summary>
    /// <returns></returns>
    public bool IsDyingAttackPowerUp()
    {
        return m_DyingAttackPowerUpTime > 0;
    }

    /// <summary>
    /// Only stores the flag and value. IsSpeedDown reads m_StateContinuationSpeedDownExecFlag, a
    /// separate field that this setter does not touch.
    /// </summary>
    public void SetContinuationSpeedDown(bool _flg, float _value)
    {
        m_StateContinuationSpeedDownFlag = _flg;
        m_StateContinuationSpeedDownValue = _value;
    }

    /// <summary>
    /// スピードダウンセット
    /// </summary>
    /// <param name="_time"></param>
    public void SetSpeedDownTime(float _time, float _value)
    {
        // Every timed Set method in this file begins with the same two guards, so petrified and
        // ghost units never receive these effects.
        if (IsStone())  //石化
        {
            return;
        }
        if (IsGhost())  //亡霊
        {
            return;
        }

        // An effect that is already running is not refreshed or stacked: a second call during the
        // countdown is ignored, and its time and value are discarded.
        if (m_SpeedDownTime > 0.0f)
        {
            return;
        }
        // ResistanceAttr is a bit field, so a unit resists slow if its SPEEDDOWN bit is set,
        // whatever other resistance bits are also set.
        if ((m_CurrentUnitParam.m_ResistanceAttr & ResistanceAttr.SPEEDDOWN) != 0)
        {
            return;
        }

        SetColorAnim(ColorAnim.SLOW_ON);

        // The aura and its looping sound are created only while no aura reference is held.
        // SpeedDownClear stops the aura's loop but keeps the reference, so a later slow reuses the
        // existing aura object.
        if (m_StateSpeedDownAura == null)
        {
            m_SpeedDownSE = PlayBTLoopSE(eBTSEID.SE_BT_skill_116_damage_L);
            m_StateSpeedDownAura = CreateSkill(SkillType.EF_STATE_SPEEDDOWN, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
        }
        // GetMoveSpeed uses m_SpeedDownValue as a multiplier, so a value of 0.5 halves movement
        // while the slow lasts.
        m_SpeedDownTime = _time;
        m_SpeedDownValue = _value;
    }

    /// <summary>
    /// スピードダウンオンチェック
    /// </summary>
    /// <returns></returns>
    public float GetSpeedDownTime()
    {
        return m_SpeedDownTime;
    }

    /// <summary>
    /// スピードダウンオンチェック
    /// </summary>
    /// <returns></returns>
    public bool IsSpeedDown()
    {
        // True either while the timed slow is counting down or while the continuation exec flag is
        // set, so a continuation slow needs no timer.
        return (m_SpeedDownTime > 0.0f || m_StateContinuationSpeedDownExecFlag);
    }

    public void SpeedDownUpdate()
    {
        if (m_SpeedDownTime > 0.0f)
        {
            // The timer can drop below zero on the last tick. The clear below then snaps it back
            // to exactly zero.
            m_SpeedDownTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_SpeedDownTime <= 0f)
            {
                SpeedDownClear();
            }
        }
    }

    /// <summary>
    /// スピードダウン回復完了
    /// </summary>
    public void SpeedDownClear()
    {
        // This clear runs both on natural expiry and when called directly. The sound is stopped
        // and its reference nulled so that a later SetSpeedDownTime plays a fresh loop.
        m_SpeedDownTime = 0f;
        SetColorAnim(ColorAnim.SLOW_OFF);
        if (m_SpeedDownSE)
        {
            m_SpeedDownSE.Stop();
            m_SpeedDownSE = null;
        }
        if (m_StateSpeedDownAura)
        {
            m_StateSpeedDownAura.DelLoopEffect();
        }
    }

    /// <summary>
    /// This follows the same pattern as the other timed effects, but there is no resistance check
    /// and no stored value: only the duration is kept.
    /// </summary>
    public void SetReflectionTime(float _time)
    {
        if (IsStone())  //石化
        {
            return;
        }
        if (IsGhost())  //亡霊
        {
            return;
        }
        if (m_ReflectionTime > 0.0f)
        {
            return;
        }

        if (m_StateReflectionAura == null)
        {
            m_StateReflectionAura = CreateSkill(SkillType.EF_MIRROR_AURA, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
        }
        m_ReflectionTime = _time;
    }

    /// <summary>
    /// 反射オンチェック
    /// </summary>
    /// <returns></returns>
    public float GetReflectionTime()
    {
        return m_ReflectionTime;
    }

    /// <summary>
    /// 反射オンチェック
    /// </summary>
    /// <returns></returns>
    public bool IsReflection()
    {
        // IsReflection is driven only by the timer; there is no continuation variant for
        // reflection.
        return m_ReflectionTime > 0.0f;
    }

    /// <summary>
    /// 反射アップデート
    /// </summary>
    public void ReflectionUpdate()
    {
        if (m_ReflectionTime > 0.0f)
        {
            m_ReflectionTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_ReflectionTime <= 0f)
            {
                ReflectionClear();
            }
        }
    }

    /// <summary>
    /// 反射回復完了
    /// </summary>
    public void ReflectionClear()
    {
        // Only the timer is reset. m_StateReflectionAura keeps its reference after its loop effect
        // is removed.
        m_ReflectionTime = 0f;
        if (m_StateReflectionAura)
        {
            m_StateReflectionAura.DelLoopEffect();
        }
    }

    /// <summary>
    /// コストセット
    /// </summary>
    /// <param name="_time"></param>
    public void SetCostTime(float _time)
    {
        // Unlike the status effects, this is not blocked by petrification or ghost state. It is
        // only blocked while a previous cost timer is still running.
        if (m_CostTime > 0.0f)
        {
            return;
        }
        if (m_CostAura == null)
        {
            // The aura's range argument is the unit's tap-skill damage range instead of the fixed
            // 2.0 used by the status auras, and its speed argument is zero.
            m_CostAura = CreateSkill(SkillType.EF_TAP_SKILL_COST, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0f);
        }
        m_CostTime = _time;
    }

    /// <summary>
    /// This is the same countdown-then-clear cycle as the other effects, and it is driven by
    /// CalcImpact.
    /// </summary>
    public void CostUpdate()
    {
        if (m_CostTime > 0.0f)
        {
            m_CostTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_CostTime <= 0f)
            {
                CostClear();
            }
        }
    }

    /// <summary>
    /// コスト回復完了
    /// </summary>
    public void CostClear()
    {
        m_CostTime = 0f;
        if (m_CostAura)
        {
            m_CostAura.DelLoopEffect();
        }
    }

    /// <summary>
    /// The mark is created once and kept until TargetMarkClear. Repeated calls while a mark exists
    /// do nothing.
    /// </summary>
    public void SetTargetMark()
    {
        if (m_TargetMark == null)
        {
            m_TargetMark = CreateSkill(SkillType.EF_TARGET_MARK, this, null, GetViewPosBody(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed);

            if (m_CurrentUnitParam.m_SizeType == SizeType.SMALL)
            {
                // Small units switch the mark's Animator to its "small" variant by setting the
                // "small" bool on the first effect's Animator.
                m_TargetMark.GetEffect(0).GetComponent<Animator>().SetBool("small", true);
            }
        }
    }

    public void TargetMarkClear()
    {
        // The reference is nulled after its loop is removed, so the next SetTargetMark builds a
        // new mark. This differs from the status auras, which keep their reference.
        if (m_TargetMark)
        {
            m_TargetMark.DelLoopEffect();
            m_TargetMark = null;
        }
    }

    /// <summary>
    /// This uses the same SkillType.EF_TARGET_MARK effect as SetTargetMark but is tracked in its
    /// own field, so heal and attack marks can exist at the same time and be cleared separately.
    /// </summary>
    public void SetHealTargetMark()
    {
        if (m_HealTargetMark == null)
        {
            m_HealTargetMark = CreateSkill(SkillType.EF_TARGET_MARK, this, null, GetViewPosBody(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed);

            if (m_CurrentUnitParam.m_SizeType == SizeType.SMALL)
            {
                m_HealTargetMark.GetEffect(0).GetComponent<Animator>().SetBool("small", true);
            }
        }
    }

    public void HealTargetMarkClear()
    {
        if (m_HealTargetMark)
        {
            m_HealTargetMark.DelLoopEffect();
            m_HealTargetMark = null;
        }
    }

    /// <summary>
    /// This is the guard counterpart of the two mark setters above. It uses the same effect type
    /// and the same small-size Animator switch.
    /// </summary>
    public void SetGuardTargetMark()
    {
        if (m_GuardTargetMark == null)
        {
            m_GuardTargetMark = CreateSkill(SkillType.EF_TARGET_MARK, this, null, GetViewPosBody(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed);

            if (m_CurrentUnitParam.m_SizeType == SizeType.SMALL)
            {
                m_GuardTargetMark.GetEffect(0).GetComponent<Animator>().SetBool("small", true);
            }
        }
    }

    /// <summary>
    /// Nulling the reference lets SetGuardTargetMark create a new mark next time.
    /// </summary>
    public void GuardTargetMarkClear()
    {
        if (m_GuardTargetMark)
        {
            m_GuardTargetMark.DelLoopEffect();
            m_GuardTargetMark = null;
        }
    }

    /// <summary>
    /// 防御力アップセット
    /// </summary>
    /// <param name="_time"></param>
    public void SetDefenceUpTime(float _time, float _value)
    {
        if (IsStone())  //石化
        {
            return;
        }
        if (IsGhost())  //亡霊
        {
            return;
        }
        if (m_DefenceUpTime > 0.0f)
        {
            return;
        }

        // The aura variant follows the unit's StatePosType: BOTTOM selects B, BOTTOM_BIG selects
        // C, and any other value keeps A.
        if (m_StateDefenceUpAura == null)
        {
            SkillType type = SkillType.EF_STATE_DEFENSE_POWERUP_A;
            if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM)
            {
                type = SkillType.EF_STATE_DEFENSE_POWERUP_B;
            }
            if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM_BIG)
            {
                type = SkillType.EF_STATE_DEFENSE_POWERUP_C;
            }
            m_StateDefenceUpAura = CreateSkill(type, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
        }
        // m_DefenceUpValue is read through GetDefenceUp, and DefenceUpClear zeroes it again.
        m_DefenceUpTime = _time;
        m_DefenceUpValue = _value;
    }

    /// <summary>
    /// 防御力アップオンチェック
    /// </summary>
    /// <returns></returns>
    public float GetDefenceUpTime()
    {
        return m_DefenceUpTime;
    }

    public void DefenceUpUpdate()
    {
        if (m_DefenceUpTime > 0.0f)
        {
            m_DefenceUpTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_DefenceUpTime <= 0f)
            {
                DefenceUpClear();
            }
        }
    }

    /// <summary>
    /// 防御力アップ回復完了
    /// </summary>
    public void DefenceUpClear()
    {
        // The value is also zeroed here, so GetDefenceUp returns 0 once the buff ends. The speed
        // and attack-speed clears keep their old values instead.
        m_DefenceUpTime = 0f;
        m_DefenceUpValue = 0f;
        if (m_StateDefenceUpAura)
        {
            m_StateDefenceUpAura.DelLoopEffect();
        }
    }

    /// <summary>
    /// 防御力アップ取得
    /// </summary>
    /// <returns></returns>
    public float GetDefenceUp()
    {
        return m_DefenceUpValue;
    }

    /// <summary>
    /// 防御力アップオンチェック
    /// </summary>
    /// <returns></returns>
    public bool IsDefenceUp()
    {
        return (m_DefenceUpTime > 0.0f);
    }

    /// <summary>
    /// This stores the continuation speed-up settings only. IsSpeedUp tests
    /// m_StateContinuationSpeedUpExecFlag, which this method does not set.
    /// </summary>
    public void SetContinuationSpeedUp(bool _flg, float _value)
    {
        m_StateContinuationSpeedUpFlag = _flg;
        m_StateContinuationSpeedUpValue = _value;
    }

    /// <summary>
    /// スピードアップセット
    /// </summary>
    /// <param name="_time"></param>
    public void SetSpeedUpTime(float _time, float _value)
    {
        if (IsStone())  //石化
        {
            return;
        }
        if (IsGhost())  //亡霊
        {
            return;
        }

        if (m_SpeedUpTime > 0.0f)
        {
            return;
        }

        // The aura variant is chosen from StatePosType in the same way as the defence aura: BOTTOM
        // gives B, BOTTOM_BIG gives C, and anything else gives A.
        if (m_StateSpeedUpAura == null)
        {
            SkillType type = SkillType.EF_STATE_SPEEDUP_A;
            if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM)
            {
                type = SkillType.EF_STATE_SPEEDUP_B;
            }
            if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM_BIG)
            {
                type = SkillType.EF_STATE_SPEEDUP_C;
            }
            m_StateSpeedUpAura = CreateSkill(type, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
        }
        m_SpeedUpTime = _time;
        m_SpeedUpValue = _value;
    }

    /// <summary>
    /// スピードアップオンチェック
    /// </summary>
    /// <returns></returns>
    public float GetSpeedUpTime()
    {
        return m_SpeedUpTime;
    }

    /// <summary>
    /// スピードアップオンチェック
    /// </summary>
    /// <returns></returns>
    public bool IsSpeedUp()
    {
        // When IsSpeedUp is true only because of the continuation exec flag, GetMoveSpeed still
        // multiplies by m_SpeedUpValue, which keeps whatever value was last set.
        return (m_SpeedUpTime > 0.0f || m_StateContinuationSpeedUpExecFlag);
    }

    public void SpeedUpUpdate()
    {
        if (m_SpeedUpTime > 0.0f)
        {
            m_SpeedUpTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_SpeedUpTime <= 0f)
            {
                SpeedUpClear();
            }
        }
    }

    /// <summary>
    /// スピードアップ回復完了
    /// </summary>
    public void SpeedUpClear()
    {
        // m_SpeedUpValue is left unchanged, so it is applied again whenever IsSpeedUp becomes true
        // through the continuation flag.
        m_SpeedUpTime = 0f;
        if (m_StateSpeedUpAura)
        {
            m_StateSpeedUpAura.DelLoopEffect();
        }
    }

    /// <summary>
    /// This stores the continuation attack-speed settings. The stored value also scales
    /// GetAttackSpeedUpValue, whether or not the flag is set.
    /// </summary>
    public void SetContinuationAttackSpeedUp(bool _flg, float _value)
    {
        m_StateContinuationAttackSpeedUpFlag = _flg;
        m_StateContinuationAttackSpeedUpValue = _value;
    }

    /// <summary>
    /// 攻撃スピードアップセット
    /// </summary>
    /// <param name="_time"></param>
    public void SetAttackSpeedUpTime(float _time, float _value)
    {
        if (IsStone())  //石化
        {
            return;
        }
        if (IsGhost())  //亡霊
        {
            return;
        }

        if (m_AttackSpeedUpTime > 0.0f)
        {
            return;
        }

        if (m_StateAttackSpeedUpAura == null)
        {
            SkillType type = SkillType.EF_STATE_ATTACK_SPEEDUP_A;
            if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM)
            {
                type = SkillType.EF_STATE_ATTACK_SPEEDUP_B;
            }
            if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM_BIG)
            {
                type = SkillType.EF_STATE_ATTACK_SPEEDUP_C;
            }
            m_StateAttackSpeedUpAura = CreateSkill(type, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
        }
        m_AttackSpeedUpTime = _time;
        m_AttackSpeedUpValue = _value;
    }

    /// <summary>
    /// 攻撃スピードアップオンチェック
    /// </summary>
    /// <returns></returns>
    public float GetAttackSpeedUpValue()
    {
        // The result is a product of the timed value and the continuation value. For example, 1.2
        // × 1.5 = 1.8. A continuation value of 0 makes the result 0 even while a timed buff is
        // running.
        return m_AttackSpeedUpValue * m_StateContinuationAttackSpeedUpValue;
    }

    /// <summary>
    /// 攻撃スピードアップオンチェック
    /// </summary>
    /// <returns></returns>
    public bool IsAttackSpeedUp()
    {
        // Either the timed buff or the continuation exec flag is enough for IsAttackSpeedUp to
        // return true.
        return (m_AttackSpeedUpTime > 0.0f || m_StateContinuationAttackSpeedUpExecFlag);
    }

    public void AttackSpeedUpUpdate()
    {
        if (m_AttackSpeedUpTime > 0.0f)
        {
            m_AttackSpeedUpTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_AttackSpeedUpTime <= 0f)
            {
                AttackSpeedUpClear();
            }
        }
    }

    /// <summary>
    /// 攻撃スピードアップ回復完了
    /// </summary>
    public void AttackSpeedUpClear()
    {
        m_AttackSpeedUpTime = 0f;
        if (m_StateAttackSpeedUpAura)
        {
            m_StateAttackSpeedUpAura.DelLoopEffect();
        }
    }

    /// <summary>
    /// This stores the continuation flag and value for attack-speed down. Nothing in this class
    /// reads the stored value; only the separate exec flag affects IsAttackSpeedDown.
    /// </summary>
    public void SetContinuationAttackSpeedDown(bool _flg, float _value)
    {
        m_StateContinuationAttackSpeedDownFlag = _flg;
        m_StateContinuationAttackSpeedDownValue = _value;
    }

    /// <summary>
    /// 攻撃スピードダウンセット
    /// </summary>
    /// <param name="_time"></param>
    public void SetAttackSpeedDownTime(float _time, float _value)
    {
        if (IsStone())  //石化
        {
            return;
        }
        if (IsGhost())  //亡霊
        {
            return;
        }
        if (m_AttackSpeedDownTime > 0.0f)
        {
            return;
        }

        // This effect has a single aura type for every StatePosType, unlike the attack-speed-up
        // aura.
        if (m_StateAttackSpeedDownAura == null)
        {
            m_StateAttackSpeedDownAura = CreateSkill(SkillType.EF_STATE_ATTACK_SPEEDDOWN, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
        }
        m_AttackSpeedDownTime = _time;
        m_AttackSpeedDownValue = _value;
    }

    /// <summary>
    /// 攻撃スピードダウンオンチェック
    /// </summary>
    /// <returns></returns>
    public float GetAttackSpeedDownValue()
    {
        // Unlike GetAttackSpeedUpValue, this returns the timed value alone. The continuation value
        // is not multiplied in.
        return m_AttackSpeedDownValue;
    }

    /// <summary>
    /// 攻撃スピードダウンオンチェック
    /// </summary>
    /// <returns></returns>
    public bool IsAttackSpeedDown()
    {
        return (m_AttackSpeedDownTime > 0.0f || m_StateContinuationAttackSpeedDownExecFlag);
    }

    public void AttackSpeedDownUpdate()
    {
        if (m_AttackSpeedDownTime > 0.0f)
        {
            m_AttackSpeedDownTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_AttackSpeedDownTime <= 0f)
            {
                AttackSpeedDownClear();
            }
        }
    }

    /// <summary>
    /// 攻撃スピードダウン回復完了
    /// </summary>
    public void AttackSpeedDownClear()
    {
        // Only the timer and the loop effect are reset. m_AttackSpeedDownValue keeps its last
        // value.
        m_AttackSpeedDownTime = 0f;
        if (m_StateAttackSpeedDownAura)
        {
            m_StateAttackSpeedDownAura.DelLoopEffect();
        }
    }

    /// <summary>
    /// 攻撃アップオーラセット
    /// </summary>
    /// <param name="_time"></param>
    public void SetPowerUpAuraTime(float _time)
    {
        // The attack-up aura stores only a duration. IsPowerUpAura reports whether it is active,
        // and no multiplier is stored here.
        if (IsStone())  //石化
        {
            return;
        }
        if (IsGhost())  //亡霊
        {
            return;
        }

        if (m_PowerUpAuraTime > 0.0f)
        {
            return;
        }

        // BOTTOM and BOTTOM_BIG units get the B and C variants of the aura; all other position
        // types get A.
        if (m_StateAttackPowerUpAura == null)
        {
            SkillType type = SkillType.EF_STATE_ATTACK_POWERUP_A;
            if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM)
            {
                type = SkillType.EF_STATE_ATTACK_POWERUP_B;
            }
            if (m_CurrentUnitParam.m_StatePosType == StatePosType.BOTTOM_BIG)
            {
                type = SkillType.EF_STATE_ATTACK_POWERUP_C;
            }
            m_StateAttackPowerUpAura = CreateSkill(type, this, null, GetViewPosition(), 2.0f, m_CurrentUnitParam.m_AttackThrowSpeed);
        }
        m_PowerUpAuraTime = _time;
    }

    /// <summary>
    /// 攻撃アップオーラオンチェック
    /// </summary>
    /// <returns></returns>
    public bool IsPowerUpAura()
    {
        return m_PowerUpAuraTime > 0.0f;
    }

    /// <summary>
    /// 攻撃アップオーラアップデート
    /// </summary>
    public void PowerUpAuraUpdate()
    {
        if (m_PowerUpAuraTime > 0.0f)
        {
            m_PowerUpAuraTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_PowerUpAuraTime <= 0f)
            {
                PowerUpAuraClear();
            }
        }
    }

    /// <summary>
    /// 攻撃アップオーラ回復完了
    /// </summary>
    public void PowerUpAuraClear()
    {
        // The aura reference is kept after its loop effect is removed, the same as the other
        // status auras.
        m_PowerUpAuraTime = 0f;
        if (m_StateAttackPowerUpAura)
        {
            m_StateAttackPowerUpAura.DelLoopEffect();
        }
    }


    /// <summary>
    /// Starts a damage-over-time effect. A timing of 0 means one immediate hit on this call and no
    /// further hits, because KamaitachiUpdate only deals damage when m_KamaitachiTiming is nonzero.
    /// A positive timing defers damage to the update loop.
    /// </summary>
    public void SetKamaitachiTime(float _time, float _timing, float _value, Battle_StageUnit _attack_unit)
    {
        if (IsStone())  //石化
        {
            return;
        }
        if (IsGhost())  //亡霊
        {
            return;
        }
        //かまいたち
        if (m_KamaitachiTime > 0.0f)
        {
            return;
        }

        if (_timing == 0)
        {
            // The attacker's unit ID is sent with the damage. A null attacker sends ID 0.
            int attack_unit_id = 0;
            if (_attack_unit != null)
            {
                attack_unit_id = _attack_unit.m_CurrentUnitParam.m_UnitID;
            }
            SetDamage(_value, true, false, false, true, true, _attack_unit, attack_unit_id);
        }

        // The count starts at zero, so the first KamaitachiUpdate tick already drives it below
        // zero. With timing 0.5 and a duration of 2, hits land on the first tick and then every
        // 0.5 seconds until the duration runs out.
        if (m_KamaitachiTime <= 0)
        {
            m_KamaitachiCount = 0;
        }
        m_KamaitachiTiming = _timing;
        m_KamaitachiValue = _value;
        m_KamaitachiTime = _time;
        // The attacker reference is kept so that every later tick credits the same unit in
        // SetDamage.
        m_KamaitachiUnit = _attack_unit;
    }

    /// <summary>
    /// かまいたちオンチェック
    /// </summary>
    /// <returns></returns>
    public float GetKamaitachiTime()
    {
        return m_KamaitachiTime;
    }

    public void KamaitachiUpdate()
    {
        //かまいたち
        if (m_KamaitachiTime > 0.0f)
        {
            m_KamaitachiTime -= m_AppManagerInstance.FixedDeltaTime;
            // Both timers are decremented every tick. When the timing is 0, the count keeps
            // falling without limit, but it is ignored.
            m_KamaitachiCount -= m_AppManagerInstance.FixedDeltaTime;
            if (m_KamaitachiCount <= 0)
            {
                if(m_KamaitachiTiming != 0)
                {
                    int attack_unit_id = 0;
                    if (m_KamaitachiUnit != null)
                    {
                        attack_unit_id = m_KamaitachiUnit.m_CurrentUnitParam.m_UnitID;
                    }
                    SetDamage(m_KamaitachiValue, true, false, false, true, true, m_KamaitachiUnit, attack_unit_id);
                    m_KamaitachiCount = m_KamaitachiTiming;
                }
            }
            // This test uses strict less-than, so a duration that lands exactly on zero lasts one
            // more tick. On that tick IsKamaitachi is already false, and the clear runs on the
            // following tick.
            if (m_KamaitachiTime < 0.0f)
            {
                KamaitachiClear();
            }
        }
    }

    /// <summary>
    /// かまいたち回復完了
    /// </summary>
    public void KamaitachiClear()
    {
        // Only the duration is reset. The count, timing, value and attacker stay as they were, and
        // SetKamaitachiTime overwrites them on the next application.
        m_KamaitachiTime = 0f;
    }

    /// <summary>
    /// かまいたちオンチェック
    /// </summary>
    /// <returns></returns>
    public bool IsKamaitachi()
    {
        //かまいたち
        return (m_KamaitachiTime > 0.0f);
    }



    /// <summary>
    /// Starts a knockback away from _pos. Kings, tower units, a zero power and units with the
    /// NOCKBACK resistance bit are all left untouched. CalcImpact then moves the unit each tick
    /// until the time or the power runs out.
    /// </summary>
    public void SetNockBack(Vector2 _pos, float _power = 1f)
    {
        if (IsKing())
        {
            return;
        }
        if (IsTowerUnit())
        {
            return;
        }
        if (_power == 0f)
        {
            return;
        }

        if ((m_CurrentUnitParam.m_ResistanceAttr & ResistanceAttr.NOCKBACK) != 0)
        {
            return;
        }

        // The knockback window is fixed at about one third of a second, whatever the power.
        m_NockBackTime = 0.33333334f;
        m_NockBackPower = _power;

        Vector2 my_pos = GetPosition();

        // In reversed battles the source position is mirrored through the origin before the push
        // vector is built, so the direction matches this unit's coordinates.
        if (m_SceneBattleInstance.GetReverseFlg())
        {
            _pos.x *= -1;
            _pos.y *= -1;
        }

        // The vector is not normalized here. CalcImpact normalizes it each tick, so only its
        // direction matters.
        m_NockBackVec = my_pos - _pos;
    }

    /// <summary>
    /// This is the per-tick driver for all timed effects. Each update decrements its own timer and
    /// may call its clear, so the effects expire independently. It then runs life drain and tap
    /// timers, which are skipped for dead units and units in MOVE_WAIT, and finally knockback,
    /// which runs in any state.
    /// </summary>
    private void CalcImpact()
    {
        FreezeUpdate();
        LightningUpdate();
        PoisonUpdate();
        HealUpdate();
        ParalysisUpdate();
        StunUpdate();
        SleepUpdate();
        ConfusionUpdate();
        AttackPowerUpUpdate();
        AttackPowerDownUpdate();
        MagicPowerUpUpdate();
        ReflectionUpdate();
        CostUpdate();
        DefenceUpUpdate();
        SpeedDownUpdate();
        SpeedUpUpdate();
        AttackSpeedUpUpdate();
        AttackSpeedDownUpdate();
        PowerUpAuraUpdate();
        StoneUpdate();
        GhostUpdate();
        DyingAttackPowerUpUpdate();
        KamaitachiUpdate();
        SubstitutionUpdate();
        GuardDefenceUpdate();
        ProvocationAuraUpdate();
        ProvocationUdate();
        AvoidanceUpdate();
        ItemAttackDownUpdate();
        ConfusionAttackUpdate();
        ContinuationDamageUpdate();
        SpecialTapSkillAttackUpdate();
        //減少更新
        if (m_State != eState.DEAD && m_State != eState.MOVE_WAIT)
        {
            // Drain runs only when both the total and the interval are positive, which also keeps
            // the divisor below from being zero.
            if (m_CurrentUnitParam.m_LifeSub > 0 && m_CurrentUnitParam.m_LifeSubTimming > 0)
            {
                if (m_LifeSubTimming <= 0)
                {
                    // The interval is reloaded before damage is dealt, so the next drain comes one
                    // full interval later.
                    m_LifeSubTimming = m_CurrentUnitParam.m_LifeSubTimming;

                    // The unit loses m_HpMax divided by the number of intervals in m_LifeSub on
                    // each interval. For example, with HpMax 1000, LifeSub 20 and an interval of
                    // 2, each interval deals 1000 / 10 = 100, and the full life is gone after
                    // about 20 seconds.
                    float life_sub = m_HpMax / (m_CurrentUnitParam.m_LifeSub / m_CurrentUnitParam.m_LifeSubTimming);
                    SetDamage(life_sub, false, false, false, false, true, this, m_CurrentUnitParam.m_UnitID);
                }
                else
                {
                    m_LifeSubTimming -= m_AppManagerInstance.FixedDeltaTime;
                }
            }
            // Both tap timers count down to zero and are clamped there, so a positive value means
            // the window is still open.
            if(m_TapTimingCount > 0)
            {
                m_TapTimingCount -= m_AppManagerInstance.FixedDeltaTime;
                if (m_TapTimingCount < 0)
                {
                    m_TapTimingCount = 0;
                }
            }
            if (m_TapStartTime > 0)
            {
                m_TapStartTime -= m_AppManagerInstance.FixedDeltaTime;
                if (m_TapStartTime < 0)
                {
                    m_TapStartTime = 0;
                }
            }

            //ライフ減少2段階目
            if (m_CurrentUnitParam.m_SecondAttackLifeSub > 0)
            {
                // The first drain fires as soon as the timer is not positive, then it repeats
                // every m_SecondAttackDeadSpeed seconds. Each hit deals m_SecondAttackLifeSub as a
                // fraction of max HP; for example, 0.1 × 1000 = 100.
                if (m_SecondAttackDeadTime <= 0)
                {
                    m_SecondAttackDeadTime = m_CurrentUnitParam.m_SecondAttackDeadSpeed;
                    SetDamage(m_HpMax * m_CurrentUnitParam.m_SecondAttackLifeSub, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID);
                }
                else
                {
                    m_SecondAttackDeadTime -= m_AppManagerInstance.FixedDeltaTime;
                }
            }
        }

        //ノックバック
        if (m_NockBackTime > 0)
        {
            m_NockBackTime -= m_AppManagerInstance.FixedDeltaTime;
            // The power decays geometrically each tick by the global factor, so the push weakens
            // over the knockback window even before the timer ends.
            m_NockBackPower *= AppGlobalParam.m_NockBackPowerValue;

            // Ending knockback returns the unit to MOVE, drops its target and cancels any attack
            // animation. It also starts the stop timer that NockBackStopExec consumes.
            if (m_NockBackTime < 0 || m_NockBackPower < 0.01f)
            {
                m_NockBackTime = 0;
                m_NockBackPower = 0;
                m_NockBackStopTime = AppGlobalParam.m_NockBackStopTime;

                SetState(eState.MOVE);
                m_TargetUnit = null;
                AttackAnimCancel();
            }

            // The displacement shrinks with both power and remaining time. For example, power 1
            // and time 0.3 give a step of 0.03 along the push direction. On the ending tick both
            // are zero, so the unit does not move.
            Vector2 nock_back_vec = m_NockBackVec.normalized * 0.1f * m_NockBackPower * m_NockBackTime;

            Vector2 cur_pos = GetPosition();
            m_Pos = cur_pos + nock_back_vec;
            // The Z value is recomputed from the new Y so that draw priority follows the unit's
            // vertical position.
            m_Pos.z = m_Player.CalcPriorityZ(m_Pos.y);
        }
    }

    /// <summary>
    /// ノックバックストップ処理
    /// </summary>
    /// <returns></returns>
    public bool NockBackStopExec()
    {
        // Returns true while the post-knockback pause is running, and consumes one tick of it per
        // call. The caller can use this to hold the unit still.
        if (m_NockBackStopTime > 0)
        {
            m_NockBackStopTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_NockBackStopTime < 0)
            {
                m_NockBackStopTime = 0;
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the nearest eligible unit, measuring distance from this unit's centre to the target's
    /// collision edge. A heal unit first looks at the opposing team's kings, then at its own team.
    /// A confused unit searches its own team. If nothing qualifies, story and EVENT_SARA battles
    /// fall back to bosses or ground units according to this unit's attack type.
    /// </summary>
    private Battle_StageUnit GetTargetUnit()
    {
        float target_min = 9999999.0f;
        Battle_StageUnit attack_target = null;
        List<Battle_StageUnit> target_list;

        if (IsHealUnit())
        {
            target_min = 9999999.0f;
            target_list = m_Player.GetOpponentTeam().GetBattleUnitList();
            for (int loop = 0; loop < target_list.Count; loop++)
            {
                Battle_StageUnit target_unit = target_list[loop];
                if (target_unit == this)
                {
                    continue;
                }
                // In this first pass a heal unit considers only units on the opposing team list
                // for which IsKing is true.
                if (target_unit.IsKing() == false)
                {
                    continue;
                }

                float target_length = Util.CalcVec2Length(GetPosition(), target_unit.GetPosition()) - target_unit.m_CurrentUnitParam.m_HitCollisionSize;
                if (target_length < target_min)
                {
                    attack_target = target_unit;
                    target_min = target_length;
                }
            }
        }

        // Confusion and healing both turn the search onto this unit's own team, so a confused
        // attacker picks an ally.
        if (IsConfusion() || IsHealUnit())
        {
            target_list = m_Player.GetMyTeam().GetBattleUnitList();
        }
        else
        {
            target_list = m_Player.GetOpponentTeam().GetBattleUnitList();
        }
        // The minimum is reset here, so any candidate from this second pass replaces the first
        // pass's choice. The king found in the first pass survives only if this pass finds nobody.
        target_min = 9999999.0f;
        for (int loop = 0; loop < target_list.Count; loop++)
        {
            Battle_StageUnit target_unit = target_list[loop];
            if (target_unit == this)
            {
                continue;
            }

            if (IsHealUnit() && target_unit.IsKing())
            {
                continue;
            }

            if (target_unit.IsStone())  //石化
            {
                continue;
            }
            if (target_unit.IsGhost())  //亡霊
            {
                continue;
            }
            // Only units whose IsTowerUnit returns true remain candidates in this pass.
            if (target_unit.IsTowerUnit() == false)
            {
                continue;
            }
            float target_length = Util.CalcVec2Length(GetPosition(), target_unit.GetPosition()) - target_unit.m_CurrentUnitParam.m_HitCollisionSize;

            bool bCheck = true;

            if (IsHealUnit())
            {
                // When the global HealCharHPDownCharTarget flag is set, a healer skips allies at
                // full HP. When the flag is off, every remaining ally qualifies.
                if (!AppGlobalParam.m_HealCharHPDownCharTarget || (AppGlobalParam.m_HealCharHPDownCharTarget && target_unit.m_HpNow < target_unit.m_HpMax))
                {
                    bCheck = true;
                }
                else
                {
                    bCheck = false;
                }
            }

            if (target_length < target_min && bCheck == true)
            {
                attack_target = target_unit;
                target_min = target_length;
            }

        }

        //無い時はボスを
        if (attack_target == null)
        {
            if (AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.STORY ||
                AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.EVENT_SARA)
            {
                target_min = 9999999.0f;
                Battle_StageUnit boss_attack_target = null;

                target_list = m_Player.GetOpponentTeam().GetBattleUnitList();
                foreach (Battle_StageUnit target_unit in target_list)
                {
                    if (target_unit.IsBoss())
                    {
                        float target_length = Util.CalcVec2Length(GetPosition(), target_unit.GetPosition()) - target_unit.m_CurrentUnitParam.m_HitCollisionSize;
                        if (target_length < target_min)
                        {
                            boss_attack_target = target_unit;
                            target_min = target_length;
                        }
                    }
                }

                // Ground units with a specific attack type take the branch below. Fly units, and
                // ground units whose attack type is ALL or HEAL, take the boss-first branch
                // further on.
                if (IsGroundUnit() && GetAttackType() != AttackType.ALL && GetAttackType() != AttackType.HEAL)
                {
                    if (GetAttackType() == AttackType.KING)
                    {
                        target_min = 9999999.0f;
                        Battle_StageUnit target_unit_tmp = null;

                        target_list = m_Player.GetOpponentTeam().GetBattleUnitList();
                        foreach (Battle_StageUnit target_unit in target_list)
                        {
                            // The candidate must satisfy all four checks at once. If none does,
                            // attack_target stays null.
                            if (target_unit.IsKing() && target_unit.IsHealer() && target_unit.IsGuard() && target_unit.IsTowerUnit())
                            {
                                float target_length = Util.CalcVec2Length(GetPosition(), target_unit.GetPosition()) - target_unit.m_CurrentUnitParam.m_HitCollisionSize;
                                if (target_length < target_min)
                                {
                                    target_unit_tmp = target_unit;
                                    target_min = target_length;
                                }
                            }
                        }
                        attack_target = target_unit_tmp;
                    }
                    else if (boss_attack_target != null && boss_attack_target.IsGroundUnit())
                    {
                        attack_target = boss_attack_target;
                    }
                    //ボスが地上ユニットでない場合、最も近い地上ユニットをターゲットに設定する
                    else
                    {
                        target_min = 9999999.0f;
                        Battle_StageUnit ground_unit_tmp = null;

                        target_list = m_Player.GetOpponentTeam().GetBattleUnitList();
                        foreach (Battle_StageUnit target_unit in target_list)
                        {
                            if (target_unit.IsGroundUnit())
                            {
                                float target_length = Util.CalcVec2Length(GetPosition(), target_unit.GetPosition()) - target_unit.m_CurrentUnitParam.m_HitCollisionSize;
                                if (target_length < target_min)
                                {
                                    ground_unit_tmp = target_unit;
                                    target_min = target_length;
                                }
                            }
                        }
                        if(ground_unit_tmp != null)
                        { 
                            attack_target = ground_unit_tmp;
                        }
                    }
                }
                //飛行タイプの場合はボスを優先して殴る
                else if (IsFlyUnit() || (IsGroundUnit() && (GetAttackType() == AttackType.ALL || GetAttackType() == AttackType.HEAL)))
                {
                    target_min = 9999999.0f;
                    Battle_StageUnit target_unit_tmp = null;

                    target_list = m_Player.GetOpponentTeam().GetBattleUnitList();
                    foreach (Battle_StageUnit target_unit in target_list)
                    {
                        if (target_unit.IsBoss())
                        {
                            float target_length = Util.CalcVec2Length(GetPosition(), target_unit.GetPosition()) - target_unit.m_CurrentUnitParam.m_HitCollisionSize;
                            if (target_length < target_min)
                            {
                                target_unit_tmp = target_unit;
                                target_min = target_length;
                            }
                        }
                    }
                    // Fly units, and ground units whose attack type is ALL or HEAL, go straight
                    // for the nearest boss. This recomputes the same result as the earlier boss
                    // scan.
                    attack_target = target_unit_tmp;
                }
            }
        }

        return attack_target;
    }

    /// <summary>
    /// Base speed is scaled to grid units and the global adjust. Poison (×0.6) takes priority over
    /// slow, so the two never combine. Freeze and speed-up then multiply on top. For example, a
    /// base of 2 with poison and a speed-up of 1.5 gives 2 × 0.6 × 1.5 = 1.8 before the frame
    /// conversion.
    /// </summary>
    public float GetMoveSpeed()
    {
        float move_speed = m_CurrentUnitParam.m_MoveSpeed * m_AppManagerInstance.OneGridSize * m_AppManagerInstance.m_MoveSpeedAdjust;
        if (IsPoison())
        {
            move_speed *= 0.6f;
        }
        else if (IsSpeedDown())
        {
            move_speed *= m_SpeedDownValue;
        }
        if (IsFreeze())
        {
            move_speed *= m_FreezeValue;
        }
        if (IsSpeedUp())
        {
            move_speed *= m_SpeedUpValue;
        }
        // The final per-tick speed comes from the animation interface's GetSpeed, which is given
        // the fixed delta time.
        return m_StageUnitAnimI.GetSpeed(move_speed, m_AppManagerInstance.FixedDeltaTime);
    }

    /// <summary>
    /// Moves the unit from _sp toward _ep by at most one tick's worth of speed, so it never
    /// overshoots. Distances at or below 0.0001 are skipped, which avoids normalizing a near-zero
    /// vector. Move statistics are recorded only when the unit actually moves.
    /// </summary>
    private void UnitMoveCalc(Vector2 _sp, Vector2 _ep, float speed, bool _rot_flg)
    {
        Vector2 vec;

        float move_length;
        float speed_adjust = 0f;
        vec = (_ep - _sp);
        move_length = vec.magnitude;
        if (move_length > 0.0001f)
        {
            Vector2 vn = vec.normalized;
            speed_adjust = m_StageUnitAnimI.GetSpeed(speed, m_AppManagerInstance.FixedDeltaTime);
            if (move_length > speed_adjust)
            {
                move_length = speed_adjust;
            }
            Vector2 pos = _sp + (vn * move_length);
            m_Pos = new Vector3(pos.x, pos.y, m_Player.CalcPriorityZ(pos.y));
            if (_rot_flg)
            {
                // A king turns with its movement only while it has no target. This stops movement
                // from overriding the facing set toward its target below.
                if (!IsKing() || (IsKing() && m_TargetUnit == null))
                {
                    // Atan2(x, y) gives the heading in degrees measured from the +Y axis. For
                    // example, a direction of (1, 0) gives 90.
                    float rot = Mathf.Atan2(vn.x, vn.y) * 180.0f / Mathf.PI;
                    m_Rot = m_StageUnitAnimI.SetRotateChange(rot);
                }
            }
            m_BattleInfoUnit.m_MoveTime += m_AppManagerInstance.FixedDeltaTime;
            m_BattleInfoUnit.m_MoveLength += move_length;
        }
        // An attacking king with a target is turned to face that target on every call, whether or
        // not it moved this tick.
        if(IsKing() && m_State == eState.ATTACK && m_TargetUnit != null)
        {
            Vector2 vec2 = (Vector2)m_TargetUnit.GetPosition() - (Vector2)GetPosition();
            Vector2 vn = vec2.normalized;
            float rot = Mathf.Atan2(vn.x, vn.y) * 180.0f / Mathf.PI;
            m_StageUnitAnimI.SetRotateFix(rot);
        }
    }

    /// <summary>
    /// The incoming _ep is ignored. The landing point is _sp + _vec × speed, and it is applied
    /// without clamping, so _vec should already be scaled as intended.
    /// </summary>
    private void UnitJumpCalc(Vector2 _sp, Vector2 _ep, Vector2 _vec, float speed, bool _rot_flg)
    {
        float move_length = 0f;
        _ep = _sp + (_vec * speed);
        Vector2 pos = _ep;
        m_Pos = new Vector3(pos.x, pos.y, m_Player.CalcPriorityZ(pos.y));
        if (_rot_flg)
        {
            float rot = Mathf.Atan2(_vec.x, _vec.y) * 180.0f / Mathf.PI;
            m_Rot = m_StageUnitAnimI.SetRotateChange(rot);
        }

        // move_length stays 0, so jumps add to the recorded move time but not to the recorded move
        // distance.
        m_BattleInfoUnit.m_MoveTime += m_AppManagerInstance.FixedDeltaTime;
        m_BattleInfoUnit.m_MoveLength += move_length;
    }
}
