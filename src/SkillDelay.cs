/// <summary>
/// スキルディレイ
/// </summary>
public struct SkillDelay
{
    /// <summary>
    /// Elapsed counter that goes up toward the delay.
    /// </summary>
    public float _count;                                //!< カウントUP
    public SkillType _type;                             //!< スキルタイプ
    /// <summary>
    /// Reference fields may be null in a default-constructed delay, so check them before use.
    /// </summary>
    public Battle_StageUnit _unit;                      //!< 攻撃するユニット
    public Battle_StageUnit _target_unit;               //!< ターゲットユニット
    public UnityEngine.Vector3 _target_pos;             //!< ターゲット座標
    public float _range;                                //!< 範囲
    public float _speed;                                //!< 速度
};
