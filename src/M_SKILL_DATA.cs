/*
 * Skill definitions loaded from JSON and prepared for battle. Each M_SKILL_DATA row keeps its
 * settings as strings, and Setup converts them: enum names become enum values, link skill names
 * become SkillType values, function names become Battle_StageSkill methods found by reflection,
 * and effect parent and position strings become index numbers, while each null array is replaced
 * with an empty one. M_SKILL_DATA_DICT reads the "Setting/M_SKILL_DATA" resource, runs Setup on
 * every row and keys the rows by the resulting skill ID.
 */
using UnityEngine;
using System.Collections.Generic;

//********************************************************
//********************************************************
// エフェクト生成データ
//********************************************************
//********************************************************
[System.Serializable]
public class EffectInfo 
{
	public string						name = "";
	public int							parent_index;
	public string						parent = "";
	public int							createpos_index;
	public string						createpos = "";
	public bool							manage = true;
	public string						side = "EVERY";
	public bool							posset;
	public bool							continuationExec = true;
	public bool							auto_delete = true;
	public bool							finish_stop = true;
	public bool							oneshot;
	public bool							scale;
	public bool							direct_pos;
	public int							continuationPos;
	public int							continuationRot;
	public bool							height_offset;

	public Battle_StageSkill.eEffectViewSide	e_side;
}

//********************************************************
//********************************************************
// 実行関数
//********************************************************
//********************************************************
[System.Serializable]
public class FuncInfo
{
//実行時設定用
	public System.Reflection.MethodInfo	m_Func;
//jsonデータ
	public	string						name = "";
}

//********************************************************
//********************************************************
// 追加リンクスキル
//********************************************************
//********************************************************
[System.Serializable]
public class LinkSkillInfo
{
	//実行時設定用
	public	SkillType						m_SkillID;
//jsonデータ
	public	string						name = "";
}

//********************************************************
// スキルパラメータ
//********************************************************
[System.Serializable]
public class M_SKILL_DATA
{
//jsonデータ
	public string		m_SkillName = "";
	/// <summary>
	/// Overwritten by Setup from m_SkillName, so any value given in JSON for this field is lost.
	/// </summary>
	public SkillType	m_SkillID;
	public bool			m_SEPlay = true;
	/// <summary>
	/// Each string default here and below must name a member of its enum, because Setup parses them
	/// with Enum.Parse, which is case-sensitive and throws on an unknown name.
	/// </summary>
	public string		m_AliveType = "TIME";
	public int			m_AliveTimeType;
	public float		m_AliveTime;
	public bool			m_ParaboraAdj;
	public bool			m_HeightAdj;
	public float		m_Parabora;
	public bool			m_Flicker;
	public float		m_ShadowSize = 1.0f;
	public bool			m_ShadowEnable;
	//スキルキングに成功時、倍率補正
	public float		m_SkillKingAttackAdj = 1.0f;
////////////////////////////////////
	public string		m_SkillMode = "NORMAL";

	public bool			m_FadeEnd;
	public bool			m_ItemSkill;		//ItemshiftSkill(味方がポチしたり、モーション終わりSKillなど)
	public string		m_TargetTeam = "OPPONENT";
	public string		m_TargetType = "NONE";
	public string		m_OmitType = "NONE";
	public string		m_SelectType = "RANGE";
	public float		m_Interval = 3.0f;

	public bool			m_ContinuationExec;
	public bool			m_ContinuationDamageTimming = false;
	public bool			m_ContinuationHitStop = false;
	public int			m_ContinuationSetPos = 0;
	public int			m_ContinuationSetRotType = 0;
	public bool			m_FinishExec;
	public bool			m_EntryLoop = false;
	public float		m_Tremor;
	public bool			m_SpecialValue = false;
	public LinkSkillInfo[]	m_LinkSkill;
	public LinkSkillInfo[]	m_NextLinkSkill;

	public FuncInfo[]		m_StartExecFunc;
	public FuncInfo[]		m_ContinuationExecInitFunc;
	public FuncInfo[]		m_ContinuationExecFunc;
	public FuncInfo[]		m_FinishExecFunc;
	public FuncInfo[]		m_LastExecFunc;
	public EffectInfo[]		m_StartEffect;
	public EffectInfo[]		m_LandingEffect;
	public EffectInfo[]		m_StartHitEffect;
	public EffectInfo[]		m_HitEffect;
	public EffectInfo[]		m_ExtEffect;

	// 実行時設定用
	public Battle_StageSkill.AliveType				m_eAliveType;
	/// <summary>
	/// These enum fields hold their default values until Setup has run.
	/// </summary>
	public Battle_StageSkill.eSkillMode			m_eSkillMode;
	public Battle_StageSkill.eTeamType			m_eTargetTeam;
	public Battle_StageSkill.eTargetType			m_eTargetType;
	public Battle_StageSkill.eOmitType			m_eOmitType;
	public Battle_StageSkill.eUnitSelectType		m_eSelectType;

