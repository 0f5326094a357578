/*
 * Requests one user unit's profile from the UserUnit endpoint by unit ID; SetCoomand adds a mode
 * and a count. The JSON response is written into the public fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class SERVER_TASK_UNIT_PROFILE : AppServerTask
{
    public T_UNIT_DATA m_T_UNIT;
    public M_UNIT_PROFILE m_M_UNIT_PROFILE;

    public List<T_ITEM> m_T_ITEM_LIST;

    public SERVER_TASK_UNIT_PROFILE(int unit_id) : base("UserUnit")
    {
        SetParam(AppConfigParam.ID, unit_id.ToString());
    }

    public void SetCoomand( string commnad, int upLevel )
    {
        SetParam(AppConfigParam.MODE, commnad);
        SetParam(AppConfigParam.NUM, upLevel.ToString());
    }

    public override void ResponseJson(string json)
    {
        // JsonUtility.FromJsonOverwrite keeps fields that are absent from the JSON, so the list is
        // cleared first to avoid keeping an earlier response's items.
        m_T_ITEM_LIST = null;
        JsonUtility.FromJsonOverwrite(json, this);
    }
}
