/*
 * Fills in the body of a shop popup for one shop entry by choosing one of six prefab layouts and
 * filling its UI parts. Setup first parses the sale's bracket-tagged description into m_Analysis,
 * then sorts the entry's reward arrays into energy totals, one days-pack or gift-pack item, and a
 * count of other rewards. Those three results pick the layout. The matching SetNode_* method then
 * fills that node through the SetText, SetImage and SetPrice helpers, which read m_Analysis, so
 * parsing has to happen before any node is filled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu_ShopPop_NodeCenter : MonoBehaviour {

	enum eNode {
		ENERGY_ONLY,
		ENERGY_ONE,
		ENERGY_MANY,
		ENERGY_DAYPACK,
		ENERGY_GIFTPACK,
		SALE_ITEM,

		NUM
	};

	[SerializeField]
	GameObject[]	m_NodeList;

	/// <summary>
	/// Returns the one activated node. Every other entry of m_NodeList is left inactive, so a
	/// second call on the same component replaces the previous layout rather than stacking on it.
	/// </summary>
	public GameObject Setup( SHOP_DATA shopData ) {
		// いったん非表示
		foreach (GameObject nodeItem in m_NodeList) {
			nodeItem.SetActive(false);
		}

		// Must run before the SetNode_* calls below, because every tag lookup they make reads the
		// dictionary this fills.
		CommentAnalysis( shopData.m_M_SHOP.GetSaleData() );

		ENERGY_PACK		energyPack = new ENERGY_PACK();

		M_ITEM			item_pack = null;

		int				sale_item_num = 0;
		// Reads m_ApplyTypeArray, m_ApplyIDArray and m_ApplyNumArray at the same index, so the
		// three arrays are treated as parallel and the ID and count arrays need at least as many
		// entries as the type array.
		for ( int index = 0; index < shopData.m_M_SHOP.m_ApplyTypeArray.Length; index++ ) {
			eApplyType		applyType = shopData.m_M_SHOP.m_ApplyTypeArray[index];
			int				applyID = shopData.m_M_SHOP.m_ApplyIDArray[index];
			int				applyNum = shopData.m_M_SHOP.m_ApplyNumArray[index];

			if ( applyType == eApplyType.ITEM ) {

				// アイテムマスターから取得
				if ( M_ITEM.IsEnergy( applyID ) ) {
					// エネルギーの場合
					if ( applyID == 120 ) {
						// 無料
						energyPack.m_Free += applyNum;
					} else {
						// 有料
						energyPack.m_Pay += applyNum;
					}
					// Energy entries are summed into energyPack and are not counted in
					// sale_item_num.
					continue;
				}

				// アイテムマスターから取得
				M_ITEM			m_item = M_ITEM_DICT.Instance.Find( applyID );

				// If the entry holds more than one days-pack or gift-pack item, the last one found
				// is kept in item_pack.
				if ( m_item.GetItemType() == ITEM_TYPE.DAYSPACK ) {
					// デイズパック
					item_pack = m_item;
					continue;
				} else
				if ( m_item.GetItemType() == ITEM_TYPE.GIFTPACK ) {
					// ギフトパック
					item_pack = m_item;
					continue;
				}
			}
			// Counts every reward that is not energy and not a pack, including entries whose type
			// is not ITEM.
			sale_item_num++;
		}

		eNode		node_type = eNode.ENERGY_ONE;
		// Any pack reward is ignored when there is no energy. For example, energy 10 with no pack
		// and 0, 1 or 3 other rewards gives ENERGY_ONLY, ENERGY_ONE or ENERGY_MANY, and energy 0
		// gives SALE_ITEM whatever else is present.
		if ( energyPack.GetNum() > 0 ) {
			// エネルギ
			if ( item_pack == null ) {

				if ( sale_item_num == 0 ) {
					node_type = eNode.ENERGY_ONLY;
				} else
				if ( sale_item_num == 1 ) {
					node_type = eNode.ENERGY_ONE;
				} else {
					node_type = eNode.ENERGY_MANY;
				}
				
			} else {
				if ( item_pack.GetItemType() == ITEM_TYPE.DAYSPACK ) {
					node_type = eNode.ENERGY_DAYPACK;
				} else {
					node_type = eNode.ENERGY_GIFTPACK;
				}
			}
		} else {
			node_type = eNode.SALE_ITEM;
		}

		// The enum value is used directly as an index, so the serialized m_NodeList must list the
		// prefabs in eNode order.
		GameObject	node = m_NodeList[(int)node_type];
		node.SetActive(true);

		switch ( node_type ) {
		case eNode.ENERGY_ONLY:
			SetNode_Energy_Only( shopData, node, energyPack );
			break;
		case eNode.ENERGY_ONE:
			SetNode_Energy_One( shopData, node, energyPack );
			break;
		case eNode.ENERGY_MANY:
			SetNode_Energy_Many( shopData, node, energyPack ); 
			break;

		case eNode.ENERGY_DAYPACK:
			SetNode_Energy_DaysPack( shopData, node, energyPack, item_pack );
			break;
		case eNode.ENERGY_GIFTPACK:
			SetNode_Energy_GiftPack( shopData, node, energyPack, item_pack );
			break;
		case eNode.SALE_ITEM:
			SetNode_Sale_Item( shopData, node );
			break;
		}

		return node;
	}



	/// <summary>
	/// Keyed by the tag between brackets; it is cleared on each parse, and a repeated tag keeps
	/// its last value.
	/// </summary>
	Dictionary<string,string>		m_Analysis = new Dictionary<string, string>();

	/// <summary>
	/// Splits on '[' and then on ']'. For example, "[main_text] Gem set [price_text] 500" yields
	/// main_text = "Gem set" and price_text = "500". Text before the first '[' is dropped, and a
	/// segment with no ']' or more than one ']' is skipped.
	/// </summary>
	void CommentAnalysis( string dataString ) {
		m_Analysis.Clear();
		// 解析
		if ( !string.IsNullOrEmpty( dataString ) ) {
			string[]  pageArray = dataString.Split( '[' );

			foreach ( string page in pageArray ) {
				string[] endArray = page.Split( ']' );
				if ( endArray.Length == 2 ) {
					m_Analysis[endArray[0]] = endArray[1].Trim();
				}
			}
		}
	}


	/// <summary>
	/// Each content node's position before the first setup moved it, so a Refresh of the popup
	/// moves it from there again instead of further.
	/// </summary>
	Dictionary<Transform,Vector3>	m_DefaultPos = new Dictionary<Transform, Vector3>();




	// 無料有料のエネルギーがより詳しく見られるように
	// 無料 [120] 
	// 有料 [100] ClimbItemNumber0 & マスター内容
	void SetEnergyHelp(UnityEngine.UI.Image setImage, ENERGY_PACK energyPack) {
		int		itemID = 100;
		string	help = "@DIRECT@";

		// 内容
		help = string.Format("@DIRECT@{0}\n", M_ITEM_DICT.Instance.Find(itemID).GetInfo() );
		// The localized message is formatted with the paid count as {0} and the free count as {1}.
		help += string.Format( M_MESSAGE_MULTI_DICT.GetText("mesShop_EnergyIcon_Tap"), energyPack.m_Pay, energyPack.m_Free );

		// The help window is keyed to item 100 whatever mix of energy items the entry holds.
		setImage.GetComponent<PresetHelpWindow>().SetMessage( "@ITEM@"+itemID, help );
	}

	void SetImage( string tag, UnityEngine.UI.Image setImage ) {
		// When the tag is missing, the image keeps whatever sprite the prefab already had.
		if ( m_Analysis.ContainsKey( tag ) ) {
			setImage.sprite = AppManager.Resource.LoadShopIcon( m_Analysis[tag] );
		}
	}

	void SetText( string tag, UnityEngine.UI.Text setText ) {
		if ( m_Analysis.ContainsKey( tag ) ) {
			setText.text = m_Analysis[tag];
		} else {
			// A missing tag is shown on screen with its name, so gaps in the sale description are
			// visible in the popup.
			setText.text = "＠未設定:" + tag;
		}
	}

	void SetPrice( string tag, UnityEngine.UI.Text setText ) {
		if ( m_Analysis.ContainsKey( tag ) ) {
			setText.text = M_MESSAGE_MULTI_DICT.GetText("mesShop_price") + m_Analysis[tag];
		} else {
			setText.text = M_MESSAGE_MULTI_DICT.GetText("mesShop_price") + "＠未設定:" + tag;
		}
	}




	// 先頭の報酬を見る処理
	int FindIndexArray( ref eApplyType[] applyTypeArray, ref int[] applyIDArray, ref int[] applyNumArray ) {

		// Returns the index of the first reward that is not an energy item, or -1 when the arrays
		// are empty or hold only energy. The arrays are passed by ref but only read.
		for ( int index = 0; index < applyTypeArray.Length; index++ ) {
			eApplyType		applyType = applyTypeArray[index];
			int				applyID = applyIDArray[index];
			int				applyNum = applyNumArray[index];

			if ( applyType == eApplyType.ITEM && M_ITEM.IsEnergy( applyID ) ) {
				continue;
			}
			return index;
		}
		return -1;
	}



	/// <summary>
	/// Fills the parts every energy layout shares: the main icon with its energy help, the main and
	/// pop texts, the tagged price, the store price string from shopData, and the energy total on
	/// Annotation_1.
	/// </summary>
	void SetNode_Energy_Common( SHOP_DATA shopData, GameObject node, ENERGY_PACK energyPack, int total_energy ) {

		// パーツの取得
		UnityEngine.UI.Image		image = node.transform.Find("main_item").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Text			text = node.transform.Find("main_text").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Text			pop_text = node.transform.Find("pop_text").GetComponent<UnityEngine.UI.Text>();

		UnityEngine.UI.Text			price_text = node.transform.Find("PayNode/payInfo/pay_money1").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Text			money_text = node.transform.Find("PayNode/payInfo/pay_money2").GetComponent<UnityEngine.UI.Text>();

		// セット
		SetImage( "main_item", image );
		SetEnergyHelp( image, energyPack );
		SetText( "main_text", text );

		SetText( "pop_text", pop_text );

		SetPrice( "price_text", price_text );
		money_text.text = shopData.GetPriceString();

		// エネルギー総数
		node.transform.Find("Annotation_1").GetComponent<MessageLabel>().SetLabelValue( total_energy );
	}

	void SetNode_Energy_Only( SHOP_DATA shopData, GameObject node, ENERGY_PACK energyPack ) {
		SetNode_Energy_Common( shopData, node, energyPack, energyPack.GetNum() );
	}

	/// <summary>
	/// Shows one reward icon beside the energy. It is the first non-energy reward in the entry, and
	/// the icon is hidden when every reward is energy.
	/// </summary>
	void SetNode_Energy_One( SHOP_DATA shopData, GameObject node, ENERGY_PACK energyPack ) {
		SetNode_Energy_Common( shopData, node, energyPack, energyPack.GetNum() );

		// パーツの取得
		GameObject					icon_template = node.transform.Find("IconTemplate").gameObject;

		UnityEngine.UI.Text			info1 = node.transform.Find("Info1").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Text			info2 = node.transform.Find("Info2").GetComponent<UnityEngine.UI.Text>();


		// セット
		SetText( "info_1", info1 );
		SetText( "info_2", info2 );


		// 報酬の取得
		int			set_index = FindIndexArray( ref shopData.m_M_SHOP.m_ApplyTypeArray, ref shopData.m_M_SHOP.m_ApplyIDArray, ref shopData.m_M_SHOP.m_ApplyNumArray );
		
		if ( set_index >= 0 ) {
			Menu_ShopPopup.SetIconTemplate( icon_template, shopData.m_M_SHOP.m_ApplyTypeArray[set_index], shopData.m_M_SHOP.m_ApplyIDArray[set_index], shopData.m_M_SHOP.m_ApplyNumArray[set_index] );
		} else {
			icon_template.SetActive( false );
		}
	}

	/// <summary>
	/// ResetPos has to come before SetIconNode so the content starts from its stored default
	/// position each time. Otherwise repeated setups would keep shifting it.
	/// </summary>
	void SetNode_Energy_Many( SHOP_DATA shopData, GameObject node, ENERGY_PACK energyPack ) {
		SetNode_Energy_Common( shopData, node, energyPack, energyPack.GetNum() );

		GameObject		contentNode = node.transform.Find("Special/base/ContentNode").gameObject;

		Menu_ShopPopup.ResetPos( m_DefaultPos, contentNode.transform );
		Menu_ShopPopup.SetIconNode( true, contentNode, 45, ref shopData.m_M_SHOP.m_ApplyTypeArray, ref shopData.m_M_SHOP.m_ApplyIDArray, ref shopData.m_M_SHOP.m_ApplyNumArray );
	}


	void SetNode_Energy_DaysPack( SHOP_DATA shopData, GameObject node, ENERGY_PACK energyPack, M_ITEM item_dayspack ) {

		// エネルギー
		int				total_energy = energyPack.GetNum();
		M_ITEM_REWARD	item_reward = M_ITEM_REWARD_DICT.Instance.Find( item_dayspack.m_ItemID );
		if ( item_reward != null ) {
			// Energy granted by the days-pack is multiplied by its m_Request_Num. For example, 10
			// direct energy plus a pack giving 5 energy with m_Request_Num 7 shows 45.
			total_energy += Menu_ShopPopup.GetEnergyNum( ref item_reward.m_ApplyTypeArray, ref item_reward.m_ApplyIDArray, ref item_reward.m_ApplyNumArray ) * item_dayspack.m_Request_Num;
		}
		SetNode_Energy_Common( shopData, node, energyPack, total_energy );

	
		// パーツの取得
		UnityEngine.UI.Text			info1 = node.transform.Find("sub_text").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Image		item_image1 = node.transform.Find("sub_item").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Text			item_text1 = item_image1.transform.Find("sub_num").GetComponent<UnityEngine.UI.Text>();

		GameObject					contentNode = node.transform.Find("Special/base/ContentNode").gameObject;

		UnityEngine.UI.Image		item_soto = node.transform.Find("Special/base/icon").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Text			item_soto_info = node.transform.Find("Special/Info").GetComponent<UnityEngine.UI.Text>();

		// セット
		SetText( "info_1", info1 );


		// デイズパックのICON
		item_soto.sprite = AppManager.Resource.LoadItemIcon( item_dayspack.m_ItemID );
		item_soto.GetComponent<PresetHelpWindow>().SetItemMessage(	item_dayspack.m_ItemID );

		// 報酬の取得
		if ( item_reward != null ) {
			Menu_ShopPopup.ResetPos( m_DefaultPos, contentNode.transform );
			Menu_ShopPopup.SetIconNode( false, contentNode, 45, ref item_reward.m_ApplyTypeArray, ref item_reward.m_ApplyIDArray, ref item_reward.m_ApplyNumArray );

			int			set_index = FindIndexArray( ref item_reward.m_ApplyTypeArray, ref item_reward.m_ApplyIDArray, ref item_reward.m_ApplyNumArray );
			
			if ( set_index >= 0 ) {
				item_image1.sprite = AppManager.Resource.LoadItemIcon( item_reward.m_ApplyIDArray[set_index] );
				item_image1.GetComponent<PresetHelpWindow>().SetItemMessage(	item_reward.m_ApplyIDArray[set_index] );

				// The count is multiplied the same way, so a reward of 3 with m_Request_Num 7 is
				// shown as "x21".
				item_text1.text = "x" + (item_reward.m_ApplyNumArray[set_index] * item_dayspack.m_Request_Num).ToString();
			} else {
				item_image1.gameObject.SetActive( false );
			}
		} else {
			// Without a reward record, the pack contents are hidden, and item_image1 keeps its
			// prefab sprite.
			contentNode.SetActive( false );
		}


		// 残り日数
		UnityEngine.Transform	remain = node.transform.Find("remainDays");
		T_ITEM					itemData = AppManager.UserData.CheckShopDaysPack( shopData );
		// The remaining-days badge is shown only when the user already holds this days-pack and
		// the remaining value is zero or more.
		if ( itemData != null && AppManager.UserData.GetDaysPackRemain( itemData, null ) >= 0 ) {
			remain.gameObject.SetActive( true );
			remain.transform.Find("days_text").GetComponent<MessageLabel>().SetLabelValue( AppManager.UserData.GetDaysPackRemain( itemData, null ) );
		} else {
			remain.gameObject.SetActive( false );
		}

		// カスタム(数＋内訳)
		item_soto_info.GetComponent<MessageLabel>().SetLabelValue( item_dayspack.m_Request_Num );


		// 加算エネルギー総数
		node.transform.Find("Annotation_1").GetComponent<MessageLabel>().SetLabelValue( total_energy );

		// エネルギー個数
		node.transform.Find("Annotation_2").GetComponent<MessageLabel>().SetLabelValue( item_dayspack.m_Request_Num );
	}

	/// <summary>
	/// Like the days-pack layout, but the pack's energy is added once and not multiplied, and there
	/// is no first-reward icon or remaining-days badge.
	/// </summary>
	void SetNode_Energy_GiftPack( SHOP_DATA shopData, GameObject node, ENERGY_PACK energyPack, M_ITEM item_giftpack ) {
		// エネルギー
		int				total_energy = energyPack.GetNum();
		M_ITEM_REWARD	item_reward = M_ITEM_REWARD_DICT.Instance.Find( item_giftpack.m_ItemID );
		if ( item_reward != null ) {
			total_energy += Menu_ShopPopup.GetEnergyNum( ref item_reward.m_ApplyTypeArray, ref item_reward.m_ApplyIDArray, ref item_reward.m_ApplyNumArray );
		}
		SetNode_Energy_Common( shopData, node, energyPack, total_energy );

	
		// パーツの取得
		GameObject					contentNode = node.transform.Find("Special/base/ContentNode").gameObject;
		UnityEngine.UI.Text			info1 = node.transform.Find("sub_text1").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Text			info2 = node.transform.Find("sub_text2").GetComponent<UnityEngine.UI.Text>();


		// セット
		SetText( "info_1", info1 );
		SetText( "info_2", info2 );

		// 報酬の取得
		if ( item_reward != null ) {
			Menu_ShopPopup.ResetPos( m_DefaultPos, contentNode.transform );
			Menu_ShopPopup.SetIconNode( false, contentNode, 45, ref item_reward.m_ApplyTypeArray, ref item_reward.m_ApplyIDArray, ref item_reward.m_ApplyNumArray );
		} else {
			contentNode.SetActive( false );
		}

		// 加算エネルギー総数
		node.transform.Find("Annotation_1").GetComponent<MessageLabel>().SetLabelValue( total_energy );
	}

	/// <summary>
	/// Used for entries with no energy. Both pay rows show the same consume-item icon and help. Row
	/// one gets the tagged price_text and row two gets the store price string.
	/// </summary>
	void SetNode_Sale_Item( SHOP_DATA shopData, GameObject node ) {
		// パーツの取得
		UnityEngine.UI.Image		image = node.transform.Find("main_item").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Text			text = node.transform.Find("main_text").GetComponent<UnityEngine.UI.Text>();

		UnityEngine.UI.Text			pay_text1 = node.transform.Find("PayNode/payInfo1/pay_item/text").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Image		pay_image1 = node.transform.Find("PayNode/payInfo1/pay_item/icon").GetComponent<UnityEngine.UI.Image>();

		UnityEngine.UI.Text			pay_text2 = node.transform.Find("PayNode/payInfo2/pay_item/text").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Image		pay_image2 = node.transform.Find("PayNode/payInfo2/pay_item/icon").GetComponent<UnityEngine.UI.Image>();

		UnityEngine.UI.Text			info = node.transform.Find("PayNode/haveInfo").GetComponent<UnityEngine.UI.Text>();

		// セット
		SetImage( "main_item", image );
		SetText( "main_text", text );
		SetText( "price_text", pay_text1 );
		pay_text2.text = shopData.GetPriceString();

		Sprite sprite = AppManager.Resource.LoadItemIcon( shopData.m_M_SHOP.m_ConsumeItem );
		pay_image1.sprite = sprite;
		pay_image2.sprite = sprite;
		pay_image1.GetComponent<PresetHelpWindow>().SetItemMessage(	shopData.m_M_SHOP.m_ConsumeItem );
		pay_image2.GetComponent<PresetHelpWindow>().SetItemMessage(	shopData.m_M_SHOP.m_ConsumeItem );

		// Passes how many of the consume item the user holds together with the entry's consume
		// count.
		Menu_ShopPopup.SetHaveInfo( info, AppManager.UserData.GetHaveItemNum( shopData.m_M_SHOP.m_ConsumeItem ), shopData.m_M_SHOP.m_ConsumeNum );
	}
}
