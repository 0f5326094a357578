/*
 * Holds the master row for a limited event battle and a static holder of the limits applied during
 * such a battle. The row keeps reward and helper unit lists as JSON text that JsonToArray turns
 * into arrays; the static fields are shared process-wide and keep their values until something
 * assigns them again.
 */
using UnityEngine;

/// <summary>
/// マスタールーレット：イベントバトル実施期間
/// </summary>
[System.Serializable]
public class	M_EVENT_BATTLE
{
	public int		m_EventID;
	public string	m_EventType;					//	イベントの種類
	public string	m_RewardTypeJson;				//	報酬ID
	public int[]	m_RewardType;					//	報酬ID
	public int		m_UseStarNum;					//	消費するスター数
	public int		m_PowerLimitClass;				//	総合力Rank.
	public int		m_PowerLimitLevel;				//	総レベル.
	public int		m_PowerLimitSkill;				//	スキルLv総和.
	public string	m_HelpUnitTable;				//	必須ユニットリスト（助っ人含む）
	public int[]	m_HelpUnitID;					//	助っ人配置ユニットのID
	
	public int		m_HelpUnitLimitClass;			//	助っ人Rank制限.
	public int		m_HelpUnitLimitLevel;			//	助っ人Lv制限.
	public int		m_HelpUnitLimitSkill;			//	助っ人Skill制限.
	
	public int		m_HelpUnitEntryNum;				//	助っ人配置可能数.
	
	public void JsonToArray()
	{
		m_RewardType	= JsonHelper.ArryFromJson<int>( m_RewardTypeJson );
		m_HelpUnitID	= JsonHelper.ArryFromJson<int>( m_HelpUnitTable );
	}

}

/// <summary>
/// イベントバトル戦闘での制限管理データ
/// </summary>
[System.Serializable]
public class EVENT_BATTLE_LIMIT_DATA
{
	public static int	PowerLimitClass	= 0;	//	総合力Rank.
	public static int	PowerLimitLevel	= 0;	//	総レベル.
	public static int	PowerLimitSkill	= 0;	//	スキルLv総和.
	
	public static int	HelpUnitLimitClass	= 0;	//	助っ人Rank制限.
	public static int	HelpUnitLimitLevel	= 0;	//	助っ人Lv制限.
	public static int	HelpUnitLimitSkill	= 0;	//	助っ人Skill制限.
	
	public static int[] HelpUnitID;					//	助っ人配置ユニットのID
	public static bool	IsHelpUnitEnabel = false;	//	助っ人配置の可否

	public static int	BattleNum	= 0;			//	戦闘回数

	/// <summary>
	/// 対象イベントの制約を受けるかどうか
	/// </summary>
	public static bool IsLimitEnable( )
	{
		// Limits apply only in a LIMITED_EVENT battle room, and a PowerLimitLevel of zero or below
		// switches them off even there, whatever the other limit fields hold.
		if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.LIMITED_EVENT )
		{
			if( PowerLimitLevel <= 0 ) return false;
			
			return true;
		}
		
		return false;
	}
}
