/// <summary>
/// 状態表示位置タイプ
/// </summary>
public enum StatePosType
{
    /// <summary>
    /// Explicit values, so NORMAL is also the zero default.
    /// </summary>
    NORMAL = 0,                                 //!< 通常
    BOTTOM = 1,                                 //!< 下
    BOTTOM_BIG = 2,                             //!< 下（大）
};
