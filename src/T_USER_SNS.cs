/*
 * Serializable record of a user's Twitter and YouTube URLs with a release setting for each, the
 * Twitter token pair and the Twitter ID.
 */
using System;

using UnityEngine;


/// <summary>
/// ユーザーSNS情報
/// </summary>
[Serializable]
public class T_USER_SNS
{
	public int m_UserID;
	public string m_URL_Twitter;
    public int m_ReleaseSetting_Twitter;
	public string m_URL_Youtube;
    public int m_ReleaseSetting_Youtube;
	public string m_AccessToken_Twitter;
	public string m_AccessTokenSecret_Twitter; //アクセストークンシークレット
	public Int64 m_TwitterID;
}
