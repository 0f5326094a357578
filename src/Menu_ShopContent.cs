/*
 * Displays and drives one product row in the shop list. Setup stores the shop data and rebuilds
 * every visual from it: days-pack notices, real-money or item price, the sale mark, the title, the
 * time and limit text, the icon and sold-out state. Update then redraws the countdown about once
 * per second and disables buying when the sale time runs out. The buy button's raycastTarget flag
 * also serves as the "can buy" state that PriceClick checks before opening the purchase popup. The
 * popup reference is kept so only one is open at a time, and closing it is delayed behind a click
 * mask.
 */
using CompleteProject;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンテンツ一個を制御する
/// </summary>
public class Menu_ShopContent : MonoBehaviour
{
	#region Members
	private Menu_ShopListWindow			m_MenuShopWindow;	// 親クラス
	[SerializeField]
	private GameObject					m_Button;               // 操作関連ボタン  
    [SerializeField]
    private GameObject[]                m_BtnTypeNode = new GameObject[2]; // 購入タイプによって違う 0: ドル 1: 通貨
    [SerializeField]
    private GameObject[]                m_DyaPackNode = new GameObject[2]; // 0: 未購入 1: 購入済
	[SerializeField]
	private Text						m_MoneyText;            // マネー通貨処理
	[SerializeField]
	private Image						m_ExchangeImage;				// 転送前画像 (Chip,Coin)
	[SerializeField]
	private Text						m_ExchangeText;				// 転送前文字 (Chip,Coin)

	[SerializeField]
	private GameObject					m_ShopIcon;             // アイコン生成
	private Menu_IconCommon				m_IconCommon;

    [SerializeField]
    private Text                        m_ShopTitle;
    [SerializeField]
    private Text                        m_ShopInfo;
    [SerializeField]
    private Text                        m_LimitText;
	[SerializeField]
	private Text						m_TimeText;
	[SerializeField]
	private GameObject					m_SaleNode;
	[SerializeField]
	private GameObject					m_ShopTargetWindow;

	private SHOP_DATA					m_ShopData;
	private T_ITEM						m_DaysPack;

	private int							m_TimeIndex = 0;
	private bool						m_TimeEnd = false;
	private bool						m_Soldout = false;

	private GameObject					m_BuyWindow;
	#endregion

	#region functions
	/// <summary>
	/// コンテンツ生成
	/// </summary>
	public static Menu_ShopContent Create(Menu_ShopListWindow shopWindow, GameObject rootObject)
    {
		// The component is read from the object Global_Prefab returns, then parented under
		// rootObject and linked to the owning window.
		var prefab = AppManager.Resource.Global_Prefab("Menu_ShopContent");
		var shop	= prefab.GetComponent<Menu_ShopContent>();

		// 親子設定をレイヤー設定
		Util.SetParentAndLayer(shop.gameObject, rootObject );
		shop.m_MenuShopWindow = shopWindow;
		return shop;
	}

	/// <summary>
	/// 購入ボタンの接触有無を制御する
	/// </summary>
	/// <param name="enable"></param>
    private void SetRaycastTarget(bool enable)
    {
        // Enabled rows are drawn white and disabled ones gray. Turning raycasts off on the button
        // image is what blocks PriceClick.
        Color changeColor = enable == true ? Color.white : Color.gray;

        var image = m_Button.GetComponent<Image>();
        image.raycastTarget = enable;
        image.color = changeColor;
        m_ExchangeImage.color = changeColor;
        m_ExchangeText.color = changeColor;
		m_MoneyText.color = changeColor;
    }

	/// <summary>
	/// ショップ制御
	/// </summary>
	/// <param name="shopData"></param>
	public void SetShop(Menu_ShopListWindow menuShop, SHOP_DATA shopData)
	{
		// Only the owning window is stored here. Data is assigned through Setup.
		m_MenuShopWindow = menuShop;
	}

	/// <summary>
	/// データセットアップ
	/// </summary>
	/// <param name="shopData"></param>
	public void Setup(SHOP_DATA shopData)
	{
		m_ShopData = shopData;
		SetupShopData();
	}

	/// <summary>
	/// コンテンツと同じ問い合わせ
	/// </summary>
	/// <param name="shopData">ショップデータ</param>
	/// <returns>true:更新した false:IDが一致しない</returns>
	public bool CheckUpdate(SHOP_DATA shopData)
	{
		if (m_ShopData.m_M_SHOP.m_ShopID == shopData.m_M_SHOP.m_ShopID)
		{
			Setup(shopData);
			return true;
		}
		return false;
	}

