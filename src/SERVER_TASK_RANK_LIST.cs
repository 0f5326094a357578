/*
 * Requests ranking data from the "UserRanking" endpoint. RequestDataTop and RequestDataUser send
 * the same parameters and differ only in the MODE value, "Top" or "User". The tab is always sent
 * as TYPE. When the response arrives, ResponseJson copies the JSON onto this object's public
 * fields, so those fields hold the results.
 */
using System.Collections.Generic;
using UnityEngine;

//====================================================
//	サーバータスク
//====================================================
class SERVER_TASK_RANK_LIST : AppServerTask
{
    public T_ARENA_RANK                     m_T_ARENA_RANK          = null;
    public int                              m_DefaultTab            = 0;
    public int                              m_RankingRewardFlag     = 0;

    public List<RANK_DATA>                  m_RankingList           = new List<RANK_DATA>();
    public List<M_REWARD_APPLY>             m_RewardList            = new List<M_REWARD_APPLY>();


    //--------------------------------------------------------------
public SERVER_TASK_RANK_LIST()
        : base("UserRanking")
    {

    }

    //--------------------------------------------------------------
public void RequestDataTop( int rankID, int tab )
    {
        SetParam(AppConfigParam.MODE, "Top");
        // A rankID of -1 sends no ID parameter at all.
        if(rankID != -1)
        {
            SetParam(AppConfigParam.ID, rankID.ToString());
        }
        SetParam( AppConfigParam.TYPE, tab.ToString() );

        Request();
    }

    //--------------------------------------------------------------
public void RequestDataUser( int rankID, int tab )
    {
        SetParam(AppConfigParam.MODE, "User");
        if (rankID != -1)
        {
            SetParam(AppConfigParam.ID, rankID.ToString());
        }
        SetParam(AppConfigParam.TYPE, tab.ToString());

        Request();
    }

    //--------------------------------------------------------------
    public override void ResponseJson(string json)
    {
        // JSON keys are matched to these public field names. Fields with no matching key keep
        // their current values.
        JsonUtility.FromJsonOverwrite(json, this);
    }
}
