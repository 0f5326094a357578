/// <summary>
/// Access levels USER 0 and ADMIN 1; NUM, placed last, equals 2.
/// </summary>
public enum eAccess
{
	USER,
	ADMIN,
	NUM
}
