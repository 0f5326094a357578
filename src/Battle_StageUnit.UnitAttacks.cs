/*
 * Runs a battle unit's attacks on each fixed step. It covers a dash-and-rush state machine, the
 * regular attack paths for ordinary, king/guard/healer and skill units, sub-skills that heal or
 * power up nearby allies, and tap-skill variants that spawn skills at a target or along the unit's
 * facing. The attack entry points share the fields m_TargetUnit, m_AttackWaitTime, m_FastAttack
 * and m_FastAttackSpeedAdj, and fall back to movement through SetMoveState when a target is lost
 * or out of reach. Ranges in unit parameters are in grid cells and are multiplied by OneGridSize
 * before being compared with distances. The target's hit collision size is subtracted from those
 * distances, so range is measured to the target's edge.
 */
using System.Collections.Generic;

using UnityEngine;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject
{
    /// <summary>
    /// ユニットダッシュ＆ラッシュの実行
    /// </summary>
    private void UnitDashAndRushExec()
    {
        // m_DashAndRushState steps 0 (dash toward target), 1 (start one rush hit), 2 (wait for
        // that hit's motion) and 3 (finish and reset). States 1 and 2 loop until m_DashOpCount
        // reaches 2, so one dash ends in three hits.
        switch (m_DashAndRushState)
        {
        case 0:
            if (m_TargetUnit != null)
            {
                // The end point follows a live target on every step; if the target is gone, the
                // last stored end point is kept.
                m_DashEndPos = m_TargetUnit.GetPosition();
            }
            Vector2 aTo = m_DashEndPos;
            Vector2 aVec = m_DashEndPos - m_DashStartPos;
            Vector2 aVecDir = aVec.normalized;
            float aDistance = aVec.magnitude;
            // A zero distance would make the speed 0 and skip UnitDashCalc, so it is forced to 1
            // to keep the speed positive.
            if (aDistance == 0)
            {
                aDistance = 1;
            }
            // The distance is spread over m_DashTimeMax and divided by 30 to get a per-step speed;
            // e.g. distance 6 and m_DashTimeMax 0.5 give 6 / 0.5 / 30 = 0.4.
            float aSpeed = (aDistance / m_DashTimeMax) / 30;
            if (aSpeed > 0)
            {
                UnitDashCalc(m_Pos, aTo, aVecDir, aSpeed, true);
            }
            // m_DashTime acts as a timeout, so the dash ends even if the end point is never
            // reached.
            m_DashTime -= m_AppManagerInstance.FixedDeltaTime;
            Vector2 aPos = m_Pos;
            Vector2 aLen = m_DashEndPos - aPos;
            float   aLen2 = aLen.magnitude;
            bool aHitFlg = false;
            if (m_TargetUnit != null)
            {
                Vector2 aLenU = (Vector2)m_TargetUnit.GetPosition() - aPos;
                // A hit means the centres are closer than the sum of both collision sizes; e.g.
                // sizes 0.5 and 0.4 with a distance of 0.8 give 0.8 < 0.9, so it is a hit.
                if (aLenU.magnitude < m_TargetUnit.m_CurrentUnitParam.m_CollisionSize + m_CurrentUnitParam.m_CollisionSize)
                {
                    aHitFlg = true;
                }
            }
            // The dash stops on any of three conditions: it is within 0.0001 of the end point, the
            // timer has run out, or it is touching the target.
            if (aLen2 < 0.0001f || m_DashTime <= 0 || aHitFlg)
            {
                m_DashAndRushState = 1; // ラッシュへ
                if (m_TapSkillRushAura)
                {
                    m_TapSkillRushAura.DelLoopEffectDelay(3.0f);
                }
            }
        break;

        case 1:
        {
            if (m_TargetUnit != null)
            {
                // Atan2(x, y) gives the angle clockwise from +y in degrees; e.g. a target straight
                // to the right, (1, 0), gives 90.
                Vector2 aVo = m_TargetUnit.GetViewPosition() - GetViewPosition();
                m_DashRotate = Mathf.Atan2(aVo.x, aVo.y) * 180 / Mathf.PI;
                m_StageUnitAnimI.SetRotateFix(m_DashRotate);
                float aAmbitAnimCorrectValue = 0.3f; // 攻撃アニメの時間補正値
                // Each rush hit plays its attack animation at 0.3 of the normal length. The same
                // scaled time is stored in m_DashOpTime below, so the state timer matches the
                // motion.
                m_StageUnitAnimI.SetAttack(true, GetAttackAnimTime() * aAmbitAnimCorrectValue);
                string aAttackSE = m_StageUnitAnimI.GetAttackVoiceSE();
                if (aAttackSE != "")
                {
                    PlaySE(aAttackSE);
                }
                SkillType aSkillType = SkillType.ATTACK_TAP_FIST;
                // m_DashOpCount 0 gives the big fist, 1 keeps the plain fist, and 2 gives the
                // knockback fist.
                if (m_DashOpCount == 0)       aSkillType = SkillType.ATTACK_TAP_FIST_BIG;
                if (m_DashOpCount == 2)       aSkillType = SkillType.ATTACK_TAP_FIST_NOCKBACK;

                // The skill is delayed by the animation's attack timing and aimed at the target's
                // body view position.
                CreateSkillDelay(m_StageUnitAnimI.GetAttackTimmingTime(), aSkillType, this, m_TargetUnit, m_TargetUnit.GetViewPosBody(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed, false);

                m_DashAndRushState = 2;  // モーション待ちへ
                m_DashOpTime = GetAttackAnimTime() * aAmbitAnimCorrectValue;
            }
            else
            {
                // If the target is lost partway through the rush, the sequence goes straight to
                // the reset state.
                m_DashAndRushState = 3;
            }
        }
        break;

        case 2:
            m_DashOpTime -= m_AppManagerInstance.FixedDeltaTime;
            if (m_DashOpTime <= 0.0f)
            {
                // Counts 0 and 1 return to state 1 for another hit; at count 2 the rush ends,
                // giving three hits in all.
                if (m_DashOpCount < 2)
                {
                    m_DashAndRushState = 1;
                    m_DashOpCount++;
                }
                else
                {
                    m_DashAndRushState = 3;
                }
            }
        break;

        case 3:
            // Clearing the target and count and returning to state 0 lets the next dash start
            // fresh.
            SetMoveState();
            m_TargetUnit = null;
            m_DashOpCount = 0;
            m_DashAndRushState = 0;
        break;
        }
    }
    
    /// <summary>
    /// 攻撃待ち時間の取得
    /// </summary>
    public float GetAttackWaitTime()
    {
        // The base attack speed is divided by the global adjust value, so a larger adjust means a
        // shorter wait; e.g. 1.2 with an adjust of 2 gives 0.6. Speed-up and speed-down factors
        // then multiply in turn.
        float aAttackSpeed = m_CurrentUnitParam.m_AttackSpeed * (1/m_AppManagerInstance.m_AttackSpeedAdjust);
        if (IsAttackSpeedUp())
        {
            aAttackSpeed *= GetAttackSpeedUpValue();
        }
        if (IsAttackSpeedDown())
        {
            aAttackSpeed *= GetAttackSpeedDownValue();
        }
        // m_FastAttackSpeedAdj is reset to 1 on every call and set to 0.3 while fast attacks
        // remain; e.g. a wait of 1.0 becomes 0.3. The stored value is also read by
        // NormalUnitAttackExec to shorten attack timing.
        m_FastAttackSpeedAdj = 1;
        if (m_FastAttack > 0)
        {
            m_FastAttackSpeedAdj *= 0.3f; // 3倍速
        }
        aAttackSpeed *= m_FastAttackSpeedAdj;
        return aAttackSpeed;
    }
    
    /// <summary>
    /// 攻撃アニメで取得
    /// </summary>
    private float GetAttackAnimTime()
    {
        // The animation time uses the same global adjust value as the wait time, so motion and
        // attack rate scale together.
        return m_CurrentUnitParam.m_AttackAnimTime * (1/m_AppManagerInstance.m_AttackSpeedAdjust);
    }
    
    /// <summary>
    /// サブスキルの実行
    /// </summary>
    private void ExecSubSkill()
    {
        // For every sub-skill, a unit is in range when its view-position distance minus its hit
        // collision size is at most m_SubSkillRange * OneGridSize. Kings are never affected, and
        // sub-skill types not listed here do nothing.
        switch (m_CurrentUnitParam.m_SubSkillType)
        {
        case SubSkillType.EF_SUBATTACK_HEAL_ALL:
            // The list comes from this unit's own player, not from GetOpponentTeam, so heals and
            // power-ups go to the unit's own side.
            List<Battle_StageUnit> aHealTargetList = GetPlayer().GetBattleUnitList();
            float aHealValue = m_CurrentUnitParam.m_SubSkillReactionValue;
            Vector2 aHealMyPos = GetViewPosition();
            for (int i = 0; i < aHealTargetList.Count; i++)
            {
                Battle_StageUnit aHealTarget = aHealTargetList[i];
                Vector2 aHealTargetPos = aHealTarget.GetViewPosition();
                // Example: a range of 2 cells with OneGridSize 1.5 gives 3.0; a unit 3.4 away with
                // hit size 0.5 gives 2.9 <= 3.0, so it is healed.
                if (((aHealTargetPos - aHealMyPos).magnitude - aHealTarget.m_CurrentUnitParam.m_HitCollisionSize) <= m_CurrentUnitParam.m_SubSkillRange * m_AppManagerInstance.OneGridSize)
                {
                    if (!aHealTarget.IsKing())
                    {
                        CreateEffectOneShot(gameObject.transform.parent, "siga_heal_receive01a", aHealTargetPos);
                        aHealTarget.SetHeal(aHealValue);
                    }
                }
            }
            // The heal-circle skill is created even when no unit was in range.
            CreateSkill(SkillType.EF_HEAL_CIRCLE, this, this, GetViewPosition(), m_CurrentUnitParam.m_SubSkillRange, 0);
        break;

        case SubSkillType.EF_SUBATTACK_HEAL_ONE:
            List<Battle_StageUnit> aHealTargetListOne = GetPlayer().GetBattleUnitList();
            float   aHealValueOne = m_CurrentUnitParam.m_SubSkillReactionValue;
            Vector2 aHealMyPosOne = GetViewPosition();
            // The minimum starts at 1.0 and is compared with a strict <, so units at full HP are
            // never chosen; if all are full, aMinIndex stays -1 and nobody is healed. On ties, the
            // first unit in the list wins.
            float aMinHpPer = 1.0f;
            int aMinIndex = -1;
            for (int i = 0; i < aHealTargetListOne.Count; i++)
            {
                Battle_StageUnit aHealTarget = aHealTargetListOne[i];
                float aLen = ((Vector2)aHealTarget.GetViewPosition() - aHealMyPosOne).magnitude - aHealTarget.m_CurrentUnitParam.m_HitCollisionSize;
                if (aLen <= m_CurrentUnitParam.m_SubSkillRange * m_AppManagerInstance.OneGridSize)
                {
                    if (!aHealTarget.IsKing())
                    {
                        // The HP ratio is a float division; e.g. 30 / 120 = 0.25.
                        float aHpPer = aHealTarget.m_HpNow / aHealTarget.m_HpMax;
                        if (aHpPer < aMinHpPer)
                        {
                            aMinIndex = i;
                            aMinHpPer = aHpPer;
                        }
                    }
                }
            }
            if (aMinIndex >= 0)
            {
                Battle_StageUnit aHealTarget = aHealTargetListOne[aMinIndex];
                Vector2 aHealTargetPos = aHealTarget.GetViewPosition();
                CreateEffectOneShot(gameObject.transform.parent, "siga_heal_receive01a", aHealTargetPos);
                aHealTarget.SetHeal(aHealValueOne);
                
            }
            CreateSkill(SkillType.EF_HEAL_CIRCLE, this, this, GetViewPosition(), m_CurrentUnitParam.m_SubSkillRange, 0);
        break;
        
        case SubSkillType.EF_SUBATTACK_POWERUP_ALL:
            List<Battle_StageUnit> aPowerUpTargetList = GetPlayer().GetBattleUnitList();
            // The reaction time is passed as the first argument of SetAttackPowerUpTime, and the
            // reaction value is used both as its second argument and as the correction value.
            float   aDamageValueUP = m_CurrentUnitParam.m_SubSkillReactionTime;
            float   aPowerUpValue = m_CurrentUnitParam.m_SubSkillReactionValue;
            Vector2 aPowerUpMyPos = GetViewPosition();
            
            for (int i = 0; i < aPowerUpTargetList.Count; i++)
            {
                Battle_StageUnit aPowerUpTarget = aPowerUpTargetList[i];
                Vector2 aPowerUpTargetPos = aPowerUpTarget.GetViewPosition();
                if (((aPowerUpTargetPos - aPowerUpMyPos).magnitude - aPowerUpTarget.m_CurrentUnitParam.m_HitCollisionSize) <= m_CurrentUnitParam.m_SubSkillRange * m_AppManagerInstance.OneGridSize)
                {
                    if (!aPowerUpTarget.IsKing())
                    {
                        CreateEffectOneShot(gameObject.transform.parent, "siga_heal_receive01a", aPowerUpTargetPos);
                        aPowerUpTarget.SetAttackPowerUpTime(aDamageValueUP, aPowerUpValue);
                        aPowerUpTarget.SetAttackPowerUpCorrectValue(aPowerUpValue);
                    }
                }
            }
            CreateSkill(SkillType.EF_POWERUP_CIRCLE, this, this, GetViewPosition(), m_CurrentUnitParam.m_SubSkillRange, 0);
        break;

        // This branch runs the same steps as the POWERUP_ALL case over the same list.
        case SubSkillType.EF_SUBATTACK_POWERUP_ATTR:
            List<Battle_StageUnit> aPowerUpTargetListA = GetPlayer().GetBattleUnitList();
            float   aDamageValueUPA = m_CurrentUnitParam.m_SubSkillReactionTime;
            float   aPowerUpValueA = m_CurrentUnitParam.m_SubSkillReactionValue;
            Vector2 aPowerUpMyPosA = GetViewPosition();
            
            for (int i = 0; i < aPowerUpTargetListA.Count; i++)
            {
                Battle_StageUnit aPowerUpTargetA = aPowerUpTargetListA[i];
                Vector2 aPowerUpTargetPosA = aPowerUpTargetA.GetViewPosition();
                if (((aPowerUpTargetPosA - aPowerUpMyPosA).magnitude - aPowerUpTargetA.m_CurrentUnitParam.m_HitCollisionSize) <= m_CurrentUnitParam.m_SubSkillRange * m_AppManagerInstance.OneGridSize)
                {
                    if (!aPowerUpTargetA.IsKing())
                    {
                        CreateEffectOneShot(gameObject.transform.parent, "siga_heal_receive01a", aPowerUpTargetPosA);
                        aPowerUpTargetA.SetAttackPowerUpTime(aDamageValueUPA, aPowerUpValueA);
                        aPowerUpTargetA.SetAttackPowerUpCorrectValue(aPowerUpValueA);
                    }
                }
            }
            CreateSkill(SkillType.EF_POWERUP_CIRCLE, this, this, GetViewPosition(), m_CurrentUnitParam.m_SubSkillRange, 0);
        break;
        }
    }

    /// <summary>
    /// タップボウ＆スピードダウンの実行
    /// </summary>
    private void ExecTapBowAndSpeedDown()
    {
        // m_TargetUnit is dereferenced here, so it must be non-null; NormalUnitAttackExec only
        // reaches this method with a live target.
        CreateSkill(SkillType.EF_TAP_SKILL_BOW_AND_SPEEDDOWN, this, m_TargetUnit, m_TargetUnit.GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
    }

    /// <summary>
    /// ブーメランの実行
    /// </summary>
    private void ExecTapBoomerang()
    {
        Vector2 aVec = m_TargetUnit.GetViewPosition() - GetViewPosition();
        // The aim point lies along the direction to the target, at attack range plus the target's
        // hit size; e.g. 3 cells * 1.0 + 0.5 places it 3.5 units away. The target argument is
        // null, so the skill flies to this point rather than to a unit.
        Vector2 aTo = (Vector2)GetViewPosition() + aVec.normalized * (m_CurrentUnitParam.m_AttackRange * m_AppManagerInstance.OneGridSize + m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize);
        CreateSkill(SkillType.EF_TAP_SKILL_BOOMERANG, this, null, aTo, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
    }

    /// <summary>
    /// スルーの実行
    /// </summary>
    private void ExecTapBowThrough()
    {
        Vector2 aVec = m_TargetUnit.GetViewPosition() - GetViewPosition();
        // Same aim construction as the boomerang, but the length comes from
        // m_TapSkillAttackThrowRange instead of m_AttackRange.
        Vector2 aTo = (Vector2)GetViewPosition() + aVec.normalized * (m_CurrentUnitParam.m_TapSkillAttackThrowRange * m_AppManagerInstance.OneGridSize + m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize);
        CreateSkill(SkillType.EF_TAP_SKILL_BOW_THROUGH, this, null, aTo, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
    }

    /// <summary>
    /// ショットガンの実行
    /// </summary>
    private void ExecTapBowShotgun()
    {
        int aEvery = 7;
        // Seven shots spread over 90 degrees, reaching as far as a normal attack plus the target's
        // hit size.
        float aRange = 90; 
        float aFrontRange = m_CurrentUnitParam.m_AttackRange * m_AppManagerInstance.OneGridSize + m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize;
        m_BombExecCount = 0;
        float aRotate = m_StageUnitAnimI.GetRotate();
        Vector3 aFront = new Vector3(0, 1, 0);
        if (aEvery == 1)
        {
            // The facing is stored as a clockwise angle from +y (the Atan2(x, y) form), while a
            // positive Euler z rotation turns counter-clockwise, so it is negated before rotating
            // the up vector.
            aFront = Quaternion.Euler(0, 0, -(aRotate)) * aFront;
            Vector3 aTo = GetViewPosition() + aFront * aFrontRange;
            CreateSkill(SkillType.EF_TAP_SKILL_BOW_SHOTGUN, this, null, aTo, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
        }
        else
        {
            for (int n = 0; n < aEvery; n++)
            {
                float aRange2 = aRange / 2;
                // The step between shots is 90 / (7 - 1) = 15 degrees. Offsets run -45, -30, -15,
                // 0, 15, 30 and 45 around the negated facing, so the middle shot goes straight
                // ahead.
                float aEvery2 = aRange / (aEvery - 1);
                float aRotate2 = (-aRotate) + (-aRange2) + (aEvery2 * n);
                Vector3 aFront2 = Quaternion.Euler(0, 0, aRotate2) * aFront;
                Vector3 aTo = GetViewPosition() + aFront2 * aFrontRange;
                CreateSkill(SkillType.EF_TAP_SKILL_BOW_SHOTGUN, this, null, aTo, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
            }
        }
    }    
    
    /// <summary>
    /// コンフュージョンアタックの実行
    /// </summary>
    private void ExecTapConfusionAttack()
    {
        CreateSkill(SkillType.EF_TAP_SKILL_ATTACK_BOW_CONFUSION, this, m_TargetUnit, m_TargetUnit.GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
        // The target is dropped after firing, so the next attack must pick a target again.
        m_TargetUnit = null;
    }

    /// <summary>
    /// アイスレンジの実行
    /// </summary>
    private bool TapIceRangeExec(bool _flg)
    {
        if (_flg)
        {
            CreateEffectOneShot(null, "division_smoke01a", GetViewPosition());
        
            Mathf.CeilToInt(Mathf.Sqrt(m_CurrentUnitParam.m_TapSkillSubUnitCount));
            m_Player.GetFieldSide();
            m_SceneBattleInstance.GetReverseFlg();
            Vector3 aMyPos = GetPosition();
            // The sub-unit info is derived from this unit's own info, then set up with its class,
            // level and skill before its parameters are calculated; UnitParamCalc comes after the
            // level setup.
            UNIT_INFO aUnitInfoSub = GetUnitInfo().CreateSubUnitInfo("m_TapSkillSubUnitID");        
            aUnitInfoSub.BattleCalcSetupLevel(GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill);
            aUnitInfoSub.UnitParamCalc();
            float aDelay = 1;
            // The sub-unit is added at this unit's position with a spawn delay of 1 and is then
            // put into the MOVE_TARGET state.
            Battle_StageUnit aSubUnit = m_Player.CmdAddStageUnit(aUnitInfoSub, aMyPos, true, false, aDelay, 0, true, null);

            aSubUnit.m_State = eState.MOVE_TARGET;
            List<Battle_StageUnit> aClerkTeamUnitList = GetPlayer().GetOpponentTeam().GetBattleUnitList();
            // Only opposing kings, guards, healers and tower units are candidates. The nearest
            // one, measured from this unit's position, is kept, with 99999 as the starting
            // distance.
            float aNearLenSave = 99999;
            Vector2 aSubUnitPos = GetPosition();
            Battle_StageUnit aNearTarget = null;
            foreach (Battle_StageUnit aClerkUnitA in aClerkTeamUnitList)
            {
                if (aClerkUnitA.IsKing() || aClerkUnitA.IsGuard() || aClerkUnitA.IsHealer() || aClerkUnitA.IsTowerUnit())
                {
                    Vector2 aClerkUnitPos = aClerkUnitA.GetPosition();
                    float aLen = (aSubUnitPos - aClerkUnitPos).magnitude;
                    if (aLen < aNearLenSave)
                    {
                        aNearLenSave = aLen;
                        aNearTarget  = aClerkUnitA;
                    }
                }
            }

            // The start, target and current move positions, the missile aura and the transform
            // skill are set only when a candidate was found.
            if (aNearTarget)
            {
                aSubUnit.m_StartPos = GetPosition();
                aSubUnit.m_TargetPos = aNearTarget.GetPosition();
                aSubUnit.m_MoveTargetNowPos = aSubUnit.m_StartPos;
                aSubUnit.m_MissileAura = CreateSkill(SkillType.EF_PIZFER_MISSILE_AURA, aSubUnit, null, aNearTarget.GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed);
                aSubUnit.SetAlpha(1.0f);
                CreateSkill(SkillType.EF_TAP_SKILL_UNIT_TRANSFORM, this, null, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0);
            }
        }
        else
        {
            // Example: 70 / 100 = 0.7 < 0.8 returns true, while 85 / 100 does not.
            if (m_HpNow / m_HpMax < 0.8f) // HP が八割未満
            {
                return true;
            }
        }
        return false;
    }    
    
    /// <summary>
    /// ダークレンジの実行
    /// </summary>
    private bool TapDarkRangeExec(bool _flg)
    {
        // The aim point is the target's view position, or without a target a point straight ahead
        // along the facing at m_AttackSearchRange cells. The facing is negated for the same reason
        // as in the shotgun fan.
        Vector3 aPos = GetViewPosition();
        if (m_TargetUnit != null)
        {
            aPos = m_TargetUnit.GetViewPosition();
        }
        else
        {
            float aRotate = m_StageUnitAnimI.GetRotate();
            Vector3 aFront = new Vector3(0, 1, 0);
            aFront = Quaternion.Euler(0, 0, -(aRotate)) * aFront;
            aPos = GetViewPosition() + aFront * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
        }
        
        // In fire mode the skill always spawns at the aim point; in query mode true is returned
        // only when there is a target and CheckAreaUnit finds a unit within the tap-skill damage
        // range of that point.
        if (_flg)
        {
            CreateSkill(SkillType.EF_TAP_SKILL_DARK_RANGE, this, null, aPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
        }
        else
        {
            if (m_TargetUnit != null)
            {
                if (CheckAreaUnit(aPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange))
                {
                    return true;
                }
            }
        }
        return false;
    }   

    /// <summary>
    /// エレクトリックレンジの実行
    /// </summary>
    private bool TapElectricRangeExec(bool _flg)
    {
        // Same aim-and-query pattern as the dark range; only the skill type differs.
        Vector3 aPos = GetViewPosition();
        if (m_TargetUnit != null)
        {
            aPos = m_TargetUnit.GetViewPosition();
        }
        else
        {
            float aRotate = m_StageUnitAnimI.GetRotate();
            Vector3 aFront = new Vector3(0, 1, 0);            
            aFront = Quaternion.Euler(0, 0, -(aRotate)) * aFront;
            aPos = GetViewPosition() + aFront * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
        }
        
        if (_flg)
        {
            CreateSkill(SkillType.EF_TAP_SKILL_ELECTRIC_RANGE, this, null, aPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
        }
        else
        {
            if (m_TargetUnit != null)
            {
                if (CheckAreaUnit(aPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange))
                {
                    return true;
                }
            }
        }
        return false;
    }   
    
    /// <summary>
    /// ボウレンジの実行
    /// </summary>
    private bool TapBowRangeExec(bool _flg)
    {
        // Same aim-and-query pattern as the dark range, creating the bow-range skill instead.
        Vector3 aPos = GetViewPosition();
        if (m_TargetUnit != null)
        {
            aPos = m_TargetUnit.GetViewPosition();
        }
        else
        {
            float aRotate = m_StageUnitAnimI.GetRotate();
            Vector3 aFront = new Vector3(0, 1, 0);
            aFront = Quaternion.Euler(0, 0, -(aRotate)) * aFront;
            aPos = GetViewPosition() + aFront * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
        }
        
        if (_flg)
        {
            CreateSkill(SkillType.EF_TAP_SKILL_BOW_RANGE, this, null, aPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
        }
        else
        {
            if (m_TargetUnit != null)
            {
                if (CheckAreaUnit(aPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange))
                {
                    return true;
                }
            }
        }
        return false;
    }    
    
    /// <summary>
    /// タップターゲット位置の取得
    /// </summary>
    private Vector2 GetTapTargetPosition()
    {
        // With no target this returns the unit's own position. If the target's edge lies beyond
        // attack range, it returns a point from this unit toward the target, offset by
        // m_AttackRange along the unit vector; otherwise it returns the target's position.
        Vector3 aPos = GetPosition();
        if (m_TargetUnit != null)
        {
            float aAttackRange = m_CurrentUnitParam.m_AttackRange * m_AppManagerInstance.OneGridSize;
            Vector2 aLen = m_TargetUnit.GetPosition() - GetPosition();
            // 距離＞攻撃範囲の場合は間隔をズラす
            if (aLen.magnitude - m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize > aAttackRange)
            {
                aPos = (Vector2)GetPosition() + aLen.normalized * m_CurrentUnitParam.m_AttackRange;
            }
            else
            {
                aPos = m_TargetUnit.GetPosition();
            }
        }
        return aPos;
    }
    
    /// <summary>
    /// タップターゲット位置の取得（ビューポジション）
    /// </summary>
    private Vector2 GetTapTargetViewPos()
    {
        // Same choice as GetTapTargetPosition, but computed from view positions.
        Vector3 aPos = GetViewPosition();
        if (m_TargetUnit != null)
        {
            float aAttackRange = m_CurrentUnitParam.m_AttackRange * m_AppManagerInstance.OneGridSize;
            Vector2 aLen = m_TargetUnit.GetViewPosition() - GetViewPosition();
            // 距離＞攻撃範囲の場合は間隔をズラす
            if (aLen.magnitude - m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize > aAttackRange)
            {
                aPos = (Vector2)GetViewPosition() + aLen.normalized * m_CurrentUnitParam.m_AttackRange;
            }
            else
            {
                aPos = m_TargetUnit.GetViewPosition();
            }
        }
        return aPos;
    }
    
    /// <summary>
    /// ゼロダークレンジの実行
    /// </summary>
    private bool TapZeroDarkRangeExec(bool _flg)
    {
        Vector3 aPos = GetViewPosition();
        if (m_TargetUnit != null)
        {
            // With a target, the aim point comes from GetTapTargetViewPos, and the target is also
            // passed to CreateSkill, unlike the other range skills.
            aPos = GetTapTargetViewPos();
        }
        else
        {
            float aRotate = m_StageUnitAnimI.GetRotate();
            Vector3 aFront = new Vector3(0, 1, 0);
            aFront = Quaternion.Euler(0, 0, -(aRotate)) * aFront;
            aPos = GetViewPosition() + aFront * (m_CurrentUnitParam.m_AttackSearchRange * m_AppManagerInstance.OneGridSize);
        }
        
        if (_flg)
        {
            CreateSkill(SkillType.EF_TAP_SKILL_ZERO_DARK_RANGE, this, m_TargetUnit, aPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange, m_CurrentUnitParam.m_TapSkillAttackThrowSpeed);
        }
        else
        {
            if (m_TargetUnit != null)
            {
                if (CheckAreaUnit(aPos, m_CurrentUnitParam.m_TapSkillAttackDamageRange))
                {
                    return true;
                }
            }
        }
        return false;
    }   
    
   
    /// <summary>
    /// タップスキル攻撃の実行（主に状態異常用）
    /// </summary>
    private void ExecTapSkillChangeAttack()
    {
        // Called while m_SpecialTapSkillAttackTime is positive. Only these five types do anything;
        // any other value leaves the attack without a skill.
        switch (m_SpecialTapSkillAttackType)
        {
        case TapSkillType.TAP_SKILL_BOW_AND_SPEEDDOWN:   // ボウ後スピードダウン 
            ExecTapBowAndSpeedDown();
        break;
        
        case TapSkillType.TAP_SKILL_BOOMERANG:  // ブーメラン 
            ExecTapBoomerang();
        break;
        
        case TapSkillType.TAP_SKILL_BOW_THROUGH:   // ボウ貫通  
            ExecTapBowThrough();
        break;
        
        case TapSkillType.TAP_SKILL_BOW_SHOTGUN:   // 拡大ボウ  
            ExecTapBowShotgun();
        break;
        
        case TapSkillType.TAP_SKILL_CONFUSION_ATTACK:   // コンフュージョンアタック 
            ExecTapConfusionAttack();
        break;
        }
    }

 
    /// <summary>
    /// キング＆ヒーラー＆ガード攻撃の実行
    /// </summary>
    /// <returns>true=攻撃実行成功</returns>
    private bool KingHealerGuardUnitAttackExec()
    {
        // The global stop flag makes the method return false without changing the target or the
        // state.
        if (AppGlobalParam.m_KingAttackStop)
        {
            return false;
        }
        bool aAttackOkFlg = false;
        float aAttackRange = m_CurrentUnitParam.m_AttackRange * m_AppManagerInstance.OneGridSize;
        if (IsKing() || IsGuard() || IsHealer())
        {
            // Picks the nearest opponent, including confused units, whose edge lies inside attack
            // range. Skill units, units not in normal status and ghosts are skipped, and
            // 9.999999e6 serves as the starting distance.
            if (m_TargetUnit == null)
            {
                float aAttackRangeLongToTarget = 9.999999e6f;
                List<Battle_StageUnit> aClerkTeamUnitList = m_Player.GetOpponentTeam().GetBattleUnitListPlusConfusion();
                for (int i = 0; i < aClerkTeamUnitList.Count; i++)
                {
                    Battle_StageUnit aClerkUnitA = aClerkTeamUnitList[i];
                    if (aClerkUnitA.IsSkillUnit() == false && aClerkUnitA.IsNormalStatus() && aClerkUnitA.IsGhost() == false)
                    {
                        // ターゲットの存在確認
                        float aLength = Util.CalcVec2Length(GetPosition(), aClerkUnitA.GetPosition()) - aClerkUnitA.m_CurrentUnitParam.m_HitCollisionSize;
                        if (aLength < aAttackRange)
                        {
                            if (aLength < aAttackRangeLongToTarget)
                            {
                                m_TargetUnit = aClerkUnitA;
                                aAttackRangeLongToTarget = aLength;
                            }
                        }
                    }
                }
            }
            if (m_TargetUnit)
            {
                // The range is checked again, because a kept target may have moved out of range
                // since it was chosen.
                if (Util.CalcVec2Length(GetPosition(), m_TargetUnit.GetPosition()) - m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize < aAttackRange)
                {
                    string aAttackSE = m_StageUnitAnimI.GetAttackVoiceSE();
                    if (aAttackSE != "")
                    {
                        PlaySE(aAttackSE);
                    }
                    CreateSkillDelay(m_StageUnitAnimI.GetAttackTimmingTime(), m_CurrentUnitParam.m_SkillType, this, m_TargetUnit, m_TargetUnit.GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed, true);

                    ExecSubSkill();

                    // m_AttackWaitTime gates the next attack, using the buff-adjusted wait from
                    // GetAttackWaitTime.
                    m_AttackWaitTime = GetAttackWaitTime();
                    aAttackOkFlg = true;
                    // When both the global move-attack flag and this unit's move-control flag are
                    // set, the attack still launches, but the method reports false, drops the
                    // target and returns to moving.
                    if (AppGlobalParam.m_UserMoveAttackFlag && m_MoveControlExecFlag)
                    {
                        aAttackOkFlg = false;
                        m_TargetUnit = null;
                        SetMoveState();
                    }

                    // ユニットの方向けを設定する
                    if (m_TargetUnit != null)
                    {
                        Vector2 aVec = m_TargetUnit.GetPosition() - GetPosition();   
                        Vector2 aVecDir = aVec.normalized;
                        float aArc = Mathf.Atan2(aVecDir.x, aVecDir.y) * 180 / Mathf.PI;
                        m_StageUnitAnimI.SetRotateFix(aArc);
                    }
                }
                else
                {
                    m_TargetUnit = null;
                    SetMoveState();
                }
            }
        }
        else
        {
            // Units that are not king, guard or healer do not attack here and go straight back to
            // moving.
            m_TargetUnit = null;
            SetMoveState();
        }
        return aAttackOkFlg;
    }

    /// <summary>
    /// スキルユニットの攻撃実行
    /// </summary>
    private bool SkillUnitAttackExec()
    {
        // A skill unit fires its skill at its own position and then removes itself with sound, so
        // this always returns false.
        CreateSkill(m_CurrentUnitParam.m_SkillType, this, null, GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed);
        m_Player.CmdDelStageUnit(m_UniqNo, true); // 消滅 サウンド付き消滅
        return false;
    }

    /// <summary>
    /// ユニットの攻撃実行
    /// </summary>
    /// <returns>true=攻撃実行成功</returns>
    private bool NormalUnitAttackExec()
    {
        bool aAttackOkFlg = false;

        // With the re-search flag set to 1, a flying opponent inside attack range replaces the
        // target only if it is strictly nearer than the current one. Non-flying units are ignored
        // in this pass.
        if (m_TargetUnit && m_CurrentUnitParam.m_AttackNearEnemyResearch == 1) // 攻撃ターゲットの再検索
        {
            float aAttackRange = m_CurrentUnitParam.m_AttackRange * m_AppManagerInstance.OneGridSize;
            float aNearLen     = Util.CalcVec2Length(GetPosition(), m_TargetUnit.GetPosition()) - m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize;
            foreach (Battle_StageUnit aUnitA in m_Player.GetOpponentTeam().GetBattleUnitListPlusConfusion())
            {
                if (aUnitA.IsFlyUnit()) // 飛行ユニット
                {
                    float aLength = Util.CalcVec2Length(GetPosition(), aUnitA.GetPosition()) - aUnitA.m_CurrentUnitParam.m_HitCollisionSize;
                    if (aLength < aAttackRange)
                    {
                        if (aLength < aNearLen)
                        {
                            aNearLen = aLength;
                            m_TargetUnit = aUnitA;
                        }
                    }
                }
            }
        }
        
        // A target flagged with m_DeadNotice is treated like no target.
        if (m_TargetUnit && m_TargetUnit.m_DeadNotice == false)
        {
            float aAttackRange = m_CurrentUnitParam.m_AttackRange * m_AppManagerInstance.OneGridSize;
            if (Util.CalcVec2Length(GetPosition(), m_TargetUnit.GetPosition()) - m_TargetUnit.m_CurrentUnitParam.m_HitCollisionSize < aAttackRange)
            {
                // 特殊処理
                if (m_CurrentUnitParam.m_SkillType == SkillType.SPECIAL_DIVE)
                {
                    // A dive drops its physics body, switches to ATTACK_AFTER and records where it
                    // started. No skill is created and no wait is set, so the method returns
                    // false.
                    DeletePhysics();
                    m_State = eState.ATTACK_AFTER;
                    m_AttackPos = m_Pos;
                }
                else if (m_CurrentUnitParam.m_SkillType == SkillType.SPECIAL_HIDING)
                {
                    // Hiding units hit at once with a sword skill; there is no delay, no voice and
                    // no facing update.
                    CreateSkill(SkillType.ATTACK_SWORD, this, m_TargetUnit, m_TargetUnit.GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed);

                    ExecSubSkill();

                    m_AttackWaitTime = GetAttackWaitTime();
                    aAttackOkFlg = true;
                }
                else
                {
                    // ユニットの方向けを設定する
                    Vector2 aVec = m_TargetUnit.GetPosition() - GetPosition();   
                    Vector2 aVecDir = aVec.normalized;
                    float aArc = Mathf.Atan2(aVecDir.x, aVecDir.y) * 180 / Mathf.PI;
                    m_StageUnitAnimI.SetRotateFix(aArc);
                        
                    // m_OldAttackCount counts repeated attacks on the same target and restarts at
                    // 0 when the target changes.
                    if (m_OldAttackTargetUnit == m_TargetUnit) // 前回のターゲットと同じ
                    {
                        m_OldAttackCount++;
                    }
                    else // 違うターゲット
                    {
                        m_OldAttackTargetUnit = m_TargetUnit;
                        m_OldAttackCount = 0;
                    }

                    if (m_SpecialTapSkillAttackTime > 0)
                    {
                        ExecTapSkillChangeAttack(); // 特殊攻撃の場合は、特殊攻撃の実行
                    }
                    else
                    {
                        string aAttackSE = m_StageUnitAnimI.GetAttackVoiceSE();
                        if (aAttackSE != "")
                        {
                            PlaySE(aAttackSE);
                        }
                        if (m_FastAttack == 0)
                        {
                            // The hit timing is scaled by m_FastAttackSpeedAdj. That value was
                            // left by the previous GetAttackWaitTime call, since the call for this
                            // attack comes later in the method.
                            CreateSkillDelay(m_StageUnitAnimI.GetAttackTimmingTime() * m_FastAttackSpeedAdj, m_CurrentUnitParam.m_SkillType, this, m_TargetUnit, m_TargetUnit.GetViewPosition(), m_CurrentUnitParam.m_AttackDamageRange, m_CurrentUnitParam.m_AttackThrowSpeed, true);
                        }
                        else
                        {
                            // While fast attacks remain, TapSubSkillExec runs in place of the
                            // delayed regular skill.
                            TapSubSkillExec();
                        }
                    }
                    ExecSubSkill();
                    if (m_FastAttack > 0)
                    {
                        // Each attack uses up one fast attack; e.g. 3 gives three attacks through
                        // TapSubSkillExec before normal attacks resume.
                        m_FastAttack--;
                    }
                    m_AttackWaitTime = GetAttackWaitTime();
                    aAttackOkFlg = true;
                }
            }
            else
            {
                // When the target goes out of range, it is dropped, the unit returns to moving and
                // any remaining fast attacks are cancelled.
                m_TargetUnit = null;
                SetMoveState();
                m_FastAttack = 0;
            }
        }
        else
        {
            // With no usable target, the unit returns to moving and the fast-attack count is
            // cleared; m_TargetUnit itself is left as it is.
            SetMoveState();
            m_FastAttack = 0;
        }
        return aAttackOkFlg;
    }
    
    /// <summary>
    /// ゴーストから戻る実行
    /// </summary>
    private void GhostReturnExec()
    {
        // The effect plays at the body position, and a range speed-down skill is centred on the
        // unit using its tap-skill damage range.
        CreateEffectOneShot(null, "tap_movespeed_down_skill", GetViewPosBody());
        CreateSkill(SkillType.EF_STATE_RANGE_SPEEDDOWN, this, this, GetViewPosition(), m_CurrentUnitParam.m_TapSkillAttackDamageRange, 0);
    }

    /// <summary>
    /// 効果配列クリア
    /// </summary>
    private void EffectStackListClear()
    {
        // Builds a new list holding only entries whose _cancel is false, in their original order,
        // and assigns it to the field; the old list object itself is left unchanged.
        List<EffectStack> aNewEffectStack = new List<EffectStack>();
        foreach (EffectStack aStackA in m_EffectStackList)
        {
            if (aStackA._cancel == false)
            {
                aNewEffectStack.Add(aStackA);
            }
        }
        m_EffectStackList = aNewEffectStack;
    }
   
    /// <summary>
    /// デンシティーの設定
    /// </summary>
    public void SetDensity(float _density)
    {
        // Nothing happens unless the density actually changes. Kings, guards and healers keep
        // their mass, and other units get weight * density; e.g. 2 * 1.5 = 3. Because kings are
        // already excluded, the second argument equals IsTowerUnit().
        if (m_MassDensity != _density)
        {
            m_MassDensity = _density;
            if (m_PhysicsObject != null && IsKing() == false && IsGuard() == false && IsHealer() == false)
            {
                m_PhysicsObject.SetMass(m_CurrentUnitParam.m_Weight * m_MassDensity, IsKing() == false && IsTowerUnit());
            }
        }
    }       
}
