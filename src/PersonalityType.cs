/// <summary>
/// 性格タイプ
/// </summary>
public enum PersonalityType
{
    /// <summary>
    /// NONE = 0 is also the value of a field that was never set.
    /// </summary>
    NONE = 0,
    GOOGLOCKING = 1,
    SEXY = 2,
};
