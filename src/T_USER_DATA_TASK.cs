/*
 * Server task for a given API that hands each response JSON to the T_USER_DATA passed in at
 * construction.
 */
using UnityEngine;


/// <summary>
/// ユーザーデータの型
/// </summary>
public class T_USER_DATA_TASK : AppServerTask
{
    private T_USER_DATA m_UserData;
    public T_USER_DATA_TASK(T_USER_DATA usedData, string api) : base(api)
    {
        m_UserData = usedData;
    }
    public override void ResponseJson(string json)
    {
        m_UserData.ResponseJson(json);
    }
}
