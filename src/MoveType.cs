/// <summary>
/// 移動タイプ
/// </summary>
public enum MoveType
{
    /// <summary>
    /// Explicit values, so GROUND is also what a zero-initialised field holds.
    /// </summary>
    GROUND = 0,                                 //!< 地上
    SKY = 1,                                    //!< 空中
};
