/// <summary>
/// Holds a single unit id, HISO, fixed at 10028.
/// </summary>
public enum eUnitID
{
	HISO = 10028
}
