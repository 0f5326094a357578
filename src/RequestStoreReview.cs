
/// <summary>
/// Queues one store review prompt and shows it later. Request keeps the first pending type until
/// CheckRequest shows and clears it. Show checks a per-type setting and the reviewed flag before
/// creating the review popup under the given node.
/// </summary>
public static class RequestStoreReview
{
	public enum eCheckType
	{
		NONE = 0,
		ARENA_BATTLE_CONTINUOUS = 0x01,
		ARENA_RANKUP			= 0x02,
		STORY_CHAPTER_CLEAR		= 0x04,
	};
	
	static eCheckType	s_CheckType = eCheckType.NONE;
	
	// チェック
	public static void Request( eCheckType type )
	{
		// 評価済み
		if ( AppPlayerPrefs.StoreReviewFlag == true )
		{
			return;
		}
	
		// Only the first request is kept; later ones are dropped until CheckRequest clears it.
		if ( s_CheckType == eCheckType.NONE )
		{
			s_CheckType = type;
		}
	}
	
	// 表示チェック
	public static void CheckRequest( UnityEngine.GameObject popupNode )
	{
		if ( s_CheckType != eCheckType.NONE )
		{
			// 表示
			Show( s_CheckType, popupNode );
			
			// リクエストクリア
			s_CheckType = eCheckType.NONE;
		}
	}
	
	public static void Show( eCheckType type, UnityEngine.GameObject popupNode )
	{
		bool isAccept = false;
		
		// NONE and unlisted values leave isAccept false, so nothing is shown.
		switch ( type )
		{
			case eCheckType.ARENA_BATTLE_CONTINUOUS:	{	isAccept = CMS_SYSTEM_DICT.Instance.IsStoreReview( (int)eSystemID.ARENA_BATTLE_CONTINUOUS );	}	break;
			case eCheckType.ARENA_RANKUP:				{	isAccept = CMS_SYSTEM_DICT.Instance.IsStoreReview( (int)eSystemID.ARENA_RANKUP );	}	break;
			case eCheckType.STORY_CHAPTER_CLEAR:		{	isAccept = CMS_SYSTEM_DICT.Instance.IsStoreReview( (int)eSystemID.STORY_CHAPTER_CLEAR );	}	break;
		}
		
		// この実績の判定を行わない
		if ( isAccept == false )
		{
			UnityEngine.Debug.Log( "Skip store review" );
			return;
		}
		
		// 評価済み
		if ( AppPlayerPrefs.StoreReviewFlag == true )
		{
			UnityEngine.Debug.Log( "Skip store review(was reviewed)" );
			return;
		}
		
		UnityEngine.GameObject instBarrier = Menu_PopupWindowBase.CreatePrefab( popupNode, "Menu_ReviewWindow");
        instBarrier.GetComponent<Menu_ReviewWindow>().Setup( type );
	}
}
