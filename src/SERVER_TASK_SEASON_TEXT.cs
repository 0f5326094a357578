/*
 * Fetches the season reward datetime through the "BattleSeasonTime" task. The response JSON
 * overwrites m_RewardDatetime, which Menu_Battle copies once the task reports OK.
 */
using UnityEngine;
using UnityEngine.EventSystems;

class SERVER_TASK_SEASON_TEXT : AppServerTask
{
    public string m_RewardDatetime = "2022-02-02:00:00";

    /*------------------------------------------
    データ取得リクエスト
    -------------------------------------------*/
    public SERVER_TASK_SEASON_TEXT() : base("BattleSeasonTime")
    {

    }

    public void RequestData()
    {
        Request();
    }

    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
    }
};
