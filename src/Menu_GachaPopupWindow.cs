/*
 * Builds and drives one gacha popup panel. Create places the prefab under a root object and calls
 * Setup, which loads the images from the gacha ID, shows either the normal node or the stamp node,
 * fills the pickup unit list and lays out the draw buttons, then calls UpdateGachaData to write
 * the deadline and limit text and grey out draw options that need more draws than remain.
 * m_UnitPickupList is shared state: Setup_PickupUnit fills it for normal draws, ContentStampGacha
 * rebuilds it for stamp draws, and Update cycles the shown unit through it on a timer. A price
 * click either confirms first or starts at once; Start_GachaPrice then opens the result window,
 * which is handed UpdateDetail as its callback, or a shortage window.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;



// ガチャウインドウ.
public class Menu_GachaPopupWindow : MonoBehaviour
{
	[SerializeField] Image m_ImageBanner;
	[SerializeField] Image m_ImageBG;
	[SerializeField] Image m_ImageMask;
	[SerializeField] GameObject m_Node_Info;
	[SerializeField] GameObject m_CompleteImage;

	[SerializeField] GameObject m_Node_Normal;
	[SerializeField] Menu_GachaPopupPict m_Normal_PopPict;

	[SerializeField] GameObject m_Node_Stamp;
	[SerializeField] Menu_GachaStampCard m_StampCard;

	[SerializeField] ScrollRect m_PickupScroll;
	[SerializeField] GameObject m_PickupTemplate;
	[SerializeField] MessageLabel m_PickupMessage;

	/// <summary>
	/// Seconds between automatic pickup switches; Update counts m_PickupTimer down by deltaTime and
	/// ChangePickup resets it to this value.
	/// </summary>
	const float c_PickupTimerF = 10.0f;
	const float c_PickupTimerC = 10.0f;


	float m_PickupTimer = c_PickupTimerF;
	List<int> m_UnitPickupList = new List<int>();

	GACHA_DETAIL m_GachaDetail;
	int m_TimeIndex;
	int m_PriceType;
	/// <summary>
	/// Button objects for up to two draw options, filled by Setup_GachaCommon; null slots are
	/// skipped by UpdateGachaData.
	/// </summary>
	GameObject[] m_Btn_Root = new GameObject[2];
	/// <summary>
	/// Per-option cost and draw count, written by Setup_Buttom and read when enabling buttons and
	/// when a price is clicked.
	/// </summary>
	int[] m_GachaPrice = new int[2];
	int[] m_GachaNum = new int[2];
	/// <summary>
	/// Set by ClickPrice just before Start_GachaPrice reads it, so it only holds a meaningful value
	/// for the option last clicked.
	/// </summary>
	bool[] m_IsGachaPriceEnable = new bool[]{
		true,
		true
	};
	Menu_Gacha	m_MenuGacha;
	Text		m_Text_Info;
	Text		m_Text_Block;
	GameObject	m_Node_Time;




	/************************************************************/
	// 生成・初期化
	public static Menu_GachaPopupWindow Create(GameObject rootObject, Menu_Gacha menuGacha, GACHA_DETAIL gathaDetal)
	{
		// Parenting happens before Setup, so Setup runs with the window already placed under
		// rootObject.
		Menu_GachaPopupWindow pickupWindow = AppManager.Resource.Global_Prefab("Menu_GachaPopupWindow").GetComponent<Menu_GachaPopupWindow>();
		Util.SetParentAndLayer(pickupWindow.gameObject, rootObject);
		pickupWindow.Setup(menuGacha, gathaDetal);
		return(pickupWindow);
	}


	/************************************************************/
	// 制限個数
	public static int SetText_TimeAndLimit(GACHA_DETAIL gachaDetail, Text time_text, Text limit_text)
	{
		// Each Text argument may be null and its part is then skipped, but the remaining count is
		// computed and returned in every case.
		if (time_text != null)
		{
			// An empty end date shows the no-deadline message instead of a countdown.
			if (string.IsNullOrEmpty(gachaDetail.m_GachaData.m_M_GACHA.m_EndDatetime))
			{
				time_text.text = M_MESSAGE_MULTI_DICT.UI.FindText("timeCom_NoDeadLine");
			}
			else
			{
				time_text.text = AppDateTime.GetRemainStringPack_FromString("timeCom_Title_Finish", gachaDetail.m_GachaData.m_M_GACHA.m_EndDatetime, "timeCom_Finish");
			}
		}

		int remainCount = gachaDetail.GetRemainCount();

		if (limit_text != null)
		{
			// A block number of zero shows the no-limit message; the returned count still comes
			// from GetRemainCount.
			if (gachaDetail.m_GachaData.m_M_GACHA.m_BlockNum == 0)
			{
				limit_text.text = M_MESSAGE_MULTI_DICT.UI.FindText("mesShop_LimitNone");
			}
			else
			{
				string msgKey_Limit = "mesGacha_LimitNum";
				// Block types other than day, week and month keep the default message key.
				switch (gachaDetail.m_GachaData.m_M_GACHA.m_BlockType)
				{
					case eBlockType.PERIOD_DAY: msgKey_Limit = "mesGacha_LimitNum2"; break;
					case eBlockType.PERIOD_WEEK: msgKey_Limit = "mesGacha_LimitNum3"; break;
					case eBlockType.PERIOD_MONTH: msgKey_Limit = "mesGacha_LimitNum4"; break;
				}
				limit_text.text = string.Format(M_MESSAGE_MULTI_DICT.UI.FindText(msgKey_Limit), remainCount);
			}
		}

		return remainCount;
	}

	public GACHA_DATA GetGachaData()
	{
		return(m_GachaDetail.m_GachaData);
	}


	// セットアップ.
	public void Setup(Menu_Gacha menuGacha, GACHA_DETAIL gachaDetal)
	{
		m_MenuGacha = menuGacha;

		m_GachaDetail = gachaDetal;
		m_Text_Info = null;
		m_Text_Block = null;

		m_PickupTemplate.SetActive(false);


		// 背景まわり.
		int bg_id = m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaID;
		// Keeps the digits above the fifth and the last digit. Example: ID 1234567 / 100000 = 12,
		// times 100000 = 1200000, plus 1234567 % 10 = 7 gives 1200007, so IDs that differ only in
		// the middle digits share one background.
		bg_id /= 100000;
		bg_id *= 100000;
		bg_id += m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaID % 10;

		m_ImageBG.GetComponent<Image>().sprite = AppManager.Resource.LoadGachaImage(bg_id, "_bg");
		// The mask shows the same sprite as the background; SetSoldout later tints the two
		// differently.
		m_ImageMask.GetComponent<Image>().sprite = m_ImageBG.GetComponent<Image>().sprite;

		m_ImageBanner.GetComponent<Image>().sprite = AppManager.Resource.LoadGachaImage(m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaID, "_m_XX");

		// Takes the digit in the hundred-thousands place. Example: 1234567 / 100000 = 12, and 12 %
		// 10 = 2, which selects the new character label.
		int rev = ((m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaID/ 100000)%10);
		switch(rev)
		{
			case 1: m_PickupMessage.gameObject.SetActive(true);	m_PickupMessage.SetLabel("mesGacha_PICKup");	break;
			case 2: m_PickupMessage.gameObject.SetActive(true);	m_PickupMessage.SetLabel("mesGacha_NewChara");	break;
			case 8: m_PickupMessage.gameObject.SetActive(true);	m_PickupMessage.SetLabel("mesGacha_Normal");	break;
			default:m_PickupMessage.gameObject.SetActive(false);							break;
		}

		M_GACHA.eType type = m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaType;
		if (type == M_GACHA.eType.NORMAL
		||	type == M_GACHA.eType.PICKUP
		||	type == M_GACHA.eType.PLAYOUT)
		{
			m_Node_Info.SetActive(true);
		}
		else
		{
			m_Node_Info.SetActive(false);
		}

		// For stamp draws the pickup list is filled later, when UpdateGachaData calls
		// ContentStampGacha.
		if (m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaType == M_GACHA.eType.STAMP)
		{
			m_Node_Normal.SetActive(false);
			m_Node_Stamp.SetActive(true);

			Setup_GachaStamp(m_Node_Stamp);
		}
		else
		{
			m_Node_Normal.SetActive(true);
			m_Node_Stamp.SetActive(false);

			Setup_PickupUnit(m_GachaDetail);
			Setup_GachaNormal(m_Node_Normal);

			// Shows the first entry of the pickup list. A draw with no pickup IDs and no unit
			// rewards leaves the list empty, and then no entry is shown.
			if (m_UnitPickupList.Count > 0)
			{
				m_Normal_PopPict.Setup(m_UnitPickupList[0]);
			}
		}





		// ガチャデータ.
		if (m_CompleteImage != null)
		{
			m_CompleteImage.SetActive(false);
		}

		// Must run last: it reads m_Btn_Root, m_GachaNum and m_Node_Time, which the setup calls
		// above fill.
		UpdateGachaData();
	}



	// ソート処理.
	int SortExec(int unit_a, int unit_b)
	{
		// パラメータ情報.
		M_UNIT_PARAM param_a = M_UNIT_PARAM_DICT.Instance.Find(unit_a);
		// Orders by class ID from high to low, then by unit ID from low to high. Example: classes
		// 3 and 5 give 5 - 3 = 2, so the class 5 unit comes first.
		M_UNIT_PARAM param_b = M_UNIT_PARAM_DICT.Instance.Find(unit_b);

		// 降順.
		int compare = (param_b.m_ClassID - param_a.m_ClassID);
		if (compare == 0)
		{
			compare = param_a.m_UnitID - param_b.m_UnitID;
		}
		return compare;
	}


	void Setup_PickupUnit(GACHA_DETAIL gachaDetail)
	{
		// Cleared on each call so a repeated Setup does not stack entries.
		m_UnitPickupList.Clear();

		// Pickup IDs from the master are used as given, with no sort or cut; only the fallback
		// list taken from unit rewards is sorted and trimmed.
		if (gachaDetail.m_GachaData.m_M_GACHA.m_PickupIDArray.Length > 0)
		{
			foreach (int pickup in gachaDetail.m_GachaData.m_M_GACHA.m_PickupIDArray)
			{
				m_UnitPickupList.Add(pickup);
			}
		}
		else
		{
			foreach (M_REWARD_APPLY item in gachaDetail.m_RewardList)
			{
				if (item.m_ApplyType == eApplyType.UNIT)
				{
					m_UnitPickupList.Add(item.m_ApplyID);
				}
			}

			// ソート.
			m_UnitPickupList.Sort(SortExec);

			// ピックアップは省略.
			if (m_UnitPickupList.Count > 8)
			{
				// Keeps the first eight after sorting. Example: 11 units gives RemoveRange(8, 3).
				m_UnitPickupList.RemoveRange(8, m_UnitPickupList.Count - 8);
			}
		}



		// 配置.
		Util.GameObjectChildDestroy(m_PickupScroll.content.gameObject);
		// Stacks entries from the top with a 0.2 gap. Example: two entries 100 high sit at y -0.2
		// and -100.4, and the content ends 200.6 high.
		Vector2 sizeDelta = m_PickupScroll.content.GetComponent<RectTransform>().sizeDelta;
		sizeDelta.y = 0.2f;
		foreach (int id in m_UnitPickupList)
		{
			GameObject go = Util.CreateInstance(m_PickupTemplate);
			go.SetActive(true);

			Util.SetParentAndLayer(go, m_PickupScroll.content.gameObject);
			go.GetComponent<Menu_GachaPopupTemplate>().Setup(this, id);

			go.transform.localPosition = new Vector3(0f, -sizeDelta.y, 0f);
			sizeDelta.y += go.GetComponent<RectTransform>().sizeDelta.y;
			sizeDelta.y += 0.2f;
		}

		Vector2 viewport_size = m_PickupScroll.GetComponent<RectTransform>().sizeDelta;
		m_PickupScroll.content.GetComponent<RectTransform>().sizeDelta = sizeDelta;

		// 1.0 scrolls the list to its top.
		m_PickupScroll.verticalNormalizedPosition = 1.0f;

		// 有効化でポジションを再計算.
		m_PickupScroll.enabled = false;
		m_PickupScroll.enabled = true;
	}

	GameObject Setup_Buttom(Transform tm_btn_root, int index)
	{
		// The option index must be valid for ConsumeNumArray; callers only pass indices below the
		// length of ApplyNumArray.
		m_GachaPrice[index] = m_GachaDetail.m_GachaData.m_M_GACHA.m_ConsumeNumArray[index];
		m_GachaNum[index] = m_GachaDetail.m_GachaData.m_M_GACHA.GetGachaNum(index);

		int price = m_GachaPrice[index];
		int gacha_num = m_GachaNum[index];

		// Child names are one-based, so index 0 looks for "btn1_img" and "energy1".
		Transform tm_btn = tm_btn_root.Find(string.Format("btn{0:D}_img", (index+1)));
		Transform tm_price = tm_btn_root.Find(string.Format("energy{0:D}", (index+1)));

		// 回数のみ.
		if (price == 0)
		{
			// A free option hides its cost label and picks the sprite by draw count: 11, 10 or any
			// other count.
			tm_price.gameObject.SetActive(false);
			if (gacha_num == 11)
			{
				tm_btn.GetComponent<Image>().sprite = AppManager.Resource.LoadProductName("menu_gacha_btn06_XX");
			}
			else if (gacha_num == 10)
			{
				tm_btn.GetComponent<Image>().sprite = AppManager.Resource.LoadProductName("menu_gacha_btn03_XX");
			}
			else
			{
				tm_btn.GetComponent<Image>().sprite = AppManager.Resource.LoadProductName("menu_gacha_btn04_XX");
			}
		}
		else{
			tm_price.gameObject.SetActive(true);
			// Cost shown as "x" plus the number, e.g. "x5".
			Util.GetComponentFirst<Text>(tm_price.gameObject).text = "x"+ price.ToString();

			if (gacha_num == 11)
			{
				// x11
				tm_btn.GetComponent<Image>().sprite = AppManager.Resource.LoadProductName("menu_gacha_btn05_XX");
			}
			else if (gacha_num == 10)
			{
				// x10.
				tm_btn.GetComponent<Image>().sprite = AppManager.Resource.LoadProductName("menu_gacha_btn01_XX");
			}
			else
			{
				// x1.
				tm_btn.GetComponent<Image>().sprite = AppManager.Resource.LoadProductName("menu_gacha_btn02_XX");
			}
		}
		return(tm_btn.gameObject);
	}

	void Enable_Buttom(GameObject btn, bool enable)
	{
		// A disabled button is greyed and stops receiving raycasts, so it cannot be clicked; only
		// the first Image found is changed.
		Color color = enable ? Color.white : Color.gray;

		Image image = Util.GetComponentFirst<Image>(btn);
		Text[] text = btn.GetComponentsInChildren<Text>();
		if (image != null)
		{
			image.raycastTarget = enable;
			image.color = color;
		}
	}



	// ガチャ共通.
	void Setup_GachaCommon(GameObject node)
	{
		// テキスト構成.
		if (m_Text_Info != null)
		{
			m_Text_Info.text = m_GachaDetail.m_GachaData.m_M_GACHA.GetComment();
		}

		// Needs m_Node_Time, which Setup_GachaNormal and Setup_GachaStamp set before calling here.
		SetText_TimeAndLimit(m_GachaDetail, Util.GetComponentFirst<Text>(m_Node_Time), m_Text_Block);

		// 引くボタンの構成.
		int applyNum = m_GachaDetail.m_GachaData.m_M_GACHA.m_ApplyNumArray.Length;
		Transform[] Unlock_Root = new Transform[2];
		// With one option only "1btn_root" is shown, and with two only "2btn_root"; any other
		// count hides both.
		Unlock_Root[0] = node.transform.Find("1btn_root");
		Unlock_Root[1] = node.transform.Find("2btn_root");
		if (Unlock_Root[0] != null)
		{
			Unlock_Root[0].gameObject.SetActive(applyNum == 1);
		}
		if (Unlock_Root[1] != null)
		{
			Unlock_Root[1].gameObject.SetActive(applyNum == 2);
		}

		Vector3		vtTranslate;
		int			iPriceAll = 0;
		int			iFukidashiCnt = 0;

		for (int i = 0; i < applyNum; i++)
		{
			// applyNum must be 1 or 2 here, since it picks the root and fills the two-slot button
			// and price arrays.
			m_Btn_Root[i] = Setup_Buttom(Unlock_Root[applyNum - 1], i);

			iPriceAll += m_GachaPrice[i];

			// 回数によるぶち抜き設定.
			if( m_GachaDetail.m_GachaData.m_M_GACHA.IsFukidashi( i ) == true ){
				// The first child of a button is taken as the Fukidashi object that this step
				// shows and fills.
				GameObject	objFukidashi =
					m_Btn_Root[( i )].transform.GetChild( 0 ).gameObject;

				objFukidashi.SetActive( true );

				Util.GetComponentFirst<Text>( objFukidashi ).text =
					M_MESSAGE_MULTI_DICT.GetText( "mesGacha_Classic_POP" );
				iFukidashiCnt ++;
			}
		}

		// Non-stamp layouts move up by 60 when every option is free and move the time text down by
		// 70 when any Fukidashi is shown; when both apply, the time text ends 10 lower.
		if( m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaType != M_GACHA.eType.STAMP ){
			if( iPriceAll == 0 ){
				vtTranslate = Unlock_Root[applyNum - 1].localPosition;
				vtTranslate.y += 60.0f;
				Unlock_Root[applyNum - 1].localPosition = vtTranslate;

				vtTranslate = m_Node_Time.transform.localPosition;
				vtTranslate.y += 60.0f;
				m_Node_Time.transform.localPosition = vtTranslate;
			}

			if( iFukidashiCnt > 0 ){
				vtTranslate = m_Node_Time.transform.localPosition;
				vtTranslate.y += -70.0f;
				m_Node_Time.transform.localPosition = vtTranslate;
			}
		}
	}


	void Setup_GachaNormal(GameObject node)
	{
		m_Node_Time = node.transform.Find("time").gameObject;
		Setup_GachaCommon(node);
	}

	void Setup_GachaStamp(GameObject node)
	{
		m_Node_Time = node.transform.Find("time").gameObject;
		Setup_GachaCommon(node);
	}

	void ContentStopGacha(List<M_REWARD_APPLY> rewardList)
	{
		foreach	(M_REWARD_APPLY item in rewardList)
		{
			if	(item.m_ApplyType == eApplyType.UNIT)
			{
				m_UnitPickupList.IndexOf(item.m_ApplyID);
			}
		}
	}

	// スタンプ専用の処理.
	void ContentStampGacha(GACHA_DATA gachaData, List<M_GACHA_STAMP> stampList)
	{
		// 現在のステップからスタンプを1つ取得.
		int step = (gachaData.m_T_BLOCK.m_Step % stampList.Count);
		M_GACHA_STAMP stampOne = stampList[step];


		// スタンプカード情報.
		m_StampCard.Setup(gachaData, stampOne, stampList.Count);


		// スタンプ報酬.
		GameObject[] stampPict = new GameObject[2];
		stampPict[0] = m_Node_Stamp.transform.Find("chr_pict1").gameObject;
		stampPict[1] = m_Node_Stamp.transform.Find("chr_pict2").gameObject;

		m_UnitPickupList.Clear();

		// ユニット報酬を抽出して、重複を除外.
		for (step = 0; step < stampOne.m_ApplyTypeArray.Length; step++)
		{
			if (stampOne.m_ApplyTypeArray[step] == eApplyType.UNIT
			&&	m_UnitPickupList.IndexOf(stampOne.m_ApplyIDArray[step]) == -1)
			{
				m_UnitPickupList.Add(stampOne.m_ApplyIDArray[step]);
			}
		}


		// With more units than the two picture slots, ordering by fresh Guids shuffles the list,
		// so the two shown can differ on each refresh.
		if (m_UnitPickupList.Count > stampPict.Length)
		{
			// 数をランダムで、シャッフルしてキーからはみ出した分は切り捨て.
			m_UnitPickupList = m_UnitPickupList
								.OrderBy(a => Guid.NewGuid())
								.ToList();
		}

		int loopMax = m_UnitPickupList.Count;
		if (loopMax > stampPict.Length)
		{
			loopMax = stampPict.Length;
		}

		// ユニットを用意できたので必要なキーを有効化.
		// ついでに画像を作成.
		for (step = 0; step < loopMax; step++)
		{
			stampPict[step].SetActive(true);
			stampPict[step].GetComponent<Image>().sprite = AppManager.Resource.LoadUnitPict(m_UnitPickupList[step], 0);
		}

		// 使ってないスタンプは非表示.
		for (; step < stampPict.Length; step++)
		{
			stampPict[step].SetActive(false);
		}
	}

	void SetSoldout(bool enable)
	{
		if	(m_CompleteImage != null)
		{
			m_CompleteImage.SetActive(enable);
		}

		// Sold out greys the background and banner and lightens the mask to 0.7 grey; false
		// restores white.
		Color color = enable ? Color.gray : Color.white;
		Color bgcolor = enable ? new Color(0.7f, 0.7f, 0.7f, 1.0f) : Color.white;

		m_ImageBG.GetComponent<Image>().color = color;
		m_ImageMask.GetComponent<Image>().color = bgcolor;
		m_ImageBanner.GetComponent<Image>().color = color;
	}

	// ガチャデータ更新.
	void UpdateGachaData()
	{
		// The returned remaining count decides below which options can still be drawn.
		int limit = SetText_TimeAndLimit(m_GachaDetail, Util.GetComponentFirst<Text>(m_Node_Time), m_Text_Block);



		// ガチャ種類
		M_GACHA.eType type = m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaType;
		switch(type)
		{
			// スタンプ系
			case M_GACHA.eType.STAMP:
				if(m_GachaDetail.m_GachaStamp.Count > 0)
				{
					ContentStampGacha(m_GachaDetail.m_GachaData, m_GachaDetail.m_GachaStamp);
				}
				break;

			case M_GACHA.eType.NORMAL:			break;
			case M_GACHA.eType.PICKUP:			break;

			case M_GACHA.eType.PLAYOUT:			break;
		}

		// An option stays enabled while the remaining count covers its draw count. Example: 5
		// remaining with options of 1 and 10 draws enables the first and greys the second. Only
		// option 0 drives the sold-out look.
		for (int n = 0; n < 2; n++)
		{
			if (m_Btn_Root[n] != null)
			{
				bool enable = true;
				{
					// 在庫消費.
					if (limit < m_GachaNum[n])
					{
						enable = false;
					}
				}
				Enable_Buttom(m_Btn_Root[n], enable);

				if (n == 0)
				{
					SetSoldout(!enable);
				}
			}
		}
	}


	// ガチャ詳細更新.
	public void UpdateDetail(GACHA_DATA gachaData, int stopRemain)
	{
		// Called back by the result window with fresh data; a gacha that can still be shown is
		// refreshed and reported to the menu, and otherwise the menu is asked to remove it.
		if (m_GachaDetail != null)
		{
			m_GachaDetail.m_GachaData = gachaData;

			if (m_GachaDetail.IsDisp())
			{
				m_MenuGacha.CheckUpdateGacha(m_GachaDetail.m_GachaData);
				UpdateGachaData();	// 一応更新
			}
			else
			{
				m_MenuGacha.DeleteUpdateGacha(gachaData);
			}
		}
	}


	void UpdateReflashTime()
	{
	}

	void Update()
	{
		if (m_GachaDetail.m_GachaData.m_M_GACHA != null)
		{
			if (m_TimeIndex != (int)Time.time)
			{
				AppDateTime.CheckInTime_FromString(m_GachaDetail.m_GachaData.m_M_GACHA.m_StartDatetime, m_GachaDetail.m_GachaData.m_M_GACHA.m_EndDatetime);

				UpdateReflashTime();
			}
		}


		// Automatic rotation runs only on the normal node and only with at least two units.
		if(m_Node_Normal.GetActive())
		{
			if (m_UnitPickupList.Count > 1)
			{
				m_PickupTimer -= Time.deltaTime;
				if (m_PickupTimer < 0.0f)
				{
					// Moves to the unit after the one shown, wrapping past the end. Example: three
					// units with the last shown gives index 3, which wraps to 0. If the shown unit
					// is not in the list, nothing changes.
					int index = m_UnitPickupList.IndexOf(m_Normal_PopPict.GetUnitID());

					// 存在.
					if (index >= 0)
					{
						// 次も存在するので切り替え.
						index ++;

						if (index >= m_UnitPickupList.Count)
						{
							index = 0;
						}

						ChangePickup(m_UnitPickupList[index], c_PickupTimerC);
					}
				}
			}
		}
	}


	public void ClickPrice(int type)
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

		// Remembered for Start_GachaPrice and the result window, which run after this click.
		m_PriceType = type;

		// 所持数によるチェック.
		int haveNum = AppManager.GameData.GetUserData().GetHaveItemNum(m_GachaDetail.m_GachaData.m_M_GACHA.m_ConsumeItem);
		// A priced option records whether the held item count covers the cost, then opens a yes/no
		// popup with Start_GachaPrice as its callback; a shortage still shows the popup, and
		// Start_GachaPrice then opens the shortage window.
		if (m_GachaPrice[m_PriceType] > 0)
		{
			if (haveNum < m_GachaPrice[m_PriceType])
			{
				m_IsGachaPriceEnable[m_PriceType] = false;
			}
			else
			{
				m_IsGachaPriceEnable[m_PriceType] = true;
			}

			// 消費有りの場合のみ確認.
			GameObject go = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_MessagePopup");
			go.name = "Menu_MessagePopup";
			go.GetComponent<Menu_MessagePopup>().SetFunc(Start_GachaPrice, true);
			string msgkey;
			if (m_GachaNum[m_PriceType] == 11)
			{
				msgkey = M_MESSAGE_MULTI_DICT.GetText("mesGacha_Use_Enagy11");
			}
			else if (m_GachaNum[m_PriceType] == 10)
			{
				msgkey = M_MESSAGE_MULTI_DICT.GetText("mesGacha_Use_Enagy10");
			}
			else 
			{
				msgkey = M_MESSAGE_MULTI_DICT.GetText("mesGacha_Use_Enagy");
			}
			// The message receives the cost as {0} and the held count as {1}.
			go.GetComponent<Menu_MessagePopup>().AddMessage(string.Format(msgkey, m_GachaPrice[type], haveNum));
			go.GetComponent<Menu_MessagePopup>().SetMode(Menu_MessagePopup.eMode.YES_NO);
		}
		else
		{
			// A free option needs no confirmation and starts at once.
			m_IsGachaPriceEnable[m_PriceType] = true;

			Start_GachaPrice();
		}
	}

	void PopGachaResultWindow()
	{
		GameObject go = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("event/Menu_GachaResultWindow");

		// サウンドミキサー設定.
		PresetAudioOutput.SetAudioMixerGroupChildrens(eAudio.AUDIO_SE, go);

		// UpdateDetail is passed so that the result window can send updated gacha data back to
		// this panel.
		go.GetComponent<Menu_GachaResultWindow>().Setup(
			UpdateDetail,
			m_GachaDetail,
			m_PriceType
		);
	}

	public void CechkFkick()
	{
		m_MenuGacha.CheckFlick();
	}

	public void ClickProbability()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

		SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_GachaProbabilityPopup").GetComponent<Menu_GachaProbabilityPopup>().Setup(
			m_GachaDetail.m_GachaData,
			m_GachaDetail.m_RewardList,
			m_GachaDetail.m_GachaStamp
		);
	}

	public void ClickInfo()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

		SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_GachaInfoPopup").GetComponent<Menu_GachaInfoPopup>().Setup(
			m_GachaDetail.m_GachaData,
			m_ImageBanner.sprite
		);
	}

	public void ClickPickUp(int unit_id)
	{
		// Clicking the unit already shown is ignored, so the rotation timer is not reset.
		if (m_Normal_PopPict.GetUnitID() != unit_id)
		{
			ChangePickup(unit_id, c_PickupTimerC);
		}
	}

	void ChangePickup(int unit_id, float next_time)
	{
		// Shows the unit, restarts the rotation timer and starts the CanvasGroupChange transition
		// on the picture.
		m_Normal_PopPict.Setup(unit_id);
		m_PickupTimer = next_time;
		GetComponent<CanvasGroupChange>().ChangeStart(null, m_Normal_PopPict.GetComponent<CanvasGroup>());
	}

	void Start_GachaPrice()
	{
		if (m_IsGachaPriceEnable[m_PriceType] == true)
		{
			PopGachaResultWindow();
		}
		else
		{
			T_USER_DATA u_data				= AppManager.GameData.GetUserData();
			T_ITEM		t_item				= new T_ITEM();
			t_item.m_ItemID	= 100;
			// Requests the shortfall between the cost and GetEnergy(). Example: cost 5 with energy
			// 2 asks for 3.
			t_item.m_Num		= m_GachaPrice[m_PriceType] - u_data.GetEnergy();

			// 交換所UIプレハブ
			GameObject prefab = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_LackWarningWindow");
			prefab.GetComponent<Menu_LackWarningWindow>().SetupSearchItem(t_item);
		}
	}
}
