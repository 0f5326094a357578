/*
 * Reward records: M_REWARD_APPLY describes a reward to grant and may carry an M_REWARD_CLONE
 * holding a converted form of it, and each of them keeps an M_BIND_DATA of linked unit, item and
 * emblem records. The unit accessors on M_REWARD_APPLY check the apply's own type first and then
 * the clone's, so a reward whose clone is a unit still reports unit data and counts. M_GIFT_REWARD
 * and its list wrapper are plain serializable rows.
 */
using System.Collections.Generic;
using UnityEngine;

//***************************************
//****報酬 紐付けデータ
//***************************************
[System.Serializable]
public class M_BIND_DATA
{
	public	T_UNIT_DATA		m_T_UNIT;
	public	M_UNIT_PARAM	m_M_UNIT_PARAM;
	public	T_ITEM			m_T_ITEM;
	public	M_ITEM			m_M_ITEM;
	public	T_EMBLEM		m_T_EMBLEM;
	public	M_EMBLEM		m_M_EMBLEM;
}

//***************************************
//****報酬 変換後
//***************************************
[System.Serializable]
public class M_REWARD_CLONE
{
	public	eApplyType		m_ApplyType;
	public	int				m_ApplyID;
	public	int				m_ApplyNum;
	public	bool			m_New;
	public	int				m_PlusOverlap;
	public	int				m_PlusItem;
	public	M_BIND_DATA		m_BindData;

	public M_REWARD_CLONE Clone()
	{
		return Util.DeepCopy(this);
	}
}

//***************************************
//****報酬 付与
//***************************************
[System.Serializable]
public class M_REWARD_APPLY
{
	public	eApplyType		m_ApplyType;
	public	int				m_ApplyID;
	public	int				m_ApplyNum;
	public	int				remainStop;
	public	float			apply_rate;
	public	M_BIND_DATA		m_BindData;
	public	M_REWARD_CLONE	m_Clone;

	public T_UNIT_DATA GetUnitData()
	{
		if (m_ApplyType == eApplyType.UNIT)
		{
			return m_BindData.m_T_UNIT;
		}
		// Fallback for a reward whose own type is not UNIT but whose clone is; GetUnitParam below
		// uses the same two-step order.
		if ((m_Clone != null) && (m_Clone.m_ApplyType == eApplyType.UNIT))
		{
			return m_Clone.m_BindData.m_T_UNIT;
		}
		return null;
	}

	public M_UNIT_PARAM GetUnitParam()
	{
		if (m_ApplyType == eApplyType.UNIT)
		{
			return m_BindData.m_M_UNIT_PARAM;
		}
		if ((m_Clone != null) && (m_Clone.m_ApplyType == eApplyType.UNIT))
		{
			return m_Clone.m_BindData.m_M_UNIT_PARAM;
		}
		return null;
	}

	public bool IsUnit()
	{
		return (GetUnitData() != null);
	}

	/// <summary>
	/// A clone whose type is anything other than the enum's zero value overrides the count, even
	/// when the clone's m_ApplyNum is 0.
	/// </summary>
	public int GetTotalNum()
	{
		if ((m_Clone != null) && (m_Clone.m_ApplyType != default(eApplyType)))
		{
			return m_Clone.m_ApplyNum;
		}
		return m_ApplyNum;
	}

	/// <summary>
	/// An apply that is itself UNIT always counts as new; otherwise the clone must be UNIT and
	/// flagged m_New.
	/// </summary>
	public bool IsUnit_New()
	{
		if (m_ApplyType == eApplyType.UNIT)
		{
			return true;
		}
		return ((m_Clone != null) && (m_Clone.m_ApplyType == eApplyType.UNIT) && m_Clone.m_New);
	}

	public int GetUnit_Overlap()
	{
		if ((m_Clone != null) && (m_Clone.m_ApplyType == eApplyType.UNIT))
		{
			return m_Clone.m_PlusOverlap;
		}
		return 0;
	}

	/// <summary>
	/// Reads m_ApplyID on this object, not on the clone, so a clone-unit reward with ID 500 reports
	/// false.
	/// </summary>
	public bool IsUnit_Over()
	{
		if ((m_Clone != null) && (m_Clone.m_ApplyType == eApplyType.UNIT) && (m_ApplyID != 500))
		{
			return true;
		}
		return false;
	}

	public int GetUnit_OverItemNum()
	{
		if ((m_Clone != null) && (m_Clone.m_ApplyType == eApplyType.UNIT))
		{
			return m_Clone.m_PlusItem;
		}
		return 0;
	}

	//種類の降順、IDの昇順
	public static int SortExec(ref M_REWARD_APPLY a, ref M_REWARD_APPLY b)
	{
		int ret = (int)b.m_ApplyType - (int)a.m_ApplyType;
		if (ret == 0)
		{
			ret = a.m_ApplyID - b.m_ApplyID;
		}
		return ret;
	}
}

//***************************************
//****報酬   デバック用登録
//***************************************
[System.Serializable]
public class M_GIFT_REWARD
{
 	public	int				m_GroupID;		//[PrimaryKey]
	public	eApplyType		m_ApplyType;
	public	int				m_ApplyID;
	public	int				m_ApplyNum;
	public	int				m_ApplyNumRnd;
	public	int				m_Lottery;
	public	int				m_Weight;
}

[System.Serializable]
public class M_GIFT_REWARD_LIST
{	
	public 	List<M_GIFT_REWARD>		m_Gift_Reward = new List<M_GIFT_REWARD>();
}
