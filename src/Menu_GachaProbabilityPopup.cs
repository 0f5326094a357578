/*
 * Builds a scrollable popup that lists a gacha's unit lineup, grouped by class, with each entry's
 * share of the total rate, followed by stamp cards. Setup stores the gacha data and lineup, then
 * MakeTextRewardMessage adds a title, a spacer, one class header per class and one row per unit
 * and count under m_Content. Stamp cards and a trailing spacer are appended after those rows.
 * Rates collect in m_ClassDict, so each row's percentage is its summed rate over the rate of all
 * listed units. The scroll view stays hidden until Update sees that the popup has finished
 * opening.
 */
using System;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャ提供割合表示ポップアップ.
/// </summary>
public class Menu_GachaProbabilityPopup : Menu_PopupWindowBase
{

	/// <summary>
	/// 出現ユニット.
	/// </summary>
	private class REWARD_UNIT
	{
		/// <summary>
		/// ユニットマスター.
		/// </summary>
		public M_UNIT_PARAM m_Unit;
		/// <summary>
		/// 提供確率マスター.
		/// </summary>
		public M_REWARD_APPLY m_Apply;
		/// <summary>
		/// レート.
		/// </summary>
		public float m_Rate;
		/// <summary>
		/// ストック残数.
		/// </summary>
		public int m_Stop;
		/// <summary>
		/// 個数.
		/// </summary>
		public int m_Num;

		/// <summary>
		/// 全体に対する割合.
		/// </summary>
		/// <param name="totalRate">全体のレート.</param>
		/// <returns>全体に対する割合.</returns>
		public float GetPer(float totalRate)
		{
			// Percentage of the whole; for example, m_Rate 3 with totalRate 200 gives 1.5. A
			// totalRate of 0 yields infinity or NaN from float division rather than an exception.
			return (this.m_Rate / totalRate)*100f;
		}
	}

	/// <summary>
	/// クラス提供確率.
	/// </summary>
	private class REWARD_CLASS
	{
		/// <summary>
		/// ユニット毎の提供確率.
		/// </summary>
		public SortedList<string, REWARD_UNIT> m_UnitDict = new SortedList<string, REWARD_UNIT>();


		/// <summary>
		/// クラス別の提供確率.
		/// </summary>
		/// <param name="totalRate">全体のレート.</param>
		/// <returns>クラス別の提供確率.</returns>
		public float GetTotalPer(float totalRate)
		{
			float ret = 0f;

			// Sums the percentages of every unit row in the class; rows at 1.5 and 2.5 give 4.0.
			foreach( KeyValuePair<string, REWARD_UNIT> pair in this.m_UnitDict )
			{
				ret += pair.Value.GetPer( totalRate );
			}

			return ret;
		}
	}

	/// <summary>
	/// ガチャマスター.
	/// </summary>
	private GACHA_DATA m_GachaData;
	/// <summary>
	/// ラインナップ一覧.
	/// </summary>
	public List<M_REWARD_APPLY> m_RewardList;
	/// <summary>
	/// 提供確率.
	/// </summary>
	private SortedList<int, REWARD_CLASS> m_ClassDict = new SortedList<int, REWARD_CLASS>();
  private List<M_GACHA_STAMP> m_StampList = new List<M_GACHA_STAMP>();
	/// <summary>
	/// スクロールのもと.
	/// </summary>
	[SerializeField]
	private ScrollRect m_ScrollRect;
	/// <summary>
	/// コンテンツ.
	/// </summary>
	[SerializeField]
	private GameObject m_Content;
	/// <summary>
	/// テンプレート.
	/// </summary>
	[SerializeField]
	private GameObject m_Template_Text;
	/// <summary>
	/// テンプレート.
	/// </summary>
	[SerializeField]
	private GameObject m_Template_Icon;

	/// <summary>
	/// テンプレート.
	/// </summary>
	[SerializeField]
	private GameObject m_Template_Title;
	/// <summary>
	/// テンプレート.
	/// </summary>
	[SerializeField]
	private GameObject m_Template_Space;

	/// <summary>
	/// テンプレート.
	/// </summary>
	[SerializeField]
	private GameObject m_Template_ClassIndex;

	/// <summary>
	/// テンプレート.
	/// </summary>
	[SerializeField]
	private GameObject m_Template_Chara;

	/// <summary>
	/// テンプレート.
	/// </summary>
	[SerializeField]
	private GameObject m_Template_GachaStampCard;

