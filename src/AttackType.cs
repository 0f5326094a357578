/// <summary>
/// 攻撃タイプ（攻撃できる相手）
/// </summary>
public enum AttackType
{
    GROUND = 0,                                 //!< 地上
    ALL = 1,                                    //!< 地上/空中
    KING = 2,                                   //!< タワー
    HEAL = 3,                                   //!< 味方

    /// <summary>
    /// Other names of GROUND: such units cannot attack flying units.
    /// </summary>
    OPPONENT_ONLY = GROUND,
    ASSASSIN = GROUND,
};