	/// <summary>
	/// ショップデータの制御処理
	/// </summary>
	private void SetupShopData()
	{
		// デイーズパック対応
		m_DaysPack = AppManager.UserData.CheckShopDaysPack(m_ShopData);
		// A days pack counts only when its remaining value is 0 or more. Otherwise m_DaysPack is
		// cleared and both notice nodes are hidden.
		if (m_DaysPack != null && AppManager.UserData.GetDaysPackRemain(m_DaysPack) >= 0)
		{
			// 文言の差し替え
			var text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesShop_DaysPack_limit"), AppManager.UserData.GetDaysPackRemain(m_DaysPack));
			foreach (var node in m_DyaPackNode)
			{
				Util.GetComponentFirst<Text>(node).text = text;
			}

			// デイズパック購入
			if ( AppManager.UserData.CheckDaysPackBuy(m_DaysPack) == false )
			{
                // 未購入の場合
                m_DyaPackNode[0].SetActive(true);
            }
			else
			{
                // 購入済の場合
                m_DyaPackNode[0].SetActive(false);
            }

            // 何かしら効果を持っているのでここで切り替える
            m_DyaPackNode[1].SetActive(!m_DyaPackNode[0].GetActive());
		}
		else
		{
			// データがなければ開くことができない
			m_DaysPack = null;
			foreach (var node in m_DyaPackNode)
			{
				node.SetActive(false);
			}
		}

		// 購入タイプを切り替える
		m_Button.SetActive( !m_DyaPackNode[0].GetActive() );

		// ボタン制御(消費アイテムがない場合は円購買)
		if (m_ShopData.m_M_SHOP.m_ConsumeItem == 1)
		{
			m_BtnTypeNode[0].SetActive(true);
            m_BtnTypeNode[1].SetActive(false);
			m_MoneyText.GetComponent<Text>().text = Purchaser.Instance.GetLocalizePriceString(m_ShopData.m_M_SHOP);
		}
		else
		{
			m_BtnTypeNode[0].SetActive(false);
			m_BtnTypeNode[1].SetActive(true);
			m_ExchangeImage.GetComponent<Image>().sprite = AppManager.Resource.LoadItemIcon(m_ShopData.m_M_SHOP.m_ConsumeItem);
			if (m_ShopData.m_M_SHOP.m_ConsumeNum > 0)
			{
				m_ExchangeText.GetComponent<Text>().text = "x" + m_ShopData.m_M_SHOP.m_ConsumeNum.ToString();
			}
			else
			{
				m_ExchangeText.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText("btngacha_muryou_01");
			}

			// 横位置調整
			var buyNum = m_ShopData.m_M_SHOP.m_ConsumeNum == 0 ? 1 : (int)Mathf.Log10(m_ShopData.m_M_SHOP.m_ConsumeNum) + 1;
			var pos = m_BtnTypeNode[1].transform.localPosition; pos.x = (buyNum - 1) * -m_BtnTypeNode[1].GetComponent<RectTransform>().sizeDelta.x;
			m_BtnTypeNode[1].transform.localPosition = pos;
		}

		if (!m_ShopData.m_M_SHOP.IsAttr_Sale())
		{
			m_SaleNode.SetActive(false);
		}
		else
		{
			m_SaleNode.SetActive(true);
		}

		// Loginボーナス･･･
		m_ShopTargetWindow.SetActive( Menu_ShopTargetWindow.IsOpen(m_ShopData.m_M_SHOP) );

		// テキストの制御を入力
		m_ShopTitle.text    = m_ShopData.m_M_SHOP.GetTitle();
		m_ShopInfo.text     = m_ShopData.m_M_SHOP.GetCommentText();
		// Returns whether the item is sold out. That flag greys the icon, shows "img_soldout" and
		// freezes SetBuyEnable.
		m_Soldout = Menu_ShopPopup.SetText_TimeAndLimit(m_ShopData, m_TimeText, m_LimitText);

		// アイコンの制御を入力
		if (m_IconCommon == null)
		{
			// The icon is created once and reused when the data is refreshed.
			m_IconCommon = Menu_IconCommon.CreateRep( m_ShopIcon );
		}
		m_IconCommon.Setup_M_SHOP( m_ShopData.m_M_SHOP, true );
		m_IconCommon.SetColor_OnOff(!m_Soldout);

		var soldout_node = m_ShopIcon.transform.Find("img_soldout");
		soldout_node.gameObject.SetActive(m_Soldout);

		// 接触を有効に(時間によって消す)
		SetRaycastTarget(true);
	}

