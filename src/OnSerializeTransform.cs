/// <summary>Which parts of a transform get synchronized.</summary>
public enum OnSerializeTransform
{
    /// <summary>
    /// Plain selection values, not bits: PositionAndRotation is 3, not OnlyPosition | OnlyRotation.
    /// </summary>
    OnlyPosition = 0,
    OnlyRotation = 1,
    OnlyScale = 2,
    PositionAndRotation = 3,
    All = 4,
}
