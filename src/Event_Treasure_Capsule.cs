/*
 * Runs a capsule or bonus reward sequence. SERVER_TASK_CAPSULE sends a "UserItem" request in
 * Capsule mode and fills m_RewardData from the response. Event_Treasure_Capsule starts either that
 * task or a time-bonus menu task, together with the capsule animation. Each frame it waits for the
 * animator's "end" flag. Once the active task reports OK, it opens the reward window and destroys
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class SERVER_TASK_CAPSULE : AppServerTask
{
	public List<M_REWARD_APPLY> m_RewardData = new List<M_REWARD_APPLY>();

	public SERVER_TASK_CAPSULE(int index, int type) : base("UserItem")
	{
		SetParam(AppConfigParam.MODE, "Capsule");
		SetParam(AppConfigParam.ID, index.ToString());
		SetParam(AppConfigParam.TYPE, type.ToString());
	}

	public override void ResponseJson(string json)
	{
		// Fills this object's public fields, such as m_RewardData, from the response, then gives
		// the same JSON to the user data.
		JsonUtility.FromJsonOverwrite(json, this);
		AppManager.UserData.ResponseJson(json);
	}
}

public class Event_Treasure_Capsule : MonoBehaviour
{
	[SerializeField]
	private Animator m_Animator;
	private SERVER_TASK_CAPSULE m_TaskCapsule = null;
	private SERVER_TASK_MENU m_TaskOmake = null;
	private int m_Type = 0;
	private int m_UseEnergy = 0;

	public void PlayOmake()
	{
		m_TaskOmake = new SERVER_TASK_MENU();
		m_TaskOmake.RequestTimeBonusGet();
		// Same animation path as a capsule, with a fixed capsule value and rank 0.
		Play(50000, 0);
	}

	public void PlayCapsule(int index, int type, int capsel_id, int rank_id, int use_energy)
	{
		m_TaskCapsule = new SERVER_TASK_CAPSULE(index, type);
		m_TaskCapsule.Request();
		Play(capsel_id, rank_id);
		m_Type = type;
		// Type and energy are stored after the request; Update reads them once the animation ends.
		m_UseEnergy = use_energy;
	}

	//カプセル演出開始
	private void Play(int capsel_id, int rank_id)
	{
		m_Animator.SetBool("skip", false);
		m_Animator.SetBool("end", false);
		m_Animator.SetInteger("capsule", capsel_id);
	}

	private void Update()
	{
		//演出終了判定
		if (IsEnd())
		{
			// The bonus task wins if both are set; if the task is not OK yet, this check repeats
			// next frame.
			if (m_TaskOmake != null)
			{
				if (m_TaskOmake.IsStateOK())
				{
					OpenRewardWindow(m_TaskOmake.m_RewardList);
				}
			}
			else if (m_TaskCapsule != null)
			{
				if (m_TaskCapsule.IsStateOK())
				{
					OpenRewardWindow(m_TaskCapsule.m_RewardData);
				}
			}
			// Type 1 logs item 100's use to Analytics once; resetting m_Type stops repeat logs
			// while waiting for the task.
			if (m_Type == 1)
			{
				M_ITEM m_ITEM = M_ITEM_DICT.Instance.Find(100);
				Parameter pID = new Parameter("id", m_ITEM.m_ItemID);
				Parameter pNum = new Parameter("num", m_UseEnergy);
				Parameter pRoute = new Parameter("route", "capsule");
				Parameter pName = new Parameter("name", m_ITEM.m_Name_JP);
				FirebaseAnalytics.LogEvent("item_use", pID, pNum, pRoute, pName);
				m_Type = 0;
			}
		}
	}

	//報酬表示
	private void OpenRewardWindow(List<M_REWARD_APPLY> rewardList)
	{
		SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Battle_ResultRewardWindow").GetComponent<Battle_ResultRewardWindow>().SetupAll(rewardList, "mesBattle_Rewards_Title");
		// Destroying the object ends Update, so the window opens only once.
		Destroy(gameObject);
	}

	/// <summary>
	/// スキップ
	/// </summary>
	public void GoToSkip()
	{
		// Sets skip only if it is not set already.
		if (m_Animator.GetBool("skip") == false)
		{
			m_Animator.SetBool("skip", true);
		}
	}

	/// <summary>
	/// 終了判定
	/// </summary>
	/// <returns>終了時true</returns>
	public bool IsEnd()
	{
		return m_Animator.GetBool("end");
	}
}