	/// <summary>
	/// 座標.
	/// </summary>
	private Vector3 m_calcPos;
	/// <summary>
	/// サイズ.
	/// </summary>
	private Vector2 m_calcSize;

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="gachaData">ガチャマスター結果.</param>
	public void Setup(GACHA_DATA gachaData, List<M_REWARD_APPLY> rewardList, List<M_GACHA_STAMP> stampList)
	{
		this.m_GachaData = gachaData;
		this.m_RewardList = rewardList;

		// Hidden here and re-enabled by Update once the popup reports its opening has ended.
		m_ScrollRect.gameObject.SetActive(false);

		m_calcPos = Vector3.zero;
		// Keeps the content's current width but starts the height at 0; this size is written back
		// after the stamp cards are added.
		m_calcSize = m_Content.GetComponent<RectTransform>().sizeDelta;
		m_calcSize.y = 0;

		m_StampList = stampList;

		// Lineup rows are created first so they sit above the stamp cards in m_Content's child
		// order.
		string title = MakeTextRewardMessage(rewardList);

		if( stampList != null && stampList.Count > 0 )
		{
			AddSpaceObject();

			foreach(var stamp in stampList)
			{
				// Each stamp card gets its own wrapper RectTransform (640x320, scale 80), and the
				// card is placed at local x -0.5 inside it.
				GameObject newGachaStampIcon_Parent = new GameObject("Menu_GachaStampCardParent");
				RectTransform newRect = newGachaStampIcon_Parent.AddComponent<RectTransform>();
				newRect.localPosition = Vector3.zero;
				newRect.sizeDelta = new Vector2(640, 320);
				newRect.localScale = new Vector3(80, 80, 80);
				Util.SetParentAndLayer(newGachaStampIcon_Parent,m_Content);

				GameObject newGachaStampCard = Util.CreateInstance(m_Template_GachaStampCard);
				newGachaStampCard.SetActive(true);
				// Each card is given the total stamp count along with its own stamp entry.
				newGachaStampCard.GetComponent<Menu_GachaStampCard>().Setup(m_GachaData, stamp, stampList.Count);

				newGachaStampCard.transform.localPosition = new Vector3(-0.5f,0,0);

				Util.SetParentAndLayer(newGachaStampCard,newGachaStampIcon_Parent);
			}
		}

    m_Content.GetComponent<RectTransform>().sizeDelta = m_calcSize;

		// Trailing spacer after everything else.
		AddSpaceObject();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Start()
	{

	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// Polled every frame until the open animation ends; after that the first condition is
		// false and nothing more happens.
		if( (m_ScrollRect.gameObject.GetActive() == false)
		&&  (this.IsOpenEnd() == true) )
		{
			m_ScrollRect.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 描画更新
	/// </summary>
	/// <param name="rewardList">当選枠リスト</param>
	/// <returns>タイトル</returns>
	private string MakeTextRewardMessage(List<M_REWARD_APPLY> rewardList)
	{

		string title = m_GachaData.m_M_GACHA.GetTitle();
		GameObject text_title = Util.CreateInstance(m_Template_Title);
		Text text = Util.GetComponentFirst<Text>(text_title);
		text_title.SetActive(true);
		text.text = title;
		Util.SetParentAndLayer(text_title, m_Content);

		GameObject text_space = Util.CreateInstance(m_Template_Space);
		text_space.SetActive(true);
		Util.SetParentAndLayer(text_space, m_Content);
		// Only UNIT entries that survive the PLAYOUT stock check add to this total; other apply
		// types are ignored entirely.
		float totalRate = 0f;
		// テキスト情報の生成
		foreach(var rewardApply in rewardList)
		{
			eApplyType type = rewardApply.m_ApplyType;

			switch( type )
			{
				case eApplyType.UNIT:
					{
						// ガチャタイプ変更 排出済みのものはスキップ
						if (m_GachaData.m_M_GACHA.m_GachaType == M_GACHA.eType.PLAYOUT)
						{
							// For PLAYOUT gachas, the remaining stock is written back into the
							// reward entry, and sold-out units are skipped. Because they also stay
							// out of totalRate, the percentages of the remaining rows are
							// renormalised among what is still available.
							rewardApply.remainStop = AppManager.GameData.GetUnitRemain(rewardApply.m_ApplyID);
							if (rewardApply.remainStop <= 0)
							{
								continue;
							}
						}

						var unit = M_UNIT_PARAM_DICT.Instance.Find(rewardApply.m_ApplyID);

						// 外部参照用は値を保持しておく
						var classID = unit.m_ClassID;
						var unitID = unit.m_UnitID;
						var applyUnitNum = rewardApply.m_ApplyNum;

						// The key pads the unit ID to 6 digits and the count to 4, so unit 123 x1
						// becomes "000123_0001". The SortedList then orders rows by unit ID and
						// then count. Duplicate unit-and-count entries share one row: their rates
						// add up, m_Num counts them, and only the first entry's M_REWARD_APPLY is
						// kept.
						string reward_key = String.Format("{0:D6}_{1:D4}", unitID, applyUnitNum);
						// Class buckets and unit rows are created on first sight, so later entries
						// only accumulate.
						if (this.m_ClassDict.ContainsKey(classID) == false)
						{
							this.m_ClassDict[classID] = new REWARD_CLASS();
						}
						if (this.m_ClassDict[classID].m_UnitDict.ContainsKey(reward_key) == false)
						{
							this.m_ClassDict[classID].m_UnitDict[reward_key] = new REWARD_UNIT();
							this.m_ClassDict[classID].m_UnitDict[reward_key].m_Unit = unit;
							this.m_ClassDict[classID].m_UnitDict[reward_key].m_Apply = rewardApply;
						}
						totalRate += rewardApply.apply_rate;
						this.m_ClassDict[classID].m_UnitDict[reward_key].m_Rate += rewardApply.apply_rate;
						this.m_ClassDict[classID].m_UnitDict[reward_key].m_Num += 1;
					}
					break;
				default:
					break;
			}
		}


		// SortedList keys ascend, so walking backwards lists classes from the highest ID to the
		// lowest.
		for (int j = m_ClassDict.Count - 1; 0 <= j; j--)
		{
			var classData = M_CLASS_LIST.Instance.FindID(m_ClassDict.Keys[j]);
			GameObject object_classIndex = Util.CreateInstance(m_Template_ClassIndex);
			object_classIndex.SetActive(true);
            // The header image index is the class ID minus 1, so class 1 selects index 0.
            Util.GetComponentFirst<Image_Change>(object_classIndex).ChangeIndex(classData.m_ClassID-1);
			Util.SetParentAndLayer(object_classIndex,m_Content);

			foreach(KeyValuePair<string, REWARD_UNIT> reward_pair in m_ClassDict.Values[j].m_UnitDict)
			{
				GameObject object_chara = Util.CreateInstance(m_Template_Chara);
				object_chara.SetActive(true);
				// These child paths must exist in the template; Transform.Find returns null for a
				// missing path, and reading .gameObject from it throws.
				GameObject unit_icon =object_chara.transform.Find("node_unit/unit_class_plate/icon").gameObject;
				GameObject frame =object_chara.transform.Find("node_unit/unit_class_frame").gameObject;
				GameObject plate =object_chara.transform.Find("node_unit/unit_class_plate").gameObject;
				GameObject unit_text =object_chara.transform.Find("message").gameObject;
				GameObject per_text =object_chara.transform.Find("message＿2").gameObject;

				AppManager.Resource.SetResAtlasSpr(plate, eAtlas.UNIT_CLASS_PLATE,classData.m_ClassID);
				AppManager.Resource.SetResAtlasSpr(frame, eAtlas.UNIT_CLASS_FRAME,classData.m_ClassID);
				unit_icon.GetComponent<Image>().sprite = AppManager.Resource.LoadUnitIcon(reward_pair.Value.m_Unit.m_UnitID);
				// Shows, for example, "Name (x3)", using the apply count from the first merged
				// entry.
				unit_text.GetComponent<Text>().text = reward_pair.Value.m_Unit.GetName()+" ("+ string.Format("x{0:D}",reward_pair.Value.m_Apply.m_ApplyNum) + ")";
				// Formatted with four decimals, so 1.5 shows as "1.5000%".
				string str = reward_pair.Value.GetPer(totalRate).ToString("F4") + "%";
				per_text.GetComponent<Text>().text = str;
				Util.SetParentAndLayer(object_chara,m_Content);
			}

		}

		return title;
	}

	/// <summary>
	/// 空行追加
	/// </summary>
	private void AddSpaceObject()
	{
		// Spacer rows are template copies with no content, used only for vertical gaps.
		GameObject object_text = Util.CreateInstance(this.m_Template_Space);
		object_text.SetActive(true);
		Util.SetParentAndLayer(object_text, m_Content);
	}
}
