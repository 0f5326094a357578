/// <summary>
/// Four debug settings held by value; a default instance is all false and zero.
/// </summary>
public struct KING_DEBUG_DATA
{
    public bool m_KingOnly;
    public int m_StateMode;
    public bool m_Invincible;
    public bool m_Attack;
}
