/*
 * Holds a tournament participant's result record and pairs it with a profile and live battle
 * details. The power limits of the current password tournament are kept in static fields that
 * every caller shares.
 */
using UnityEngine;

[System.Serializable]
public class T_COMPE_PARTICIPANT
{
	// 管理
	[Header("参加者UserID")]
	public int m_UserID;
	[Header("大会開催ID")]
	public int m_CompetitionsID;
	// 大会結果
	[Header("得点")]
	public int m_WinPoint;
	[Header("順位")]
	public int m_Ranking;
	[Header("参加数")]
	public int m_Participation;
	[Header("参加日時")]
	public string m_EntryDatetime;
	[Header("最終対戦結果更新日時")]
	public string m_UpdateDatetime;
	[Header("終了日時")]
	public string m_EndDatetime;
}

//=================================================================
// 大会参加者情報
[System.Serializable]
public class COMPE_PARTICIPANT
{
	public T_USER_PROFILE m_UserProfile = new T_USER_PROFILE();
	public T_COMPE_PARTICIPANT m_CompeParticipant = new T_COMPE_PARTICIPANT();
	// Battle中情報
	public string m_BattleDatetime;
	public string m_BattleRoom;
	public int m_BattleType;
}

//=================================================================
// 大会パスワード制限値
public class COMPETITIONS_LIMIT_DATA
{
	public static int PowerLimitClass = 0;
	public static int PowerLimitLevel = 0;
	public static int PowerLimitSkill = 0;

	public static bool IsLimitEnable()
	{
		// Limits count as active only in a TOURNAMENT battle room and only when PowerLimitLevel is
		// positive. The class and skill limits are not consulted, so a class limit alone with
		// level 0 returns false.
		if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.TOURNAMENT )
		{
			if (PowerLimitLevel > 0)
			{
				return true;
			}
		}
		return false;
	}
}

//=================================================================
// スクロール用の大会情報
[System.Serializable]
public class SCROLL_COMPETITIONS_DATA
{
	public int m_Rank = 0;
	public COMPETITIONS_DATA m_CompetitionsData;
	public COMPE_PARTICIPANT m_ParticipantData;
	public Vector3 m_Pos = Vector3.zero;
}
