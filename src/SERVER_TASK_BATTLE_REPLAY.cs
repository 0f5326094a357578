/*
 * Requests a replay by log ID through the "BattleReplay" task and overwrites this object's fields
 * from the JSON response.
 */
using UnityEngine;
/// <summary>
/// リプレイの取得通信.
/// </summary>
class SERVER_TASK_BATTLE_REPLAY : AppServerTask
{
    public SERVER_TASK_BATTLE_REPLAY() : base("BattleReplay")
    {

    }

    public void Request(long id)
    {
        SetParam(AppConfigParam.ID, id.ToString());
        Request();
    }

    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
    }

};
