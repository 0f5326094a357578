/// <summary>
/// 状態
/// </summary>
public enum STAttr
{
    /// <summary>
    /// Each state is its own bit, so several can be held in one value with | and tested with &amp;;
    /// the enum lacks [Flags], so ToString of a combination prints the number.
    /// </summary>
    NONE = 0,
    PARALYSIS = 1 << 0,                                 //!< 麻痺
    CONFUSION = 1 << 1,                                 //!< 混乱
    /// <summary>
    /// The bit layout differs from ResistanceAttr: POISON is 1 &lt;&lt; 2 here but 1 &lt;&lt; 3
    /// there.
    /// </summary>
    POISON = 1 << 2,                                    //!< 毒
    SLEEP = 1 << 3,                                     //!< 闇属性
    STUN = 1 << 4,                                      //!< スタン
    STONE = 1 << 5,                                     //!< 石状態
    MOVE_SPEEDUP = 1 << 6,                              //!< 移動速度アップ
    MOVE_SPEEDDOWN = 1 << 7,                            //!< 移動速度ダウン
    ATTACK_SPEEDUP = 1 << 8,                            //!< 攻撃速度アップ
    ATTACK_SPEEDDOWN = 1 << 9,                          //!< 攻撃速度ダウン
    ATTACK_POWERUP = 1 << 10,                           //!< 攻撃力アップ
    ATTACK_POWERDOWN = 1 << 11,                         //!< 攻撃力ダウン
};
