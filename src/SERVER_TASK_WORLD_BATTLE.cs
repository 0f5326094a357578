/*
 * Requests the "WorldBattle" endpoint with no parameters. The JSON response is copied onto
 * m_RecordList.
 */
using System.Collections.Generic;
using UnityEngine;


//====================================================
//	サーバータスク
//====================================================
class SERVER_TASK_WORLD_BATTLE : AppServerTask
{
	public List<BATTLE_RECORD>		m_RecordList	= new List<BATTLE_RECORD>();

    //--------------------------------------------------------------
public SERVER_TASK_WORLD_BATTLE()
        : base("WorldBattle")
    {

    }

    //--------------------------------------------------------------
public void RequestData()
    {
        Request();
    }

    //--------------------------------------------------------------
    public override void ResponseJson(string json)
    {
        // Only JSON keys that match public field names, here m_RecordList, are copied onto this
        // object.
        JsonUtility.FromJsonOverwrite(json, this);
    }
}
