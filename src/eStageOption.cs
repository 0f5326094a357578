/// <summary>
/// Seven stage options numbered 0 to 6; MAX, placed last, equals 7.
/// </summary>
public enum eStageOption
{
	WIND,
	WIND2,
	BATTERY,
	BATTERY2,
	BATTERY3,
	FLOOR_DAMAGE_1,
	FLOOR_DAMAGE_2,
	MAX
}
