/// <summary>
/// Job titles: KING, GUARD and HEALER at 0 to 2, then BOSS1 to BOSS5.
/// </summary>
public enum eJobTitle
{
	KING,
	GUARD,
	HEALER,
	BOSS1,
	BOSS2,
	BOSS3,
	BOSS4,
	BOSS5
}
