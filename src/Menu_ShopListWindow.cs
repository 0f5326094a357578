/*
 * Shows a scrollable popup of shop products for one shop type, grouped under category headers.
 * SetupShopList stores the products, sets the logo, header item and layout, and pools six reusable
 * cards. The list itself is built by MakeContentList on the first Update after the open animation
 * ends, as positions in m_ShopLineupList. Later frames pass those positions and the scroll offset
 * to m_ContentRing, which binds pooled cards to the rows in view. PushGroup and PopGroup crossfade
 * between nested panels using a stack that also drives the back button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Menu_ShopListWindow : Menu_PopupWindowBase {
	[SerializeField]
	private Image_Change m_ImageLogo;

	[SerializeField]
	private GameObject m_GroupList;

	[SerializeField]
	private GameObject m_BtnBack;

	[SerializeField]
	private GameObject m_ItemNode;

	[SerializeField]
	private GameObject m_MaskNode;

	/// <summary>
	/// Captured in Awake so that ShopContentList offsets from the original spot, and repeated
	/// setups do not drift.
	/// </summary>
	private Vector3 m_MaskPos;

	[SerializeField]
	private ScrollRect m_ScrollView;

	/// <summary>
	/// Set by ShopContentList and cleared by the Update that builds the list; the list ignores
	/// touches until then.
	/// </summary>
	private bool m_Load;

	private Stack<GameObject> m_StackGroup = new Stack<GameObject>();
	private GameObject m_CurrentGroup;

	/// <summary>
	/// Gathers the start times of listed shops on each build; when Check reports true, Update
	/// rebuilds the list.
	/// </summary>
	private StartTimeMonitoring m_StartTimeMonitoring = new StartTimeMonitoring();

	protected override void Awake() {
	    base.Awake();

		if (m_MaskNode != null) {
			m_MaskPos = m_MaskNode.transform.localPosition;
		}

		Util.GameObjectChildDestroy(m_ScrollView.content.gameObject);
	}

	/// <summary>
	/// Returns true when the back key was handled, and does nothing while a mask blocks input or a
	/// crossfade runs. A hidden back button means no panel is pushed, so the window closes.
	/// Otherwise an active list panel pops one level, and any other state closes.
	/// </summary>
	protected override bool AndroidBack() {
		if (IsMaskBlock() == false) {
			if (GetComponent<CanvasGroupChange>().IsExec() == false) {
				if (m_BtnBack != null && m_BtnBack.GetActive() == false) {
					ClickClose();
				} else if (m_GroupList != null && m_GroupList.GetActive() == true) {
					ClickBack();
				} else {
					ClickClose();
				}

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Category 3 gives the key mesShop_Category_03, whose text fills the plate. The help character
	/// shows only if a matching _info text exists. The pickup badge shows if a _pickup sprite loads
	/// or a _pickup text exists, and whichever of the two is missing is disabled.
	/// </summary>
	public static GameObject CreateShopListIndex(int category) {
		GameObject gameObject = AppManager.Resource.Scene_Prefab("Menu_ShopListIndex");

		string keyName = string.Format("mesShop_Category_{0:D2}", category);

		gameObject.transform.Find("plate/text").GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText(keyName);

		string keyInfo = keyName + "_info";
		GameObject targetChara = gameObject.transform.Find("plate/targetChara").gameObject;
		targetChara.SetActive(M_MESSAGE_MULTI_DICT.IsText(keyInfo));
		if (targetChara.GetActive() == true) {
			targetChara.GetComponent<PresetHelpWindow>().SetMessage(keyName, keyInfo);
		}

		string keyPickup = keyName + "_pickup";
		GameObject pickup_img = gameObject.transform.Find("plate/pickup_img").gameObject;
		Sprite sp = AppManager.Resource.LoadProductName(keyPickup + "_XX");
		if (sp != null || M_MESSAGE_MULTI_DICT.IsText(keyPickup) == true) {
			pickup_img.SetActive(true);
			if (sp != null) {
				pickup_img.GetComponent<Image>().sprite = sp;
			} else {
				pickup_img.GetComponent<Image>().enabled = false;
			}
			if (M_MESSAGE_MULTI_DICT.IsText(keyPickup) == true) {
				pickup_img.transform.Find("pickup_text").GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText(keyPickup);
			} else {
				pickup_img.transform.Find("pickup_text").GetComponent<Text>().enabled = false;
			}
		} else {
			pickup_img.SetActive(false);
		}

		return gameObject;
	}

	/// <summary>
	/// Does nothing on an empty stack; hiding the back button on the last pop is what AndroidBack
	/// treats as the root.
	/// </summary>
	public void PopGroup() {
		if (m_StackGroup.Count > 0) {
			GameObject group = m_StackGroup.Pop();

			GetComponent<CanvasGroupChange>().ChangeStart(m_CurrentGroup.GetComponent<CanvasGroup>(), group.GetComponent<CanvasGroup>());
			m_CurrentGroup = group;

			if (m_StackGroup.Count == 0) {
				m_BtnBack.SetActive(false);
			}
		}
	}

	public void PushGroup(GameObject group) {
		m_StackGroup.Push(m_CurrentGroup);
		GetComponent<CanvasGroupChange>().ChangeStart(m_CurrentGroup.GetComponent<CanvasGroup>(), group.GetComponent<CanvasGroup>());
		m_CurrentGroup = group;

		m_BtnBack.SetActive(true);
	}

	public void ClickBack() {
		AppManager.Audio.PlaySE(eResSE.SE_CLICK);
		PopGroup();
	}

	private List<SHOP_DATA> m_ShopList = new List<SHOP_DATA>();
	
	/// <summary>
	/// Stores the products and prepares the layout, but the list is built later by Update. The pool
	/// of six cards, with one row kept above the top, is created after ShopContentList empties the
	/// content, so the cards survive that clear. Filter and focus are reset here, so their setters
	/// must be called afterwards.
	/// </summary>
	public void SetupShopList(eShopType shopType, List<SHOP_DATA> shopList) {
		m_BtnBack.SetActive(false);
		m_GroupList.SetActive(true);
		m_GroupList.GetComponent<CanvasGroup>().alpha = 1.0f;
		m_CurrentGroup = m_GroupList;

		m_ShopList = shopList;
		ShopContentList(shopType);

		m_ContentRing.Setup(
			workData => {
				workData.m_Content = Menu_ShopContent.Create(this, m_ScrollView.content.gameObject);
				workData.m_Content.gameObject.SetActive(false);
			}, 
			6, 
			1
		);

		m_FilterImteId = -1;
		m_FourcusShopId = -1;
		m_IsAutoPopup = false;
	}

	public void ClickToPolicy_Aosct() {
		var windowRoot = SingletonSceneBase<Scene_MenuCube>.Instance;
		windowRoot.PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Aosct"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_11"));
	}

	public void ClickToPolicy_Tb_Accounts() {
		var windowRoot = SingletonSceneBase<Scene_MenuCube>.Instance;
		windowRoot.PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Tb_Accounts"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_12"));
	}

	void SetItem(int item_id, int itemNum) {
		if (item_id > 0) {
			Transform t = m_ItemNode.transform.Find("icon");
			t.GetComponent<Image>().sprite = AppManager.Resource.LoadItemIcon(item_id, 0);
			t.GetComponent<PresetHelpWindow>().SetItemMessage(item_id);
			m_ItemNode.transform.Find("text").GetComponent<Text>().text = "x"+itemNum.ToString();
			m_ItemNode.SetActive(true);
		} else {
			m_ItemNode.SetActive(false);
		}
	}

	/// <summary>
	/// COIN shows the energy value under item 100, CHIP shows the owned count of item 201, and
	/// other types hide the item.
	/// </summary>
	private void UpdateTypeItem() {
		var userData = AppManager.GameData.GetUserData();

		switch (m_ShopType) {
			case eShopType.COIN: {
				int item_id = 100;
				SetItem(item_id, userData.GetEnergy());
			} break;
			case eShopType.CHIP: {
				int item_id = 201;
				SetItem(item_id, userData.GetHaveItemNum(item_id));
			} break;
			default:
				SetItem(0, 0);
				break;
		}
	}

	private eShopType m_ShopType;

	/// <summary>
	/// Types without a case keep the current logo and send no news flag. A set news flag is sent as
	/// cleared, and the menu badges refresh if the menu scene exists.
	/// </summary>
	private void ShopContentList(eShopType shopType) {
		int news_id = -1;
		m_ShopType = shopType;
		switch (shopType) {
			case eShopType.ENERGY: {
				m_ImageLogo.ChangeIndex(1);
				news_id = 16;
			}
				break;
			case eShopType.COIN: {
				m_ImageLogo.ChangeIndex(4);
				news_id = 17;
			}
				break;
			case eShopType.CHIP: {
				m_ImageLogo.ChangeIndex(0);
				news_id = 21;
			}
				break;
			case eShopType.SPECIAL: {
				m_ImageLogo.ChangeIndex(2);
				news_id = 24;
			}
				break;
		}

		Util.GameObjectChildDestroy(m_ScrollView.content.gameObject);

		var userData = AppManager.GameData.GetUserData();
		if (news_id != -1 && userData.IsNewsFlag(news_id) == true) {
			AppManager.UserData.SendNewsFlag(news_id, false);
		}

		if (SingletonSceneBase<Scene_MenuCube>.IsInstance() == true) {
			SingletonSceneBase<Scene_MenuCube>.Instance.UpdateMenuBatch();
		}

		UpdateTypeItem();

		m_Load = true;
		m_GroupList.GetComponent<CanvasGroup>().blocksRaycasts = false;
		// ENERGY and SPECIAL raise the list by 0.8 and the mask by 0.4, with a view 8.4 tall. The
		// scroll view size is set to 100 times the mask size, which matches the divide by 100 in
		// Update and MakeContentList.
		if (IsMoney() == true) {
			m_GroupList.transform.localPosition = new Vector3(0f, 0.8f, 0);
			m_MaskNode.transform.localPosition = m_MaskPos + new Vector3(0f, 0.4f, 0);
			Vector2 v = m_ScrollView.GetComponent<RectTransform>().sizeDelta;
			v.y = 8.4f * 100;
			m_ScrollView.GetComponent<RectTransform>().sizeDelta = v;
			v = m_MaskNode.GetComponent<RectTransform>().sizeDelta;
			v.y = 8.4f;
			m_MaskNode.GetComponent<RectTransform>().sizeDelta = v;
		} else {
			m_GroupList.transform.localPosition = Vector3.zero;
			m_MaskNode.transform.localPosition = m_MaskPos;
		}
	}

	/// <summary>
	/// Replaces the entry that has the same shop ID; an unknown ID refreshes only the header item.
	/// A product that has left the lineup for the user's top arena rank forces a full rebuild.
	/// Otherwise the data is swapped inside its existing lineup entry, and the pool is cleared so
	/// that every card rebinds on the next Update.
	/// </summary>
	public void UpdateShopData(SHOP_DATA shopData) {
		UpdateTypeItem();

		int find = m_ShopList.FindIndex((SHOP_DATA x) => {
			return x.m_M_SHOP.m_ShopID == shopData.m_M_SHOP.m_ShopID;
		});
		if (find != -1) {
			m_ShopList[find] = shopData;

			if (shopData.IsProductLineup(AppManager.UserData.m_T_ARENA_RANK.m_MaxRankID) == false) {
				MakeContentList();
			} else {
				find = m_ShopLineupList.FindIndex((x) => {
					return x.m_ShopData.m_M_SHOP.m_ShopID == shopData.m_M_SHOP.m_ShopID;
				});
				if (find != -1) {
					m_ShopLineupList[find].m_ShopData = shopData;
					m_ContentRing.Clear();
				}
			}
		}
	}

	void Start () {
	}

	private List<SHOP_LINEUP> m_ShopLineupList = new List<SHOP_LINEUP>();
	private ScrollContentShop<SHOP_LINEUP, Menu_ShopContent> m_ContentRing = new ScrollContentShop<SHOP_LINEUP, Menu_ShopContent>();


	/// <summary>
	/// -1 means no filter; otherwise only products that apply this item ID are listed.
	/// </summary>
	private int m_FilterImteId;
	private int m_FourcusShopId;
	/// <summary>
	/// Set by both setters and cleared after the next build. Without it, a single filtered product
	/// is not chosen and no scrolling happens.
	/// </summary>
	private bool m_IsAutoPopup;
	private SHOP_LINEUP m_FourcesObj;
	public void SetFilterShopItemId(int id) {
		m_FilterImteId = id;
		m_IsAutoPopup = true;
	}

	public void SetForcusShopId(int id) {
		m_FourcusShopId = id;
		m_IsAutoPopup = true;
	}

	private bool IsMoney() {
		if (m_ShopType == eShopType.ENERGY || m_ShopType == eShopType.SPECIAL) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Positions run downward from 0.4. A header is centered below the running height, and each
	/// product sits 1.2 below it and adds 2.2. With a 0.6 header, the header centers at -0.7, the
	/// first product at -2.2 and the second at -4.4. Because the category starts at 0, a leading
	/// category-0 product gets no header.
	/// </summary>
	private void MakeContentList() {
		// Pooled cards carry Menu_ShopContent and are kept; headers and buttons from the last
		// build are destroyed.
		foreach (Transform t in m_ScrollView.content) {
			if (t.GetComponent<Menu_ShopContent>() == null) {
				Destroy(t.gameObject);
			}
		}

		m_ShopLineupList.Clear();

		m_ScrollView.enabled = false;
		Vector2 sizeContent = new Vector2(3.3f, 2.2f);
		Vector2 sizeTotal = m_ScrollView.content.GetComponent<RectTransform>().sizeDelta;
		sizeTotal.y = 0.4f;
		m_FourcesObj = null;

		int totalNum = 0;
		int nextCategory = 0;
		int nextNum = 0;

		GameObject objectIndex = null;

		bool start = true;

		m_StartTimeMonitoring.Reset();
        foreach (var workData in m_ShopList) {
			// Collected before the lineup check, so products not yet shown can still trigger a
			// rebuild.
			m_StartTimeMonitoring.Collection(workData.m_M_SHOP.m_StartDatetime);

			if (workData.IsProductLineup(AppManager.UserData.m_T_ARENA_RANK.m_MaxRankID) == false) {
				continue;
			}


			if (m_FilterImteId == -1 || workData.m_M_SHOP.IsFindApply(eApplyType.ITEM, m_FilterImteId) == true) {
				if (nextCategory != workData.m_M_SHOP.GetAttr_Category()) {
					nextCategory = workData.m_M_SHOP.GetAttr_Category();
					nextNum = 0;
					objectIndex = CreateShopListIndex(nextCategory);

					Util.SetParentAndLayer(objectIndex, m_ScrollView.content.gameObject);
					Vector3 pos = new Vector3(0, -sizeTotal.y, 0f);
					pos.y -= objectIndex.GetComponent<RectTransform>().sizeDelta.y / 2.0f;
					// Headers after the first move down 0.2, while the running height grows only
					// 0.1.
					if (start == false) {
						pos.y -= 0.2f;
						sizeTotal.y += 0.1f;
					}
					objectIndex.transform.localPosition = pos;
					sizeTotal.y += objectIndex.GetComponent<RectTransform>().sizeDelta.y;
				}

				// A sale product that opens a later category gets an extra 0.1 gap.
				if (start == false && nextNum == 0 && workData.m_M_SHOP.IsAttr_Sale() == true) {
					sizeTotal.y += 0.1f;
				}
				Vector3 pos2 =  new Vector3(0, -sizeTotal.y, 0);
				pos2.y -= 1.2f;

				SHOP_LINEUP shopLineup = new SHOP_LINEUP()
				{
					m_ShopData = workData,
					m_Pos = pos2,
				};
				m_ShopLineupList.Add(shopLineup);
				if (m_FourcusShopId == workData.m_M_SHOP.m_ShopID) {
					m_FourcesObj = shopLineup;
				}

				sizeTotal.y += sizeContent.y;

				nextNum++;
				totalNum++;
				start = false;
			}
		}

		if (IsMoney() == true) {
			GameObject objectButtonList = AppManager.Resource.Scene_Prefab("Menu_ShopButtonContent");
			objectButtonList.GetComponent<Menu_ShopButtonContent>().Setup(this);

			Util.SetParentAndLayer(objectButtonList, m_ScrollView.content.gameObject);
			Vector3 pos = new Vector3(0, -sizeTotal.y, 0f);
			pos.y -= objectButtonList.GetComponent<RectTransform>().sizeDelta.y / 2.0f;
			sizeTotal.y += objectButtonList.GetComponent<RectTransform>().sizeDelta.y;
			objectButtonList.transform.localPosition = pos;
			objectButtonList.transform.localScale = Vector3.one;
		} else {
			sizeTotal.y += 0.2f;
		}

		m_ScrollView.content.GetComponent<RectTransform>().sizeDelta = sizeTotal;
		m_ScrollView.enabled = true;

		// A filter that leaves exactly one product picks that product. Only a focus ID scrolls:
		// the item's depth minus half the view, divided by the scrollable range and clamped. For a
		// view of 8.4, an item at -10 and a total of 30, (10 - 4.2) / 21.6 = 0.27, so the position
		// is 0.73.
		if (m_IsAutoPopup == true) {
			if (m_FilterImteId != -1 && totalNum == 1) {
				m_FourcesObj = m_ShopLineupList[0];
			}

			if (m_FourcusShopId != -1) {
				m_FourcusShopId = -1;

				if (m_FourcesObj != null) {
					float viewSizeY = m_ScrollView.GetComponent<RectTransform>().sizeDelta.y / 100.0f;
					float posY = -m_FourcesObj.m_Pos.y;
					float norm = 0.0f;
					if (posY > viewSizeY / 2.0f) {
						posY -= viewSizeY / 2.0f;

						norm = posY / (sizeTotal.y - viewSizeY);
						norm = Mathf.Clamp(norm, 0.0f, 1.0f);
					}

					m_ScrollView.verticalNormalizedPosition = 1.0f - norm;
				}
			}

			m_IsAutoPopup = false;
		}

		m_GroupList.GetComponent<CanvasGroup>().blocksRaycasts = true;
	}

    /// <summary>
    /// Once the open animation ends, the first frame builds the list and a start-time change
    /// rebuilds it. Other frames bind cards using the content position divided by 100 into lineup
    /// units.
    /// </summary>
    void Update() {
		if (IsOpenEnd() == false) {
			return;
		}

		if (m_Load == true) {
			MakeContentList();
			m_Load = false;
		} else if (m_StartTimeMonitoring.Check()) {
			MakeContentList();
		} else {
			Vector2 norm = m_ScrollView.content.localPosition;
			float size = 100.0f;
			norm /= size;

			m_ContentRing.Update(
				workData => {
					workData.m_Content.Setup(workData.m_Work.m_ShopData);
					// The product that the filter or focus picked opens once its card is bound.
					if (workData.m_Work == m_FourcesObj) {
						m_FourcesObj = null;
						workData.m_Content.AutoContentClick();
					}
				}, m_ShopLineupList, norm.y);
		}
	}
}
