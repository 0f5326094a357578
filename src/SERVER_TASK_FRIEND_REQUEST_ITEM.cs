/*
 * Requests an item, donates to a request, or receives a requested item, each by id and with its
 * own MODE, through the Friend API. Every reply fills m_state, m_T_REQUEST_ITEM and
 * m_RewardBindList where the JSON has matching names, and is then passed to the user data.
 */
using System.Collections.Generic;
using UnityEngine;

class SERVER_TASK_FRIEND_REQUEST_ITEM : AppServerTask {
    public int m_state;
    public T_REQUEST_ITEM m_T_REQUEST_ITEM;
    public List<M_REWARD_APPLY> m_RewardBindList;

    public SERVER_TASK_FRIEND_REQUEST_ITEM() : base( "Friend" ) {
    }
    //=========================================================================
    /// <summary>
    /// アイテム申請.
    /// </summary>
    public void RequestItem( int item_id ) {
        this.SetParam( AppConfigParam.MODE, "RequestItem" );
        this.SetParam( AppConfigParam.ID, item_id.ToString() );
        this.Request();
    }
    public void RequestDonation( int auto_id ) {
        this.SetParam( AppConfigParam.MODE, "Donation" );
        this.SetParam( AppConfigParam.ID, auto_id.ToString() );
        this.Request();
    }
    public void ReceiveItem( int auto_id ) {
        this.SetParam( AppConfigParam.MODE, "ReceiveItem" );
        this.SetParam( AppConfigParam.ID, auto_id.ToString() );
        this.Request();
    }
    //=========================================================================
    /// <summary>
    /// リクエスト完了時の処理.
    /// </summary>
    public override void ResponseJson( string json ) {
        // FromJsonOverwrite keeps the earlier value of any field the reply lacks.
        JsonUtility.FromJsonOverwrite( json, this );
        AppManager.UserData.ResponseJson( json );
    }
}
