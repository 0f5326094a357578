/// <summary>
/// Five stage gimmick kinds numbered 0 to 4; NUM, last, equals 5.
/// </summary>
public enum eGimmickType
{
	FLOOR_DAMAGE,
	IRON_BALL,
	WIND,
	KING_DONT_MOVE,
	KING_AREA_SCALE,
	NUM
}
