/// <summary>
/// Nine sync command codes, from UNIT_ADD at 0 through UNIT_SET_POSITION at 8.
/// </summary>
public enum eSyncCommand
{
	UNIT_ADD,
	UNIT_DEL,
	UNIT_SET_TARGET_POS,
	UNIT_TAP,
	UNIT_ADD_I,
	UNIT_FORCEDAMAGE,
	UNIT_FORCEHEAL,
	UNIT_FORCESIGAHEAL,
	UNIT_SET_POSITION
}
