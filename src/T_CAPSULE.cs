/*
 * Holds capsule amounts per rank, both as JSON strings and as arrays parsed from them.
 */
using UnityEngine;

//=================================================================
// カプセル獲得量テーブル
//=================================================================
[System.Serializable]
public class T_CAPSULE
{
	[Header("ランク保持数(最終所属CL毎)")]
	public int[] m_RankArray;
	[Header("獲得容量(カプセル量)")]
	public int[] m_RewardArray;

	public string m_RankJson = "[0,0,0,0,0,0]"; 
	public string m_RewardJson = "[0,0,0,0,0,0]";

	public void JsonToArray()
	{
		// The arrays stay null until this runs; the default strings parse to six zeros each.
		m_RankArray = JsonHelper.ArryFromJson<int>(m_RankJson);
		m_RewardArray = JsonHelper.ArryFromJson<int>(m_RewardJson);
	}
}
