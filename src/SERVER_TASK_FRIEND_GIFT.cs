/*
 * Claims a friend gift by id through the Friend API with MODE "Gift". JsonUtility fills
 * m_RewardBindList from the reply's field of the same name, and the reply is not passed on to the
 * user data.
 */
using System.Collections.Generic;
using UnityEngine;

class SERVER_TASK_FRIEND_GIFT : AppServerTask {
    public List<M_REWARD_APPLY> m_RewardBindList;

    public SERVER_TASK_FRIEND_GIFT() : base( "Friend" ) {
    }
    //=========================================================================
    public void RequestGift( int gift_id ) {
        this.SetParam( AppConfigParam.MODE, "Gift" );
        this.SetParam( AppConfigParam.ID, gift_id.ToString() );
        this.Request();
    }
    //=========================================================================
    /// <summary>
    /// リクエスト完了時の処理.
    /// </summary>
    public override void ResponseJson( string json ) {
        JsonUtility.FromJsonOverwrite( json, this );
    }
}
