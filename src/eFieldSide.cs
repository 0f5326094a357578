/// <summary>
/// FRONT = 0 and BACK = 1. NUM is 2, the number of sides.
/// </summary>
public enum eFieldSide
{
	FRONT,
	BACK,
	NUM,

	/// <summary>
	/// Other names: the FRONT side is the player's own (its units face up), BACK the enemy's.
	/// </summary>
	Player = FRONT,
	MY = FRONT,
	UP = FRONT,
	Enemy = BACK,
	ENEMY = BACK,
}
