/// <summary>
/// Two kinds: UNIT is 0 and SKILL is 1.
/// </summary>
public enum UnitType
{
	UNIT,
	SKILL
}
