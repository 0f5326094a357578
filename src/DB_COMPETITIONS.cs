/*
 * Defines a tournament record and pairs it with the entering user's profile. The record holds
 * times, player limits, prize, power limits, ticket cost and a password.
 */
using UnityEngine;

[System.Serializable]
public class T_COMPETITIONS
{
	[Header("大会開催ID")]
	public int m_CompetitionsID;
	[Header("エントリーユーザID")]
	public int m_UserID;
	[Header("開始日時")]
	public string m_StartDatetime;
	[Header("終了日時")]
	public string m_EndDatetime;
	[Header("最大参加人数")]
	public int m_MaxPlayerNum;
	[Header("最低参加人数")]
	public int m_MinimumPlayerNum;
	[Header("獲得賞金")]
	public int m_TotalReward;
	[Header("獲得賞金ID")]
	public int m_TotalRewardID;
	[Header("制限値:クラス")]
	public int m_PowerLimitClass;
	[Header("制限値:レベル")]
	public int m_PowerLimitLevel;
	[Header("制限値:スキル")]
	public int m_PowerLimitSkill;
	[Header("チケット消費量")]
	public int m_UseTicket;
	[Header("大会パスワード＿4桁")]
	public int m_Password;
	[Header("作成日時")]
	public string m_CreateDatetime;
	[Header("ダイナミックリンク")]
	public string m_DynamicLink;
}

//=================================================================
// 大会情報
[System.Serializable]
public class COMPETITIONS_DATA
{
	/// <summary>
	/// Both members start as new empty objects, so they are non-null until replaced.
	/// </summary>
	public T_USER_PROFILE m_UserProfile = new T_USER_PROFILE();
	public T_COMPETITIONS m_Competitions = new T_COMPETITIONS();
}
