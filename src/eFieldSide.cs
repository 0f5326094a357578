/// <summary>
/// FRONT = 0 and BACK = 1. NUM is 2, the number of sides.
/// </summary>
public enum eFieldSide
{
	FRONT,
	BACK,
	NUM
}
