/// <summary>
/// Two game modes: HUMAN is 0 and CPU is 1.
/// </summary>
public enum eGameMode
{
	HUMAN,
	CPU
}
