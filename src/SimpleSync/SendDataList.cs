/*
 * Builds the list of stage-unit states that SimpleSyncCore.SendUnitDetailList serializes, zips and
 * sends to one player. AddUnit takes one Battle_StageUnit and copies into a new SendUnitData its
 * player number, unit id, unique number, HP share, owners, instance and position, along with its
 * targets and its status timers, counts and values. It then appends that entry. Unit references
 * become IdTag values rather than units. SendSkillDataList is a List of SendSkillData with no
 * members of its own.
 */
using System;
using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// The stage units sent to a rejoining player or a watcher (see SimpleSyncCore.SendUnitDetailList).
    /// </summary>
    [Serializable]
    public class SendUnitDataList : List<SendUnitData>
    {
        /// <summary>
        /// Adds the unit's state in the fields the receiver (Scene_Battle.RequestAddUnit) sets back.
        /// </summary>
        internal void AddUnit(Battle_StageUnit _unit)
        {
            // A new entry is made on each call, and nothing checks whether the unit is already in
            // the list, so calling this twice for one unit adds two entries.
            SendUnitData d = new SendUnitData();
            // The player number is read through the unit's player object, so the unit must have
            // one when this runs.
            d.playerNo = _unit.GetPlayer().GetPlayerNo();
            d.UnitID = _unit.GetUnitInfo().ID;
            d.UniqNo = _unit.m_UniqNo;
            // HP is sent as current over maximum rather than as points; for 30 of 120 that is 0.25
            // when these fields are floating point.
            d.hpPar = _unit.m_HpNow / _unit.m_HpMax;
            // 0 stands in for no owner here, and the local owner below is handled the same way.
            d.OwnerId = (_unit.m_Owner != null) ? _unit.m_Owner.Id : 0;
            d.LocalOwnerId = (_unit.m_LocalOwner != null) ? _unit.m_LocalOwner.Id : 0;
            d.instance = _unit.GetInstance();
            d.pos = _unit.m_Pos;

            // From here the movement, combat and status fields are copied one to one under the
            // same names, with the values they have at the moment of the call.
            d.m_TargetPos = _unit.m_TargetPos;
            d.m_AttackPos = _unit.m_AttackPos;
            d.m_MoveWaitTime = _unit.m_MoveWaitTime;
            // The unit reference is wrapped in IdTag rather than copied as a unit; the heal
            // target, the previous attack target and the poison, continuous-damage and kamaitachi
            // source units below are wrapped the same way.
            d.m_TargetUnit = new IdTag(_unit.m_TargetUnit);
            d.m_TargetHealUnit = new IdTag(_unit.m_TargetHealUnit);
            d.m_OldAttackTargetUnit = new IdTag(_unit.m_OldAttackTargetUnit);
            d.m_OldAttackCount = _unit.m_OldAttackCount;
            d.m_AttackWaitTime = _unit.m_AttackWaitTime;
            d.m_FreezeTime = _unit.m_FreezeTime;
            d.m_FreezeValue = _unit.m_FreezeValue;
            d.m_StoneTime = _unit.m_StoneTime;
            d.m_GhostTime = _unit.m_GhostTime;
            d.m_LightningTime = _unit.m_LightningTime;
            d.m_PoisonTime = _unit.m_PoisonTime;
            d.m_PoisonCount = _unit.m_PoisonCount;
            d.m_PoisonTiming = _unit.m_PoisonTiming;
            d.m_PoisonValue = _unit.m_PoisonValue;
            d.m_PoisonUnit = new IdTag(_unit.m_PoisonUnit);
            d.m_ContinuationDamageTime = _unit.m_ContinuationDamageTime;
            d.m_ContinuationDamageCount = _unit.m_ContinuationDamageCount;
            d.m_ContinuationDamageTiming = _unit.m_ContinuationDamageTiming;
            d.m_ContinuationDamageValue = _unit.m_ContinuationDamageValue;
            d.m_ContinuationDamageUnit = new IdTag(_unit.m_ContinuationDamageUnit);
            d.m_SpecialTapSkillAttackTime = _unit.m_SpecialTapSkillAttackTime;
            d.m_SpecialTapSkillAttackType = _unit.m_SpecialTapSkillAttackType;
            d.m_RaysTime = _unit.m_RaysTime;
            d.m_RaysValue = _unit.m_RaysValue;
            d.m_HealTime = _unit.m_HealTime;
            d.m_HealCount = _unit.m_HealCount;
            d.m_HealTiming = _unit.m_HealTiming;
            d.m_HealValue = _unit.m_HealValue;
            d.m_ParalysisTime = _unit.m_ParalysisTime;
            d.m_ParalysisCount = _unit.m_ParalysisCount;
            d.m_SleepTime = _unit.m_SleepTime;
            d.m_SleepCount = _unit.m_SleepCount;
            d.m_SubstitutionTime = _unit.m_SubstitutionTime;
            d.m_GuardDefenceTime = _unit.m_GuardDefenceTime;
            d.m_GuardDefenceValue = _unit.m_GuardDefenceValue;
            d.m_AvoidanceTime = _unit.m_AvoidanceTime;
            d.m_ItemAttackDownTime = _unit.m_ItemAttackDownTime;
            d.m_ItemAttackDownValue = _unit.m_ItemAttackDownValue;
            d.m_ConfusionTime = _unit.m_ConfusionTime;
            d.m_ConfusionCount = _unit.m_ConfusionCount;
            d.m_ConfusionAttackTime = _unit.m_ConfusionAttackTime;
            d.m_AttackPowerUpTime = _unit.m_AttackPowerUpTime;
            d.m_AttackPowerUpCount = _unit.m_AttackPowerUpCount;
            d.m_AttackPowerUpCorrectValue = _unit.m_AttackPowerUpCorrectValue;
            d.m_AttackPowerDownTime = _unit.m_AttackPowerDownTime;
            d.m_AttackPowerDownCount = _unit.m_AttackPowerDownCount;
            d.m_AttackPowerDownCorrectValue = _unit.m_AttackPowerDownCorrectValue;
            d.m_MagicPowerUpTime = _unit.m_MagicPowerUpTime;
            d.m_MagicPowerUpCount = _unit.m_MagicPowerUpCount;
            d.m_MagicCorrectValue = _unit.m_MagicCorrectValue;
            d.m_SpeedDownTime = _unit.m_SpeedDownTime;
            d.m_SpeedDownValue = _unit.m_SpeedDownValue;
            d.m_SpeedUpTime = _unit.m_SpeedUpTime;
            d.m_SpeedUpValue = _unit.m_SpeedUpValue;
            d.m_AttackSpeedUpTime = _unit.m_AttackSpeedUpTime;
            d.m_AttackSpeedUpValue = _unit.m_AttackSpeedUpValue;
            d.m_SecondAttackDeadTime = _unit.m_SecondAttackDeadTime;
            d.m_AddDamageTime = _unit.m_AddDamageTime;
            d.m_DyingAttackPowerUpTime = _unit.m_DyingAttackPowerUpTime;
            d.m_DyingAttackPowerUpCount = _unit.m_DyingAttackPowerUpCount;
            d.m_DyingAttackPowerUpTiming = _unit.m_DyingAttackPowerUpTiming;
            d.m_DyingAttackPowerUpHealValue = _unit.m_DyingAttackPowerUpHealValue;
            d.m_DyingAttackPowerUpAttackValue = _unit.m_DyingAttackPowerUpAttackValue;
            d.m_KamaitachiTime = _unit.m_KamaitachiTime;
            d.m_KamaitachiCount = _unit.m_KamaitachiCount;
            d.m_KamaitachiTiming = _unit.m_KamaitachiTiming;
            d.m_KamaitachiValue = _unit.m_KamaitachiValue;
            d.m_KamaitachiUnit = new IdTag(_unit.m_KamaitachiUnit);
            d.m_TapFlag = _unit.m_TapFlag;
            d.m_TapCount = _unit.m_TapCount;
            d.m_TapTimingCount = _unit.m_TapTimingCount;
            d.m_TapStartTime = _unit.m_TapStartTime;
            d.m_NockBackVec = _unit.m_NockBackVec;
            d.m_NockBackTime = _unit.m_NockBackTime;
            d.m_NockBackPower = _unit.m_NockBackPower;
            d.m_NockBackStopTime = _unit.m_NockBackStopTime;
            d.m_BombExecCount = _unit.m_BombExecCount;
            d.m_MoveControlExecFlag = _unit.m_MoveControlExecFlag;
            d.m_State = _unit.m_State;
            d.m_HealerExecCount = _unit.m_HealerExecCount;
            d.m_GuardExecCount = _unit.m_GuardExecCount;
            // SendUnitDetailList calls this once for each Battle_StageUnit in the world's object
            // list and skips other objects, so the entries follow that list's order.
            Add(d);
        }
    }

    /// <summary>
    /// The stage skills sent to a rejoining player or a watcher.
    /// </summary>
    [Serializable]
    public class SendSkillDataList : List<SendSkillData>
    {
    }
}
