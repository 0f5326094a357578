/// <summary>
/// Shop kinds: NONE 0, ENERGY 1, COIN 2, then CHIP 201 and SPECIAL 300.
/// </summary>
public enum eShopType
{
	NONE,
	ENERGY,
	COIN,
	CHIP = 201,
	SPECIAL = 300
}
