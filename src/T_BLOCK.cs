/*
 * Tracks a user's progress on one block and derives its reset energy cost and reset time.
 */
using System;
using UnityEngine;

//=================================================================
// ブロック達成テーブル
//=================================================================
[Serializable]
public class T_BLOCK
{
	public int m_UserID;
	public int m_BlockID;					// ブロックの登録番
	public int m_Value;						// ブロックの現在値
	public int m_Reference;					// ブロックの基準値
	public int m_Step;						// ブロックの段階
	public string m_UpdateDatetime;			// ブロックの達成更新時間

	public int GetResetEnergy(int baseEnergyNum)
	{
		// The cost grows with the step: a base of 10 at m_Step 2 gives 10 × 3 = 30, and step 0
		// costs just the base.
		return baseEnergyNum * (m_Step + 1);
	}

	public string GetResetDatetime()
	{
		return AppDateTime.CalcDateTime_ResetDay(m_UpdateDatetime, 4);
	}
}
