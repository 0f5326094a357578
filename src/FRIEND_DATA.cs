/*
 * Holds one friend's server record (friend row, profile, arena rank, game and battle state) and
 * derives friend-list button states from it. IsWatch and IsBattle both need game state 1, a
 * non-empty battle room, and a span of under two whole minutes from
 * AppDateTime.GetTimeSpan_FromString for m_BattleDatetime. IsWatch also needs the battle type in
 * the watch mask. CalcUnixTime copies m_GameDatetime into m_UnitTimeStamp, so it must run again
 * whenever m_GameDatetime changes.
 */
using System;

[Serializable]
public class FRIEND_DATA
{
    /// <summary>
    /// Bits 10, 15, 16 and 25 are set. IsWatch tests bit m_BattleType, so only those four types
    /// pass.
    /// </summary>
    private const uint BIT_BATTLE_TYPE_WATCH = (1u << 10) | (1u << 15) | (1u << 16) | (1u << 25);

    /// <summary>
    /// m_GameState values named in code: NONE is not logged in.
    /// </summary>
    public static class eGameState
    {
        public const int NONE = 0;
    }

    public T_FRIEND m_T_FRIEND;
    public T_USER_PROFILE m_T_USER_PROFILE;
    public int m_ArenaRank = 1;

    public int m_GameState;             // ゲーム状態
    public string m_GameDatetime;       // ０．stateによる再取得判定用
    public string m_BattleDatetime;     // ０．stateによる再取得判定用
    public string m_BattleRoom;         //    バトルルーム名（空文字だと判定外になる）
    public int m_BattleType;            //    バトルルーム種別
    public uint m_UnitTimeStamp;
    public T_COMPETITIONS m_TournamentData; //トーナメントでの戦闘データ

    /// <summary>
    /// カムバックの温度判定
    /// </summary>
    /// <returns>true:カムバック、false:ホットorクール</returns>
    public bool IsComebackTime()
    {
        // ログイン30日以上を判定
        int days = (int)AppDateTime.GetTimeSpan_FromString(m_GameDatetime).TotalDays;
        // The int cast truncates, so a span of 29.9 days gives 29 and false, while 30.0 gives
        // true.
        return (days >= 30);
    }

    /// <summary>
    /// 観戦ボタン状態を判定
    /// </summary>
    /// <returns>true:満足、false:不満</returns>
    public bool IsWatch()
    {
        if (m_GameState==1 && (BIT_BATTLE_TYPE_WATCH & (1 << m_BattleType)) != 0 && string.IsNullOrEmpty(m_BattleRoom) == false)
        {
            // Minutes are truncated: 1.9 minutes counts as 1 and passes, and 2.0 fails.
            if((int)AppDateTime.GetTimeSpan_FromString(m_BattleDatetime).TotalMinutes < 2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 対戦ボタン状態を判定
    /// </summary>
    /// <returns>true:満足、false:不満</returns>
    public bool IsBattle()
    {
        if (m_GameState == 1 && string.IsNullOrEmpty(m_BattleRoom) == false)
        {
            if ((int)AppDateTime.GetTimeSpan_FromString(m_BattleDatetime).TotalMinutes < 2)
            {
                return true;
            }
        }
        return false;
    }

    public void CalcUnixTime()
    {
        m_UnitTimeStamp = AppDateTime.GetUnixTime_FromString(m_GameDatetime);
    }
}
