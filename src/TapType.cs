/// <summary>
/// Six tap kinds, numbered 0 to 5 in declaration order.
/// </summary>
public enum TapType
{
	TAP_SKILL,
	TAP_HEALER,
	TAP_HEAL,
	TAP_PROVOCATION,
	TAP_HEALER_FAILED,
	TAP_HEALER2
}
