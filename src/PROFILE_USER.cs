/*
 * Serializable record of one user's profile as menus show it: own profile, arena rank, friend and
 * deck data, unit lists, counts, coins, energy, arena battle data and SNS links.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


[System.Serializable]
public class PROFILE_USER
{
	public string m_UserCode = "";

	// ユーザー情報
	public T_USER_PROFILE		m_T_USER_PROFILE;

	// ユーザーランク
	public T_ARENA_RANK			m_T_ARENA_RANK;

	// 味方情報
	public T_FRIEND				m_T_FRIEND;
	public FRIEND_INFO			m_FRIEND_INFO;

	// フレンド用ランク情報(RivalやSearchの時も使う)
	public RANK_ARENA_RANK		m_RANK_ARENA_RANK;

	// フレンド用デッキ
	public T_DECK				m_T_DECK;

	// フレンド用コレクション
	public T_UNIT_DATA[]		m_T_KHG_UNIT;

	// フレンド用デッキユニット
	public T_UNIT_DATA[]		m_T_DECK_UNIT;

	// 保有ユニット数
	public int					m_UnitNum = 0;

	// 勝利数
	public int					m_WinPoint = 0;

    public int m_Coin = 0;

    public int m_EnergyPay = 0;
    public int m_EnergyFree = 0;

	public T_BATTLE				m_T_BATTLE_ARENA = new T_BATTLE();

	/// <summary>
	/// Read by the SNS settings panel, which keeps its current state when this is null.
	/// </summary>
	public T_USER_SNS m_T_USER_SNS;

	/// <summary>
	/// Looks the name up from the rank's TacNameID and RankID plus the profile, so m_T_ARENA_RANK
	/// must be set.
	/// </summary>
	public string GetTacName()
	{
		return M_TAC_NAME_LIST.Instance.FindName(
			m_T_ARENA_RANK.m_TacNameID,
			m_T_USER_PROFILE,
			m_T_ARENA_RANK.m_RankID );
	}
}
