/*
 * Story battle stages are deserialized from JSON: the king, healer and guard placement, bosses,
 * enemy and added units, dialogue triggers (Serif) and field gimmicks. The dictionary is keyed by
 * StageName, and Find rebuilds that key from chapter and episode through MakeStageName.
 * ResourceJson stores entries without calling Setup. The enum fields parsed from their *_NAME
 * strings, the empty-array defaults and the feature-sorted UNIT order therefore exist only after a
 * separate Setup call on the stage.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnitInfo
{
	public int ID = 0;
	public float X = 0;
	public float Y = 0;
	public int LV = 1;  //現在LV
	public int CLASS_LV = 1;  //現在のジョブLV
	public int SKILL_LV = 1;  //現在のスキルLV
};

[System.Serializable]
public class Serif
{
    public SERIF_EXEC_TYPE TYPE;
    public bool m_ExecFlg = false;
    public string TYPE_NAME = "";
    public int m_StringCounter = 0;
    public eFieldSide SIDE;
    public eFieldSide TARGET_SIDE;
    public string LABEL = "";
    public string TARGET_LABEL = "";
    public string SIDE_NAME = "FRONT";
    public string TARGET_SIDE_NAME = "FRONT";
    public string EXEC = "";
    public float PER = 0;
    public int TIME = 0;
    public int COUNT = 0;
    public float X = 0;
    public float Y = 0;
    public int UniqNo = -1;
    public int UnitID = -1;
    public int BossNo = -1;
    public int TargetUniqNo = -1;
    public int TargetUnitID = -1;
    public int TargetBossNo = -1;
    public string[] STRING = new string[] { "" };
}


[System.Serializable]
public class BossInfo
{
	public int ID = 0;
	public float X = 0;
	public float Y = 0;
	public int LV = 1;  //現在LV
	public int CLASS_LV = 1;  //現在のジョブLV
	public int SKILL_LV = 1;  //現在のスキルLV
	public bool EscapeFlg;  //複数の時逃げるレイド
	public float EscapeSpeed = 1;  //複数の時の最大減速率
	public float EscapeLimit = 1;  //複数の時の減速の限界値
	public int MoveType = 0;
	public int BossAI = 0;
	public int BossTapAI = 0;
};

[System.Serializable]
public class GimmickInfo
{
	public string GimmickTypeName = "FLOOR_DAMAGE";
	public eGimmickType GimmickType;
	public int GimmickSubNo = 0;
	public int BallTypeNo = 0;
	public float Range = 0;
	public float Notice = 0;
	public float Damage = 0;
	public float NockBack = 0;
	public float ReactionTime = 0;
	public float ReactionValue = 0;
	public float DamageTiming = 0;
	public float DamageValue = 0;
	public float StartTimming = 0;
	public float StartTimmingRand = 0;
	public float StandByTimming = 0;
	public float StandByTimmingRand = 0;
	public float ExecTimming = 0;
	public float ExecTimmingRand = 0;
	public GimmickPos[] POS = new GimmickPos[ 0]{};
	public float Power = 0.005f;
};

[System.Serializable]
public class GimmickPos
{
	public float X = 0;
	public float Y = 0;
};

[System.Serializable]
public class M_STORY_BATTLE_STAGE
{
	
	public int	StageID				= 0;
	public string StageName = "";
	public float AILV   = 0.1f;

	public UnitInfo KING = new UnitInfo{ LV = 1, CLASS_LV =1, SKILL_LV = 1 };
	public UnitInfo HEALER = new UnitInfo{ LV = 1, CLASS_LV =1, SKILL_LV = 1 };
	public UnitInfo GUARD = new UnitInfo{ LV = 1, CLASS_LV =1, SKILL_LV = 1 };
	public BossInfo[] BOSS;
	public UnitInfo[] UNIT;
	public UnitInfo[] ADD_UNIT;
	public Serif[] SERIF;
	public GimmickInfo[] GIMMICK;


	/// <summary>
	/// Looks up by reflection a public method on Battle_StageSkill named "StoryExec" plus the
	/// function name that takes one Battle_Player. If no such method exists, it logs the name and
	/// leaves m_Func null.
	/// </summary>
	private void SetupFuncInfo( FuncInfo _funcinfo )
	{
		System.Type type = typeof( Battle_StageSkill );
		string name = "StoryExec" + _funcinfo.name;
		
		_funcinfo.m_Func = type.GetMethod( name, new System.Type[] { typeof( Battle_Player ) });
		
		if( _funcinfo.m_Func == null )
		{
			Debug.Log( "Not Defined func :" + name );
		}
	}

	/// <summary>
	/// Null arrays become empty so that later loops and Length reads need no null checks.
	/// Enum.Parse throws on a name that matches no member, so one bad TYPE_NAME, SIDE_NAME or
	/// GimmickTypeName stops Setup before SortUnit runs.
	/// </summary>
	public void	Setup()
    {
		if(UNIT == null)UNIT = new UnitInfo[ 0]{};
		if(ADD_UNIT == null)ADD_UNIT = new UnitInfo[ 0]{};
		if(BOSS == null)BOSS = new BossInfo[ 0]{};
		if(SERIF == null)SERIF = new Serif[ 0]{};

		for (int i = 0; i < SERIF.Length; i++)
		{
            Serif pSerif = SERIF[i];

            pSerif.TYPE = (SERIF_EXEC_TYPE)System.Enum.Parse(typeof(SERIF_EXEC_TYPE), pSerif.TYPE_NAME);
		    pSerif.SIDE = (eFieldSide)System.Enum.Parse(typeof(eFieldSide), pSerif.SIDE_NAME);
		    pSerif.TARGET_SIDE = (eFieldSide)System.Enum.Parse(typeof(eFieldSide), pSerif.TARGET_SIDE_NAME);
        }
		
		if(GIMMICK == null)GIMMICK = new GimmickInfo[ 0]{};

		for (int i = 0; i < GIMMICK.Length; i++)
		{
            GimmickInfo pGimmick = GIMMICK[i];

            pGimmick.GimmickType = (eGimmickType)System.Enum.Parse(typeof(eGimmickType), pGimmick.GimmickTypeName);
        }
        SortUnit();
	}

	/// <summary>
	/// 味方ユニットの配置をソートする
	/// </summary>
	void SortUnit()
	{
		// Copies each unit's ID, level and feature into a list, sorts it by ascending feature, and
		// writes back only ID and LV. Each array slot therefore keeps its X, Y, CLASS_LV and
		// SKILL_LV but may receive another unit. For example, features [3,1] put the feature-1
		// unit in slot 0. A unit ID unknown to M_UNIT_PARAM_DICT makes m_Feature read from a null
		// result.
		List<SortUnitInfo> list = new List<SortUnitInfo>();

		foreach( var i in UNIT)
		{
			list.Add( new SortUnitInfo() { ID = i.ID, LV = i.LV, feature = (int)M_UNIT_PARAM_DICT.Instance.Find( i.ID).m_Feature } );
		}
		list.Sort( ( SortUnitInfo a, SortUnitInfo b) => { return ( a.feature - b.feature); } );
		
		for(int f = 0; f < UNIT.Length; f++)
		{
			UNIT[ f].ID= list[ f].ID;
			UNIT[ f].LV= list[ f].LV;
		}
	}

	/// <summary>
	/// Averages the boss and unit levels, rounding up, with the starting value 1 included in the
	/// sum. For example, a boss at LV 10 and units at 5 and 6 give 22/3 = 7.33, which becomes 8.
	/// With no entries, it returns 1.
	/// </summary>
	public int GetRecommendLv()
	{
		var lv = 1;
		int n = 0;

		if( BOSS != null)
		{
			foreach( var i in BOSS)
			{
				lv += i.LV;
				n++;
			}
		}

		if( UNIT != null)
		{
			foreach( var i in UNIT)
			{ 
				lv += i.LV; 
				n++;
			}
		}

		if( n > 0)
		{
			lv = (int)Mathf.Ceil((float)lv / (float)n);
		}
		return lv;
	}

	/// <summary>
	/// Counts UNIT entries per feature type looked up in M_UNIT_PARAM_DICT, so features that appear
	/// in no unit are absent from the dictionary rather than stored as zero.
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

	/// <summary>
	/// Zero-pads both numbers to three digits, so chapter 2, episode 5 becomes "002_005"; StageName
	/// values must use the same form for Find to match them.
	/// </summary>
	public static string MakeStageName( int chapter,  int episode)
	{
		return string.Format( "{0:D3}_{1:D3}", chapter, episode);
	}
	
	// sort用
	private class SortUnitInfo
	{
		public int ID;
		public int LV;
		public int feature;
	};
};


public class M_STORY_BATTLE_STAGE_DICT : DB_TASK_TEMPLATE
{
	protected	static	M_STORY_BATTLE_STAGE_DICT	s_Instance		= null;
	public		static	M_STORY_BATTLE_STAGE_DICT	Instance 	{ get{
		if( s_Instance == null){
			s_Instance = new M_STORY_BATTLE_STAGE_DICT();
		}
		return s_Instance;
	}}

	protected	Dictionary< string, M_STORY_BATTLE_STAGE>		m_Dictionary;

	public M_STORY_BATTLE_STAGE_DICT() : base( "Setting/M_STORY_BATTLE_STAGE") {}

	#region bablic accessors

	public Dictionary< string, M_STORY_BATTLE_STAGE>	GetDictionary()
	{
		return m_Dictionary;
	}

	public bool IsID( string id)
	{
		return m_Dictionary.ContainsKey( id);
	}

	/// <summary>
	/// Logs an error and returns null when no stage has the built name.
	/// </summary>
	public M_STORY_BATTLE_STAGE	Find( int chapter, int episode)
	{
		string	name	= M_STORY_BATTLE_STAGE.MakeStageName( chapter, episode);
		if( IsID( name))	return m_Dictionary[ name];
		
		Debug.LogError( "M_STORY_BATTLE_STAGE Find = " + name);
		return null;
	}
	#endregion

	/// <summary>
	/// Rebuilds the dictionary on each load; for a duplicate StageName, the first entry is kept and
	/// the later one is only logged.
	/// </summary>
	override protected	void	ResourceJson( string json)
	{
		m_Dictionary	= new Dictionary< string, M_STORY_BATTLE_STAGE>();
		
		foreach( var	param	in JsonHelper.ListFromJson<M_STORY_BATTLE_STAGE>(json))
		{
			if(!m_Dictionary.ContainsKey(param.StageName))
			{
				m_Dictionary.Add( param.StageName, param);
			}
			else
			{
				Debug.LogError( "error m_StageName:" + param.StageName);
			}
		}
    }
}