	//--------------------
	// リンクスキル名 -> ID
	//--------------------
	private void SetupLinkSkillInfo(LinkSkillInfo _skillinfo)
	{
		// Enum.Parse throws ArgumentException for an empty or unknown name, which aborts the rest
		// of Setup.
		_skillinfo.m_SkillID = (SkillType)System.Enum.Parse(typeof(SkillType), _skillinfo.name);
	}

	//--------------------
	// 関数名 -> Battle_StageSkill の SkillExec関数
	//--------------------
	private void SetupFuncInfo(FuncInfo _funcinfo)
	{
		System.Type skillType = typeof(Battle_StageSkill);
		// Example: name "Damage" looks up "SkillExecDamage", a public method taking one
		// Battle_StageUnit parameter.
		string funcName = "SkillExec" + _funcinfo.name;

		_funcinfo.m_Func = skillType.GetMethod(funcName, new System.Type[] { typeof(Battle_StageUnit) });
		// A missing method is only logged, and m_Func stays null.
		if (_funcinfo.m_Func == null)
		{
			Debug.Log("Not Defined func :" + funcName);
		}
	}

	//--------------------
	// エフェクト設定の文字列 -> index
	//--------------------
	private void SetupEffectInfo(EffectInfo _effectinfo)
	{
		// "" and "null" both map to 0, and any unknown string also falls back to 0 after a log, so
		// a misspelled parent behaves like no parent.
		switch (_effectinfo.parent)
		{
		case "":
		case "null":
			_effectinfo.parent_index = 0;
			break;
		case "this":
			_effectinfo.parent_index = 1;
			break;
		case "parent":
			_effectinfo.parent_index = 2;
			break;
		case "background":
			_effectinfo.parent_index = 3;
			break;
		case "zoom":
			_effectinfo.parent_index = 4;
			break;
		case "maincanvasui":
			_effectinfo.parent_index = 5;
			break;
		default:
			Debug.Log("Not Defined parent enum : " + _effectinfo.parent);
			_effectinfo.parent_index = 0;
			break;
		}

		// Same pattern: "" and "zero" map to 0, and unknown strings log and fall back to 0.
		switch (_effectinfo.createpos)
		{
		case "":
		case "zero":
			_effectinfo.createpos_index = 0;
			break;
		case "start":
			_effectinfo.createpos_index = 1;
			break;
		case "position":
			_effectinfo.createpos_index = 2;
			break;
		case "posbody":
			_effectinfo.createpos_index = 3;
			break;
		case "posbodyofs":
			_effectinfo.createpos_index = 4;
			break;
		case "king":
			_effectinfo.createpos_index = 5;
			break;
		case "nowpos":
			_effectinfo.createpos_index = 6;
			break;
		case "target":
			_effectinfo.createpos_index = 7;
			break;
		case "target_unit_posbody":
			_effectinfo.createpos_index = 8;
			break;
		case "target_unit_pos":
			_effectinfo.createpos_index = 9;
			break;
		case "position_target_x":
			_effectinfo.createpos_index = 10;
			break;
		default:
			Debug.Log("Not Defined createpos enum : " + _effectinfo.createpos);
			_effectinfo.createpos_index = 0;
			break;
		}

		// Unlike the two switches, an unknown side name throws rather than falling back.
		_effectinfo.e_side = (Battle_StageSkill.eEffectViewSide)System.Enum.Parse(typeof(Battle_StageSkill.eEffectViewSide), _effectinfo.side);
	}

