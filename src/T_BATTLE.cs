using System;
using UnityEngine;

//-----------------------------------------------------------------
// 戦績テーブル
[Serializable]
public class T_BATTLE
{
	public int m_UserID;	// 実IDのみ
	public eBattleType m_BattleType;	// モード 今のところShortStageとArenaのみ想定
	public int m_DataType;	// サブタイプ URLパラメータ

	// [勝数（0-）]週間バトル数 
	public int m_WeeklyCount;

	// [勝数（0-）]通算勝利数 
	public int m_Win;
	// [敗数（0-）]通算敗北数　連敗数は計算時に算出
	public int m_Lose;
	// [分数（0-）]通算引分数　
	public int m_Draw;

	// [勝数（0-）]連勝数
	public int m_WinningStreak;
	// [負数（0-）]連敗数
	public int m_LossingStreak;

	// [ポイント値（0-）]最大獲得ポイント
	public int m_MaxWinPoint;

	// [UTC日時]レコード最終変更日時
	public string m_UpdateDatetime="";
}
