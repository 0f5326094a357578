/*
 * Holds a player's arena rank record, per-class participant counts, and a pairing of that record
 * with a user profile. T_ARENA_RANK keeps current, previous-opponent, best and last-season values
 * side by side. Its helpers turn those values into display strings, or pick the larger of a
 * current and a best value.
 */
using UnityEngine;

//=================================================================
[System.Serializable]
public class T_ARENA_RANK
{
	/// <summary>
	/// GaveReward and NO share the value 0, so a stored 0 matches both names. Promoted through
	/// Immediate follow as 1 to 4, and Invlid is -1. m_RankingRewardFlag stores these as a plain
	/// int, so comparing it with a member needs a cast.
	/// </summary>
	public enum eRankingRewardFlag
	{
		GaveReward = 0,		// 報酬付与済み
		Promoted,			// 昇進
		Demoted,			// 降格
		NoChange,			// 変動無し
		Immediate,			// 即時反映
		NO = GaveReward,	// 保留中の報酬なし
		Invlid = -1,		// 指定なし
	}

	public int m_UserID;										// プロフィールと外部結合するため保持

	[Header("クラスID_対戦相手取得時に参照（Rank_Arena_Rank.m_RankID）")]
	public int m_RankID = 1;
	[Header("順位対戦相手取得時に確定")]
	public int m_Ranking;
	[Header("仮順位")]
	public int m_ProvisionalRankings;
	[Header("ポイント")]
	public int m_Point;

	// 以下はバトル終了時の結果で更新
	[Header("前回の対戦相手クラスID（ナ〜パイアではこれを使用）")]
	public int m_PreRankID;
	[Header("前回の対戦相手順位")]
	public int m_PreRanking;
	[Header("前回の対戦相手ポイント")]
	public int m_PrePoint;
	[Header("ランク保持中で最大クラスID")]
	public int m_MaxRankID;
	public int m_MaxRankID_Check;
	[Header("ランク保持中で最大順位")]
	public int m_MaxRanking;
	[Header("ランク保持中で最大ポイント")]
	public int m_MaxPoint;

	// 前回のシーズン情報
	[Header("前回のシーズンでの最終CLID")]
	public int m_LastSeasonRank;
	[Header("前回のシーズンでの最終順位")]
	public int m_LastSeasonRanking;
	[Header("前回のシーズンでの最終ポイント")]
	public int m_LastSeasonPoint;

	// 称号
	[Header("所持している称号")]
	public int m_TacNameID;

	// 報酬付与ステート
	[Header("ランキング報酬フラグ")]
	public int m_RankingRewardFlag;

	[Header("最終更新")]
	public string m_UpdateDatetime = "";

	// ランキングを文字列で取得
	public string Ranking_ToString()
	{
		// A ranking is formatted only when it is positive and m_RankID is above 2. For example,
		// m_Ranking 5 with m_RankID 3 is formatted, while m_RankID 2 or m_Ranking 0 gives "---".
		if (m_Ranking > 0 &&
			m_RankID > 2)
		{
			return M_MESSAGE_MULTI_DICT.UI.GetRankingString(m_Ranking);
		}
		else
		{
			return "---";
		}
	}

	// ランキングを文字列で取得
	public string MaxRanking_ToString()
	{
		// This tests the current m_RankID, not m_MaxRankID, so the best ranking is hidden whenever
		// the present class ID is 2 or below.
		if (m_MaxRanking > 0 &&
			m_RankID > 2)
		{
			return M_MESSAGE_MULTI_DICT.UI.GetRankingString(m_MaxRanking);
		}
		else
		{
			return "---";
		}
	}

	// 到達した最大ランクIDを取得
	public int GetMaxRankID()
	{
		int rankID = m_RankID;
		// Takes the larger of the two, so a smaller or unset m_MaxRankID never lowers the result:
		// m_RankID 4 with m_MaxRankID 3 returns 4.
		if (m_MaxRankID > m_RankID)
		{
			rankID = m_MaxRankID;
		}

		return rankID;
	}

	// 最大ポイントを取得
	public int GetMaxPoint()
	{
		int maxPoint = m_Point;
		if (m_MaxPoint > m_Point)
		{
			maxPoint = m_MaxPoint;
		}
		return maxPoint;
	}
}

[System.Serializable]
public class RANK_ARENA_RANK
{
	[Header("クラスID")]
	public int m_RankID;
	[Header("ランキング参加人数（当日深夜に更新）")]
	public int m_TotalMember;
	[Header("前日に集計したランキング参加人数")]
	public int m_PreTotalMember;
	[Header("更新日（今日のBATCH処理分まで）")]
	public string m_UpdateDatetime = "";
}

//=================================================================

[System.Serializable]
public class RANK_DATA
{
	public T_ARENA_RANK m_T_ARENA_RANK;
	public T_USER_PROFILE m_T_USER_PROFILE;
}
