/*  データを格納する構造体はここにまとめる
 */

using UnityEngine;

namespace SimpleSync
{
    /// <summary>
    /// Being a struct with this many fields, every assignment, list read or by-value argument
    /// copies all of them, so a change made to a copy does not reach the stored value;
    /// [System.Serializable] lets serializers that honour the attribute include it.
    /// </summary>
    [System.Serializable]
    public struct SendUnitData
    {
        public int playerNo;
        public int UnitID;
        public int UniqNo;
        public float hpPar;
        public int OwnerId;
        public int LocalOwnerId;
        public int instance;
        /// <summary>
        /// Positions and the two target points use SerializableVector3 instead of UnityEngine's
        /// Vector3.
        /// </summary>
        public SerializableVector3 pos;

        // ステータス類
        public SerializableVector3 m_TargetPos;
        public SerializableVector3 m_AttackPos;
        public float m_MoveWaitTime;
        /// <summary>
        /// Links to other units are kept as IdTag values, not object references, so a snapshot
        /// holds no live unit object.
        /// </summary>
        public IdTag m_TargetUnit;
        public IdTag m_TargetHealUnit;
        public IdTag m_OldAttackTargetUnit;
        public int m_OldAttackCount;
        public float m_AttackWaitTime;
        public float m_FreezeTime;
        public float m_FreezeValue;
        public float m_StoneTime;
        public float m_GhostTime;
        public float m_LightningTime;
        /// <summary>
        /// From here, most effects are groups of fields sharing a prefix, such as Poison with Time,
        /// Count, Timing and Value plus an IdTag; counts such as m_PoisonCount are float, while
        /// m_TapCount, m_HealerExecCount and m_GuardExecCount are int.
        /// </summary>
        public float m_PoisonTime;
        public float m_PoisonCount;
        public float m_PoisonTiming;
        public float m_PoisonValue;
        public IdTag m_PoisonUnit;
        public float m_ContinuationDamageTime;
        public float m_ContinuationDamageCount;
        public float m_ContinuationDamageTiming;
        public float m_ContinuationDamageValue;
        public IdTag m_ContinuationDamageUnit;
        public float m_SpecialTapSkillAttackTime;
        public TapSkillType m_SpecialTapSkillAttackType;
        public float m_RaysTime;
        public float m_RaysValue;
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
        public float m_AttackSpeedUpTime;
        public float m_AttackSpeedUpValue;
        public float m_SecondAttackDeadTime;
        public float m_AddDamageTime;
        public float m_DyingAttackPowerUpTime;
        public float m_DyingAttackPowerUpCount;
        public float m_DyingAttackPowerUpTiming;
        public float m_DyingAttackPowerUpHealValue;
        public float m_DyingAttackPowerUpAttackValue;
        public float m_KamaitachiTime;
        public float m_KamaitachiCount;
        public float m_KamaitachiTiming;
        public float m_KamaitachiValue;
        public IdTag m_KamaitachiUnit;
        public bool m_TapFlag;
        public int m_TapCount;
        public float m_TapTimingCount;
        public float m_TapStartTime;
        public SerializableVector2 m_NockBackVec;
        public float m_NockBackTime;
        public float m_NockBackPower;
        public float m_NockBackStopTime;
        public float m_BombExecCount;
        public bool m_MoveControlExecFlag;
        /// <summary>
        /// The state is carried as a Battle_StageUnit.eState value, so this struct depends on that
        /// enum's definition.
        /// </summary>
        public Battle_StageUnit.eState m_State;
        public int m_HealerExecCount;
        public int m_GuardExecCount;
    }

    [System.Serializable]
    public struct SendSkillData
    {
        public int playerNo;
        /// <summary>
        /// The stage unit is given both as an IdTag and as an int in m_StageUnitID; nothing here
        /// keeps the two in agreement.
        /// </summary>
        public IdTag m_StageUnit;
        public int m_StageUnitID;
        public IdTag m_SupportUnit;
        public SerializableVector2 m_NowPos;
        public SerializableVector3 m_Pos_Start;
        public IdTag m_TargetUnit;
    }

    [System.Serializable]
    public struct SendStatusData
    {
        /// <summary>
        /// tick is an int counter and startTime a float, sent together with the uniqNo map of int
        /// to int and the instance count.
        /// </summary>
        public int tick;
        public float startTime;
        public SerializableDictionary<int, int> uniqNo;
        public int instanceCount;
    }

    /// <summary>
    /// ルームの情報
    /// </summary>
    [System.Serializable]
    public struct RoomParam
    {
        /// <summary>
        /// A default RoomParam has a null name and stage 0.
        /// </summary>
        public string name;
        public int stage;
    }
}
