/// <summary>
/// CMS_SYSTEM の m_SystemId。ストアレビュー依頼の契機ごとの有効設定。
/// </summary>
public enum eSystemID
{
	ARENA_BATTLE_CONTINUOUS = 1,	// アリーナ連勝
	ARENA_RANKUP = 2,				// アリーナランクアップ
	STORY_CHAPTER_CLEAR = 3,		// ストーリー章クリア
}
