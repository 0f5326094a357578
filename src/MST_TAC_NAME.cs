/*
 * Title rows (tac names) are loaded into a lazily created singleton list, and FindName picks the
 * title to display for a user. Tag match rows are deserialized into a dictionary keyed by No, and
 * Setup runs on each row as it is loaded, so every stored row has non-null unit, boss and
 * start-unit arrays. Find on either store returns null when the key is absent; the title-list
 * methods instead assume InitList has already run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class M_TAC_NAME {
	public int	m_TacNameID		= 0;
	public int	m_Type	= 0;
	public int	m_Value		= 0;
	public int	m_Priority		= 0;

	//文字列
	public string	m_Name_JP	= "****";
	public string	m_Name_EN	= "****";

	public string	GetName(){ return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName( this, "m_Name");}
}

public class M_TAC_NAME_LIST : DB_TASK_TEMPLATE {
	
	protected	static	M_TAC_NAME_LIST s_Instance    = null;
	public 		static	M_TAC_NAME_LIST Instance { get{
		if( s_Instance == null){
			s_Instance = new M_TAC_NAME_LIST();
		}
		return s_Instance;
	}}
	
	protected	List<M_TAC_NAME>	m_List;

	public M_TAC_NAME_LIST() : base( "M_TAC_NAME") {
	}

	public List<M_TAC_NAME>	GetList()
	{
		return m_List;
	}

	public M_TAC_NAME	FindID( int id)
	{
		return m_List.Find( x => x.m_TacNameID == id);
	}

	/// <summary>
	/// Indexes the list directly, so an index outside 0..Count-1 throws.
	/// </summary>
	public M_TAC_NAME	FindIndex( int index)
	{
		return m_List[index];
	}

	public int GetCount()
	{
		return m_List.Count;
	}

	public string	FindName( int id, T_USER_PROFILE prof, int rankID)
	{
		// Takes the user, developer and emblem values from the profile and forwards them to the
		// full overload.
		return FindName(prof.m_UserID, id, prof.m_DeveloperID, prof.m_Emblem, rankID);
	}

	/// <summary>
	/// Checks run in a fixed order: the developer title (ID 1), then the operator title (ID 2),
	/// then the title for id. For example, user 500 with rankID 1 and developerID 0 gets title 2.
	/// Titles 1 and 2 must exist in the list, because GetName is called on their lookup without a
	/// null check.
	/// </summary>
	public string	FindName( int userID, int id, int developerID, int emblem, int rankID)
	{
		//開発者だった場合
        if ( developerID > 0 && AppPlayerPrefs.Data.m_IsDeveloperCheckOn)
        {
			return Instance.FindID( 1).GetName();
        }

        //運営者だった場合（ID1万は運営者で固定）
        if ( userID <= 10000 && rankID == 1)
        {
            return Instance.FindID( 2).GetName();
        }

		// idから称号を取得
		M_TAC_NAME	tac	= Instance.FindID( id);

		// 称号がない場合の名称を設定しておく
		if( tac == null)	return "---";

		return tac.GetName();
	}

	public void	InitList( List<M_TAC_NAME>	list)
	{
		m_List	= list;
		SetStateOK();
	}  

	public override void	ResponseJson( string json)
	{
		InitList( JsonHelper.TableListFromJson<M_TAC_NAME>( json));
	}
}

[System.Serializable]
public class M_TAG_MATCH_DATA {
	public int	No;
	public int	StageID;
	public int BaseLV = 0; //スターターキットを使うときのレベルの基準

	public UnitInfo KING = new UnitInfo{ LV = 1, CLASS_LV =1, SKILL_LV = 1 };
	public UnitInfo HEALER = new UnitInfo{ LV = 1, CLASS_LV =1, SKILL_LV = 1 };
	public UnitInfo GUARD = new UnitInfo{ LV = 1, CLASS_LV =1, SKILL_LV = 1 };
	public BossInfo[] BOSS;
	public UnitInfo[] UNIT;

	public UnitInfo[] START_UNIT; //スタート時から盤面にいるユニット

	public float CostSpeed = 1; //コスト回復増減率
	public float AILV   = 0.1f;


	/// <summary>
	/// Replaces null arrays with empty ones so the counting and boss methods, and any loop over
	/// START_UNIT, can run without null checks.
	/// </summary>
	public void	Setup()
    {
		if(UNIT == null)UNIT = new UnitInfo[ 0]{};
		if(BOSS == null)BOSS = new BossInfo[ 0]{};
		if(START_UNIT == null)START_UNIT = new UnitInfo[ 0]{};
	}

	/// <summary>
	/// Counts UNIT entries per feature type from M_UNIT_PARAM_DICT; only features that occur get a
	/// key.
	/// </summary>
	public Dictionary<FeatureType, int> GetUnitFeatureList()
	{
		Dictionary<FeatureType, int> _list = new Dictionary<FeatureType, int>();
		FeatureType tmp_feature = FeatureType.NONE;

		if( UNIT != null)
		{
			foreach( var i in UNIT)
			{
				tmp_feature = M_UNIT_PARAM_DICT.Instance.Find( i.ID).m_Feature;

				if(!_list.ContainsKey(tmp_feature))
				{
					_list.Add( tmp_feature, 1);
				}
				else
				{
					_list[tmp_feature]++;
				}
			}
		}

		return _list;
	}

	public int GetBossNum()
	{
		if( BOSS != null)
		{
			return BOSS.Length;
		}

		return 0;
	}

};


public class M_TAG_MATCH_DATA_DICT : DB_TASK_TEMPLATE
{
	protected	static	M_TAG_MATCH_DATA_DICT	s_Instance		= null;
	public		static	M_TAG_MATCH_DATA_DICT	Instance 	{ get{
		if( s_Instance == null){
			s_Instance = new M_TAG_MATCH_DATA_DICT();
		}
		return s_Instance;
	}}

	protected	Dictionary< int, M_TAG_MATCH_DATA>		m_Dictionary;

	public M_TAG_MATCH_DATA_DICT() : base( "Setting/M_TAG_MATCH_DATA") {}

	#region bablic accessors

	public Dictionary< int, M_TAG_MATCH_DATA>	GetDictionary()
	{
		return m_Dictionary;
	}

	public bool IsID( int id)
	{
		return m_Dictionary.ContainsKey( id);
	}

	public M_TAG_MATCH_DATA	Find( int _no)
	{
		if( IsID( _no))	return m_Dictionary[ _no];
		
		Debug.LogError( "M_TAG_MATCH_DATA Find = " + _no);
		return null;
	}
	#endregion

	/// <summary>
	/// Setup runs before the duplicate check, so a row rejected as a duplicate No is still set up
	/// but not stored; the first row with that No is kept.
	/// </summary>
	override protected	void	ResourceJson( string json)
	{
		m_Dictionary	= new Dictionary< int, M_TAG_MATCH_DATA>();
		
		foreach( var	param	in JsonHelper.ListFromJson<M_TAG_MATCH_DATA>(json))
		{
			param.Setup();
			if(!m_Dictionary.ContainsKey(param.No))
			{
				m_Dictionary.Add( param.No, param);
			}
			else
			{
				Debug.LogError( "error MatchData No:" + param.No);
			}
		}
    }
}
