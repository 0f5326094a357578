/// <summary>
/// サブスキル効果タイプ
/// </summary>
public enum SubSkillType
{
    /// <summary>
    /// Every other member is a group number times 10000 with no offset: the EF_SUBATTACK members
    /// take groups 2000 to 2011, for example EF_SUBATTACK_INVINCIBLE = 20,110,000, and the two
    /// DYINGATTACK members take 2700 and 2701. None of these values equals a SkillType or
    /// SecondAttackType value.
    /// </summary>
    EF_NONE = 0,

    // 麻痺
    EF_SUBATTACK_PARALYSIS      = 2000 * 10000,

    // 混乱
    EF_SUBATTACK_CONFUSION          = 2001 * 10000,

    //スピードダウン
    EF_SUBATTACK_SPEEDDOWN      = 2002 * 10000,

    // 睡眠
    EF_SUBATTACK_SLEEP      = 2003 * 10000,

    // 毒
    EF_SUBATTACK_POISON      = 2004 * 10000,

    // 全体に回復
    EF_SUBATTACK_HEAL_ALL      = 2005 * 10000,

    // 単体に大回復
    EF_SUBATTACK_HEAL_ONE      = 2006 * 10000,

    // 全体に攻撃力アップ
    EF_SUBATTACK_POWERUP_ALL      = 2007 * 10000,

    // 属性攻撃力アップ
    EF_SUBATTACK_POWERUP_ATTR      = 2008 * 10000,

    // 反撃ダメージ
    EF_SUBATTACK_COUNTER      = 2009 * 10000,

    // 追加ダメージ
    EF_SUBATTACK_ADDDAMAGE      = 2010 * 10000,

    // 無敵
    EF_SUBATTACK_INVINCIBLE      = 2011 * 10000,

    // 反撃攻撃力アップ
    EF_DYINGATTACK_POWERUP      = 2700 * 10000,

    // 吸い込み
    EF_DYINGATTACK_DRAIN        = 2701 * 10000,
};
