/*
 * Describes event banners by a display bit mask and up to four datetime strings that split time
 * into coming-soon, open and ended windows, plus a flat record that carries a state value beside
 * the banner's IDs.
 */
using System;
using UnityEngine;

//マスター：イベントバナー
[System.Serializable]
public class M_EVENT_BANNER
{
	public int			m_ID;						//-- ステージ No
	public int			m_SubID;					//-- サブ ID
	public string		m_BannerLink;				//-- バナーが参照するイベント

	public string		m_ComingSoonDatetime;		//-- 掲載期間（先に宣伝しておきたい場合）
	public string		m_StartDatetime;			//-- 開催期間（イベント中のバナー）
	public string		m_EndDatetime;          	//-- 終了期間（終わった後にも見せたいバナー）=消去期間
	public string		m_ErasingDatetime;      	//                                   =掲載期間

	public int			m_Priority;					//表示優先度
	public int			m_ViewBitFlag;				//表示箇所（BIT毎）

	public  enum	eState
	{
		NONE	= 0  ,
		COMING_SOON	,
		OPEN		,
		END
	}

	//	現在、解放されているかどうか
	public bool IsOpen()
	{
		return AppDateTime.CheckInTime_FromString( m_StartDatetime , m_EndDatetime );
	}

	//指定箇所にて表示するかどうかのチェック。
	public bool IsViewFlag( int bitNo )
	{
		// With m_ViewBitFlag 5 (binary 101), bitNo 2 gives mask 4 and returns true, while bitNo 1
		// gives mask 2 and returns false.
		if( (m_ViewBitFlag & (1 << bitNo)) == 0 ) return false;

		return true;
	}

	//現在の状態を取得する。
	public eState GetTimeState()
	{
		// Windows are tried in order and the first hit wins; the coming-soon and ended windows are
		// skipped when their opening or closing string is null or empty, and a time outside every
		// window gives NONE.
		if (( ! string.IsNullOrEmpty( m_ComingSoonDatetime ))
		&&  ( AppDateTime.CheckInTime_FromString( m_ComingSoonDatetime , m_StartDatetime )))	return eState.COMING_SOON;

		if( AppDateTime.CheckInTime_FromString( m_StartDatetime , m_EndDatetime ))			return eState.OPEN;

		if (( ! string.IsNullOrEmpty( m_ErasingDatetime ))
		&&  ( AppDateTime.CheckInTime_FromString( m_EndDatetime , m_ErasingDatetime )))		return eState.END;

		return eState.NONE;
	}
}

/// <summary>
/// 応用バナー
/// </summary>
[System.Serializable]
public class M_EVENT_BANNER_PLUS
{
	public int			m_ID;						//-- ステージ No
	public int			m_SubID;					//-- サブ ID
	public string		m_BannerLink;				//-- バナーが参照するイベント
	public int			m_State; //M_EVENT_BANNER.GetTimeState()と一緒
	public int			m_SubState;  //存在することと期間の中か
}
