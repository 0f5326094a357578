/*
 * Builds the wanted-hunt chance panel and drives its animators. Create instantiates the prefab
 * only when the chance data has "from" entries. Setup then parses three JSON int arrays and places
 * unit portraits, and leaves the panel hidden. PlayStart sets per-unit states for the opening.
 * PlayResult runs only after a win; it sets the result states and, when a hunted unit is still
 * unowned, enables Update. Update waits for that unit's clear animation and then tells the main
 * animator how the event ended.
 */
using UnityEngine;
using UnityEngine.UI;

public class Event_Chance_Hunting : Event_Chance_Base
{
	[SerializeField] private Animator[] m_UnitAnimator;
	/// <summary>
	/// Unit IDs shown in order, one per animator slot; parsed from the master chance data.
	/// </summary>
	private int[] m_UnitList;
	/// <summary>
	/// Units parsed from m_ChanceDataFrom; an unowned unit found here gets the Hunt state 2.
	/// </summary>
	private int[] m_UnitFrom;
	/// <summary>
	/// Units parsed from the per-user chance data; an unowned unit found here but not in m_UnitFrom
	/// gets state 1.
	/// </summary>
	private int[] m_UnitMeet;
	/// <summary>
	/// Index of the unit animator whose clear animation Update watches; -1 means none. When several
	/// units are hunted, the last one in the loop is kept.
	/// </summary>
	private int m_CheckAnimation = -1;
	/// <summary>
	/// Stays true only if every shown unit is either owned or hunted at PlayResult; any other unit
	/// sets it false.
	/// </summary>
	private bool m_bComplite = false;

	//イベント作成
	static public Event_Chance_Base Create(GameObject rootObject, CHANCE_DATA chanceData)
	{
		// Returns null when there are no "from" entries, so callers must expect no panel.
		if (chanceData.GetChanceDataFrom_Count() > 0)
		{
			GameObject prefab = AppManager.Resource.Global_EventPrefab("event/UI_event_wanted02a");
			Util.SetParentAndLayer(prefab, rootObject);

			prefab.transform.localPosition = Vector3.zero;
			Event_Chance_Hunting it = prefab.GetComponent<Event_Chance_Hunting>();
			it.Setup(chanceData);
			prefab.gameObject.SetActive(false);
			return it;
		}
		return null;
	}

	private void Setup(CHANCE_DATA chanceData)
	{
		SetChanceData(chanceData);
		// The main animator stays off until PlayStart enables it.
		m_MainAnimator.enabled = false;
		transform.Find("all").gameObject.SetActive(true);

		m_UnitList = JsonHelper.ArryFromJson<int>(m_CHANCE_DATA.m_M_CHANCE_SYSTEM.m_ChanceData);
		m_UnitFrom = JsonHelper.ArryFromJson<int>(m_CHANCE_DATA.m_ChanceDataFrom);
		m_UnitMeet = JsonHelper.ArryFromJson<int>(m_CHANCE_DATA.m_T_CHANCE_SYSTEM.m_ChanceData);

		// Slots past the end of m_UnitList are hidden; list entries past the slot count are never
		// shown.
		for(int i=0; i<m_UnitAnimator.Length; ++i)
		{
			if (i < m_UnitList.Length)
			{
				int unitID = m_UnitList[i];
				//ユニットID反映
				Image image = m_UnitAnimator[i].transform.Find("unit_mask/unit_photo").GetComponent<Image>();
				image.sprite = AppManager.Resource.LoadUnitPict(unitID, 0);
				M_UNIT_ANIM unitAnim = AppManager.GameData.GetUnitAnim(unitID);
				if (unitAnim != null)
				{
					// The "Up" placement is used for the same units that PlayStart marks as Hunt
					// (unowned and in m_UnitFrom); every other unit uses the default placement.
					if (AppManager.GameData.IsHaveUnitID(unitID) == false 
						&& System.Array.IndexOf(m_UnitFrom, unitID) != -1)
					{
						//Up
						image.transform.localPosition = new Vector3(unitAnim.m_ChanceUp_Pos.x, unitAnim.m_ChanceUp_Pos.y, 0.0f);
						image.transform.localScale = new Vector3(unitAnim.m_ChanceUp_Scl.x, unitAnim.m_ChanceUp_Scl.y, 0.0f);
					}
					else
					{
						//Def
						image.transform.localPosition = new Vector3(unitAnim.m_ChanceDef_Pos.x, unitAnim.m_ChanceDef_Pos.y, 0.0f);
						image.transform.localScale = new Vector3(unitAnim.m_ChanceDef_Scl.x, unitAnim.m_ChanceDef_Scl.y, 0.0f);
					}
				}
			}
			else
			{
				m_UnitAnimator[i].gameObject.SetActive(false);
			}
		}
		// Keeps Update from running until PlayResult turns it on.
		enabled = false;
	}

