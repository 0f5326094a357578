/// <summary>
/// Shop check codes: NONE at 0, then six other checks numbered 1 to 6.
/// </summary>
public enum eShopCheck
{
	NONE,
	NOT_PRICE,
	BLOCK,
	OVER_ITEM,
	OVER_UNIT,
	TIME_NG,
	RESET_BLOCK
}
