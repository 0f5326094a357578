/*
 * Sets up the exchange entry with two buttons, coin and chip, each opening the matching shop list.
 * Both images come from one multi-sprite sheet: the first sprite is for coin and the second for
 * chip, so the sheet needs at least two sprites.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 交換画面のアイコン
/// </summary>
public class Menu_ShopExchange : MonoBehaviour
{
	[SerializeField]
	private Image					m_Image_Coin;
	[SerializeField]
	private Image					m_Image_Chip;

	[SerializeField]
	private GameObject				m_Batch_Coin;

	[SerializeField]
	private GameObject				m_Batch_Chip;

	private Menu_Shop					m_Menu_Shop;

	public void Setup(Menu_Shop menuShop)
	{
		m_Menu_Shop   = menuShop ;

		var file_name = string.Format("shop_type_exchange_XX");
		Sprite[]	temp = AppManager.Resource.LoadProductNameMulti(file_name);
		m_Image_Coin.sprite = temp[0];
		m_Image_Chip.sprite = temp[1];
	}

	public void Click_Coin()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		m_Menu_Shop.ShopWindowList(eShopType.COIN);
	}

	public void Click_Chip()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		m_Menu_Shop.ShopWindowList(eShopType.CHIP);
	}
}
