/// <summary>
/// The order runs NONE = 0 to ZZ = 5. Comparing values follows this declaration order.
/// </summary>
public enum eClassType
{
	NONE,
	A,
	S,
	SS,
	Z,
	ZZ
}
