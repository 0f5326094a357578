/*
 * Story battle master rows hold chapter, episode, stage, reward counts and localized title and
 * condition text, and a lazily created singleton list holds the loaded rows. ResponseJson parses
 * the table and passes it to InitList, which stores the rows and marks the task OK. FindID and
 * GetOpenMax read that list, so they need the load to have run first. ChapterToText builds a
 * chapter label from a message format, and writes the number in kanji numerals when the format
 * holds a {0:K} placeholder.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class M_STORY_BATTLE {
	public int	m_Chapter	= 0;
	public int	m_Episode	= 0;
	public int	m_StageID		= 1;
	 
	public int	m_StoryPoint = 0;
	public int	m_CoinNum = 0;
	public int	m_EnergyNum = 0;
	public int	m_EnergyNum10 = 0;

	public string	m_BG		= "tw_01_01_01_02";
	
	//文字列
	public string	m_Title_JP	= "****";
	public string	m_Title_EN	= "****";
	/// <summary>
	/// Passes the prefix shared by m_Title_JP and m_Title_EN, and AppManager returns the text for
	/// the current language.
	/// </summary>
	public string	GetTitle(){ return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName( this, "m_Title");}
	public string	m_Conditions_JP	= "勝利条件を書いてください";
	public string	m_Conditions_EN	= "勝利条件を書いてください";
	public string	GetConditions(){ return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName( this, "m_Conditions");}

	public string	m_FirstTypeJson	= "[]";
	public eApplyType[]	m_FirstTypeArray;
	public string	m_FirstIDJson	= "[]";
	public int[]	m_FirstIDArray;
	public string	m_FirstNumJson	= "[]";
	public int[]	m_FirstNumArray;
	
	public string	m_StartDatetime	= "";

	/// <summary>
	/// Fills the three arrays from their JSON strings; until this runs after deserialization, the
	/// arrays keep whatever the deserializer left in them.
	/// </summary>
	public void JsonToArray()
	{
		m_FirstTypeArray = JsonHelper.ArryFromJson<eApplyType>(m_FirstTypeJson);
		m_FirstIDArray = JsonHelper.ArryFromJson<int>(m_FirstIDJson);
		m_FirstNumArray = JsonHelper.ArryFromJson<int>(m_FirstNumJson);
	}

	public string	GetChapterText()
	{
		return ChapterToText(m_Chapter);
	}

	/// <summary>
	/// Builds kanji digit by digit from the lowest place. For example, 12 gives "二" at i=0 and then
	/// "十" at i=1, so "十二". A 1 in the tens, hundreds or thousands place writes only the place
	/// sign, so 100 gives "百". Values below 1 other than zero skip the loop and return "".
	/// </summary>
	private static string toKansuji(long number)
	{
		if (number == 0)
		{
			return "零";
		}
		
		string[] nums1 = { "", "十", "百", "千" };
		string[] nums2 = { "", "万", "億", "兆", "京" };
		string[] nums3 = { "", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
		
		string text = "";
		for (int i = 0; number > 0; number /= 10, i++)
		{
			int p0 = i % 4;
			int p1 = (int)(number % 10);
			// A group sign (万, 億, ...) is added at the start of each four-digit group unless the
			// whole group is zero. For example, 20000 adds nothing at i=0 and adds "万" at i=4,
			// giving "二万".
			if (p0 == 0 && number % 10000 > 0) text = nums2[i / 4] + text;
			if (p0 != 0 && p1 == 1)
			{
				text = nums1[p0] + text;
			}
			else if(p1 != 0)
			{
				text = nums3[p1] + nums1[p0] + text;
			}
		}
		return text;
	}

	static public string ChapterToText( int chapter)
	{
		string format	= M_MESSAGE_MULTI_DICT.GetText("mesChapterId");
		// Replaces the {0:K} placeholder by hand with kanji; any other format goes to
		// string.Format with the plain number.
		if( format.IndexOf("{0:K}") != -1)
		{
			return format.Replace( "{0:K}", toKansuji(chapter));
		}
		return string.Format( format, chapter);
	}
}

public class M_STORY_BATTLE_LIST : DB_TASK_TEMPLATE {
	
	protected static M_STORY_BATTLE_LIST s_Instance = null;
	public	static M_STORY_BATTLE_LIST	Instance { 
		get {
			if( s_Instance == null){
				s_Instance = new M_STORY_BATTLE_LIST();
			}
			return s_Instance; 
		}
	}
	
	protected List<M_STORY_BATTLE>	m_List;

	private M_STORY_BATTLE_LIST() : base( "M_STORY_BATTLE")
	{
	}

	public M_STORY_BATTLE	FindID( int chapter, int episode)
	{
		// Returns the first row matching both chapter and episode, or null if none matches.
		return m_List.Find( x => x.m_Chapter == chapter && x.m_Episode == episode);
	}

	/// <summary>
	/// 現在のストーリー最大値を取得
	/// </summary>
	public int	GetOpenMax()
	{
		// Walks chapter header rows (episode 0) upward from chapter 2 and stops at the first one
		// that is missing or not yet in time. If chapters 2 and 3 are open and 4 is missing, the
		// loop stops at 4 and returns 3; if chapter 2 fails, it returns 1.
		int	chapter = 2;

		while( true)
		{
			M_STORY_BATTLE	param	= this.FindID( chapter, 0);
			if( param == null)		break;
			if(!AppDateTime.CheckInTime_FromString( param.m_StartDatetime))	break;

			chapter++;
		}

		return chapter-1;
	}

	public void	InitList( List<M_STORY_BATTLE>	list)
	{
		m_List	= list;
		SetStateOK();
	}     

	public override void	ResponseJson( string json)
	{
		InitList( JsonHelper.TableListFromJson<M_STORY_BATTLE>( json));
	}
}
