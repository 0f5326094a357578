/// <summary>
/// Sound effect ids numbered 0 to 18 in order; SE_NUM, last, is 19, so new ids go before it.
/// </summary>
public enum eResSE
{
	SE_CLICK,
	SE_CANCEL,
	SE_OK,
	SE_SELECT_MENU,
	SE_SELECT_SIMPLE,
	SE_DRAG,
	SE_DROP,
	SE_SWAP,
	SE_COIN,
	SE_PAPER,
	SE_WIN_OPEN,
	SE_WIN_CLOSE,
	SE_ITEM_SELECT_1,
	SE_ITEM_SELECT_2,
	SE_BATTLE_START,
	SE_CHARA_SELECT,
	SE_BAR,
	SE_TUTORIAL_WINDOW,
	SE_SOLDOUT,
	SE_NUM
}
