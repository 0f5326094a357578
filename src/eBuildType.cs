/// <summary>
/// Six build kinds numbered 0 to 5; NUM, placed last, equals 6.
/// </summary>
public enum eBuildType
{
	NORMAL,
	RELEASE,
	BAT,
	MONITOR,
	SCENARIO,
	STRESSTEST,
	NUM
}
