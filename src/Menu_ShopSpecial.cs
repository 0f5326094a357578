/*
 * Shop menu panel whose two buttons lead into the shop's window list. Setup stores the parent
 * Menu_Shop and loads both button sprites, so it must run before any click. Each click plays the
 * select sound and asks that parent to list the SPECIAL or ENERGY category.
 */
using UnityEngine;
using UnityEngine.UI;


public class Menu_ShopSpecial : MonoBehaviour
{
	[SerializeField] private Image       m_Image_Special = null;
	[SerializeField] private Image       m_Image_Energy  = null;
	[SerializeField] private GameObject  m_Batch_Special = null;
	[SerializeField] private GameObject  m_Batch_Energy  = null;

	private Menu_Shop	m_Menu_Shop = null;


	public void Setup( Menu_Shop menuShop )
	{
		this.m_Menu_Shop		= menuShop;

		this.m_Image_Special.sprite	= AppManager.Resource.LoadProductName( "shop_type_special_XX" );
		this.m_Image_Energy.sprite	= AppManager.Resource.LoadProductName( "shop_type_energy_XX" );
	}

	public void Click_Special()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		this.m_Menu_Shop.ShopWindowList( eShopType.SPECIAL );
	}

	public void Click_Energy()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		this.m_Menu_Shop.ShopWindowList( eShopType.ENERGY );
	}
}
