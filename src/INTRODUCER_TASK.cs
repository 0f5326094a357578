/*
 * Builds a UserProfile server request keyed by the Base64Url-encoded user code, and fills this
 * object's public fields from the JSON reply.
 */
using UnityEngine;

public class INTRODUCER_TASK : AppServerTask
{
	public string m_IntroducerUserCode;
	public T_USER_PROFILE m_IntroducerUSER;

	public INTRODUCER_TASK( string userCode ) : base( "UserProfile" )
	{
		SetParam( AppConfigParam.MODE, "m_IntroducerID" );
		SetParam( AppConfigParam.ID, Base64Url.StrEncode( userCode ) );	// 紹介君のユーザーコード
	}

	public override void ResponseJson( string json )
	{
		JsonUtility.FromJsonOverwrite( json, this );
	}
}
