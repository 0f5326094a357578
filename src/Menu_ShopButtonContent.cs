/*
 * Forwards the two policy-link buttons to the owning list window and plays the select sound first.
 * Setup must be called before either click.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップのリンクボタンを単品で制御する
/// </summary>
public class Menu_ShopButtonContent : MonoBehaviour
{
	private Menu_ShopListWindow m_MenuShopWindow;

	public void Setup(Menu_ShopListWindow menuShopWindow)
	{
		// インスタンス確保する
		m_MenuShopWindow = menuShopWindow;
	}

    /// <summary>
    /// リンクに飛ぶ処理(AOST)
    /// </summary>
	public void ClickToPolicy_Aosct()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		m_MenuShopWindow.ClickToPolicy_Aosct();
	}

	/// <summary>
	/// リンクに飛ぶ処理(特定商取引)
	/// </summary>
	public void ClickToPolicy_Tb_Accounts()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		m_MenuShopWindow.ClickToPolicy_Tb_Accounts();
	}
}
