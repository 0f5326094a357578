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
	ZZ,

	// Class ids by number, for comparisons against (eClassType)m_ClassID.
	UNIT_CLASS_3 = 3,
	UNIT_CLASS_5 = 5,
}
