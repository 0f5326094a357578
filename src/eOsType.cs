/// <summary>
/// OS kinds with NONE at 0, then AND, iOS, WIN, MAC, ETC.
/// </summary>
public enum eOsType
{
	NONE,
	AND,
	iOS,
	WIN,
	MAC,
	ETC
}
