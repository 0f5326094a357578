/// <summary>
/// マスター：プレゼント
/// </summary>

[System.Serializable]
public class M_GIFT
{
	public int			m_GiftID;
	public int			m_RequirementType;
	public int			m_RequirementWork;
	public string		m_StartDatetime;
	public string		m_EndDatetime;
	public eBlockType	m_BlockType;
	
	public string		m_ApplyTypeJson = "";
	public eApplyType[]		m_ApplyTypeArray;
	
	public string		m_ApplyIDJson = "";
	public int[]		m_ApplyIDArray;
			
	public string		m_ApplyNumJson = "";
	public int[]		m_ApplyNumArray;
			
	public string GetMessage() { return AppManager.Instance.GetLanguageName( this, "m_Message" ); }

	/// <summary>
	/// Parses the three apply JSON strings into their typed arrays; the arrays stay unset until
	/// this runs.
	/// </summary>
	public void JsonToArray()
	{
		m_ApplyTypeArray	= JsonHelper.ArryFromJson<eApplyType>( m_ApplyTypeJson );
		m_ApplyIDArray		= JsonHelper.ArryFromJson<int>( m_ApplyIDJson );
		m_ApplyNumArray		= JsonHelper.ArryFromJson<int>( m_ApplyNumJson );
	}
}

//	プレゼントデータ
[System.Serializable]
public class	GIFT_DATA
{
	/// <summary>
	/// Pairs a gift master row with the player's T_BLOCK record, the same shape GACHA_DATA and
	/// QUEST_DATA use.
	/// </summary>
	public M_GIFT	m_M_GIFT;
	public T_BLOCK	m_T_BLOCK;
}
