/*
 * Shows the wanted-target chance panel. Create loads the prefab hidden and stores the target ID;
 * PlayStart and PlayResult (win only) activate it and pass the target and play step to the main
 * animator.
 */
using UnityEngine;


public class Event_Chance_Wanted : Event_Chance_Base
{
	/// <summary>
	/// Copied from chanceData.m_DeveloperID and sent as the animator's "target".
	/// </summary>
	int m_TargetID = 0;

	//イベント作成
	static public Event_Chance_Base Create(GameObject rootObject, CHANCE_DATA chanceData)
	{
		GameObject prefab = AppManager.Resource.Global_EventPrefab("event/UI_event_wanted01a");
		Util.SetParentAndLayer(prefab, rootObject);

		prefab.transform.localPosition = Vector3.zero;
		prefab.gameObject.SetActive(false);
		Event_Chance_Wanted it = prefab.GetComponent<Event_Chance_Wanted>();
		it.Setup(chanceData);
		return it;
	}

	private void Setup(CHANCE_DATA chanceData)
	{
		m_TargetID = chanceData.m_DeveloperID;
		SetChanceData(chanceData);
	}

	public override void PlayStart()
	{
		m_PlayID = 1;

		gameObject.SetActive(true);

		m_MainAnimator.SetInteger("target", m_TargetID);
		// Unlike the hunt panel, "select" gets m_PlayID directly: 1 for the start, 2 for the
		// result.
		m_MainAnimator.SetInteger("select", m_PlayID);
		m_MainAnimator.Update(0.0f);
	}

	public override void PlayResult(GameData.eBattleResult result)
	{
		// Losses and other results play nothing.
		if (result != GameData.eBattleResult.WIN) return;

		m_PlayID = 2;

		gameObject.SetActive(true);

		m_MainAnimator.SetInteger("target", m_TargetID);
		m_MainAnimator.SetInteger("select", m_PlayID);
		m_MainAnimator.Update(0.0f);
	}
}
