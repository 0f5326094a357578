/*
 * Models gacha master rows, stamp reward rows and the runtime pairing of a gacha with the player's
 * block record. Rows arrive with JSON-text fields that JsonToArray must turn into arrays before
 * GetGachaNum, IsFukidashi or IsDisp index them. GACHA_DETAIL decides visibility from the time
 * window, the block's remaining count and, for PLAYOUT gachas, the remaining stamp units, and
 * offNew marks the gacha as no longer new.
 */
using System.Collections.Generic;

/// <summary>
/// マスター：ガチャ
/// </summary>
[System.Serializable]
public class M_GACHA
{
	public int				m_GachaID;
	public int				m_Sort;
	public enum eType
	{
		NORMAL = 0		,
		PICKUP			,
		PLAYOUT			,
		STAMP			,
	}
	public eType			m_GachaType;

	public int				m_ConsumeItem;
	public string			m_ConsumeNumJson = "";
	public	int[]			m_ConsumeNumArray;
	public string			m_StartDatetime;
	public string			m_EndDatetime;
	public eBlockType		m_BlockType;
	public int				m_BlockNum;
	public string			m_ApplyTypeJson = "";
	public eApplyType[]		m_ApplyTypeArray;
	public string			m_ApplyIDJson = "";
	public int[]			m_ApplyIDArray;
	public string			m_ApplyNumJson = "";
	public int[]			m_ApplyNumArray;
	public string			m_PickupIDJson = "[]";
	public int[]			m_PickupIDArray;

	public	string			m_Title_JP = "";
	public	string			m_Title_EN = "";
	public	string			m_Comment_JP = "";
	public	string			m_Comment_EN = "";

	public int				m_BonusType;
	public int				m_BonusID;
	public int				m_BonusNum;

	public void JsonToArray()
	{
		m_ConsumeNumArray	= JsonHelper.ArryFromJson<int>( m_ConsumeNumJson );
		m_ApplyTypeArray	= JsonHelper.ArryFromJson<eApplyType>( m_ApplyTypeJson );
		m_ApplyIDArray		= JsonHelper.ArryFromJson<int>( m_ApplyIDJson );
		m_ApplyNumArray		= JsonHelper.ArryFromJson<int>( m_ApplyNumJson );
		m_PickupIDArray		= JsonHelper.ArryFromJson<int>( m_PickupIDJson );
	}

	public string GetTitle() { return AppManager.Instance.GetLanguageName( this, "m_Title" ); }
	public string GetComment() { return AppManager.Instance.GetLanguageName( this, "m_Comment" ); }

	public bool IsFukidashi( int index )
	{
		// True only for a ten-count group set; a GROUP_SET entry whose amount is 11 reports 11
		// from GetGachaNum and so returns false.
		if( GetGachaNum( index ) == 10 && m_ApplyTypeArray[ index ] == eApplyType.GROUP_SET )
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Amount 11 returns 11; otherwise GROUP_SET or any amount other than 1 returns 10, so amount 5
	/// also reports 10, and only a plain amount of 1 returns 1.
	/// </summary>
	public int GetGachaNum( int index )
	{
		if( m_ApplyNumArray[ index ] == 11 )
		{
			return 11;
		}
		if( m_ApplyTypeArray[ index ] == eApplyType.GROUP_SET || m_ApplyNumArray[ index ] != 1 )
		{
			return 10;
		}
		return 1;
	}
}
//ガチャスタンプ
[System.Serializable]
public class M_GACHA_STAMP
{
	public int				m_GachaID;
	public int				m_No;
	public string			m_ApplyTypeJson = "";
	public eApplyType[]		m_ApplyTypeArray;
	public string			m_ApplyIDJson = "";
	public int[]			m_ApplyIDArray;
	public string			m_ApplyNumJson = "";
	public int[]			m_ApplyNumArray;

	public void JsonToArray()
	{
		m_ApplyTypeArray	= JsonHelper.ArryFromJson<eApplyType>( m_ApplyTypeJson );
		m_ApplyIDArray		= JsonHelper.ArryFromJson<int>( m_ApplyIDJson );
		m_ApplyNumArray		= JsonHelper.ArryFromJson<int>( m_ApplyNumJson );
	}
}
//	ガチャデータ
[System.Serializable]
public class	GACHA_DATA
{
	public M_GACHA	m_M_GACHA;
	public T_BLOCK	m_T_BLOCK;
		
