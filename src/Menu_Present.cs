/*
 * Server tasks for the Present API. One fetches a page of presents for a type; the other receives
 * one present by ID or, with id -1, the whole page. Each task sets its parameters and calls
 * Request. JsonUtility writes the response JSON straight over the task's public fields, so field
 * names must match the JSON keys. Afterwards each present runs JsonToArray, and a receive with a
 * positive present count also passes the same JSON to the user data.
 */
using System.Collections.Generic;
using UnityEngine;

internal class SERVER_TASK_PRESENT_LIST : AppServerTask
{
    public SERVER_TASK_PRESENT_LIST() : base("Present")
    {
    }

    // API通信（プレゼント一覧取得）
    public void RequestList(int type,int page)
    {
        SetParam( AppConfigParam.MODE, "List" );
        SetParam( AppConfigParam.TYPE, type.ToString() );
        SetParam( AppConfigParam.PAGE_NUM, page.ToString() );
        Request();
    }

    // レスポンス
    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite( json, this );
        if (m_PresentList != null)
        {
            foreach (var p in m_PresentList)
            {
                p.JsonToArray();
            }
        }
    }


    // クラスにパックされてないNative型で使用されるもの
    public bool m_IsPresentBatch = false;
    public List<PRESENT_DATA> m_PresentList = new List<PRESENT_DATA>();
    public PAGE_DATA m_PageData = new PAGE_DATA();
}

internal class SERVER_TASK_PRESENT_DATA : AppServerTask
{

    public SERVER_TASK_PRESENT_DATA() : base("Present")
    {
    }

    
    // API通信（プレゼント内容取得）
    public void RequestReceive(int type, int page, int id)
    {
        SetParam( AppConfigParam.MODE, "Receive" );
        SetParam( AppConfigParam.TYPE, type.ToString() );
        SetParam( AppConfigParam.ID, id.ToString() );
        SetParam( AppConfigParam.PAGE_NUM, page.ToString() );
        Request();
    }



    // レスポンス
    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite( json, this );
        // 持ち物変更がある場合はUserDataも再設定
        if (m_PresentCount > 0)
        {
            AppManager.UserData.ResponseJson(json);
        }
        // プレゼント.
        if (m_PresentList != null)
        {
            foreach (var p in m_PresentList)
            {
                p.JsonToArray();
            }
        }
    }



    // クラスにパックされてないNative型で使用されるもの
    public PAGE_DATA m_PageData;
    /// <summary>
    /// Fields absent from the JSON keep their prior value, so these can stay null after a response;
    /// callers check them before use.
    /// </summary>
    public List<PRESENT_DATA> m_PresentList;
    public List<M_REWARD_APPLY> m_RewardList;
    public bool m_IsPresentBatch = false;
    public int m_PresentCount = 0;
    public int m_PresentError = 0;
    /// <summary>
    /// Not filled from the JSON; the window that sends the receive request assigns it.
    /// </summary>
    public Menu_PresentGetWindow m_PresentGetWindow;
}
[System.Serializable]
public class PAGE_DATA
{
    public int m_PageNow = 0;
    public int m_PageMax = 0;
    public int m_DispNum = 0;
    public int m_Count = 0;
}
