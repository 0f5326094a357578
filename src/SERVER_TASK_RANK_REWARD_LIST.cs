/*
 * Follows the same flow as the promotion reward task but in Reward mode: the list is overwritten
 * from the JSON by field name, and then each entry converts its reward data into arrays.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ランキング報酬取得
/// </summary>
internal class SERVER_TASK_RANK_REWARD_LIST : AppServerTask
{
	public List<M_ARENA_RANK_REWARD> m_M_ARENA_RANK_REWARD_LIST = new List<M_ARENA_RANK_REWARD>();

	public SERVER_TASK_RANK_REWARD_LIST() : base("UserRanking"){
	}

	public void RequestData(int rankID){
		SetParam(AppConfigParam.MODE, "Reward");
		SetParam(AppConfigParam.ID, "" + rankID);
		Request();
	}

	/// <summary>
	/// データ受信
	/// </summary>
	public override void ResponseJson(string json){
		JsonUtility.FromJsonOverwrite(json, this);
		
		foreach(M_ARENA_RANK_REWARD data in m_M_ARENA_RANK_REWARD_LIST)
		{
			//個別報酬
			data.JsonToArray();
		}
	}
}
