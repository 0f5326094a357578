/*
 * Holds quest master rows whose step thresholds and rewards arrive as JSON text, plus QUEST_DATA,
 * which reads the player's block step and value against those thresholds. JsonToArray must run
 * before QUEST_DATA reads m_TypeNumArray.
 */
using System;

/// <summary>
/// マスター：クエスト
/// </summary>
[Serializable]
public class	M_QUEST
{
	public int				m_QuestID;
	public int				m_TypeMajor;
	public int				m_TypeMinor;
	public int				m_TypeID;
	public string			m_TypeNumJson = "";
	public int[]			m_TypeNumArray;
	public string			m_StartDatetime;
	public string			m_EndDatetime;
	public eBlockType		m_BlockType;
	public string			m_JumpStr;
	public string			m_Message_JP = "****";
	public string			m_Message_EN = "****";
	public string			m_ApplyTypeJson = "";
	public eApplyType[]		m_ApplyTypeArray;
	public string			m_ApplyIDJson = "";
	public int[]			m_ApplyIDArray;
	public string			m_ApplyNumJson = "";
	public int[]			m_ApplyNumArray;
	public string GetMessage() { return AppManager.Instance.GetLanguageName( this, "m_Message" ); }

	public void JsonToArray()
	{
		m_TypeNumArray		= JsonHelper.ArryFromJson<int>( m_TypeNumJson );
		m_ApplyTypeArray	= JsonHelper.ArryFromJson<eApplyType>( m_ApplyTypeJson );
		m_ApplyIDArray		= JsonHelper.ArryFromJson<int>( m_ApplyIDJson );
		m_ApplyNumArray		= JsonHelper.ArryFromJson<int>( m_ApplyNumJson );
	}
}

[System.Serializable]
public class	QUEST_DATA
{
	public M_QUEST		m_M_QUEST;
	public T_BLOCK		m_T_BLOCK;
	public bool IsClear() {
		int	step = 0;
		
		if ( m_T_BLOCK != null ) {
			step = m_T_BLOCK.m_Step;
		}
		
		// With thresholds [5, 10, 20], a step of 3 or more is clear; a missing block counts as
		// step 0, and an empty threshold list is clear at once.
		if ( m_M_QUEST.m_TypeNumArray.Length <= step )
		{
			return true;
		}
		return false;
	}
	public bool IsReward() {
		int	value = 0;
		int	step  = 0;
		
		if ( m_T_BLOCK != null ) {
			value = m_T_BLOCK.m_Value;
			step  = m_T_BLOCK.m_Step;
		}
		
		// A reward is ready when the current step's threshold is reached: step 1 with value 12
		// meets 10 and returns true, value 8 does not, and a cleared quest returns false.
		if ( step < m_M_QUEST.m_TypeNumArray.Length
		&&   m_M_QUEST.m_TypeNumArray[ step ] <= value )
		{
			return true;
		}
		return false;
	}
}
