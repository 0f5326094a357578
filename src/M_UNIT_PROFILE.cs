/*
 * Holds per-unit profile text, unlock levels, and skill and ability descriptions, with each text
 * stored as a _JP and _EN pair, plus a keyed collection of these records. The getters pass the
 * shared field prefix to AppManager.Instance.GetLanguageName. Unlike the other master tables here,
 * the collection is filled one record at a time through Add rather than from a server response,
 * and Clear empties it in place.
 */
using System.Collections.Generic;
using UnityEngine;

//=================================================================
[System.Serializable]
public class M_UNIT_PROFILE
{
	[Header("開放条件")]
	public int m_UnitID;

	[Header("魅力")]
	public string m_AppealText_JP = "***";
	public string m_AppealText_EN = "***";

	[Header("開放条件")]
	public int m_OpenPict_1_Level;
	public int m_OpenPict_2_Level;
	public int m_OpenPict_3_Level;
	public int m_OpenText_0_Level;
	public int m_OpenText_1_Level;
	public int m_OpenText_2_Level;
	public string m_OpenText_0_JP = "***";
	public string m_OpenText_0_EN = "***";
	public string m_OpenText_1_JP = "***";
	public string m_OpenText_1_EN = "***";
	public string m_OpenText_2_JP = "***";
	public string m_OpenText_2_EN = "***";

	[Header("アクティブスキル")]
	public string m_TapSkill_StatusTable = "";
	public string m_TapSkill_Name_JP = "";
	public string m_TapSkill_Name_EN = "";
	public string m_TapSkill_Info_JP = "";
	public string m_TapSkill_Info_EN = "";

	[Header("アビリティ01")]
	public string m_Ability01_StatusTable = "";
	public string m_Ability01_Name_JP = "";
	public string m_Ability01_Name_EN = "";
	public string m_Ability01_Info_JP = "";
	public string m_Ability01_Info_EN = "";



	// 名称取得
	public string GetAppealText()
	{
		// Each getter passes a prefix whose _JP and _EN fields exist on this class, such as
		// m_AppealText_JP and m_AppealText_EN.
		return AppManager.Instance.GetLanguageName(this, "m_AppealText");
	}
	public string GetOpenText_0()
	{
		return AppManager.Instance.GetLanguageName(this, "m_OpenText_0");
	}
	public string GetOpenText_1()
	{
		return AppManager.Instance.GetLanguageName(this, "m_OpenText_1");
	}
	public string GetOpenText_2()
	{
		return AppManager.Instance.GetLanguageName(this, "m_OpenText_2");
	}
	public string GetTapSkill_Name()
	{
		return AppManager.Instance.GetLanguageName(this, "m_TapSkill_Name");
	}
	public string GetTapSkill_Info()
	{
		return AppManager.Instance.GetLanguageName(this, "m_TapSkill_Info");
	}
	public string GetAbility01_Name()
	{
		return AppManager.Instance.GetLanguageName(this, "m_Ability01_Name");
	}
	public string GetAbility01_Info()
	{
		return AppManager.Instance.GetLanguageName(this, "m_Ability01_Info");
	}
}


//=================================================================

public class M_UNIT_PROFILE_DICT
{

	// シングルトン
	protected static M_UNIT_PROFILE_DICT s_Instance = null;
	/// <summary>
	/// Created lazily with no locking. The constructor gives it an empty dictionary, so lookups
	/// work before any Add.
	/// </summary>
	public static M_UNIT_PROFILE_DICT Instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = new M_UNIT_PROFILE_DICT();
			}
			return s_Instance;
		}
	}

	protected Dictionary<int, M_UNIT_PROFILE> m_Dictionary = null;

	//-----------------------
	// コンストラクタ
	public M_UNIT_PROFILE_DICT()
	{
		m_Dictionary = new Dictionary<int, M_UNIT_PROFILE>();
	}


	//-----------------------
	// データインスタンスを取得
	public Dictionary<int, M_UNIT_PROFILE> GetDictionary()
	{
		return m_Dictionary;
	}

	//-----------------------
	// ID存在判定
	public bool IsID(int id)
	{
		return m_Dictionary.ContainsKey(id);
	}

	//-----------------------
	// 検索
	public M_UNIT_PROFILE Find(int id)
	{
		if( IsID(id) )
		{
			return m_Dictionary[id];
		}
		// A missing ID returns null without logging.
		return null;
	}

	//-----------------------
	// 全削除
	public void Clear()
	{
		m_Dictionary.Clear();
	}

	//-----------------------
	// 追加
	public void Add(M_UNIT_PROFILE data)
	{
		// A later record with the same m_UnitID is ignored, so the first one added stays until
		// Clear.
		if( !IsID(data.m_UnitID) )
		{
			m_Dictionary.Add(data.m_UnitID, data);
		}
	}

	// ID検索→インデックスを返す
	public int FindIdToIndex(int id)
	{
		int index = 0;
		// Position is counted in the dictionary's enumeration order, which FindIndex walks too; -1
		// means no entry has that m_UnitID.
		foreach ( var pair in m_Dictionary )
		{
			if ( pair.Value.m_UnitID == id )
			{
				return index;
			}
			index ++;
		}
		return -1;
	}

	// インデックスで検索
	public M_UNIT_PROFILE FindIndex(int index)
	{
		// An index at or past the count, or any negative index, never reaches zero and returns
		// null.
		foreach ( var pair in m_Dictionary )
		{
			if( index == 0 )
			{
				return pair.Value;
			}
			index --;
		}
		return null;
	}

	// 要素数Max
	public int GetIndexMax()
	{
		if( m_Dictionary == null )
		{
			Debug.LogError("m_Dictionary is null");
			return 0;
		}
		return m_Dictionary.Count;
	}
}
