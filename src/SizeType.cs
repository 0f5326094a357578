/// <summary>
/// サイズタイプ
/// </summary>
public enum SizeType
{
    /// <summary>
    /// Implicit values NORMAL = 0, SMALL = 1 and BIG = 2; keep this order if the numbers are
    /// stored.
    /// </summary>
    NORMAL,                                     //!< 通常サイズ
    SMALL,                                      //!< 小サイズ
    BIG,                                        //!< 大サイズ
};
