/*
 * Sends the comeback calls of the Friend API: RequestRequest asks a user to return, and
 * RequestReceive answers one by id. Each call sets MODE and ID and then calls Request; the reply
 * arrives in ResponseJson.
 */
using System.Collections.Generic;
using UnityEngine;

class SERVER_TASK_FRIEND_COMEBACK : AppServerTask {
    public List<M_REWARD_APPLY> m_RewardBindList;

    public SERVER_TASK_FRIEND_COMEBACK() : base( "Friend" ) {
    }
    //=========================================================================
    /// <summary>
    /// 復帰お願い.
    /// </summary>
    public void RequestRequest( int unit_id ) {
        this.SetParam( AppConfigParam.MODE, "ComebackRequest" );
        this.SetParam( AppConfigParam.ID, unit_id.ToString() );
        this.Request();
    }
    /// <summary>
    /// 復帰お返し.
    /// </summary>
    public void RequestReceive( int auto_id ) {
        this.SetParam( AppConfigParam.MODE, "ComebackReceive" );
        this.SetParam( AppConfigParam.ID, auto_id.ToString() );
        this.Request();
    }
    //=========================================================================
    /// <summary>
    /// リクエスト完了時の処理.
    /// </summary>
    public override void ResponseJson( string json ) {
        JsonUtility.FromJsonOverwrite( json, this );
        // The MODE set for the request is read back here, so only a ComebackReceive reply is also
        // passed on to the user data.
        if( GetParam()[AppConfigParam.MODE] == "ComebackReceive" ) {
            AppManager.UserData.ResponseJson( json );
        }
    }
}
