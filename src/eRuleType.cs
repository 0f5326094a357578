/// <summary>
/// Four rule kinds numbered 0 to 3; NUM, placed last, equals 4.
/// </summary>
public enum eRuleType
{
	KING_KILL,
	KING_BASE,
	UNIT_BASE_01,
	UNIT_BASE_02,
	NUM
}
