/*
 * Requests the season ranking result. The JSON response fills the reward list, arena rank, reward
 * flag and promoted value by field name, and the whole JSON is also passed to the user data.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ランキング結果取得
/// </summary>
internal class SERVER_TASK_RANK_RESULT_LIST : AppServerTask
{
	public List<M_REWARD_APPLY> m_RewardList = new List<M_REWARD_APPLY>();
	public T_ARENA_RANK m_T_ARENA_RANK;
	public int m_RankingRewardFlag;
	public int m_PromotedValue;

	public SERVER_TASK_RANK_RESULT_LIST() : base("UserRankingResult"){
	}
	
	public void RequestData(){
		Request();
	}
	

	/// <summary>
	/// データ受信
	/// </summary>
	public override void ResponseJson(string json){
		JsonUtility.FromJsonOverwrite(json, this);

		AppManager.UserData.ResponseJson(json);
	}
}
