/// <summary>
/// Status icon ids, explicit and out of order; MVP and ABILITY both equal 13.
/// </summary>
public enum eStatusIcon
{
	NONE = 0,
	HP = 1,
	ATTACK_SEC = 53,
	MOVE_SPEED = 4,
	ATTACK_RENGE = 6,
	MVP = 13,
	TAP = 38,
	ABILITY = 13,
	ST_ATTACK = 29
}
