/*
 * Drives one shop banner in one of two modes. SetupType makes it a category banner that opens a
 * filtered list, with a badge tag chosen per category. SetupData makes it a single-product banner
 * that opens that product's purchase popup. Both modes load the banner image asynchronously from
 * the "product" bundle by a name built from the type or the shop ID.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お店バンナ―の生成と制御単品の担当
/// </summary>
public class Menu_ShopBannerContent : MonoBehaviour
{
	#region Members
	[SerializeField]
	private Image m_Image;
	[SerializeField]
	private GameObject m_Batch;

	private Menu_Shop			m_Menu_Shop;   // 親クラス
	private eShopType			m_ShopType;
	private SHOP_DATA			m_ShopData;
	#endregion

	#region functions
	public void SetupType(Menu_Shop menuShop, eShopType shopType)
	{
		m_Menu_Shop = menuShop;
		m_ShopType = shopType;

		// タグの変更
		switch (m_ShopType)
		{
			// Categories without a badge tag have their badge hidden instead.
			case eShopType.ENERGY: m_Batch.tag = "BATCH_SHOP_ENERGY"; break;
			case eShopType.COIN: m_Batch.tag = "BATCH_SHOP_COIN"; break;
			case eShopType.CHIP: m_Batch.tag = "BATCH_SHOP_EXCHANGE"; break;
			case eShopType.SPECIAL: m_Batch.tag = "BATCH_SHOP_SPECIAL"; break;
			default: m_Batch.SetActive(false); break;
		}

		// 画像の差し替え
		var file_name = string.Format("shop_type_{0}_XX", m_ShopType.ToString().ToLower());
		Image_LoadAsync.AddRequestBandle(m_Image.gameObject, AssetBundleSystem.eCacheType.Temp, "product", file_name);
	}

	public void SetupData(Menu_Shop menuShop, SHOP_DATA shopData)
	{
		m_Menu_Shop = menuShop;
		m_ShopData = shopData;

		// 画像の差し替え(ShopIDで分かれるものにする)shop_data_000038_XX
		var file_name = string.Format("shop_data_{0:D6}_XX", shopData.m_M_SHOP.m_ShopID);
		Image_LoadAsync.AddRequestBandle(m_Image.gameObject, AssetBundleSystem.eCacheType.Temp, "product", file_name);

		// 明示としてケアしてない場合はバッチを消す
		m_Batch.SetActive(false);
	}

	/// <summary>
	/// コンテンツと同じ問い合わせ
	/// </summary>
	/// <param name="shopData">ショップデータ</param>
	/// <returns>true:更新した false:IDが一致しない</returns>
	public bool CheckData(SHOP_DATA shopData)
	{
		// IDが違うものの場合
		if (m_ShopData == null || m_ShopData.m_M_SHOP.m_ShopID != shopData.m_M_SHOP.m_ShopID)
		{
			return false;
		}

		// データの差し替え
		m_ShopData = shopData;
		return true;
	}

	/// <summary>
	/// 画像ボタン押下
	/// </summary>
	public void Click_Button()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

		// ノーマルショップの呼び出し
		if (m_ShopType == eShopType.NONE)
		{
			// 非表示になる場合は不可
			if (m_ShopData != null)
			{
				Menu_ShopPopup.Create(SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode(), null, m_ShopData);
			}
		}
		else
		{
			// 種類を分けて一覧を表示
			m_Menu_Shop.ShopWindowList(m_ShopType);
		}
	}
	#endregion
}
