/// <summary>
/// Recovery modes: NONE is 0, RESET is 1, QUIT is 2.
/// </summary>
public enum eRecoveryMode
{
	NONE,
	RESET,
	QUIT
}
