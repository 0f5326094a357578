/*
 * Sends an item-use request: the constructor names the task and sets its mode, RequestItem adds
 * the item ID and sends it, and the response JSON overwrites fields by name, filling m_T_ITEM.
 */
using UnityEngine;

/// <summary>
/// アイテム使用
/// </summary>
public class SERVER_TASK_ITEM_USE : AppServerTask
{
    // 戻り値
    public T_ITEM m_T_ITEM;

    public SERVER_TASK_ITEM_USE() : base("UserItem")
    {
        SetParam(AppConfigParam.MODE, "Used");
    }

    /// <summary>
    /// リクエスト開始
    /// </summary>
    public void RequestItem(int item_id)
    {
        SetParam(AppConfigParam.ID, item_id.ToString());
        Request();
    }

    /// <summary>
    /// JSON返却
    /// </summary>
    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
    }
}
