/*
 * Server task that calls the Battle endpoint in RewardReset mode. Its JSON response fills
 * m_RewardData by field name and is also passed to AppManager.UserData.ResponseJson.
 */
using System.Collections.Generic;
using UnityEngine;

public class SERVER_TASK_RESET : AppServerTask
{
    /// <summary>
    /// ランク報酬レスポンス値
    /// </summary>
    public List<M_REWARD_APPLY> m_RewardData = new List<M_REWARD_APPLY>();

    public SERVER_TASK_RESET() : base("Battle")
    {
		SetParam(AppConfigParam.MODE, "RewardReset");
    }

	//-------------------------------
	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);

        AppManager.UserData.ResponseJson(json);
	}
}
