/*
 * Sends a battle request to a user, and accepts or cancels a request by its auto id, through the
 * Friend API. Each method sets MODE and ID and then calls Request. The reply fills m_T_TIME_LINE
 * and m_T_REQUEST_BATTLE by matching field names and is also passed to the user data.
 */
using UnityEngine;

class SERVER_TASK_FRIEND_REQUEST_BATTLE : AppServerTask {
    public T_TIME_LINE m_T_TIME_LINE;
    public T_REQUEST_BATTLE m_T_REQUEST_BATTLE;

    public SERVER_TASK_FRIEND_REQUEST_BATTLE() : base( "Friend" ) {
    }
    //=========================================================================
    /// <summary>
    /// 対戦申請.
    /// </summary>
    public void RequestBattle( bool multi, int user_id ) {
        // The multi flag travels as the TYPE parameter, "1" or "0".
        int int_multi = multi ? 1 : 0;
        this.SetParam( AppConfigParam.MODE, "RequestBattle" );
        this.SetParam( AppConfigParam.TYPE, int_multi.ToString() );
        this.SetParam( AppConfigParam.ID, user_id.ToString() );
        this.Request();
    }
    public void ReceiveBattle( int auto_id ) {
        this.SetParam( AppConfigParam.MODE, "ReceiveBattle" );
        this.SetParam( AppConfigParam.ID, auto_id.ToString() );
        this.Request();
    }
    public void CancelBattle( int auto_id ) {
        this.SetParam( AppConfigParam.MODE, "CancelBattle" );
        this.SetParam( AppConfigParam.ID, auto_id.ToString() );
        this.Request();
    }
    //=========================================================================
    /// <summary>
    /// リクエスト完了時の処理.
    /// </summary>
    public override void ResponseJson( string json ) {
        JsonUtility.FromJsonOverwrite( json, this );
        AppManager.UserData.ResponseJson( json );
    }
}
