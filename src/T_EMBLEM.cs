/*
 * Holds one emblem ID, as a row of an emblem table.
 */
using System;
using UnityEngine;

//=================================================================
// エンブレムテーブル
[Serializable]
public class T_EMBLEM
{
	public int m_EmblemID;				// エンブレムID
}
