
/// <summary>
/// Item ids of the currencies that have their own shortage and search texts.
/// </summary>
public enum eItemID
{
	M_SILVER	= 20,					// メダル
	COIN		= (int)ITEM_ID.COIN,
	M_STAR		= (int)ITEM_ID.STAR,
	ENERGY		= (int)ITEM_ID.ENERGY,
}