	//--------------------
	// jsonデータから実行時設定を作成
	//--------------------
	public void Setup()
	{
		// The enum conversions run first, so a bad name here throws before any link, function or
		// effect array is set up.
		m_SkillID = (SkillType)System.Enum.Parse(typeof(SkillType), m_SkillName);
		m_eSkillMode = (Battle_StageSkill.eSkillMode)System.Enum.Parse(typeof(Battle_StageSkill.eSkillMode), m_SkillMode);
		m_eAliveType = (Battle_StageSkill.AliveType)System.Enum.Parse(typeof(Battle_StageSkill.AliveType), m_AliveType);
		m_eTargetTeam = (Battle_StageSkill.eTeamType)System.Enum.Parse(typeof(Battle_StageSkill.eTeamType), m_TargetTeam);
		m_eTargetType = (Battle_StageSkill.eTargetType)System.Enum.Parse(typeof(Battle_StageSkill.eTargetType), m_TargetType);
		m_eOmitType = (Battle_StageSkill.eOmitType)System.Enum.Parse(typeof(Battle_StageSkill.eOmitType), m_OmitType);
		m_eSelectType = (Battle_StageSkill.eUnitSelectType)System.Enum.Parse(typeof(Battle_StageSkill.eUnitSelectType), m_SelectType);

		//リンクスキル
		if (m_LinkSkill != null)
		{
			foreach (LinkSkillInfo info in m_LinkSkill)
			{
				SetupLinkSkillInfo(info);
			}
		}
		else
		{
			m_LinkSkill = new LinkSkillInfo[0];
		}
		if (m_NextLinkSkill != null)
		{
			foreach (LinkSkillInfo info in m_NextLinkSkill)
			{
				SetupLinkSkillInfo(info);
			}
		}
		else
		{
			m_NextLinkSkill = new LinkSkillInfo[0];
		}

		//実行関数
		if (m_StartExecFunc != null)
		{
			foreach (FuncInfo info in m_StartExecFunc)
			{
				SetupFuncInfo(info);
			}
		}
		else
		{
			m_StartExecFunc = new FuncInfo[0];
		}
		if (m_ContinuationExecInitFunc != null)
		{
			foreach (FuncInfo info in m_ContinuationExecInitFunc)
			{
				SetupFuncInfo(info);
			}
		}
		else
		{
			m_ContinuationExecInitFunc = new FuncInfo[0];
		}
		if (m_ContinuationExecFunc != null)
		{
			foreach (FuncInfo info in m_ContinuationExecFunc)
			{
				SetupFuncInfo(info);
			}
		}
		else
		{
			m_ContinuationExecFunc = new FuncInfo[0];
		}
		if (m_FinishExecFunc != null)
		{
			foreach (FuncInfo info in m_FinishExecFunc)
			{
				SetupFuncInfo(info);
			}
		}
		else
		{
			m_FinishExecFunc = new FuncInfo[0];
		}
		if (m_LastExecFunc != null)
		{
			foreach (FuncInfo info in m_LastExecFunc)
			{
				SetupFuncInfo(info);
			}
		}
		else
		{
			m_LastExecFunc = new FuncInfo[0];
		}

		//エフェクト
		if (m_StartEffect != null)
		{
			foreach (EffectInfo info in m_StartEffect)
			{
				SetupEffectInfo(info);
			}
		}
		else
		{
			m_StartEffect = new EffectInfo[0];
		}
		if (m_LandingEffect != null)
		{
			foreach (EffectInfo info in m_LandingEffect)
			{
				SetupEffectInfo(info);
			}
		}
		else
		{
			m_LandingEffect = new EffectInfo[0];
		}
		if (m_HitEffect != null)
		{
			foreach (EffectInfo info in m_HitEffect)
			{
				SetupEffectInfo(info);
			}
		}
		else
		{
			m_HitEffect = new EffectInfo[0];
		}
		if (m_StartHitEffect != null)
		{
			foreach (EffectInfo info in m_StartHitEffect)
			{
				SetupEffectInfo(info);
			}
		}
		else
		{
			m_StartHitEffect = new EffectInfo[0];
		}
		if (m_ExtEffect != null)
		{
			foreach (EffectInfo info in m_ExtEffect)
			{
				SetupEffectInfo(info);
			}
		}
		else
		{
			m_ExtEffect = new EffectInfo[0];
		}
	}
}


//********************************************************
//********************************************************
// Util
//********************************************************
//********************************************************
public class M_SKILL_DATA_DICT : DB_TASK_TEMPLATE
{
	/// <summary>
	/// Singleton created on first access; m_Dictionary stays null until ResourceJson has run.
	/// </summary>
	protected static M_SKILL_DATA_DICT	s_Instance;

	protected Dictionary<SkillType, M_SKILL_DATA> m_Dictionary;
	//--------------------
	public static M_SKILL_DATA_DICT Instance 
	{
		get 
		{
			if (s_Instance == null)
			{
				s_Instance = new M_SKILL_DATA_DICT();
			}
			return s_Instance;
		}
	}

	public M_SKILL_DATA_DICT() : base("Setting/M_SKILL_DATA")
	{
	}

	//--------------------
	public Dictionary<SkillType, M_SKILL_DATA> GetDictionary()
	{
		return m_Dictionary;
	}

	//--------------------
	public bool IsID(SkillType id)
	{
		return m_Dictionary.ContainsKey(id);
	}

	/// <summary>
	/// Logs an error and returns null for a skill with no row.
	/// </summary>
	public M_SKILL_DATA Find(SkillType id)
	{
		if (IsID(id))
		{
			return m_Dictionary[id];
		}
		Debug.LogError("M_SKILL_DATA Find = " + id);
		return null;
	}

	protected override void ResourceJson(string json)
	{
		{
			List<M_SKILL_DATA> list;

			// A new dictionary on each load, so reloading drops earlier rows.
			m_Dictionary = new Dictionary<SkillType, M_SKILL_DATA>();

			list = JsonHelper.ListFromJson<M_SKILL_DATA>(json);
			foreach(M_SKILL_DATA data in list)
			{
				// Setup must run before the key check because m_SkillID is derived from
				// m_SkillName inside it; an exception there stops the loop, keeping only the rows
				// already added.
				data.Setup();

				// For a duplicate skill ID the first row is kept and later ones are logged and
				// dropped.
				if (false == m_Dictionary.ContainsKey(data.m_SkillID))
				{
					m_Dictionary.Add(data.m_SkillID, data);
				}
				else
				{
					Debug.LogError("error m_SkillID:" + data.m_SkillID);
				}
				
			}
		}
	}
}
