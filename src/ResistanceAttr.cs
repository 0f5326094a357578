/// <summary>
/// 抵抗
/// </summary>
public enum ResistanceAttr
{
    NONE = 0,
    PARALYSIS = 1 << 0,                                 //!< 麻痺
    CONFUSION = 1 << 1,                                 //!< 混乱
    SPEEDDOWN = 1 << 2,                                 //!< 移動速度ダウン
    POISON = 1 << 3,                                    //!< 毒
    SLEEP = 1 << 4,                                     //!< 闇属性
    NOCKBACK = 1 << 5,                                  //!< ノックバック
    /// <summary>
    /// Highest bit used is 1 &lt;&lt; 6 (64); a new resistance takes 1 &lt;&lt; 7.
    /// </summary>
    REFLECTION = 1 << 6,                                    //!< 反射

};
