/*
 * Keeps a serializable copy of one Battle_StageUnit's battle state, so that a world snapshot can
 * save it and later write it back. WorldClone takes an instance from a static pool and keys it by
 * the unit's instance number. Clone then copies each field out of the live unit, and Restore
 * copies the same fields back in. Reset runs just before the instance goes back to the pool and
 * does nothing, so every field declared here is assigned in both directions, leaving a reused
 * instance with nothing left over from an earlier unit.
 */
using System;

using UnityEngine;

namespace SimpleSync
{
    /// <summary>
    /// Marked Serializable so it can sit inside WorldClone's serializable tables. It holds only
    /// floats, ints, bools, enums and the serializable vector types, and keeps no reference back to
    /// the unit it was copied from.
    /// </summary>
    [Serializable]
    public class Battle_StageUnitClone
    {
        /// <summary>
        /// The unit's position and rotation are kept here as its own fields. WorldClone puts stage
        /// units only into the stage-unit table, so ObjectClone never captures their transform.
        /// </summary>
        public SerializableVector3 m_Pos;
        public float m_Rot;
        /// <summary>
        /// The only field with an initializer: a zero Vector3 converted into SerializableVector3.
        /// Clone overwrites it, so the zero value is seen only on an instance that has never been
        /// cloned.
        /// </summary>
        public SerializableVector3 m_OldPos = new Vector3();
        public SerializableVector3 m_TargetPos;
        public SerializableVector3 m_AttackPos;
        public bool m_MoveControlExecFlag;
        public float m_CollisionScale;
        public float m_SpecialUnitOpeningTime;
        public float m_LifeSubTimming;
        public float m_HpNow;
        public float m_SubUnitTimming;
        public float m_RushTimming;
        public bool m_RushAttackFlag;
        /// <summary>
        /// Enum values are copied as they are. Restore writes them back with no check against the
        /// unit's current setup.
        /// </summary>
        public eCircleType m_CircleID;
        public bool m_MagicTypeInvalid;

        public float m_AttackInvinciblePower;

        public float m_MagicAttrPowerUp;
        public int m_OldAdvant;

        public float m_Timer;
        public float m_TapExecuteTime;
        public float m_HealerExecTime;
        public float m_GuardExecTime;
        /// <summary>
        /// Integer counters, unlike most of the float fields around them. They are copied and
        /// restored with no range check, so a negative or stale count comes back exactly as it was
        /// saved.
        /// </summary>
        public int m_HealerExecCount;
        public int m_GuardExecCount;
        public int m_DeathDelay;
        public float m_GuardWarpWait;
        public bool m_GuardWarpExec;
        public bool m_DeadAuraExec;
        public int m_DeadFrameCounter;
        /// <summary>
        /// Saved in the same pass as the wait times next to it. After Restore, the state value and
        /// its timers all come from the same captured frame.
        /// </summary>
        public Battle_StageUnit.eState m_State;
        public float m_MoveWaitTime;
        public int m_OldAttackCount;
        public float m_AttackWaitTime;

        /// <summary>
        /// From here on, most effects are stored as a small group of floats named Time, Count,
        /// Timing and Value. A group is only consistent if all its members are saved and restored
        /// together; restoring part of one would mix two frames.
        /// </summary>
        public float m_FreezeTime;
        public float m_FreezeValue;
        public float m_StoneTime;
        public float m_LightningTime;

        /// <summary>
        /// Poison uses the full four-float group. Each member has its own line in both Clone and
        /// Restore.
        /// </summary>
        public float m_PoisonTime;
        public float m_PoisonCount;
        public float m_PoisonTiming;
        public float m_PoisonValue;

        /// <summary>
        /// The same four-float group, under the ContinuationDamage names.
        /// </summary>
        public float m_ContinuationDamageTime;
        public float m_ContinuationDamageCount;
        public float m_ContinuationDamageTiming;
        public float m_ContinuationDamageValue;

        public float m_SpecialTapSkillAttackTime;
        /// <summary>
        /// Paired with the float above it. Both are copied together so the saved type and its time
        /// stay in step.
        /// </summary>
        public TapSkillType m_SpecialTapSkillAttackType;

        public float m_RaysTime;
        public float m_RaysValue;

        /// <summary>
        /// The heal group has four floats, like poison.
        /// </summary>
        public float m_HealTime;
        public float m_HealCount;
        public float m_HealTiming;
        public float m_HealValue;

        public float m_ParalysisTime;
        public float m_ParalysisCount;
        public float m_SleepTime;
        public float m_SleepCount;

        public float m_SubstitutionTime;

