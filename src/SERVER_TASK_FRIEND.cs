/*
 * Three requests to the "Friend" server task, each selected by the MODE parameter its constructor
 * sets: timeline, profile lookup and chat. The Request methods fill the ID and TYPE parameters and
 * then call Request. ResponseJson overwrites the object's public fields from the reply with
 * JsonUtility, so field names must match the JSON keys.
 */
using System.Collections.Generic;
using UnityEngine;

/*
	MODE	: [TimeLine] 
	ID		: 取得開始ID
	TYPE	: 種別
*/
class SERVER_TASK_FRIEND_TIME_LINE : AppServerTask
{
	public List<T_TIME_LINE>	m_TimeLineList		= new List<T_TIME_LINE>();
	public List<int>			m_GroupID_List		= new List<int>();

	public SERVER_TASK_FRIEND_TIME_LINE() : base( "Friend" )
	{
		SetParam( AppConfigParam.MODE, "TimeLine" );
	}

	/// <summary>
	/// autoID is sent as ID and type as TYPE, both as decimal strings.
	/// </summary>
	public void RequestTimeLine( int autoID, int type )
	{
		SetParam( AppConfigParam.ID, string.Format( "{0}", autoID ) );
		SetParam( AppConfigParam.TYPE, string.Format( "{0}", type ) );
		Request();
	}

	public override void ResponseJson( string json )
	{
		JsonUtility.FromJsonOverwrite( json, this );

		int user_id = AppManager.UserData.m_UserID;

		// エールはサーバーに保存されている不要な自分のデータを取り除く。
		m_TimeLineList.RemoveAll( x => ( x.m_Action == T_TIME_LINE.eAction.HIGH_TOUCH && !(x.m_UserID == user_id)) );
	}
}

/*
	MODE	: [Profile] 
	ID		: 取得するユーザID配列
*/
class SERVER_TASK_FRIEND_PROFILE : AppServerTask
{
	public List<T_USER_PROFILE>	m_ProfileList	= new List<T_USER_PROFILE>();

	public SERVER_TASK_FRIEND_PROFILE() : base( "Friend" )
	{
		SetParam( AppConfigParam.MODE, "Profile" );
	}
	public void RequestProflie( List<int> id_list )
	{
		// Ids 3, 15 and 42 give "[3,15,42]". An empty list sends an empty string with no brackets.
		string id_string = "";
		foreach( var it in id_list )
		{
			if( string.IsNullOrEmpty( id_string ) == false )
			{
				id_string += ",";
			}
			id_string = id_string + string.Format( "{0}", it );
		}
		if( string.IsNullOrEmpty( id_string ) == false )
		{
			id_string = "[" + id_string + "]";
		}
		SetParam( AppConfigParam.ID, id_string );
		Request();
	}
	public override void ResponseJson( string json )
	{
		JsonUtility.FromJsonOverwrite( json, this );
	}
}

/*
	MODE	: [Chat]
	ID		: 送信先ユーザID
	TYPE	: チャット
*/
class SERVER_TASK_FRIEND_CHAT : AppServerTask
{
	public SERVER_TASK_FRIEND_CHAT() : base( "Friend" )
	{
		SetParam( AppConfigParam.MODE, "Chat" );
	}

	/// <summary>
	/// The target user goes in ID and the chat value in TYPE.
	/// </summary>
	public void RequestChat( int user_id, int chat )
	{
		SetParam( AppConfigParam.ID, string.Format( "{0}", user_id ) );
		SetParam( AppConfigParam.TYPE, string.Format( "{0}", chat ) );
		Request();
	}

	public override void ResponseJson( string json )
	{
		JsonUtility.FromJsonOverwrite( json, this );
	}
}