	private void Awake()
	{
	}

	/// <summary>
	/// 購入処理設定のセットアップ
	/// </summary>
	private void SetBuyEnable(bool enable)
	{
		if (!m_Soldout)
		{
			Util.GetComponentFirst<Menu_IconCommon>(m_ShopIcon).SetColor_OnOff(enable);
			SetRaycastTarget(enable);
		}
	}

	/// <summary>
	///	Update is called once per frame
	/// </summary>
	private void Update()
	{
		// タイムセールの処理
		if (!m_TimeEnd)
		{
			// Only items with an end time are checked. m_TimeEnd stops all further checks once the
			// end has been reached.
			if (!string.IsNullOrEmpty(m_ShopData.m_M_SHOP.m_EndDatetime))
			{
				// Truncating Time.time to whole seconds means the work below runs about once per
				// second, not every frame.
				int now = (int)Time.time;

				// N秒
				if (now != m_TimeIndex)
				{
					m_TimeIndex = now;

					// 時間の取得
					var timeSpan = AppDateTime.GetTimeSpan_FromString(m_ShopData.m_M_SHOP.m_EndDatetime);
					// A span of zero or more minutes is treated as past the end time, which
					// disables buying and shows the finish text.
					if (timeSpan.TotalMinutes >= 0)
					{
						// 0以上は終了している
						SetBuyEnable(false);
						m_TimeEnd = true;
						m_TimeText.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.UI.FindText("timeCom_Finish");
					}
					else if (m_ShopData.m_M_SHOP.m_ConsumeItem == 1)
					{
						m_TimeText.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.UI.FindText("mesShop_Buy1_LimitDays_Title") + AppDateTime.GetRemainStringL(timeSpan);
					}
					else
					{
						m_TimeText.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.UI.FindText("mesShop_Buy2_LimitDays_Title") + AppDateTime.GetRemainStringL(timeSpan);
					}
				}
			}
		}
	}

	/// <summary>
	/// 価格押下自動押下
	/// </summary>
	public void AutoContentClick()
	{
		// PriceClick is invoked by its string name after 0.5 seconds, so renaming that method
		// would break this call.
		Invoke("PriceClick", 0.5f);
	}

	/// <summary>
	/// 価格押下処理
	/// </summary>
	public void PriceClick()
	{
		// なんかしら処理が入っていて且つ情報ウィンドウが立ち上がってない場合
		if (m_Button.GetComponent<Image>().raycastTarget && m_BuyWindow == null)
		{
			m_BuyWindow = Menu_ShopPopup.Create(SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode(), m_MenuShopWindow, m_ShopData);
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		}
	}

	/// <summary>
	/// ガチャログイン取得してレガシーショップ条件を表示しているもの
	/// </summary>
	public void Click_ShopTargetWindow()
	{
		if( Menu_ShopTargetWindow.IsOpen( m_ShopData.m_M_SHOP ) )
		{
			// The condition is rechecked at click time, not taken from the node's active state set
			// during setup.
			var window = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_ShopTargetWindow").GetComponent<Menu_ShopTargetWindow>();
			window.SetupShop(m_ShopData.m_M_SHOP);
		}
	}

	/// <summary>
	/// 購入ウィンドウを非表示
	/// </summary>
	public void CloseBuyWindow()
	{
		// 購入ページが表示されたら
		if ( m_BuyWindow != null )
		{
			// 不安定なので時間差で表示を切る
			Invoke("CloseBuyWindowExec", 0.5f);

			// 間に入ってブロック
			SingletonMonoBehaviour<AppManager>.Instance.PushClickMask();
		}
	}

	/// <summary>
	/// 購入ウィンドウを非表示処理
	/// </summary>
	public void CloseBuyWindowExec()
	{
		// 購入ページが表示されたら
		if (m_BuyWindow != null)
		{
			// 表示を切る
			m_BuyWindow.GetComponent<Menu_ShopPopup>().ClickClose();

			// ブロック解除
			SingletonMonoBehaviour<AppManager>.Instance.PopClickMask();

			// Clearing the reference lets PriceClick open a new popup.
			m_BuyWindow = null;
		}
	}
	#endregion
}
