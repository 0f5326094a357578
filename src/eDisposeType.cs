/// <summary>
/// Names for DisposeType values.
/// </summary>
public static class eDisposeType
{
	public const DisposeType COMMON = DisposeType.COMMON;
}
