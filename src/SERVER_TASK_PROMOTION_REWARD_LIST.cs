/*
 * Requests the reward list for a given rank from the UserRanking endpoint in PromotionReward mode.
 * The JSON response overwrites the public list by field name, and then each entry unpacks its own
 * reward arrays.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 昇格報酬取得
/// </summary>
internal class SERVER_TASK_PROMOTION_REWARD_LIST : AppServerTask
{
	public List<M_ARENA_RANK_REWARD> m_M_ARENA_RANK_REWARD_LIST = new List<M_ARENA_RANK_REWARD>();
	
	public SERVER_TASK_PROMOTION_REWARD_LIST() : base("UserRanking"){
	}

	public void RequestData(int rankID){
		SetParam(AppConfigParam.MODE, "PromotionReward");
		SetParam(AppConfigParam.ID, "" + rankID);
		Request ();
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
