/*
 * Tutorial stages are deserialized with fixed king, healer and guard units, both sides' decks, and
 * a script of tutorial commands. Each entry is stored in a dictionary keyed by StageName, and
 * Setup runs first on every loaded entry. Setup turns each script line's Command string into its
 * eTutorialCommand value.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TutorialScript
{
	public bool ExecFlg;
	public string Command = "";
	public eTutorialCommand m_eCommand;
	public int Side = -1;
	public int Deck = -1;
	public int Time = 0;
	public float X = 0;
	public float Y = 0;
	public float Scale = 0;
	
	public int ID = 0;   //生成キャラID
	public int TargetUniqNo = -1;   //ターゲットキャラユニークNO
	public int TargetUniqNo2 = -1;   //ターゲットキャラユニークNO
	public int TargetUniqNo3 = -1;   //ターゲットキャラユニークNO
	public int TargetID = -1;	//ターゲットキャラID
	public int MaskNo = 0;
	public int TexNo = 0;
	public int SWMASK = 0;
	public int SWTEX1 = 0;
	public int SWTEX2 = 0;
	public bool TAPEXEC = true;
	public string Str1 = "";
	public string Str2 = "";
	public int TYPE = -1;
};

[System.Serializable]
public class M_TUTORIAL_BATTLE_STAGE
{
	
	public int	StageID				= 0;
	public string StageName = "";

	public UnitInfo KING = new UnitInfo{ LV = 1, CLASS_LV =1, SKILL_LV = 1 };
	public UnitInfo HEALER = new UnitInfo{ LV = 1, CLASS_LV =1, SKILL_LV = 1 };
	public UnitInfo GUARD = new UnitInfo{ LV = 1, CLASS_LV =1, SKILL_LV = 1 };
	public UnitInfo[] MY_DECK;
	public UnitInfo[] OPP_DECK;
	public TutorialScript[] Script;

	/// <summary>
	/// Looks up by reflection a public Battle_StageSkill method named "StoryExec" plus the function
	/// name that takes a Battle_Player, and logs when none exists.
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
	/// Enum.Parse is case-sensitive and throws on an empty or unknown Command, so the default ""
	/// fails. Each script line must name a member of eTutorialCommand, or loading stops at that
	/// line.
	/// </summary>
	public void	Setup()
    {
		if(MY_DECK == null)MY_DECK = new UnitInfo[ 0]{};
		if(OPP_DECK == null)OPP_DECK = new UnitInfo[ 0]{};
		if(Script == null)
		{
			Script = new TutorialScript[ 0]{};
		}
		else
		{
		    for (int i = 0; i < Script.Length; i++)
		    {
                TutorialScript pScr = Script[i];
                pScr.m_eCommand = (eTutorialCommand)System.Enum.Parse(typeof(eTutorialCommand), pScr.Command);
            }
        }
	}
};


public class M_TUTORIAL_BATTLE_STAGE_DICT : DB_TASK_TEMPLATE
{
	protected	static	M_TUTORIAL_BATTLE_STAGE_DICT	s_Instance		= null;
	public		static	M_TUTORIAL_BATTLE_STAGE_DICT	Instance 	{ get{
		if( s_Instance == null){
			s_Instance = new M_TUTORIAL_BATTLE_STAGE_DICT();
		}
		return s_Instance;
	}}

	protected	Dictionary< string, M_TUTORIAL_BATTLE_STAGE>		m_Dictionary;

	public M_TUTORIAL_BATTLE_STAGE_DICT() : base( "Setting/M_TUTORIAL_BATTLE_STAGE") {}

	#region bablic accessors

	public Dictionary< string, M_TUTORIAL_BATTLE_STAGE>	GetDictionary()
	{
		return m_Dictionary;
	}

	public bool IsID( string id)
	{
		return m_Dictionary.ContainsKey( id);
	}

	/// <summary>
	/// Looks up the raw stage name; logs and returns null when it is absent.
	/// </summary>
	public M_TUTORIAL_BATTLE_STAGE	Find( string id)
	{
		if( IsID( id))	return m_Dictionary[ id];
		
		Debug.LogError( "M_TUTORIAL_BATTLE_STAGE Find = " + id);
		return null;
	}
	#endregion

	/// <summary>
	/// Keeps the first entry for a repeated StageName and logs the others.
	/// </summary>
	override protected	void	ResourceJson( string json)
	{
		m_Dictionary	= new Dictionary< string, M_TUTORIAL_BATTLE_STAGE>();
		
		foreach( var	param	in JsonHelper.ListFromJson<M_TUTORIAL_BATTLE_STAGE>(json))
		{
			param.Setup();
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
