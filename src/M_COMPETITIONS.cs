 /*
  * Holds one competition row as JSON-text fields, each paired with an int array that stays unset
  * until JsonToArray parses the text into it. Callers read the arrays, so JsonToArray must run
  * after the row is deserialized and again whenever a text field changes.
  */
 using System;
using UnityEngine;

//------------------------------------------------------.
//	M_COMPETITIONS.
//------------------------------------------------------.
[System.Serializable]
public class	M_COMPETITIONS
{
	public int				m_CompetitionsID;		//競争ID
	public string			m_StartTimeList = "";	//開催開始時間	--:--
	public int[]			m_StartTimeArray;		//開催開始時間	--:--
	public string			m_DuringList = "";		//開催期間
	public int[]			m_DuringArray;			//開催期間
	public string			m_PlayerNumList = "";	//最大参加人数
	public int[]			m_PlayerNumArray;		//最大参加人数
	public string			m_PlayerMinimumList = "";	//最低参加人数
	public int[]			m_PlayerMinimumArray;	//最低参加人数
	public string			m_TotalList = "";		//総合力章管理から取得できる表示用リストを作る
	public int[]			m_TotalArray;			//総合力章管理から取得できる表示用リストを作る
	public string			m_UseTicketNum = "";	//チケット使用枚数
	public int[]			m_UseTicketNumArray;	//チケット使用枚数
	
	
	/// <summary>
	/// Each text field feeds only its own array; m_UseTicketNum, though it lacks the List suffix,
	/// is the source for m_UseTicketNumArray.
	/// </summary>
	public void JsonToArray()
	{
		m_StartTimeArray		= JsonHelper.ArryFromJson<int>( m_StartTimeList );
		m_DuringArray			= JsonHelper.ArryFromJson<int>( m_DuringList );
		m_PlayerNumArray		= JsonHelper.ArryFromJson<int>( m_PlayerNumList );
		m_PlayerMinimumArray	= JsonHelper.ArryFromJson<int>( m_PlayerMinimumList );
		m_TotalArray			= JsonHelper.ArryFromJson<int>( m_TotalList );
		m_UseTicketNumArray		= JsonHelper.ArryFromJson<int>( m_UseTicketNum );
	}
}
