/// <summary>
/// Block kinds: none, indefinite, or a period of a day, week or month.
/// </summary>
public enum eBlockType
{
	NONE,
	INDEFINITE,
	PERIOD_DAY,
	PERIOD_WEEK,
	PERIOD_MONTH
}
