/*
 * Shows the detail popup for one shop entry and runs its purchase. Create builds the sale or
 * simple prefab and hands the entry to Setup. SetupNew then fills the info, contents and button
 * parts, hides the parts that do not apply, and sums the heights of the visible parts into the
 * window and mask size. ClickOk checks the buy status stored by SetupNew and chooses one of two
 * paths. Entries whose m_ConsumeItem is 1 go through the Purchaser state machine, which Update
 * advances each frame. Other entries send a SERVER_TASK_SHOP request, which Update polls until it
 * finishes. Both paths end in OpenRewardWindow, whose close action refreshes the shop lists and
 * closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using CompleteProject;
using Firebase.Analytics;

public class Menu_ShopPopup : Menu_PopupWindowBase
{
	[SerializeField]
	private RectTransform	m_WinMask;

	[SerializeField]
	private GameObject		m_IconStamp = null;

	/// <summary>
	/// Set once the stamp animation has started in Update, so StartStamp runs only once per popup.
	/// </summary>
	bool					m_IconStampPop;

	// 0:情報
	// 1:アイテム一覧
	// 2:ボタンとか
	// 3:アイコンスロット
	// 4:時間
	// 5:エナジー
	// 6:数量
	[SerializeField]
	private GameObject[]	m_PartsNode = null;

	// 必要アイテム
	int						m_HaveItem;

	// 変化前テキスト
	Text					m_ChangeHaveInfo;

	// 数量
	Dropdown				m_DropDown = null;
	List<int>				m_DropList = new List<int>();	// Indexに対する数量値
	
	Color					c_BuyColor_Ok = new Color32(255, 170,   0, 0xff);
	Color					c_BuyColor_NG = new Color32(255,   0,   0, 0xff);

	Menu_ShopListWindow		m_MenuShopWindow;
	SHOP_DATA				m_ShopData;
	/// <summary>
	/// Result of CheckShopBuy, taken in SetupNew; ClickOk branches on its m_Check, and the reward
	/// close action reads its pack data.
	/// </summary>
	SHOP_DATA_CHECK			m_ShopCheck;
	
	/// <summary>
	/// Pending server request, which Update and PurchaserUpdate poll until IsExecEnd is true, then
	/// clear back to null.
	/// </summary>
	SERVER_TASK_SHOP		m_ServerTask;
	Battle_ResultRewardWindow	m_RewardWindow;
	
	/// <summary>
	/// Quantity chosen at ClickOk, carried through the Purchaser states into the server check and
	/// BuyConsumable.
	/// </summary>
	int						m_PaymentNum;
	/// <summary>
	/// Current step of the Purchaser flow; anything other than Non also blocks the Android back
	/// button.
	/// </summary>
	PaymentState			m_PaymentState;

	Vector2					m_DefaultWindowSize;
	Dictionary<Transform, Vector3>	m_DefaultPos = new Dictionary<Transform, Vector3>();

	/// <summary>
	/// The sale flag on the master data chooses the prefab, and Setup is called right away, so the
	/// caller receives a fully built popup.
	/// </summary>
	public static GameObject Create( GameObject popNode, Menu_ShopListWindow menuShopWindow, SHOP_DATA shopData )
	{
		GameObject obj;
		if (shopData.m_M_SHOP.IsSaleData())
		{
			obj = CreatePrefab(popNode, "Menu_ShopPopup_sale");
		}
		else
		{
			obj = CreatePrefab(popNode, "Menu_ShopPopup_simple");
		}
		obj.GetComponent<Menu_ShopPopup>().Setup(menuShopWindow, shopData);
		return obj;
	}

	/// <summary>
	/// Returns true when the purchase limit is used up. With BlockNum 3 and a record value of 3,
	/// the remaining count is 0, so sold out is returned and the text shows 0 of 3. With no block
	/// record, the full BlockNum counts as remaining.
	/// </summary>
	public static bool SetText_TimeAndLimit( SHOP_DATA shopData, Text time_text, Text limit_text )
	{
		// An empty end date means the entry never expires; the wording differs for the
		// m_ConsumeItem == 1 case versus the item-exchange case.
		if (string.IsNullOrEmpty(shopData.m_M_SHOP.m_EndDatetime))
		{
			if (shopData.m_M_SHOP.m_ConsumeItem == 1)
			{
				time_text.text = M_MESSAGE_MULTI_DICT.UI.FindText("timeCom_NoDeadBuyLine");
			}
			else
			{
				time_text.text = M_MESSAGE_MULTI_DICT.UI.FindText("timeCom_NoDeadLine");
			}
		}
		else
		{
			if( shopData.m_M_SHOP.m_ConsumeItem == 1 )
			{
				time_text.text = AppDateTime.GetRemainStringPack_FromString("mesShop_Buy1_LimitDays_Title", shopData.m_M_SHOP.m_EndDatetime, "timeCom_Finish");
			}
			else
			{
				time_text.text = AppDateTime.GetRemainStringPack_FromString("mesShop_Buy2_LimitDays_Title", shopData.m_M_SHOP.m_EndDatetime, "timeCom_Finish");
			}
		}

		// 購入制限を表記
		bool isSoldOut = false;
		if( shopData.m_M_SHOP.m_BlockType == eBlockType.NONE )
		{
			limit_text.text = M_MESSAGE_MULTI_DICT.UI.FindText("mesShop_LimitNone");
		}
		else
		{
			int nValue = shopData.m_M_SHOP.m_BlockNum;
			if( shopData.m_T_BLOCK != null )
			{
				nValue -= shopData.m_T_BLOCK.m_Value;
			}
			// A negative remaining count is clamped to 0 so the text never shows a value below
			// zero.
			if( nValue <= 0 )
			{
				isSoldOut = true;
				nValue = 0;
			}

			string format = "mesShop_LimitNum";
			// Period block types pick a daily, weekly or monthly message; any other type keeps the
			// plain limit format.
			switch( shopData.m_M_SHOP.m_BlockType )
			{
			case eBlockType.PERIOD_DAY:		format = "mesShop_LimitNum2";	break;
			case eBlockType.PERIOD_WEEK:	format = "mesShop_LimitNum3";	break;
			case eBlockType.PERIOD_MONTH:	format = "mesShop_LimitNum4";	break;
			}
			limit_text.text = string.Format(M_MESSAGE_MULTI_DICT.UI.FindText(format), nValue, shopData.m_M_SHOP.m_BlockNum);
		}
		return isSoldOut;
	}

	/// <summary>
	/// Expects a child named "num" holding a Text; the icon is set from the apply type and ID, and
	/// the count is shown as "x" plus the number.
	/// </summary>
	public static void SetIconTemplate(GameObject iconTemplate, eApplyType applyType, int applyID, int applyNum)
	{
		Menu_IconCommon icon = iconTemplate.GetComponentFirst<Menu_IconCommon>();
		Text num_text = iconTemplate.transform.Find("num").GetComponent<Text>();
		icon.Setup_ApplyType(applyType, applyID, null);
		num_text.text = "x" + applyNum.ToString();
		iconTemplate.SetActive(true);
	}

	/// <summary>
	/// Fills the child slots in order and skips energy items when energy_off is set. Entries beyond
	/// the child count are dropped, and unused slots are hidden. The node then moves right by
	/// unused slots times w, so with 4 slots, 2 filled and w 76 it moves 152. The move adds to the
	/// current position, which is why callers call ResetPos first.
	/// </summary>
	public static void SetIconNode(bool energy_off, GameObject iconNode, float w, ref eApplyType[] applyTypeArray, ref int[] applyIDArray, ref int[] applyNumArray)
	{
		Transform iconNodeTransform = iconNode.transform;
		int num = 0;
		for( int i = 0; i < applyTypeArray.Length; i++ )
		{
			eApplyType applyType = applyTypeArray[i];
			int applyID = applyIDArray[i];
			int applyNum = applyNumArray[i];
			if( energy_off && (applyType == eApplyType.ITEM) && M_ITEM.IsEnergy(applyID) )
			{
				continue;
			}
			if( num < iconNodeTransform.childCount )
			{
				SetIconTemplate(iconNodeTransform.GetChild(num).gameObject, applyType, applyID, applyNum);
				num++;
			}
		}
		for( int i = num; i < iconNodeTransform.childCount; i++ )
		{
			iconNodeTransform.GetChild(i).gameObject.SetActive(false);
		}
		Vector3 pos = iconNodeTransform.localPosition;
		pos.x += (iconNodeTransform.childCount-num) * w;
		iconNodeTransform.localPosition = pos;
	}

	/// <summary>
	/// Sums the counts of every ITEM entry that M_ITEM.IsEnergy accepts; other entries add nothing,
	/// so an entry without energy returns 0.
	/// </summary>
	public static int GetEnergyNum(ref eApplyType[] applyTypeArray, ref int[] applyIDArray, ref int[] applyNumArray)
	{
		int ret = 0;
		for( int i = 0; i < applyTypeArray.Length; i++ )
		{
			eApplyType applyType = applyTypeArray[i];
			int applyID = applyIDArray[i];
			int applyNum = applyNumArray[i];
			if( (applyType == eApplyType.ITEM) && M_ITEM.IsEnergy(applyID) )
			{
				ret += applyNum;
			}
		}
		return ret;
	}

	/// <summary>
	/// Shows the stock and the value after spending. The arrow part turns red once the result is
	/// negative: with have 5 and used 8, it reads 5 ▶ -3 in red. Otherwise it uses the orange
	/// colour.
	/// </summary>
	public static void SetHaveInfo(Text setText, int have, int used )
	{
		int value = have - used;
		if( value < 0 )
		{
			setText.text = string.Format("{0}{1:D}　<color=#ff0000>▶　{2:D}</color>", M_MESSAGE_MULTI_DICT.GetText("mesShop_NumHave"), have, value);
		}
		else
		{
			setText.text = string.Format("{0}{1:D}　<color=#ffaa00>▶　{2:D}</color>", M_MESSAGE_MULTI_DICT.GetText("mesShop_NumHave"), have, value);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_DefaultWindowSize = m_Window.GetComponent<RectTransform>().sizeDelta;
	}

	/// <summary>
	/// Puts a node back where it stood before the first setup moved it (kept in defaultPos), so a
	/// Refresh moves it from there again instead of further.
	/// </summary>
	public static void ResetPos( Dictionary<Transform, Vector3> defaultPos, Transform trans )
	{
		// The first call for a transform records its current position, and later calls restore
		// that recorded position.
		if( !defaultPos.ContainsKey(trans) )
		{
			defaultPos.Add(trans, trans.localPosition);
		}
		trans.localPosition = defaultPos[trans];
	}

	protected override bool AndroidBack()
	{
		// While a payment step is in progress, the back button is refused so the flow cannot be
		// left halfway.
		if( m_PaymentState != PaymentState.Non )
		{
			return false;
		}
		return base.AndroidBack();
	}

	/// <summary>
	/// Reuses the list window stored by the earlier Setup, so Setup must have run before.
	/// </summary>
	public void Refresh( SHOP_DATA shopData )
	{
		Setup(m_MenuShopWindow, shopData);
	}

	public void Setup( Menu_ShopListWindow menuShopWindow, SHOP_DATA shopData )
	{
		// Purchaser.Instance.SetupFlag is called before the fields change, on every setup and
		// refresh.
		Purchaser.Instance.SetupFlag();

		m_MenuShopWindow = menuShopWindow;
		m_ShopData = shopData;

		if( m_IconStamp != null )
		{
			m_IconStamp.SetActive(false);
		}

		SetupNew();
	}

	/// <summary>
	/// Height is built from zero: each visible part adds its height to setSize.y. Node2_MoveY
	/// collects the heights of content sections hidden so far, and each later visible section is
	/// moved by that total. Every moved node is first restored with ResetPos, so Refresh does not
	/// stack offsets.
	/// </summary>
	public void SetupNew()
	{
		T_USER_DATA			userData = AppManager.GameData.GetUserData();

		// 情報設定
		Transform			setTrans;

		Vector2 setSize = m_Window.GetComponent<RectTransform>().sizeDelta;
		setSize.y = 0;

		// セール表示設定
		if( !m_ShopData.m_M_SHOP.IsAttr_Sale() )
		{
			m_Window.transform.Find("sale_plate").gameObject.SetActive(false);
		}
		else
		{
			m_Window.transform.Find("sale_plate").gameObject.SetActive(true);
		}

		setSize.y += m_PartsNode[0].GetComponent<RectTransform>().sizeDelta.y;
		
		setTrans = m_PartsNode[0].transform.Find("targetChara");
		// The target line is shown only if the node exists and Menu_ShopTargetWindow allows it; a
		// missing node forces targetWindow to false, which also hides haveInfo.
		bool targetWindow = Menu_ShopTargetWindow.IsOpen(m_ShopData.m_M_SHOP);
		if( setTrans != null )
		{
			setTrans.gameObject.SetActive(targetWindow);
		}
		else
		{
			targetWindow = false;
		}

		setTrans = m_PartsNode[0].transform.Find("haveInfo");
		if( setTrans != null )
		{
			setTrans.gameObject.SetActive(targetWindow);
			if( targetWindow )
			{
				// The stock shown is for the first apply ID of the entry only.
				int have = AppManager.UserData.GetHaveItemNum(m_ShopData.m_M_SHOP.m_ApplyIDArray[0]);
				setTrans.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText("mesShop_NumHave") + have.ToString();
			}
		}
		setTrans = m_PartsNode[0].transform.Find("namePlate/name_text");
		if( setTrans != null )
		{
			setTrans.GetComponent<Text>().text = m_ShopData.m_M_SHOP.GetTitle();
		}
		setTrans = m_PartsNode[0].transform.Find("info_text");
		if( setTrans != null )
		{
			setTrans.GetComponent<Text>().text = m_ShopData.m_M_SHOP.GetComment();
		}
		setTrans = m_PartsNode[0].transform.Find("ContentNode");
		if( setTrans != null )
		{
			ResetPos(m_DefaultPos, setTrans);
			// The info icons do not skip energy entries here, unlike the content section below,
			// and use a slot width of 76.
			SetIconNode(false, setTrans.gameObject, 76.0f, ref m_ShopData.m_M_SHOP.m_ApplyTypeArray, ref m_ShopData.m_M_SHOP.m_ApplyIDArray, ref m_ShopData.m_M_SHOP.m_ApplyNumArray);
		}

		// 中身
		Vector3 Node1_MoveY = Vector3.zero;
		Vector3 Node2_MoveY = Vector3.zero;
		M_ITEM m_daysPack = null;
		// A prefab with a Menu_ShopPop_NodeCenter on the contents part lets that component build
		// the section and report its height; the Energy, Normal, Special and NumNode steps below
		// are then skipped.
		Menu_ShopPop_NodeCenter itemDetail = m_PartsNode[1].GetComponent<Menu_ShopPop_NodeCenter>();
		if( itemDetail != null )
		{
			// 中身に詳細部品が入っている場合
			GameObject node = itemDetail.Setup(m_ShopData);
			setSize.y += node.GetComponent<RectTransform>().sizeDelta.y;
		}
		else
		{
			// デイリーパックがある場合
			setTrans = m_PartsNode[1].transform.Find("Energy");
			if( setTrans != null )
			{
				ENERGY_PACK energy = m_ShopData.m_M_SHOP.GetEnergyPayAndFree();
				// Energy is shown as one merged line of paid plus free amounts; if the total is 0
				// the line is hidden, and its height is added to the shift for the sections below.
				if( energy.GetNum() > 0 )
				{
					const int energyID = 100;
					string helpMessage = "@DIRECT@";
					helpMessage = string.Format("@DIRECT@{0}\n", M_ITEM_DICT.Instance.Find(energyID).GetInfo());
					helpMessage += string.Format(M_MESSAGE_MULTI_DICT.GetText("mesShop_EnergyIcon_Tap"), energy.m_Pay, energy.m_Free);
					
					setTrans.Find("line/icon").GetComponent<PresetHelpWindow>().SetMessage("@ITEM@"+energyID.ToString(), helpMessage);

					setTrans.gameObject.SetActive(true);
					setTrans = m_PartsNode[1].transform.Find("Energy");
					setTrans.Find("line/icon/name/name_text").GetComponent<Text>().text = M_ITEM_DICT.Instance.Find(energyID).GetName();
					setTrans.Find("line/icon/Info").GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesShop_EnergyIcon_Tap"), energy.m_Pay, energy.m_Free);
					setTrans.Find("line/icon/num").GetComponent<Text>().text = string.Format("x{0:D}", energy.GetNum());
					setSize.y += setTrans.GetComponent<RectTransform>().sizeDelta.y;
				}
				else
				{
					setTrans.gameObject.SetActive(false);
					Node2_MoveY.y += setTrans.GetComponent<RectTransform>().sizeDelta.y;
				}
			}

			setTrans = m_PartsNode[1].transform.Find("Normal/ContentNode");
			if( setTrans != null )
			{
				int num = 0;
				// Energy entries are left out. DAYSPACK and GIFTPACK items also get no slot here:
				// the last one found is kept in m_daysPack for the Special section.
				for( int i = 0; i < m_ShopData.m_M_SHOP.m_ApplyTypeArray.Length; i++ )
				{
					eApplyType applyType = m_ShopData.m_M_SHOP.m_ApplyTypeArray[i];
					int applyID = m_ShopData.m_M_SHOP.m_ApplyIDArray[i];
					int applyNum = m_ShopData.m_M_SHOP.m_ApplyNumArray[i];

					// エナジーは省く
					if( applyType == eApplyType.ITEM )
					{
						if( M_ITEM.IsEnergy(applyID) )
						{
							continue;
						}
						
						// iOSでリリースするにあたっての表現調整依頼
						M_ITEM item = M_ITEM_DICT.Instance.Find(applyID);
						if( item.GetItemType() == ITEM_TYPE.DAYSPACK )
						{
							m_daysPack = item;
							continue;
						}
						// Android対応からの表現調整依頼
						if( item.GetItemType() ==ITEM_TYPE.GIFTPACK )
						{
							m_daysPack = item;
							continue;
						}
					}

					if( num < setTrans.childCount )
					{
						SetIconTemplate(setTrans.GetChild(num).gameObject, applyType, applyID, applyNum);
						num++;
					}
				}
				// If no slot was filled, the whole Normal section is hidden and its height added
				// to the shift; otherwise the row moves right by 65 per unused slot, like
				// SetIconNode.
				if( num > 0 )
				{
					for( int i = num; i < setTrans.childCount; i++ )
					{
						setTrans.GetChild(i).gameObject.SetActive(false);
					}
					ResetPos(m_DefaultPos, setTrans);
					Node1_MoveY = setTrans.localPosition;
					Node1_MoveY.x += (setTrans.childCount-num) * 65;
					setTrans.localPosition = Node1_MoveY;
					setTrans = m_PartsNode[1].transform.Find("Normal");
					setTrans.gameObject.SetActive(true);
					ResetPos(m_DefaultPos, setTrans);
					setTrans.localPosition += Node2_MoveY;
					setSize.y += setTrans.GetComponent<RectTransform>().sizeDelta.y;
				}
				else
				{
					setTrans = m_PartsNode[1].transform.Find("Normal");
					setTrans.gameObject.SetActive(false);
					Node2_MoveY.y += setTrans.GetComponent<RectTransform>().sizeDelta.y;
				}
			}

			// iOSでリリースするにあたっての表現調整依頼
			setTrans = m_PartsNode[1].transform.Find("Special");
			if( setTrans != null )
			{
				// The Special section shows only when a DAYSPACK or GIFTPACK item was found; its
				// info text depends on which type it is.
				if( m_daysPack != null )
				{
					setTrans.gameObject.SetActive(true);
					ResetPos(m_DefaultPos, setTrans);
					setTrans.localPosition += Node2_MoveY;
					setSize.y += setTrans.GetComponent<RectTransform>().sizeDelta.y;

					setTrans.Find("line/icon/").GetComponent<Image>().sprite = AppManager.Resource.LoadItemIcon(m_daysPack.m_ItemID);
					setTrans.Find("line/icon/").GetComponent<PresetHelpWindow>().SetItemMessage(m_daysPack.m_ItemID);
					setTrans.Find("line/icon/name/name_text").GetComponent<Text>().text = m_daysPack.GetName();
					// デイリーパックの場合
					if(m_daysPack.GetItemType() == ITEM_TYPE.DAYSPACK)
					{
						setTrans.Find("line/icon/Info").GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesShop_daypac_00"), m_daysPack.m_Request_Num);
					}
					// デイリーパックではない場合
					else if(m_daysPack.GetItemType() == ITEM_TYPE.GIFTPACK)
					{
						setTrans.Find("line/icon/Info").GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText("mesShop_gift_00");
					}
					else
					{
						setTrans.Find("line/icon/Info").GetComponent<Text>().text = m_daysPack.GetInfo();
					}

					setTrans = setTrans.Find("ContentNode");
					// Without a reward record for the pack item, the pack's icon row is hidden
					// instead of left with stale icons.
					M_ITEM_REWARD check = M_ITEM_REWARD_DICT.Instance.Find(m_daysPack.m_ItemID);
					if (check != null)
					{
						setTrans.gameObject.SetActive(true);
						ResetPos(m_DefaultPos, setTrans);
						SetIconNode(false, setTrans.gameObject, 45.0f, ref check.m_ApplyTypeArray, ref check.m_ApplyIDArray, ref check.m_ApplyNumArray);
					}
					else
					{
						setTrans.gameObject.SetActive(false);
					}
				}
				else
				{
					setTrans.gameObject.SetActive(false);
					Node2_MoveY.y += setTrans.GetComponent<RectTransform>().sizeDelta.y;
				}
			}

			setTrans = m_PartsNode[1].transform.Find("NumNode");
			if( setTrans != null )
			{
				setTrans.gameObject.SetActive(true);
				ResetPos(m_DefaultPos, setTrans);
				setTrans.localPosition += Node2_MoveY;
				setSize.y += setTrans.GetComponent<RectTransform>().sizeDelta.y;
				Transform haveInfoTrans = setTrans.Find("haveInfo");
				Transform payMoneyTrans = setTrans.Find("payInfo/pay_money");
				Transform payItemTrans = setTrans.Find("payInfo/pay_item");
				m_ChangeHaveInfo = haveInfoTrans.GetComponent<Text>();
				// In the m_ConsumeItem == 1 case the localized price string is shown, and the
				// have-info line is hidden with its height taken off the window.
				if( m_ShopData.m_M_SHOP.m_ConsumeItem == 1 )
				{
					payMoneyTrans.gameObject.SetActive(true);
					payItemTrans.gameObject.SetActive(false);
					haveInfoTrans.gameObject.SetActive(false);

					payMoneyTrans.GetComponent<Text>().text = string.Format("{0} {1}", M_MESSAGE_MULTI_DICT.GetText("mesShop_price"), CompleteProject.Purchaser.Instance.GetLocalizePriceString(m_ShopData.m_M_SHOP));
					setSize.y -= haveInfoTrans.GetComponent<RectTransform>().sizeDelta.y;
				}
				else
				{
					m_HaveItem = userData.GetHaveItemNum(m_ShopData.m_M_SHOP.m_ConsumeItem);

					payMoneyTrans.gameObject.SetActive(false);
					payItemTrans.gameObject.SetActive(true);
					haveInfoTrans.gameObject.SetActive(true);

					Component icon = payItemTrans.Find("icon");
					Transform num_text = payItemTrans.Find("text");
					// keta is the digit count of the consume number. For 250, log10 is about 2.4,
					// giving 3 digits, so the pay item moves left by two of its own widths. A
					// value of 0 counts as 1 digit, giving no move.
					int keta = ((m_ShopData.m_M_SHOP.m_ConsumeNum) == 0 ? 1 : (int)Mathf.Log10((float)m_ShopData.m_M_SHOP.m_ConsumeNum)+1);
					Vector3 pos = payItemTrans.localPosition;
					pos.x = (keta-1) * -payItemTrans.GetComponent<RectTransform>().sizeDelta.x;
					payItemTrans.transform.localPosition = pos;
					Sprite item_icon = AppManager.Resource.LoadItemIcon(m_ShopData.m_M_SHOP.m_ConsumeItem);
					icon.GetComponent<Image>().sprite = item_icon;
					icon.GetComponent<PresetHelpWindow>().SetItemMessage(m_ShopData.m_M_SHOP.m_ConsumeItem);
					num_text.GetComponent<Text>().text = "x"+m_ShopData.m_M_SHOP.m_ConsumeNum.ToString();
					// Starts the before and after text at a quantity of 1, matching the
					// drop-down's first option.
					UpdateChangeText(1);
				}
			}
		}

		// 購入設定
		Vector2 setSize2 = m_PartsNode[2].GetComponent<RectTransform>().sizeDelta;
		Vector3 moveButton = Vector3.zero;

		Transform web = m_PartsNode[2].transform.Find("node_web");
		Transform btn = m_PartsNode[2].transform.Find("node_btn");
		// 課金ならウェブ表記を開始
		if (m_ShopData.m_M_SHOP.m_ConsumeItem == 1)
		{
			web.gameObject.SetActive(true);
			btn.transform.Find("win_button_ok/buy_text").GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText("btnShop_Buy01");
		}
		else
		{
			web.gameObject.SetActive(false);
			setSize2.y -= web.GetComponent<RectTransform>().sizeDelta.y;
			moveButton.y -= web.GetComponent<RectTransform>().sizeDelta.y;
			btn.transform.Find("win_button_ok/buy_text").GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText("btnShop_Buy02");
		}
		ResetPos(m_DefaultPos, btn);
		btn.localPosition += moveButton;

		// 残り時間表記と期間設定
		bool isSoldOut = SetText_TimeAndLimit(m_ShopData, btn.Find("time_text").GetComponent<Text>(), btn.Find("limit_text").GetComponent<Text>());
		// The buy button is disabled when the limit text reports sold out, and the sold-out image
		// follows the same flag.
		Util.SetBtnEnable(btn.transform.Find("win_button_ok").gameObject, !isSoldOut);
		setTrans = m_PartsNode[0].transform.Find("img_soldout");
		if( setTrans != null )
		{
			setTrans.gameObject.SetActive(isSoldOut);
		}

		// ショップチェック表記が変わるｈ
		m_ShopCheck = userData.CheckShopBuy(m_ShopData);

		// ドロップダウン
		Transform targetTrans = btn.transform.Find("shop_Dropdown");
		if( targetTrans != null )
		{
			// The list steps by 1 up to 10, then by 10 up to 100, by 100 up to 1000 and by 1000 up
			// to 10000. The last entry is always m_BuyMax. With BuyMax 25 the entries are 1 to 10,
			// 20, 25. Past 10000 the list jumps straight to BuyMax, so with 50000 it ends 10000,
			// 50000.
			if( m_ShopCheck.m_BuyMax > 1 )
			{
				string message;
				if( !m_ShopData.m_M_SHOP.IsSetPack() )
				{
					message = M_MESSAGE_MULTI_DICT.UI.FindText("mesShop_NumBuy_List1");
				}
				else
				{
					message = M_MESSAGE_MULTI_DICT.UI.FindText("mesShop_NumBuy_List2");
				}

				m_DropDown = targetTrans.GetComponent<Dropdown>();
				// The list and options are cleared and the value reset on each setup, so the
				// indices of m_DropList stay aligned with the drop-down options.
				m_DropList.Clear();
				m_DropDown.value = 0;
				m_DropDown.options.Clear();
				int	value = 0;
				int plus  = 1;
				bool isDo = true;
				while( isDo )
				{
					for( int i = (plus == 1 ? 0 : 1); i < 10; i++ )
					{
						value += plus;

						// Nまで表示
						if( value >= m_ShopCheck.m_BuyMax )
						{
							value   = m_ShopCheck.m_BuyMax;
							isDo = false;	// ループ終了
						}
						// 10000以上にもしない
						else if( value > 10000 )
						{
							value = m_ShopCheck.m_BuyMax;
							isDo = false;	// ループ終了
						}

						m_DropList.Add(value);
						m_DropDown.options.Add(new Dropdown.OptionData() {text = string.Format(message, value)});
						if( !isDo )		// ループ終了
						{
							break;	// i
						}
					}
					plus *= 10;
				}
				targetTrans.gameObject.SetActive(true);
			}
			else
			{
				targetTrans.gameObject.SetActive(false);
				// With a limit of 1 or less the drop-down is hidden, and its height plus 20 is
				// taken off the button part.
				setSize2.y -= (targetTrans.GetComponent<RectTransform>().sizeDelta.y + 20.0f);
			}
		}

		// Only the height of the button part is replaced; its width is kept from the prefab.
		Vector2 setSize3 = m_PartsNode[2].GetComponent<RectTransform>().sizeDelta;
		setSize3.y = setSize2.y;
		m_PartsNode[2].GetComponent<RectTransform>().sizeDelta = setSize3;
		setSize.y += setSize3.y;		// 購入ボタン
		m_Window.GetComponent<RectTransform>().sizeDelta = setSize;
		m_WinMask.sizeDelta = setSize;
		m_WinMask.localScale = Vector3.zero;	// 内部で左右に動いてるだけだから、原型は消さないとだめ
	}

	/// <summary>
	/// The cost shown is m_ConsumeNum times the quantity, so a cost of 10 with quantity 3 subtracts
	/// 30 from m_HaveItem.
	/// </summary>
	void UpdateChangeText( int set_value )
	{
		if( m_ChangeHaveInfo != null )
		{
			SetHaveInfo(m_ChangeHaveInfo, m_HaveItem, m_ShopData.m_M_SHOP.m_ConsumeNum * set_value);
		}
	}

	void Update()
	{
		// スタンプ演出
		if( m_IconStamp != null )
		{
			// 表示中であり、ぽっぷしてないなら
			if( !m_IconStampPop && IsOpenEnd() )
			{
				m_IconStamp.GetComponent<Menu_ShopStampIcon>().StartStamp();
				m_IconStampPop = true;		// 一回で止める
			}
		}

		// While the Purchaser flag is enabled, PurchaserUpdate returns true, so the server task
		// check below is skipped for that frame.
		if( PurchaserUpdate() )
		{
			return;
		}

		// サーバーに渡したデータパック終了検知
		if( m_ServerTask != null )
		{
			// A finished request opens the rewards; the task is set to null so the rewards open
			// only once.
			if( m_ServerTask.IsExecEnd() )
			{
				MaskBlock(true);
				OpenRewardWindow(m_ServerTask.m_ShopData, m_ServerTask.m_RewardBindList);
				m_ServerTask = null;
			}
		}
	}

	// ドロップダウンで数値をかえた
	public void DorpDwonChange()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		// Passes the list's current scroll position to DropdownKeep before the text is updated.
		m_DropDown.template.GetComponent<DropdownKeep>().SetKeep(m_DropDown.transform.Find("Dropdown List").GetComponent<ScrollRect>().verticalNormalizedPosition);
		// The option index picks the quantity from m_DropList.
		UpdateChangeText(m_DropList[(m_DropDown.value)]);
	}

	public void ClickToPolicy_Aosct()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		Scene_MenuCube.Instance.PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Aosct"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_11"));
	}

	public void ClickToPolicy_Tb_Accounts()
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		Scene_MenuCube.Instance.PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Tb_Accounts"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_12"));
	}

	public void ClickOk()
	{
		// 購入できるならサーバーに交換リクエスト
		if( m_ShopCheck.m_Check == eShopCheck.NONE )
		{
			int num = 1;
			if( m_DropDown != null )
			{
				// The quantity comes from the drop-down when one was set up, otherwise 1.
				num = m_DropList[(m_DropDown.value)];
			}

			// 課金通信中は以下を実行しない
			if( m_ShopData.m_M_SHOP.m_ConsumeItem == 1 && Purchaser.Instance.CheckPurchasingUnavailable() )
			{
				return;
			}
			
			// This only arms the state machine: enabling the Purchaser flag and setting BuyCheck
			// lets PurchaserUpdate issue the server check on a later frame. The other path sends
			// the exchange request at once and prepares the reward window so the reward list can
			// be shown into it.
			if( Purchaser.Instance.IsInitialized() && m_ShopData.m_M_SHOP.m_ConsumeItem == 1 )
			{
				//レシートチェックのみを行うようにフラグを切り替え
				Purchaser.Instance.IsEnable = true;
				m_PaymentState = PaymentState.BuyCheck;
				m_PaymentNum = num;
			}
			else
			{
				m_ServerTask = new SERVER_TASK_SHOP(m_ShopData.m_M_SHOP.m_ShopID, num);
				m_ServerTask.Request();
				ReadyRewardWindow();
			}
			// Input is masked on both purchase paths; ResetPurchaserMode or the reward flow
			// releases it.
			MaskBlock(true);
		}
		// 足りてないから表示を変える
		else if( m_ShopCheck.m_Check == eShopCheck.NOT_PRICE )
		{
			// Lack of price in the m_ConsumeItem == 1 case shows nothing here. For items, the
			// shortfall is the cost minus the stock: a cost of 10 with 4 held gives 6. If the item
			// is held, its expiry is copied too.
			if( m_ShopData.m_M_SHOP.m_ConsumeItem != 1 )
			{
				T_ITEM sItem = new T_ITEM();
				T_ITEM haveItem = AppManager.UserData.FindHaveItemID(m_ShopData.m_M_SHOP.m_ConsumeItem);
				if( haveItem == null )
				{
					sItem.m_ItemID = m_ShopData.m_M_SHOP.m_ConsumeItem;
					sItem.m_Num = m_ShopData.m_M_SHOP.m_ConsumeNum - AppManager.UserData.GetHaveItemNum(m_ShopData.m_M_SHOP.m_ConsumeItem);
				}
				else
				{
					sItem.m_ItemID = haveItem.m_ItemID;
					sItem.m_Num = m_ShopData.m_M_SHOP.m_ConsumeNum - haveItem.m_Num;
					sItem.m_ExpireDatetime = haveItem.m_ExpireDatetime;
				}

				Scene_MenuCube.Instance.PopupCreate("Menu_LackWarningWindow").GetComponent<Menu_LackWarningWindow>().SetupSearchItem(sItem);
			}
		}
		// 購入制限ブロックがいるから表示を変える
		else if( m_ShopCheck.m_Check == eShopCheck.BLOCK )
		{
			if( m_ShopData.m_M_SHOP.m_ConsumeItem == 1 )
			{
				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesShop_TimesLimit_Buy"));
			}
			else
			{
				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesShop_TimesLimit_Exchange"));
			}
		}
		else if(m_ShopCheck.m_Check == eShopCheck.RESET_BLOCK)
		{
			// A resettable block opens the limit release window and passes this popup along with
			// the shop data.
			Scene_MenuCube.Instance.PopupCreate("Menu_ShopLimitReleseWindow").GetComponent<Menu_ShopLimitReleseWindow>().Setup(m_ShopData, this);
		}
		// 期間外だから表示を変える
		else if( m_ShopCheck.m_Check == eShopCheck.TIME_NG )
		{
			if( m_ShopData.m_M_SHOP.m_ConsumeItem == 1 )
			{
				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, string.Format(M_MESSAGE_MULTI_DICT.GetText("mesShop_Time_Ng_Buy"), m_ShopCheck.m_RemainDays, m_ShopCheck.m_FrontDays));
			}
			else
			{
				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, string.Format(M_MESSAGE_MULTI_DICT.GetText("mesShop_Time_Ng_Exchange"), m_ShopCheck.m_RemainDays, m_ShopCheck.m_FrontDays));
			}
		}
		else
		{
			if( m_ShopData.m_M_SHOP.m_ConsumeItem == 1 )
			{
				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesShop_UpperLimit_Buy"));
			}
			else
			{
				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesShop_UpperLimit_Exchange"));
			}
		}

		// Plays for every result, including refusals, except the early return while purchasing is
		// unavailable.
		AppManager.Audio.PlaySE(eResSE.SE_COIN);
	}

	public void Click_ShopTargetWindow()
	{
		// The same IsOpen check as SetupNew, so a tap does nothing when the target line was
		// hidden.
		if( Menu_ShopTargetWindow.IsOpen(m_ShopData.m_M_SHOP) )
		{
			Scene_MenuCube.Instance.PopupCreate("Menu_ShopTargetWindow").GetComponent<Menu_ShopTargetWindow>().SetupShop(m_ShopData.m_M_SHOP);
		}
	}

	/// <summary>
	/// Advances at most one payment step per frame, and only when no request is pending or the
	/// pending one has finished. It returns true whenever the Purchaser flag is on, even in state
	/// Non, and that keeps Update from polling m_ServerTask. BuyCheck sends the server check and
	/// BuyConsumable reads its answer. ReceiptCheck waits for the Purchaser's success or failure,
	/// and End shows the rewards.
	/// </summary>
	private bool PurchaserUpdate()
	{
		// レシートチェックが無効化なら、処理は走らせない
		if (Purchaser.Instance.IsEnable == false)
		{
			return false;
		}

		if (m_ServerTask == null || m_ServerTask.IsExecEnd())
		{
			// 購入フロー
			switch (m_PaymentState)
			{
				case PaymentState.BuyCheck:
					{
						// サーバー情報を取得する
						m_ServerTask = new SERVER_TASK_SHOP(m_ShopData.m_M_SHOP.m_ShopID, m_PaymentNum, (int)m_PaymentState);
						m_ServerTask.Request();
						m_PaymentState = PaymentState.BuyConsumable;
					}
					break;
				case PaymentState.BuyConsumable:
					{
						if (IsInputAge())
						{
							Scene_MenuCube.Instance.PopupCreate("Menu_ShopAgeCheckWindow").GetComponent<Menu_ShopAgeCheckWindow>().Setup(this);
							// A missing birthday opens the age window and resets with the flag
							// kept on, so that window can continue the flow. A limit of 0 or more
							// opens the limit window and turns the flag off.
							ResetPurchaserMode(true);
						}
						else if (m_ServerTask.m_LimitPayment >= 0)
						{
							Scene_MenuCube.Instance.PopupCreate("Menu_ShopAgeLimitWindow").GetComponent<Menu_ShopAgeLimitWindow>().Setup(m_ServerTask.m_LimitPayment, this);
							ResetPurchaserMode();
						}
						else
						{
							//課金スタート
							Purchaser.Instance.BuyConsumable(m_ShopData.m_M_SHOP.m_ShopID, m_PaymentNum);
							m_PaymentState = PaymentState.ReceiptCheck;
						}
					}
					break;
				case PaymentState.ReceiptCheck:
					// Neither success nor failure yet means the state stays at ReceiptCheck and is
					// checked again next frame.
					if (Purchaser.Instance.IsSuccess)
					{
						//結果表記
						m_PaymentState = PaymentState.End;
					}
					else if (Purchaser.Instance.IsFailed)//購入失敗
					{
						// 待っていてもなんも起こらない！課金失敗なので
						ResetPurchaserMode();
						// On failure the flow is reset first, then the popup is closed through
						// ClickCancel.
						ClickCancel();
					}
					break;
				case PaymentState.End:
					{
						//結果表記
						m_ServerTask = Purchaser.Instance.ServerTaskShop;
						OpenRewardWindow(m_ServerTask.m_ShopData, m_ServerTask.m_RewardBindList);
						ResetPurchaserMode();
					}
					break;
			}
		}
		return true;
	}

	/// <summary>
	/// Creates the reward window only when none is held, so ClickOk and OpenRewardWindow share one
	/// instance.
	/// </summary>
	private void ReadyRewardWindow()
	{
		if( m_RewardWindow == null )
		{
			m_RewardWindow = Scene_MenuCube.Instance.PopupCreate("Battle_ResultRewardWindow").GetComponent<Battle_ResultRewardWindow>();
			m_RewardWindow.SetupWindow("mesShop_Rewards_Title");
		}
	}

	/// <summary>
	/// Replaces m_ShopData with the data returned by the server, so the close action and later
	/// calls use it. It logs analytics events, fills the reward window and registers a close
	/// action. Then it drops the window reference so the next purchase creates a new window.
	/// </summary>
	private void OpenRewardWindow( SHOP_DATA shopData, List<M_REWARD_APPLY> rewardBindList )
	{
		// 購入情報
		m_ShopData = shopData;
		var paramID		= new Parameter("id",	(long)m_ShopData.m_M_SHOP.m_ShopID);
		var paramNum	= new Parameter("num",	1L);
		var paramName	= new Parameter("name", m_ShopData.m_M_SHOP.m_Title_JP);
		FirebaseAnalytics.LogEvent("item_buy", paramID, paramNum, paramName);

		// 消費アイテムに変化があったか？
		if( m_ShopData.m_M_SHOP.m_ConsumeItem != 1 )
		{
			M_ITEM item = M_ITEM_DICT.Instance.Find(m_ShopData.m_M_SHOP.m_ConsumeItem);
			paramID		= new Parameter("id",	 (long)m_ShopData.m_M_SHOP.m_ConsumeItem);
			paramNum	= new Parameter("num",	 (long)m_ShopData.m_M_SHOP.m_ConsumeNum);
			paramName	= new Parameter("name",  item.m_Name_JP);
			var paramRoute	= new Parameter("route",  "shop");
			FirebaseAnalytics.LogEvent("item_use", paramID, paramNum, paramRoute, paramName);
		}


		ReadyRewardWindow();
		m_RewardWindow.SetupList(rewardBindList);

		// On close, the menus and shop lists are refreshed with the new data, and a gift or pack
		// message may be shown. The popup then closes.
		m_RewardWindow.SetCloseAction(() =>
		{
			Scene_MenuCube.Instance.RefreshAll(true);
			Scene_MenuCube.Instance.GetMenuShop().UpdateList(m_ShopData);
			if (m_MenuShopWindow != null)
			{
				m_MenuShopWindow.UpdateShopData(m_ShopData);
			}

			// 特殊なメッセージ対策
			if (m_ShopCheck.IsInItemType(ITEM_TYPE.GIFTPACK))
			{
				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesShop_Gift_Purchase"));
			}
			else
			if (m_ShopCheck.IsInItemType(ITEM_TYPE.DAYSPACK))
			{
				// 有効期限が終了した日からのログインボーナスが残っている場合
				if (m_ShopCheck.m_DaysPack.m_Request_Num > m_ShopCheck.m_DaysPack.m_TypeValue)
				{
					LocalNotification.SendNotificationSimple(new TimeSpan(m_ShopCheck.m_DaysPack.m_Request_Num - m_ShopCheck.m_DaysPack.m_TypeValue, 0, 0, 0), "ログインパック", M_MESSAGE_MULTI_DICT.GetText("mesPush_loginbonus"), 1);
				}

				AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, string.Format(M_MESSAGE_MULTI_DICT.GetText("mesShop_DaysPack_Purchase"), m_ShopCheck.m_DaysPack.GetName(), m_ShopCheck.m_DaysPack.GetInfo()));
			}
			AnimClose(eResSE.SE_NUM);
		});
		m_RewardWindow = null;
	}
	
	/// <summary>
	/// Clears the pending request and state and releases the mask; by default the Purchaser flag is
	/// turned off as well.
	/// </summary>
	private void ResetPurchaserMode(bool isEnable = false)
	{
		Purchaser.Instance.IsEnable = isEnable;
		m_ServerTask = null;
		m_PaymentState = PaymentState.Non;
		MaskBlock(false);
	}

	//生年月日入力が必要かどうかを確認
	private bool IsInputAge()
	{
		// Only ENERGY and SPECIAL shops need the birthday; a stored birthday that compares below
		// "1000-01-01" counts as not entered.
		eShopType shopType = m_ShopData.m_M_SHOP.m_ShopType;
		if(shopType == eShopType.ENERGY || shopType == eShopType.SPECIAL)
		{
			if(m_ServerTask.m_UserPersonal.m_Birthday.CompareTo("1000-01-01") < 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// レシートチェックフロー
	/// </summary>
	private enum PaymentState
	{
		Non,
		
		BuyCheck,
		BuyConsumable,
		BuyPending,
		
		ReceiptCheck,
		
		End,
	}
}
