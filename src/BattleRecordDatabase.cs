/*
 * Plain serializable records describe a battle log: start and result rows, a world-battle ranking
 * entry and per-player data, which BATTLE_RECORD groups together with a cooperation flag.
 */
using System;

// バトル戦績数値データ
[Serializable]
public class LOG_BATTLE_START
{
    public int m_UserID = 0;
    public int m_Emblem = 0;
    public int m_TeamID = 0;
    public string m_DisplayName = "";
    public string m_RoomName = "";
    public string m_DeckUnitJson = "";
}

// バトル戦績数値データ
[Serializable]
public class LOG_BATTLE_RESULT
{
    public int m_UserID = 0;
    public eBattleType m_BattleType;
    public int m_Result = 0;
    public int m_Score = 0;
    public int m_ReplayVer = 0;
    public string m_Datetime = "";
    public string m_RoomName = "";
}

// 王者データ
[Serializable]
public class T_WORLD_BATTLE_LOG
{
    public int m_RankID = 0;
    public long m_LogID = 0;
    public int m_ViewCount = 0;
    public string m_UpdateDatetime = "";
}

// プレイヤーデータ
[Serializable]
public class PLAYER_DATA
{
	/// <summary>
	/// Unlike the profile beside it, the start log begins null and must be filled before use.
	/// </summary>
	public LOG_BATTLE_START m_LOG = null;				// バトル開始ログ
    public T_USER_PROFILE m_T_USER_PROFILE = new T_USER_PROFILE();		// ユーザープロファイル
}

// バトル戦績データ
[Serializable]
public class BATTLE_RECORD
{
    public LOG_BATTLE_RESULT m_LOG_RESULT = null;			// バトル結果ログ
    /// <summary>
    /// With no initializer the player array is null until assigned or deserialized.
    /// </summary>
    public PLAYER_DATA[] m_PLAYER_LIST;					// プレイヤー情報
    public bool m_IsCooperation = false;				// 協力判定
    public T_WORLD_BATTLE_LOG m_WORLD_BATTLE_LOG = null;	// ワールドバトルログ
}
