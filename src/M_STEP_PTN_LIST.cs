/*
 * Groups step rows by pattern number and serves per-step costs for class, level and skill
 * rank-ups. InitList rebuilds the pattern dictionary from parsed rows; the lookups index it by
 * pattern, which throws KeyNotFoundException for an unknown pattern, while an unknown step gives
 * null. The class and level lookups return a clone with one JSON field rewritten.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


//キャラ強化コストの増減
// UnitdetailにおけるRankUpのStep数 と　消費アイテムの増減
public class M_STEP_PTN_LIST : DB_TASK_TEMPLATE
{
	protected static	M_STEP_PTN_LIST	s_Instance;
	public static M_STEP_PTN_LIST Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new M_STEP_PTN_LIST();
			}
			return s_Instance;
		}
	}

	protected Dictionary<int,List<M_STEP_PTN>>	m_PtnList = new Dictionary<int, List<M_STEP_PTN>>();


	//********************************************************
	// コンストラクタ
	//********************************************************
	public M_STEP_PTN_LIST() : base("M_STEP_PTN")
	{
	}

	private M_STEP_PTN	FindStep(int ptn, int step)
	{
		// Returns the first row with that step number, or null if none matches.
		return m_PtnList[ptn].Find(delegate (M_STEP_PTN x) { return (x.m_Step == step); });
	}

	//何段階か
	private int GetMaxStep(int ptn)
	{
		// One more than the row count: a pattern with 4 rows reports 5 steps.
		return (m_PtnList[ptn].Count + 1);
	}

//*********************************
//*********************************
//**********************************
	public M_STEP_PTN	FindStep_Class(int ptn, int step, int overlap)
	{
		M_STEP_PTN	m_Ptn = FindStep(ptn, step);
		if (m_Ptn == null)
		{
			return null;
		}
		M_STEP_PTN	ret = m_Ptn.Clone();

		// Only the first count is used, so an empty count array throws IndexOutOfRangeException.
		int[] jsonData = JsonHelper.ArryFromJson<int>(m_Ptn.m_Material_ItemNumJson);
		
		// Example: first count 10 with overlap 3 writes "[7,10]"; overlap 12 clamps to 0 and
		// writes "[0,10]".
		int have = jsonData[0] - overlap;
		if (have < 0)
		{
			have = 0;
		}

		ret.m_Material_ItemNumJson = "[" + have.ToString() + "," + jsonData[0].ToString() + "]";

		return ret;
	}

	//順次Rankup類(クラス)
	public int	GetMaxStep_Class(int ptn)
	{
		return GetMaxStep(ptn);
	}

//**********************************
//**********************************
	//順次Rankup類(levelup)
	public M_STEP_PTN FindStep_Level(int ptn, int step, int feature)
	{
		M_STEP_PTN m_Ptn = FindStep(ptn, step);
		if (m_Ptn == null)
		{
			return null;
		}
		M_STEP_PTN ret = m_Ptn.Clone();

		int[] jsonData = JsonHelper.ArryFromJson<int>(ret.m_Material_ItemIDJson);

		ret.m_Material_ItemIDJson = "[";
		// Adds feature * 10 to each ID: "[1001,1002]" with feature 2 becomes "[1021,1022]"; an
		// empty array stays "[]".
		for(int i=0; i<jsonData.Length; i++)
		{
			var id = jsonData[i] + (feature * 10);
			ret.m_Material_ItemIDJson += id;

			if (i < (jsonData.Length-1))
			{
				ret.m_Material_ItemIDJson += ",";
			}
		}
		ret.m_Material_ItemIDJson += "]";
		return ret;
	}

	//順次Rankup類(Level)
	public int GetMaxStep_Level(int ptn)
	{
		return GetMaxStep(ptn);
	}


//***********************************
//***********************************
	//順次Rankup類(Skillup)
	public M_STEP_PTN FindStep_Skill(int ptn, int step)
	{
		// Unlike the class and level lookups, this returns the stored row itself, not a clone.
		return FindStep(ptn, step);
	}

	//順次Rankup類(Skillup)
	public int GetMaxStep_Skill(int ptn)
	{
		return GetMaxStep(ptn);
	}


	public void InitList( List<M_STEP_PTN>  list)
	{
		// Rows are kept in input order within each pattern; FindStep searches by m_Step, not by
		// position.
		m_PtnList = new Dictionary<int, List<M_STEP_PTN>>(); 
		foreach(M_STEP_PTN data in list)
		{
			if (m_PtnList.ContainsKey(data.m_Ptn) == false)
			{
				m_PtnList[data.m_Ptn] = new List<M_STEP_PTN>();
			}
			m_PtnList[data.m_Ptn].Add(data);
		}
		SetStateOK();
	}

	public override void ResponseJson(string json)
	{
		List<M_STEP_PTN> list = JsonHelper.TableListFromJson<M_STEP_PTN>(json);
		
		InitList(list);
	}
}
