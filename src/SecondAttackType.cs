/// <summary>
/// 追加攻撃効果タイプ
/// </summary>
public enum SecondAttackType
{
    EF_NONE = 0,

    //----------------------------
    // ２次攻撃タイプ
    //----------------------------
    // 中間エフェクト
    //! 回復
    EF_SECOND_ATTACK_HEAL = 40000000,
    /// <summary>
    /// Variant 100 of the heal group, kept inside the same 10000-wide block as
    /// EF_SECOND_ATTACK_HEAL.
    /// </summary>
    EF_SECOND_ATTACK_HEAL_ONE = 40000100,
    //! 毒
    EF_SECOND_ATTACK_POISON = 40010000,
    //! 闇属性
    EF_SECOND_ATTACK_SLEEP = 40020000,
    //! 麻痺回復
    EF_SECOND_ATTACK_PARALYSIS_HEAL = 40030000,
    //! 身代わり
    EF_SECOND_ATTACK_SUBSTITUTION = 40040000,
    //! 爆発
    EF_SECOND_ATTACK_BOMB = 40050000,
    //! 攻撃力アップ
    EF_SECOND_ATTACK_ATTACKPOWERUP_ALL = 40060000,
    //! 麻痺
    EF_SECOND_ATTACK_PARALYSIS = 40070000,
    //! 混乱
    EF_SECOND_ATTACK_CONFUSION = 40080000,
    //! スピードダウン
    EF_SECOND_ATTACK_SPEEDDOWN = 40090000,
    //! 属性攻撃力アップ
    EF_SECOND_ATTACK_ATTACKPOWERUP_ATTR = 40100000,
    //! タップスキル攻撃力アップ
    EF_SECOND_ATTACK_TAP_ATTACKPOWERUP = 41000000,
    //! 自分に戻ってくる + 攻撃力アップ
    EF_SECOND_ATTACK_RETURN_HEAL_ATTACKPOWERUP = 42000000,
    //! 自分に戻ってくる + 治癒
    EF_SECOND_ATTACK_RETURN_HEAL = 42010000,

    // 別スキル作成
    //! 突進
    SECOND_ATTACK_RUSH                              = 43000000,
    //! サブユニット
    SECOND_ATTACK_SUBUNIT_HISO                      = 44000000,
    //! サブユニットオーブリング
    SECOND_ATTACK_SUBUNIT_ORBLING                   = 44000100,
    //! ユニット変化
    SECOND_ATTACK_UNIT_TRANSFORM                    = 45000000,
    //----------------------------
    // ２次攻撃タイプ
    //----------------------------
};