	///<summary>
	///ブロックの残りを得る.
	/// </summary>
	public int GetBlockRemainCount() {
		// Zero m_BlockNum means no cap and reports 99; otherwise the used count is subtracted and
		// clamped, so BlockNum 5 with value 3 gives 2 and with value 7 gives 0.
		int	block_num = 99;
		if ( m_M_GACHA.m_BlockNum != 0 ) {
			block_num = m_M_GACHA.m_BlockNum;
			if ( m_T_BLOCK != null ) {
				block_num -= m_T_BLOCK.m_Value;
			}
			if ( block_num < 0 ) {
				block_num = 0;
			}
		}
		return block_num;
	}
	public GACHA_DATA Clone()
	{
		return Util.DeepCopy<GACHA_DATA>(this);
	}

}
[System.Serializable]
public class	GACHA_DETAIL
{
	public GACHA_DATA				m_GachaData;
	public List<M_GACHA_STAMP>		m_GachaStamp = new List<M_GACHA_STAMP>();
	public List<M_REWARD_APPLY>		m_RewardList;
	public void JsonToArray()
	{
		m_GachaData.m_M_GACHA.JsonToArray();
		foreach( M_GACHA_STAMP stamp in m_GachaStamp ) stamp.JsonToArray();
	}
	/// <summary>
	/// A gacha counts as new until its block record exists with a non-zero BlockID.
	/// </summary>
	public	bool	IsNew() {
		if ( m_GachaData.m_T_BLOCK == null ) {
			return true;
		}
		if ( m_GachaData.m_T_BLOCK.m_BlockID == 0 ) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Creates the block record if missing and stamps it with the gacha ID, which makes IsNew false
	/// unless that ID is itself 0.
	/// </summary>
	public void offNew() {
		if ( m_GachaData.m_T_BLOCK == null ) {
			m_GachaData.m_T_BLOCK = new T_BLOCK();
		}
		if ( m_GachaData.m_T_BLOCK.m_BlockID == 0 ) {
			m_GachaData.m_T_BLOCK.m_BlockID = m_GachaData.m_M_GACHA.m_GachaID;
		}
	}

	// ガチャの残回数を得る.
	public int	GetRemainCount() {
		//	MASTER のブロックが影響しないパターンは考えてないです.
		int	remain = m_GachaData.GetBlockRemainCount();
		//	残回数にスタンプを考慮する.
		if ( remain > 0 && m_GachaData.m_M_GACHA.m_GachaType == M_GACHA.eType.PLAYOUT ) {
			// The lower of block and stamp remaining wins: an uncapped 99 with 4 stamp units left
			// gives 4, and a block already at 0 skips the stamp sum.
			int stamp_remain = GetStampRemain();
			if ( stamp_remain < remain ) {
				remain = stamp_remain;
			}
		}
		return	remain;
	}

	///<summary>
	///配布期間およびブロック状況をチェックしガチャを表示するかどうか決まる.
	/// </summary>
	public bool IsDisp()
	{
		//	配布期間かどうか.
		if( ! AppDateTime.CheckInTime_FromString( m_GachaData.m_M_GACHA.m_StartDatetime, m_GachaData.m_M_GACHA.m_EndDatetime )) {
			return false;
		}

		// 残回数を確認する
		if( m_GachaData.m_M_GACHA.m_BlockType != eBlockType.NONE ) {
			// Hidden when fewer pulls remain than the first entry draws, for example 9 left
			// against a ten-count pull.
			if ( GetRemainCount() < m_GachaData.m_M_GACHA.GetGachaNum( 0 ) ) {
				return false;	//	残りがないので表示しません.
			}
		}
		else {
			//	仕様書上 BlockType が NONE でログインボーナスは無限に受け取れるはずだが.
			//	DB 上の残りが 0 ( そもそもデータはないのだ ) になるとダメなケースが発生している.
			//	アプリから送信するのを 0にしてもダメだったのでここで誤魔化しておきます.
			if ( m_GachaData.m_M_GACHA.m_GachaType == M_GACHA.eType.PLAYOUT ) {
				if ( GetRemainCount() == 0 ) {
					return false;	//	残りがないので表示しません.
				}
			}
		}
		return true;
	}

	///<summary>
	///残りのスタンプ数を得る
	/// </summary>
	public int GetStampRemain() {
		int	ret = 0;
		// Sums remaining units for UNIT rewards only; other types add nothing and an empty list
		// gives 0.
		foreach( M_REWARD_APPLY stamp in m_RewardList ) {
			if ( stamp.m_ApplyType == eApplyType.UNIT ) {
				ret += AppManager.GameData.GetUnitRemain( stamp.m_ApplyID );
			}
		}
		return	ret;
	}
}
