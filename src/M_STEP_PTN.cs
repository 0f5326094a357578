/*
 * Serializable step row: pattern and step numbers, material item IDs and counts as JSON array
 * strings, plus reward and coin amounts.
 */
using System;
using UnityEngine;

//クラスと素材別ステップ
[System.Serializable]
public class M_STEP_PTN
{
	public	int		m_Ptn;
	public	int		m_Step;
	public	string	m_Material_ItemIDJson = "[]";
	public	string	m_Material_ItemNumJson = "[]";

	public	int		m_Reward_Num;
	public	int		m_Material_Coin_Num;

	public M_STEP_PTN Clone()
	{
		return Util.DeepCopy(this);
	}
}