        public float m_GuardDefenceTime;
        public float m_GuardDefenceValue;
        public float m_AvoidanceTime;
        public float m_ItemAttackDownTime;
        public float m_ItemAttackDownValue;

        public float m_ConfusionTime;
        public float m_ConfusionCount;
        public float m_ConfusionAttackTime;

        /// <summary>
        /// Three up/down groups, each with a time, a count and a value. All nine floats must be
        /// captured together to restore one consistent frame.
        /// </summary>
        public float m_AttackPowerUpTime;
        public float m_AttackPowerUpCount;
        public float m_AttackPowerUpCorrectValue;
        public float m_AttackPowerDownTime;
        public float m_AttackPowerDownCount;
        public float m_AttackPowerDownCorrectValue;
        public float m_MagicPowerUpTime;
        public float m_MagicPowerUpCount;
        public float m_MagicCorrectValue;

        public float m_SpeedDownTime;
        public float m_SpeedDownValue;
        public float m_SpeedUpTime;
        public float m_SpeedUpValue;
        public float m_SecondAttackDeadTime;

        public float m_AddDamageTime;

        /// <summary>
        /// The largest group, with five floats. It keeps separate heal and attack values alongside
        /// its own time, count and timing.
        /// </summary>
        public float m_DyingAttackPowerUpTime;
        public float m_DyingAttackPowerUpCount;
        public float m_DyingAttackPowerUpTiming;
        public float m_DyingAttackPowerUpHealValue;
        public float m_DyingAttackPowerUpAttackValue;

        public float m_KamaitachiTime;
        public float m_KamaitachiCount;
        public float m_KamaitachiTiming;
        public float m_KamaitachiValue;

        /// <summary>
        /// Tap input state: a flag, an int count and two floats. All four are rolled back together.
        /// </summary>
        public bool m_TapFlag;
        public int m_TapCount;
        public float m_TapTimingCount;
        public float m_TapStartTime;

        /// <summary>
        /// Uses the two-component serializable vector, unlike the three-component position fields
        /// above.
        /// </summary>
        public SerializableVector2 m_NockBackVec;
        public float m_NockBackTime;
        public float m_NockBackPower;
        public float m_NockBackStopTime;

        public float m_BombExecCount;

        public bool m_SubSkillPowerUPFlag;

        public int m_InvincibleCount;
        public float m_PowerupAdj;

        public float m_TapSkillDelayTime;

        public float m_StartSETime;