	public override void PlayStart()
	{
		m_PlayID = 1;

		gameObject.SetActive(true);

		m_MainAnimator.enabled = true;
		// "select" is m_PlayID - 1, so it is 0 for the start and 1 for the result.
		m_MainAnimator.SetInteger("select", m_PlayID - 1);
		m_MainAnimator.Update(0.0f);
		for(int i=0; i<m_UnitAnimator.Length; ++i)
		{
			if (i < m_UnitList.Length)
			{
				int unitID = m_UnitList[i];
				// Order sets priority: owned (3) beats hunt (2), which beats the m_UnitMeet state
				// (1), then normal (0). A unit in both arrays is treated as hunt.
				if (AppManager.GameData.IsHaveUnitID(unitID))
				{
					//既所持キャラ:NONE 
					m_UnitAnimator[i].SetInteger("state", 3);
				}
				else if(System.Array.IndexOf(m_UnitFrom, unitID) != -1)
				{
					//指名手配:Hunt
					m_UnitAnimator[i].SetInteger("state", 2);
					m_UnitAnimator[i].SetInteger("select", 0);
				}
				else if (System.Array.IndexOf(m_UnitMeet, unitID) != -1)
				{
					//真の盾:True
					m_UnitAnimator[i].SetInteger("state", 1);
				}
				else
				{
					//通常:None
					m_UnitAnimator[i].SetInteger("state", 0);
				}
				// Update(0) applies the new parameters at once, in this frame.
				m_UnitAnimator[i].Update(0.0f);
			}
		}
	}

	public override void PlayResult(GameData.eBattleResult result)
	{
		// Any result other than WIN leaves the panel as it is.
		if (result != GameData.eBattleResult.WIN) return;

		m_PlayID = 2;

		gameObject.SetActive(true);

		m_MainAnimator.SetInteger("select", m_PlayID - 1);
		m_MainAnimator.Update(0.0f);
		m_bComplite = true;
		// Reset so only a hunted unit found in this pass can enable Update.
		m_CheckAnimation = -1;
		for (int i = 0; i < m_UnitAnimator.Length; ++i)
		{
			if (i < m_UnitList.Length)
			{
				int unitID = m_UnitList[i];
				if (AppManager.GameData.IsHaveUnitID(unitID))
				{
					//既所持キャラ:NONE 
					m_UnitAnimator[i].SetInteger("state", 3);
				}
				else if (System.Array.IndexOf(m_UnitFrom, unitID) != -1)
				{
					//指名手配:Hunt
					m_UnitAnimator[i].SetInteger("state", 2);
					m_UnitAnimator[i].SetInteger("select", 1);
					//アニメーションチェック
					m_CheckAnimation = i;
				}
				else
				{
					m_bComplite = false;
					if (System.Array.IndexOf(m_UnitMeet, unitID) != -1)
					{
						//真の盾:True
						m_UnitAnimator[i].SetInteger("state", 1);
					}
					else
					{
						//通常:None
						m_UnitAnimator[i].SetInteger("state", 0);
					}
				}
				m_UnitAnimator[i].Update(0.0f);
			}
		}
		// With no unowned hunted unit, Update stays off and this class never sets "end" or
		// "check".
		if (m_CheckAnimation > -1)
		{
			enabled = true;
		}
	}

	private void Update()
	{
		if (m_CheckAnimation > -1)
		{
			//アニメーション判定
			AnimatorStateInfo info = m_UnitAnimator[m_CheckAnimation].GetCurrentAnimatorStateInfo(0);
			// Fires once the clear state has played through at least one full cycle
			// (normalizedTime 1.0).
			if (info.IsName("anim_target_02_clear") && info.normalizedTime >= 1.0f)
			{
				m_CheckAnimation = -1;
				enabled = false;
				if (m_bComplite)
				{
					// "end" 1 means every unit was owned or hunted; 0 otherwise. "check" is set
					// after "end" in both cases.
					m_MainAnimator.SetInteger("end", 1);
				}
				else
				{
					m_MainAnimator.SetInteger("end", 0);
				}
				m_MainAnimator.SetBool("check", true);
			}
		}
	}
}
