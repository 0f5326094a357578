/// <summary>
/// Four circle kinds, from NORMAL at 0 through HP_NG at 3.
/// </summary>
public enum eCircleType
{
	NORMAL,
	TAP_SKILL,
	HP,
	HP_NG
}