        /// <summary>
        /// Does nothing. WorldClone.Reset calls it just before handing the instance back to the
        /// pool, so stale values remain until the next Clone assigns every field again.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Copies the live unit's fields into this snapshot, one assignment per field, in
        /// declaration order. _obj must not be null: the first field access would throw before
        /// anything is copied.
        /// </summary>
        public void Clone(Battle_StageUnit _obj)
        {
            m_Pos = _obj.m_Pos;
            m_Rot = _obj.m_Rot;
            m_OldPos = _obj.m_OldPos;
            m_TargetPos = _obj.m_TargetPos;
            m_AttackPos = _obj.m_AttackPos;
            m_MoveControlExecFlag = _obj.m_MoveControlExecFlag;
            m_CollisionScale = _obj.m_CollisionScale;
            m_SpecialUnitOpeningTime = _obj.m_SpecialUnitOpeningTime;
            m_LifeSubTimming = _obj.m_LifeSubTimming;
            // Current hit points are captured as a plain float alongside the timers.
            m_HpNow = _obj.m_HpNow;
            m_SubUnitTimming = _obj.m_SubUnitTimming;
            m_RushTimming = _obj.m_RushTimming;
            m_RushAttackFlag = _obj.m_RushAttackFlag;

            m_CircleID = _obj.m_CircleID;
            m_MagicTypeInvalid = _obj.m_MagicTypeInvalid;
            m_AttackInvinciblePower = _obj.m_AttackInvinciblePower;
            m_MagicAttrPowerUp = _obj.m_MagicAttrPowerUp;
            m_OldAdvant = _obj.m_OldAdvant;

            m_Timer = _obj.m_Timer;
            m_TapExecuteTime = _obj.m_TapExecuteTime;
            m_HealerExecTime = _obj.m_HealerExecTime;
            m_GuardExecTime = _obj.m_GuardExecTime;
            m_HealerExecCount = _obj.m_HealerExecCount;
            m_GuardExecCount = _obj.m_GuardExecCount;
            m_DeathDelay = _obj.m_DeathDelay;
            m_GuardWarpWait = _obj.m_GuardWarpWait;
            m_GuardWarpExec = _obj.m_GuardWarpExec;
            m_DeadAuraExec = _obj.m_DeadAuraExec;
            m_DeadFrameCounter = _obj.m_DeadFrameCounter;
            // The state enum is copied in the middle of the list. Nothing in this method depends
            // on the order of the assignments, since each reads one source field and writes one
            // target field.
            m_State = _obj.m_State;
            m_MoveWaitTime = _obj.m_MoveWaitTime;
            m_OldAttackCount = _obj.m_OldAttackCount;
            m_AttackWaitTime = _obj.m_AttackWaitTime;

            m_FreezeTime = _obj.m_FreezeTime;
            m_FreezeValue = _obj.m_FreezeValue;
            m_StoneTime = _obj.m_StoneTime;
            m_LightningTime = _obj.m_LightningTime;

            m_PoisonTime = _obj.m_PoisonTime;
            m_PoisonCount = _obj.m_PoisonCount;
            m_PoisonTiming = _obj.m_PoisonTiming;
            m_PoisonValue = _obj.m_PoisonValue;

            m_ContinuationDamageTime = _obj.m_ContinuationDamageTime;
            m_ContinuationDamageCount = _obj.m_ContinuationDamageCount;
            m_ContinuationDamageTiming = _obj.m_ContinuationDamageTiming;
            m_ContinuationDamageValue = _obj.m_ContinuationDamageValue;

            m_SpecialTapSkillAttackTime = _obj.m_SpecialTapSkillAttackTime;
            m_SpecialTapSkillAttackType = _obj.m_SpecialTapSkillAttackType;

            m_RaysTime = _obj.m_RaysTime;
            m_RaysValue = _obj.m_RaysValue;
            m_HealTime = _obj.m_HealTime;
            m_HealCount = _obj.m_HealCount;
            m_HealTiming = _obj.m_HealTiming;
            m_HealValue = _obj.m_HealValue;
            m_ParalysisTime = _obj.m_ParalysisTime;
            m_ParalysisCount = _obj.m_ParalysisCount;
            m_SleepTime = _obj.m_SleepTime;
            m_SleepCount = _obj.m_SleepCount;
            m_SubstitutionTime = _obj.m_SubstitutionTime;
            m_GuardDefenceTime = _obj.m_GuardDefenceTime;
            m_GuardDefenceValue = _obj.m_GuardDefenceValue;
            m_AvoidanceTime = _obj.m_AvoidanceTime;
            m_ItemAttackDownTime = _obj.m_ItemAttackDownTime;
            m_ItemAttackDownValue = _obj.m_ItemAttackDownValue;

            m_ConfusionTime = _obj.m_ConfusionTime;
            m_ConfusionCount = _obj.m_ConfusionCount;
            m_ConfusionAttackTime = _obj.m_ConfusionAttackTime;

            m_AttackPowerUpTime = _obj.m_AttackPowerUpTime;
            m_AttackPowerUpCount = _obj.m_AttackPowerUpCount;
            m_AttackPowerUpCorrectValue = _obj.m_AttackPowerUpCorrectValue;
            m_AttackPowerDownTime = _obj.m_AttackPowerDownTime;
            m_AttackPowerDownCount = _obj.m_AttackPowerDownCount;
            m_AttackPowerDownCorrectValue = _obj.m_AttackPowerDownCorrectValue;
            m_MagicPowerUpTime = _obj.m_MagicPowerUpTime;
            m_MagicPowerUpCount = _obj.m_MagicPowerUpCount;
            m_MagicCorrectValue = _obj.m_MagicCorrectValue;

            m_SpeedDownTime = _obj.m_SpeedDownTime;
            m_SpeedDownValue = _obj.m_SpeedDownValue;
            m_SpeedUpTime = _obj.m_SpeedUpTime;
            m_SpeedUpValue = _obj.m_SpeedUpValue;
            m_SecondAttackDeadTime = _obj.m_SecondAttackDeadTime;

            m_AddDamageTime = _obj.m_AddDamageTime;

            m_DyingAttackPowerUpTime = _obj.m_DyingAttackPowerUpTime;
            m_DyingAttackPowerUpCount = _obj.m_DyingAttackPowerUpCount;
            m_DyingAttackPowerUpTiming = _obj.m_DyingAttackPowerUpTiming;
            m_DyingAttackPowerUpHealValue = _obj.m_DyingAttackPowerUpHealValue;
            m_DyingAttackPowerUpAttackValue = _obj.m_DyingAttackPowerUpAttackValue;

            m_KamaitachiTime = _obj.m_KamaitachiTime;
            m_KamaitachiCount = _obj.m_KamaitachiCount;
            m_KamaitachiTiming = _obj.m_KamaitachiTiming;
            m_KamaitachiValue = _obj.m_KamaitachiValue;

            m_TapFlag = _obj.m_TapFlag;
            m_TapCount = _obj.m_TapCount;
            m_TapTimingCount = _obj.m_TapTimingCount;
            m_TapStartTime = _obj.m_TapStartTime;

            m_NockBackVec = _obj.m_NockBackVec;
            m_NockBackTime = _obj.m_NockBackTime;
            m_NockBackPower = _obj.m_NockBackPower;
            m_NockBackStopTime = _obj.m_NockBackStopTime;

            m_BombExecCount = _obj.m_BombExecCount;

            m_SubSkillPowerUPFlag = _obj.m_SubSkillPowerUPFlag;
            m_InvincibleCount = _obj.m_InvincibleCount;

            m_PowerupAdj = _obj.m_PowerupAdj;

            m_TapSkillDelayTime =_obj.m_TapSkillDelayTime;

            // Last field copied. A new field needs a line here and a matching line in Restore;
            // otherwise its value is either never captured or never rolled back.
            m_StartSETime = _obj.m_StartSETime;
        }

