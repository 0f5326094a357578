/*
 * Sends a reward request to the given API, passing the response JSON first to the user data and
 * then onto this task's public m_RewardList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 報酬取得通信
/// </summary>
public class TUTORIAL_REWARD_TASK : AppServerTask
{
    T_USER_DATA m_UserData;

    public List<M_REWARD_APPLY> m_RewardList = null;

    public TUTORIAL_REWARD_TASK(T_USER_DATA usedData, string api) : base(api)
    {
        m_UserData = usedData;
    }

    public override void ResponseJson(string json)
    {
        m_UserData.ResponseJson(json);

        JsonUtility.FromJsonOverwrite(json, this);
    }
}
