/// <summary>
/// 消滅スキルタイプ（死亡時に発動）
/// </summary>
public enum DeadSkillType
{
    /// <summary>
    /// Each value is a kind number times 10000, e.g. 3000 * 10000 = 30000000.
    /// </summary>
    DEADATTACK_FREEZE           = 3000 * 10000, //!< 凍結
    DEADATTACK_POISON           = 3001 * 10000, //!< 毒
    DEADATTACK_STONE            = 3002 * 10000, //!< 石化（空中は対象外）
    DEADATTACK_DAMAGE           = 3003 * 10000, //!< 範囲ダメージ
    /// <summary>
    /// Same 3003 block as DEADATTACK_DAMAGE, told apart by +100: 30030100.
    /// </summary>
    DEADATTACK_DAMAGE2          = 3003 * 10000 + 100,
    DEADATTACK_SUBUNIT_HISO     = 3004 * 10000, //!< サブユニット
    DEADATTACK_SUBUNIT_ORBLING  = 3004 * 10000 + 100,
};
