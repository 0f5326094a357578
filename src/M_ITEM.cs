/*
 * Defines item master rows, decoding packed decimal digits of m_Attr and m_TypeValue, ID-range
 * tests for item families, and two lazily created dictionaries keyed by item ID that load from
 * JSON responses. M_ITEM_DICT stores rows as they are, while M_ITEM_REWARD_DICT runs JsonToArray
 * on each reward row before storing it, so its arrays are ready after loading. Both leave their
 * dictionary null until InitList runs, and Find returns null for unknown IDs.
 */
using System;
using System.Collections.Generic;

//将来的にローカライズする場合は修正が必要になります。

//------------------------------------------------------.
//	アイテム マスター.
//------------------------------------------------------.
[System.Serializable]
public class	M_ITEM
{
	public int		m_ItemID;			//	アイテムID.
	public int		m_Attr;				//	 属性
	public int		m_TypeValue;		//	 属性値
	public int		m_Request_Num;		//	 所持上限.
	public string	m_Name_JP = "****";
	public string	m_Name_EN = "****";
	public string	m_Info_JP = "****";
	public int		m_Max;				//	 表示最高値.
	public string	m_SearchKey = "****";
	
	/// <summary>
	/// m_TypeValue packs two three-digit fields: 12005 gives a reward of 5 and needs 12 items,
	/// while 3000 falls back to a reward of 1 and needs 3; zero fields default to 1 and 10.
	/// </summary>
	public int GetDonationRewardNum() { int value = m_TypeValue % 1000; return ( value > 0 ) ? value : 1; } 	// 寄付報酬
	public int GetDonationItemNum() { int value = (m_TypeValue / 1000) % 1000; return ( value > 0 ) ? value : 10; } // 寄付に必要なアイテム数
	
	public string GetName() { return AppManager.Instance.GetLanguageName( this, "m_Name" ); }
	public string GetInfo() { return AppManager.Instance.GetLanguageName( this, "m_Info" ); }
	
	/// <summary>
	/// m_Attr is read digit by digit: with 2113 the ones digit 3 is the type, tens 1 enables
	/// IsDisp, hundreds 1 enables IsMaxStop, and everything from the thousands up, 2, is the
	/// animation number.
	/// </summary>
	public ITEM_TYPE GetItemType()	{ return (ITEM_TYPE)(m_Attr % 10);}

	// ITEM_TYPE values under the names the menus compare with.
	public static class ITYPE		{ public const ITEM_TYPE NORMAL = ITEM_TYPE.NORMAL; }
	public static class eItemType	{ public const ITEM_TYPE CONSUME = ITEM_TYPE.RECOVERY; }	// 使うと減る回復アイテム

	public bool IsDisp()
	{
		if ( (m_Attr / 10) % 10 > 0 ) return true;
		return false;
	}

	public bool IsMaxStop()
	{
		if ( (m_Attr / 100) % 10 > 0 ) return true;
		return false;
	}

	public int GetAnimNo()
	{
		return m_Attr / 1000;
	}

	/// <summary>
	/// Covers IDs 110 to 119; IsEnergy also accepts 120, so 120 counts as energy but not as paid
	/// energy.
	/// </summary>
	public static bool IsEnergyPay(int item_id)
	{
		if (item_id >= 110 && item_id < 120)
		{
			return true;
		}
		return false;
	}
	public static bool IsEnergy( int item_id )
	{
		if( item_id >= 110 && item_id <= 120 )
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Chips occupy 10000 to 29999 and class-up items 30000 to 30005, both bounds inclusive.
	/// </summary>
	public static bool IsChip(int item_id)
	{
		if (item_id >= 10000 && item_id <= 29999)
		{
			return true;
		}
		return false;
	}
	public static bool IsClassUp(int item_id)
	{
		if (item_id >= 30000 && item_id <= 30005)
		{
			return true;
		}
		return false;
	}
}
//-------------------------------------------------------------------------------.
//	アイテムリスト.
//-------------------------------------------------------------------------------.
public class M_ITEM_DICT : DB_TASK_TEMPLATE
{
	protected static M_ITEM_DICT s_Instance;

	protected Dictionary<int, M_ITEM> m_Dictionary;

	public static M_ITEM_DICT Instance { get { return s_Instance ?? ( s_Instance = new M_ITEM_DICT() ); } }

	public M_ITEM_DICT() : base("M_ITEM") {}

	public Dictionary<int, M_ITEM> GetDictionary() { return m_Dictionary; }

	public bool IsID(int id) { return m_Dictionary.ContainsKey(id); }
	public M_ITEM Find(int id)
	{
		if (IsID(id))
		{
			return m_Dictionary[id];
		}
		return null;
	}

	public void InitList(System.Collections.Generic.List<M_ITEM> list)
	{
		m_Dictionary = new Dictionary<int, M_ITEM>();
		foreach (M_ITEM masterData in list)
		{
			// Dictionary.Add throws on a repeated m_ItemID, so one duplicate row stops loading
			// before SetStateOK.
			m_Dictionary.Add(masterData.m_ItemID, masterData);
		}
		SetStateOK();
	}

	public override void ResponseJson( string json )
	{
		InitList( JsonHelper.TableListFromJson<M_ITEM>( json ) );
	}
}

//-------------------------------------------------------------------------------.
//	アイテム獲得報酬.
//-------------------------------------------------------------------------------.
[Serializable]
public class M_ITEM_REWARD
{
	public int				m_ItemID;
	public string			m_ApplyTypeJson = "";
	public eApplyType[]		m_ApplyTypeArray;
	public string			m_ApplyIDJson = "";
	public int[]			m_ApplyIDArray;
	public string			m_ApplyNumJson = "";
	public int[]			m_ApplyNumArray;

	public void JsonToArray()
	{
		m_ApplyTypeArray	= JsonHelper.ArryFromJson<eApplyType>( m_ApplyTypeJson );
		m_ApplyIDArray		= JsonHelper.ArryFromJson<int>( m_ApplyIDJson );
		m_ApplyNumArray		= JsonHelper.ArryFromJson<int>( m_ApplyNumJson );
	}
}
//-------------------------------------------------------------------------------.
//	アイテム獲得報酬リスト.
//-------------------------------------------------------------------------------.
public class M_ITEM_REWARD_DICT : DB_TASK_TEMPLATE
{
	protected static M_ITEM_REWARD_DICT s_Instance;

	protected Dictionary<int, M_ITEM_REWARD> m_Dictionary;

	public static M_ITEM_REWARD_DICT Instance { get { return s_Instance ?? ( s_Instance = new M_ITEM_REWARD_DICT() ); } }

	public M_ITEM_REWARD_DICT() : base("M_ITEM_REWARD") {}

	public Dictionary<int, M_ITEM_REWARD> GetDictionary() { return m_Dictionary; }

	public bool IsID(int id) { return m_Dictionary.ContainsKey(id); }
	public M_ITEM_REWARD Find(int id)
	{
		if (IsID(id))
		{
			return m_Dictionary[id];
		}
		return null;
	}

	public void InitList(System.Collections.Generic.List<M_ITEM_REWARD> list)
	{
		m_Dictionary = new Dictionary<int, M_ITEM_REWARD>();
		foreach (M_ITEM_REWARD masterData in list)
		{
			// Arrays are parsed here so readers of the dictionary find them filled rather than
			// only the JSON text.
			masterData.JsonToArray();
			m_Dictionary.Add(masterData.m_ItemID, masterData);
		}
		SetStateOK();
	}

	public override void ResponseJson( string json )
	{
		InitList( JsonHelper.TableListFromJson<M_ITEM_REWARD>( json ) );
	}
}