        /// <summary>
        /// Writes every saved field back into the live unit, as the exact mirror of Clone, so
        /// running Clone and then Restore on the same unit leaves these fields unchanged. _world is
        /// not used here. Any Battle_StageUnit field not declared in this class keeps whatever
        /// value it has after the snapshot.
        /// </summary>
        public void Restore(SimpleSyncWorld _world, Battle_StageUnit _obj)
        {
            _obj.m_Pos = m_Pos;
            _obj.m_Rot = m_Rot;
            _obj.m_OldPos = m_OldPos;
            _obj.m_TargetPos = m_TargetPos;
            _obj.m_AttackPos = m_AttackPos;
            _obj.m_MoveControlExecFlag = m_MoveControlExecFlag;
            _obj.m_CollisionScale = m_CollisionScale;
            _obj.m_SpecialUnitOpeningTime = m_SpecialUnitOpeningTime;
            _obj.m_LifeSubTimming = m_LifeSubTimming;
            // Hit points are written back like any other float, with no clamp or range check.
            _obj.m_HpNow = m_HpNow;
            _obj.m_SubUnitTimming = m_SubUnitTimming;
            _obj.m_RushTimming = m_RushTimming;
            _obj.m_RushAttackFlag = m_RushAttackFlag;

            _obj.m_CircleID = m_CircleID;
            _obj.m_MagicTypeInvalid = m_MagicTypeInvalid;
            _obj.m_AttackInvinciblePower = m_AttackInvinciblePower;
            _obj.m_MagicAttrPowerUp = m_MagicAttrPowerUp;
            _obj.m_OldAdvant = m_OldAdvant;

            _obj.m_Timer = m_Timer;
            _obj.m_TapExecuteTime = m_TapExecuteTime;
            _obj.m_HealerExecTime = m_HealerExecTime;
            _obj.m_GuardExecTime = m_GuardExecTime;
            _obj.m_HealerExecCount = m_HealerExecCount;
            _obj.m_GuardExecCount = m_GuardExecCount;
            _obj.m_DeathDelay = m_DeathDelay;
            _obj.m_GuardWarpWait = m_GuardWarpWait;
            _obj.m_GuardWarpExec = m_GuardWarpExec;
            _obj.m_DeadAuraExec = m_DeadAuraExec;
            _obj.m_DeadFrameCounter = m_DeadFrameCounter;
            // The state enum is restored in the same pass as the timers it sits between.
            _obj.m_State = m_State;
            _obj.m_MoveWaitTime = m_MoveWaitTime;
            _obj.m_OldAttackCount = m_OldAttackCount;
            _obj.m_AttackWaitTime = m_AttackWaitTime;

            _obj.m_FreezeTime = m_FreezeTime;
            _obj.m_FreezeValue = m_FreezeValue;
            _obj.m_StoneTime = m_StoneTime;
            _obj.m_LightningTime = m_LightningTime;

            _obj.m_PoisonTime = m_PoisonTime;
            _obj.m_PoisonCount = m_PoisonCount;
            _obj.m_PoisonTiming = m_PoisonTiming;
            _obj.m_PoisonValue = m_PoisonValue;

            _obj.m_ContinuationDamageTime = m_ContinuationDamageTime;
            _obj.m_ContinuationDamageCount = m_ContinuationDamageCount;
            _obj.m_ContinuationDamageTiming = m_ContinuationDamageTiming;
            _obj.m_ContinuationDamageValue = m_ContinuationDamageValue;

            _obj.m_SpecialTapSkillAttackTime = m_SpecialTapSkillAttackTime;
            _obj.m_SpecialTapSkillAttackType = m_SpecialTapSkillAttackType;

            _obj.m_RaysTime = m_RaysTime;
            _obj.m_RaysValue = m_RaysValue;
            _obj.m_HealTime = m_HealTime;
            _obj.m_HealCount = m_HealCount;
            _obj.m_HealTiming = m_HealTiming;
            _obj.m_HealValue = m_HealValue;
            _obj.m_ParalysisTime = m_ParalysisTime;
            _obj.m_ParalysisCount = m_ParalysisCount;
            _obj.m_SleepTime = m_SleepTime;
            _obj.m_SleepCount = m_SleepCount;
            _obj.m_SubstitutionTime = m_SubstitutionTime;
            _obj.m_GuardDefenceTime = m_GuardDefenceTime;
            _obj.m_GuardDefenceValue = m_GuardDefenceValue;
            _obj.m_AvoidanceTime = m_AvoidanceTime;
            _obj.m_ItemAttackDownTime = m_ItemAttackDownTime;
            _obj.m_ItemAttackDownValue = m_ItemAttackDownValue;

            _obj.m_ConfusionTime = m_ConfusionTime;
            _obj.m_ConfusionCount = m_ConfusionCount;
            _obj.m_ConfusionAttackTime = m_ConfusionAttackTime;

            _obj.m_AttackPowerUpTime = m_AttackPowerUpTime;
            _obj.m_AttackPowerUpCount = m_AttackPowerUpCount;
            _obj.m_AttackPowerUpCorrectValue = m_AttackPowerUpCorrectValue;
            _obj.m_AttackPowerDownTime = m_AttackPowerDownTime;
            _obj.m_AttackPowerDownCount = m_AttackPowerDownCount;
            _obj.m_AttackPowerDownCorrectValue = m_AttackPowerDownCorrectValue;
            _obj.m_MagicPowerUpTime = m_MagicPowerUpTime;
            _obj.m_MagicPowerUpCount = m_MagicPowerUpCount;
            _obj.m_MagicCorrectValue = m_MagicCorrectValue;

            _obj.m_SpeedDownTime = m_SpeedDownTime;
            _obj.m_SpeedDownValue = m_SpeedDownValue;
            _obj.m_SpeedUpTime = m_SpeedUpTime;
            _obj.m_SpeedUpValue = m_SpeedUpValue;
            _obj.m_SecondAttackDeadTime = m_SecondAttackDeadTime;

            _obj.m_AddDamageTime = m_AddDamageTime;

            _obj.m_DyingAttackPowerUpTime = m_DyingAttackPowerUpTime;
            _obj.m_DyingAttackPowerUpCount = m_DyingAttackPowerUpCount;
            _obj.m_DyingAttackPowerUpTiming = m_DyingAttackPowerUpTiming;
            _obj.m_DyingAttackPowerUpHealValue = m_DyingAttackPowerUpHealValue;
            _obj.m_DyingAttackPowerUpAttackValue = m_DyingAttackPowerUpAttackValue;

            _obj.m_KamaitachiTime = m_KamaitachiTime;
            _obj.m_KamaitachiCount = m_KamaitachiCount;
            _obj.m_KamaitachiTiming = m_KamaitachiTiming;
            _obj.m_KamaitachiValue = m_KamaitachiValue;

            _obj.m_TapFlag = m_TapFlag;
            _obj.m_TapCount = m_TapCount;
            _obj.m_TapTimingCount = m_TapTimingCount;
            _obj.m_TapStartTime = m_TapStartTime;

            _obj.m_NockBackVec = m_NockBackVec;
            _obj.m_NockBackTime = m_NockBackTime;
            _obj.m_NockBackPower = m_NockBackPower;
            _obj.m_NockBackStopTime = m_NockBackStopTime;

            _obj.m_BombExecCount = m_BombExecCount;

            _obj.m_SubSkillPowerUPFlag = m_SubSkillPowerUPFlag;

            _obj.m_InvincibleCount = m_InvincibleCount;

            _obj.m_PowerupAdj = m_PowerupAdj;

            _obj.m_TapSkillDelayTime = m_TapSkillDelayTime;

            // Last write-back. This list must stay field-for-field in step with the one in Clone.
            _obj.m_StartSETime = m_StartSETime;
        }
    }
}
