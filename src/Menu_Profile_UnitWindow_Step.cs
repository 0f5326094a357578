/*
 * Builds the step-up confirmation panel. Setup clears the previous clones through ResetData and
 * puts the count labels back. It then lays out one icon and item box per required material, with
 * the coin first when it is charged, and records in m_UpEnable whether every cost is met. It also
 * sets the reward preview and the confirm button, then starts the Animator state that matches
 * stepup_id. StepupStart, SetApplyWait, SetEndAnim, SetExitAnim and SetSkipAnim then drive the
 * animation through Animator parameters, and KingChipVisible spawns the reward display when the
 * preview count was positive. Setup's loops leave out the last child of m_ItemNodeRoot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニットウィンドウ画面のステップアップ新制御.
/// </summary>
public class Menu_Profile_UnitWindow_Step : MonoBehaviour
{
	/// <summary>
	/// 特訓の説明.
	/// </summary>
	List<Menu_StepupItemBox> m_StepupItemBox = new List<Menu_StepupItemBox>();

	/// <summary>
	/// Image that shows the sprite passed to Setup.
	/// </summary>
	[SerializeField]
	GameObject m_StepUpProfileUnitPhotoPict	= null;

	/// <summary>
	/// Receives the same sprite through its SpriteRenderer.
	/// </summary>
	[SerializeField]
	GameObject m_CharAdditive				= null;

	/// <summary>
	/// Each child except the last is a material slot. Setup expects each slot to have "num" and
	/// "num_offset" children and a ParticleSystem below it.
	/// </summary>
	[SerializeField]
	GameObject m_ItemNodeRoot				= null;

	/// <summary>
	/// Parent of the reward display created in KingChipVisible.
	/// </summary>
	[SerializeField]
	GameObject m_ItemKingRoot				= null;

	/// <summary>
	/// Template cloned once per filled slot and owned by that slot until ResetData destroys it.
	/// </summary>
	[SerializeField]
	GameObject m_ItemNode_IconCommon		= null;

	/// <summary>
	/// Item box template cloned alongside each icon.
	/// </summary>
	[SerializeField]
	GameObject m_ItemNode_StepupItemBox		= null;

	/// <summary>
	/// Reward preview root, shown only when the pattern gives a positive reward count.
	/// </summary>
	[SerializeField]
	GameObject m_KingObjectRoot		= null;

	[SerializeField]
	Text m_KingText		= null;

	[SerializeField]
	Text m_KingNum		= null;

	/// <summary>
	/// Its width sets how far it moves left for each extra digit of the reward count.
	/// </summary>
	[SerializeField]
	GameObject m_KingIcon	= null;

	/// <summary>
	/// 確認ボタン.
	/// </summary>
	[SerializeField]
	GameObject m_Button = null;

	/// <summary>
	/// 所有アイテムのNum表示位置リスト.
	/// </summary>
	List<Vector3> m_HaveItemPosList = new List<Vector3>();

	/// <summary>
	/// KingオブジェクトのOrg座標.
	/// </summary>
	Vector3 m_OrgKingIconPosition = Vector3.zero;

	/// <summary>
	/// アニメーション.
	/// </summary>
	Animator m_Animator;

	/// <summary>
	/// ステートID.
	/// </summary>
	int		m_AnimStateId;

	/// <summary>
	/// ボタンが有効かどうか.
	/// </summary>
	bool	m_UpEnable = true;

	/// <summary>
	/// バトル結果報酬オブジェクト.
	/// </summary>
	Battle_ResultRewardContent	m_BattleResultReward = null;

	/// <summary>
	/// バトル結果キングチップ表示用実行判定.
	/// </summary>
	bool	m_IsBattleResult = false;

	/// <summary>
	/// もらえるキングチップ数.
	/// </summary>
	int		m_KingChipNum = 0;

	/// <summary>
	/// アイテム数テキスト位置の手直し.
	/// </summary>
	List<Vector3> m_BackupNumPosition = new List<Vector3>();

	/// <summary>
	/// 今表示しているステップアップノード.
	/// </summary>
	GameObject m_Node_Stepup;

	/// <summary>
	/// UpEnable 有効.
	/// </summary>
	public bool IsUpEnable { get { return m_UpEnable; } }

	/// <summary>
	/// Start.
	/// </summary>
	void Start()
	{
		// The animation methods below use this field, so they need Start to have run. Setup
		// fetches its own Animator instead.
		m_Animator = this.GetComponent<Animator>();
	}

	/// <summary>
	/// Update.
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	public void Setup(Sprite sprite, M_STEP_PTN stepPtn, UNIT_INFO unitinfo, int stepup_id, bool useBooster)
	{
		// Destroys the clones and restores label positions from the previous Setup before the
		// panel is rebuilt.
		this.ResetData();

		// 所持数表示の位置を戻す.
		Transform nodeRoot = m_ItemNodeRoot.transform;
		for (int rr = 0; rr < m_HaveItemPosList.Count; ++rr)
		{
			// Positions saved by SetHaveItemNum during the last Setup are put back in call order,
			// which matches slot order because each filled slot calls it once.
			GameObject numOffset = nodeRoot.GetChild(rr).Find("num_offset").gameObject;
			numOffset.transform.localPosition = m_HaveItemPosList[rr];
			numOffset.SetActive(false);
		}
		m_HaveItemPosList.Clear();

		// スプライトを貼り付ける.
		m_StepUpProfileUnitPhotoPict.GetComponent<Image>().sprite = sprite;
		m_CharAdditive.GetComponent<SpriteRenderer>().sprite = sprite;

		// 使用するアイテムのIDリストとそれぞれの数を取得し、数の足りない場合には初期化用プレハブを作らないように.
		int[] m_UseItemListID = JsonHelper.ArryFromJson<int>(stepPtn.m_Material_ItemIDJson);
		int[] m_UseItemListNum = JsonHelper.ArryFromJson<int>(stepPtn.m_Material_ItemNumJson);
		// An early return here leaves the panel with the old clones destroyed and nothing rebuilt.
		if (m_UseItemListID.Length > m_UseItemListNum.Length)
		{
			// ゴールドを含めて素材数が足りない.
			return;
		}

		List<ParticleSystem> pas = new List<ParticleSystem>();
		// Collects one particle system per slot so that index ii lines up with the slot filled
		// below; each one stays hidden unless its slot is filled.
		for (int jj = 0; jj < m_ItemNodeRoot.transform.childCount-1; ++jj)
		{
			ParticleSystem ps = Util.GetComponentFirst<ParticleSystem>(m_ItemNodeRoot.transform.GetChild(jj).gameObject);
			ps.gameObject.SetActive(false);

			pas.Add(ps);
		}

		// ボタン有効まとめ.
		m_UpEnable = true;

		// ブーストアイテム＆ゴールド所持チェック.
		bool boostFlag = false;

		// 所持しているかGraph制御用.
		int	onScroll = 0;

		// 設定配列増やし用.
		int m_GoodsCount = 0;

		// ループ終了判定.
		bool breakFlag = false;

		// ユーザーデータ.
		T_USER_DATA userData = AppManager.GameData.GetUserData();

		// 最大要素数.
		int maxCount = Mathf.Min(m_UseItemListID.Length + (0 < stepPtn.m_Material_Coin_Num ? 1 : 0), m_ItemNodeRoot.transform.childCount-1);

		// 所持個数の表示位置保存.
		m_BackupNumPosition.Clear();

		// 非表示状態でアイテムnumテキストを無効化.
		m_ItemNodeRoot.SetActive(true);
		// Hides every slot's count label; SetHaveItemNum turns it back on only for filled slots.
		for (int ii = 0; ii < m_ItemNodeRoot.transform.childCount-1; ++ii)
		{
			m_ItemNodeRoot.transform.GetChild(ii).transform.Find("num").gameObject.SetActive(false);
		}

		// ゴールドも含んでの数.
		for (int ii = 0; ii < maxCount; ++ii)
		{
			// 再設定.
			Transform parent = m_ItemNodeRoot.transform.GetChild(ii);

			// 複製.
			GameObject iconCommons	= Util.CreateInstance(m_ItemNode_IconCommon);
			// Each filled slot gets a cloned icon and item box. The number filled is capped by the
			// slot count: two material IDs plus a coin cost with four children under the root
			// gives min(3, 3) = 3.
			GameObject stepItems	= Util.CreateInstance(m_ItemNode_StepupItemBox);

			// 親変更と座標調整.
			this.SetupSub(parent, ref iconCommons, ref stepItems);

			// IconCommon制御.
			Menu_IconCommon meIcon			= Util.GetComponentFirst<Menu_IconCommon>(iconCommons);
			Menu_StepupItemBox	stepItem		= Util.GetComponentFirst<Menu_StepupItemBox>(stepItems);
			GameObject haveNum = parent.transform.Find("num").gameObject;
			// Saved before SetHaveItemNum shifts the label, so ResetData can put it back.
			m_BackupNumPosition.Add(haveNum.transform.localPosition);

			// ヘルプ表示禁止.
			meIcon.m_IsEnableHelp = false;
			// Help popups are off, but the touch trigger stays on until StepupStart disables it.
			meIcon.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = true;

				// ゴールドは必ず.
				if (boostFlag == false && 0 < stepPtn.m_Material_Coin_Num)
				{
					// On the first pass the coin takes slot 0, and boostFlag keeps it from being
					// placed again.
					boostFlag = true;	// 効果は最大1つに固定.
					// ゴールドのアイテムID.
					meIcon.Setup_ApplyType(eApplyType.ITEM, (int)ITEM_ID.COIN);
					stepItem.SetItem((int)ITEM_ID.COIN, stepPtn.m_Material_Coin_Num, userData.GetCoin(), onScroll, breakFlag, false);
					this.SetHaveItemNum(haveNum, userData.GetCoin(), stepPtn.m_Material_Coin_Num);

					meIcon.m_ItemID = (int)ITEM_ID.COIN;
					meIcon.m_ItemNum = (int)userData.GetCoin();
				}
				else
				{
					// Material indexes advance separately from slot indexes because the coin
					// shifts slots by one: with a coin, material 0 lands in slot 1.
					int useNo = m_GoodsCount;
					m_GoodsCount++;

					// For stepup_id 1, only the first material is used and the loop ends after
					// this slot. An ID of 0 there disables the button and hides the whole slot
					// root.
					if (stepup_id == 1)
					{
						// DNAの場合.
						if (m_UseItemListID[useNo] == 0)
						{
							// DNAなし.
							m_UpEnable = false;
							m_ItemNodeRoot.SetActive(false);
						}
						else
						{
							meIcon.Setup_ApplyType(eApplyType.ITEM, m_UseItemListID[useNo]);
							stepItem.SetItem(m_UseItemListID[useNo], m_UseItemListNum[useNo], userData.GetHaveItemNum(m_UseItemListID[useNo]), onScroll, breakFlag, false);
							this.SetHaveItemNum(haveNum, userData.GetHaveItemNum(m_UseItemListID[useNo]), m_UseItemListNum[useNo]);
						}

						// DNAは一つ.
						breakFlag = true;
					}
					else
					{
						// DNA以外の場合.
						meIcon.Setup_ApplyType(eApplyType.ITEM, m_UseItemListID[useNo]);
						stepItem.SetItem(m_UseItemListID[useNo], m_UseItemListNum[useNo], userData.GetHaveItemNum(m_UseItemListID[useNo]), onScroll, breakFlag, false);
						this.SetHaveItemNum(haveNum, userData.GetHaveItemNum(m_UseItemListID[useNo]), m_UseItemListNum[useNo]);
					}
					// Unlike the coin slot, which stores the owned amount, material icons store
					// the required count.
					meIcon.m_ItemID = m_UseItemListID[useNo];
					meIcon.m_ItemNum = m_UseItemListNum[useNo];
				}

			// 表示.
			pas[ii].gameObject.SetActive(true);
			// The slot's particle effect, icon and item box become visible together.
			iconCommons.SetActive(true);
			stepItems.SetActive(true);

			if (breakFlag == true)
			{
				break;
			}
		}

		// 無理やり.
		{
			// m_IsBattleResult decides whether KingChipVisible later creates the reward display.
			m_IsBattleResult = false;

			// キングチップ予定表示.
			m_KingChipNum = stepPtn.m_Reward_Num;
			// 個数0は非表示.
			if (0 < m_KingChipNum)
			{
				m_IsBattleResult = true;
				m_KingObjectRoot.SetActive(true);

				// 効果ごとに文言を変更.
				switch (stepup_id)
				{
				// Reward captions are chosen by stepup_id 1, 2 and 3; any other ID keeps the
				// previous text.
				case 1:
					m_KingText.text = M_MESSAGE_MULTI_DICT.UI.FindText("btnCstatus_Classup_Reward");
					break;

				case 2:
					m_KingText.text = M_MESSAGE_MULTI_DICT.UI.FindText("btnCstatus_Levelup_Reward");
					break;

				case 3:
					m_KingText.text = M_MESSAGE_MULTI_DICT.UI.FindText("btnCstatus_Skillup_Reward");
					break;
				}

				m_KingNum.text = "x" + m_KingChipNum.ToString();
				// Vector3.zero marks the original icon position as not yet captured, so it is
				// taken only once.
				if (m_OrgKingIconPosition == Vector3.zero)
				{
					m_OrgKingIconPosition = m_KingIcon.transform.localPosition;
				}
				Vector3 kingIconPosition = m_OrgKingIconPosition;
				// Moves the icon left by one icon width per extra digit. For example, a width of
				// 0.3 and a count of 150 (three digits) shift it by 0.6.
				kingIconPosition.x -= m_KingIcon.GetComponent<RectTransform>().sizeDelta.x * (m_KingChipNum.ToString().Length-1);
				m_KingIcon.transform.localPosition = kingIconPosition;
			}
			else
			{
				// 非表示.
				m_KingObjectRoot.SetActive(false);
			}
		}

		// 処理ボタン.
		m_AnimStateId = stepup_id;
		// When any cost failed, the button is grayed and stops receiving raycasts, so it cannot be
		// pressed.
		Image buttonImage = Util.GetComponentFirst<Image>(m_Button);
		if (m_UpEnable == true)
		{
			// 通常.
			buttonImage.color = Color.white;
			buttonImage.raycastTarget = true;
			Util.GetComponentFirst<Text>(m_Button).color = Color.white;
		}
		else
		{
			// 素材負け.
			buttonImage.color = Color.gray;
			buttonImage.raycastTarget = false;
			Util.GetComponentFirst<Text>(m_Button).color = Color.gray;
		}

		// アニメーション.
		Animator script = this.GetComponent<Animator>();
		script.SetBool("wait", false);
		// The Animator state parameter is set to stepup_id and the wait flag is cleared.
		script.SetInteger("state", m_AnimStateId);
	}

	/// <summary>
	/// セットアップを参照設定する.
	/// </summary>
	void SetupSub(Transform parent, ref GameObject iconCommon, ref GameObject itemBox)
	{
		// 親を設定.
		iconCommon.transform.SetParent(parent);
		// Both clones sit under the slot, the icon at the slot origin at 0.7 scale and the item
		// box slightly raised at 1.25 scale.
		itemBox.transform.SetParent(parent);

		// 配置調整.
		iconCommon.transform.localPosition = Vector3.zero;
		iconCommon.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);

		itemBox.transform.localPosition = new Vector3(0.0f, 0.4f, 0.0f);
		itemBox.transform.localScale = new Vector3(1.25f, 1.25f, 1.0f);

		// not enough text.
		itemBox.transform.GetChild(0).gameObject.SetActive(false);
	}

	/// <summary>
	/// 所持数を設定.
	/// </summary>
	void SetHaveItemNum(GameObject haveItem, int havenum, int usenum)
	{
		string havenumText = havenum.ToString();

		haveItem.SetActive(true);

		// 表示位置調整.
		Vector3 haveItemPosition = haveItem.transform.localPosition;
		// The unshifted position is recorded for the next Setup to restore.
		m_HaveItemPosList.Add(haveItemPosition);
		float adjust = 0.0f;
		// Counts of seven or eight digits are nudged by 0.1 or 0.2. The sign alternates with call
		// order: the first call (odd) moves right and the second moves left, e.g. 1234567 in the
		// first call gives +0.1.
		if (havenumText.Length == 7)
		{
			adjust = 0.1f;
		}
		else if (havenumText.Length == 8)
		{
			adjust = 0.2f;
		}
		adjust *= ((m_HaveItemPosList.Count & 1) == 1) ? 1.0f : -1.0f;
		haveItemPosition.x += adjust;
		haveItem.transform.localPosition = haveItemPosition;

		// Text表示.
		Text text = Util.GetComponentFirst<Text>(haveItem);
		// Label text is the localized owned-count prefix followed by the count.
		text.text =  string.Format(M_MESSAGE_MULTI_DICT.GetText("mesShop_NumHave"))  + havenumText;

		// 色変更.
		if (usenum <= havenum)
		{
			text.color = Color.white;
		}
		else
		{
			// A shortfall clears m_UpEnable, which is only set back to true by the next Setup.
			text.color = Color.red;
			m_UpEnable = false;
		}
	}

	/// <summary>
	/// Reset data.
	/// </summary>
	public void ResetData()
	{
		// Walks every child, including the last slot that Setup skips, and destroys all icon and
		// item box clones.
		Transform parent = m_ItemNodeRoot.transform;

		for (int ii = 0; ii < parent.childCount; ++ii)
		{
			Transform node = parent.GetChild(ii);

			// Icon.
			Menu_IconCommon[] icons = node.GetComponentsInChildren<Menu_IconCommon>();
			foreach (Menu_IconCommon ich in icons)
			{
				Destroy(ich.gameObject);
			}

			// ItemBox.
			Menu_StepupItemBox[] items = node.GetComponentsInChildren<Menu_StepupItemBox>();
			foreach (Menu_StepupItemBox itm in items)
			{
				Destroy(itm.gameObject);
			}

			// Restores only the slots whose positions Setup saved.
			if (ii < m_BackupNumPosition.Count)
			{
				GameObject haveNum = node.transform.Find("num").gameObject;
				haveNum.transform.localPosition = m_BackupNumPosition[ii];
			}
		}

		// 無理やり.
		if (m_BattleResultReward)
		{
			// Removes the reward display created by KingChipVisible.
			Destroy(m_BattleResultReward.gameObject);
		}
	}

	/// <summary>
	/// ステップアップ開始.
	/// </summary>
	/// <param name="nodeStepup">今表示しているノード.</param>
	public void StepupStart(GameObject nodeStepup)
	{
		// Stored for SetSkipAnim, which must be called after this.
		m_Node_Stepup = nodeStepup;

		m_Animator.SetBool("apply", true);

		// タッチイベント禁止.
		Transform parent = m_ItemNodeRoot.transform;

		for (int ii = 0; ii < parent.childCount; ++ii)
		{
			Transform node = parent.GetChild(ii);

			// Icon.
			Menu_IconCommon[] icons = node.GetComponentsInChildren<Menu_IconCommon>();
			foreach (Menu_IconCommon ich in icons)
			{
				// Turns off every icon's touch trigger so nothing can be tapped during the apply
				// animation.
				ich.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Is apply loop.
	/// </summary>
	public bool IsApplyLoop()
	{
		return m_Animator.GetBool("apply_loop");
	}

	/// <summary>
	/// 処理待機を非表示.
	/// </summary>
	public void SetApplyWait(bool flag)
	{
		m_Animator.SetBool("apply_wait", flag);
	}

	/// <summary>
	/// Set end anim.
	/// </summary>
	public void SetEndAnim()
	{
		m_Animator.SetBool("end", true);
	}

	/// <summary>
	/// Set exit anim.
	/// </summary>
	public void SetExitAnim()
	{
		m_Animator.SetBool("exit", true);
	}

	/// <summary>
	/// Set Skip anim.
	/// </summary>
	public void SetSkipAnim()
	{
		m_Animator.SetBool("skip", true);

		// Every child of the stored node must have a Menu_Profile_UnitStepup; each one plays its
		// skip.
		for (int ii = 0; ii < m_Node_Stepup.transform.childCount; ++ii)
		{
			GameObject gg = m_Node_Stepup.transform.GetChild(ii).gameObject;

			Menu_Profile_UnitStepup cc = gg.GetComponent<Menu_Profile_UnitStepup>();

			cc.PlayApplyAnimSkip();
		}
	}

	/// <summary>
	/// Last瞬間にキングチップ表示.
	/// </summary>
	public void KingChipVisible()
	{
		// Runs only if the last Setup had a positive reward count.
		if (m_IsBattleResult == true)
		{
			m_BattleResultReward = Battle_ResultRewardContent.CreateSetup(m_ItemKingRoot);
			m_BattleResultReward.transform.SetAsFirstSibling();
			Vector3 rootPosition = m_BattleResultReward.transform.localPosition;
			rootPosition.y = -0.1f;
			// The display is placed first among its siblings at x 0, y -0.1, z 0.
			m_BattleResultReward.transform.localPosition = new Vector3(0.0f, rootPosition.y, 0.0f);
			m_BattleResultReward.transform.Find("num").gameObject.SetActive(false);

			M_REWARD_APPLY reward = new M_REWARD_APPLY();
			reward.m_ApplyType = eApplyType.ITEM;
			// キングチップのアイテムID.
			reward.m_ApplyID = 10000;
			reward.m_ApplyNum = m_KingChipNum;
			reward.m_BindData = new M_BIND_DATA();
			reward.m_BindData.m_M_ITEM = M_ITEM_DICT.Instance.Find(reward.m_ApplyID);

			// The count child is hidden while the display is positioned and shown again just
			// before Setup fills it.
			m_BattleResultReward.transform.Find("num").gameObject.SetActive(true);
			m_BattleResultReward.Setup(reward, 0.0f, 1, true, true);
		}
	}
	/// <summary>
	/// Click event show profile .
	/// </summary>
	public void ClickEventSkip()
	{
		// Button handler that does the same as SetSkipAnim.
		this.SetSkipAnim();
	}
}
