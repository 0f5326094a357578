using System;

/// <summary>
/// ユーザーデータ：NPC (CPU opponent sent by the server for AI battles)
/// </summary>
[Serializable]
public class T_NPC_DATA
{
	public T_USER_PROFILE	m_T_USER_PROFILE;		// プロフィール
	public T_ARENA_RANK		m_T_ARENA_RANK;			// ランク
	public int				m_ArenaPoint;			// アリーナポイント
	public T_UNIT_DATA[]	m_KGH;					// キング、ガード、ヒーラーの順
	public T_UNIT_DATA[]	m_Deck;					// デッキユニット
}
