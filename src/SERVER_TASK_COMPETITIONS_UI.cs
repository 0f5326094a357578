/*
 * Requests competition UI data in GetUIData mode, overwrites its fields from the JSON reply, then
 * has m_CompetitionsUI build its arrays from that data.
 */
using System.Collections.Generic;
using UnityEngine;


public class SERVER_TASK_COMPETITIONS_UI : AppServerTask
{
	public M_COMPETITIONS  m_CompetitionsUI     = new M_COMPETITIONS();
	public List<M_REWARD_APPLY>	 m_RewardList	= new List<M_REWARD_APPLY>();

	public SERVER_TASK_COMPETITIONS_UI() : base("Competitions")
	{
		SetParam(AppConfigParam.MODE, "GetUIData");
	}

	public override void ResponseJson ( string json )
	{
		JsonUtility.FromJsonOverwrite( json, this );

		// 受け取ったjsonから配列を作る
		m_CompetitionsUI.JsonToArray();
	}
}
