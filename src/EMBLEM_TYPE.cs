
/// <summary>
/// Emblem kind (M_EMBLEM.m_Type); also the plate index of Menu_EmblemIndex. Kinds 1 to 4 are
/// listed after EXTRA.
/// </summary>
public enum EMBLEM_TYPE
{
	EXTRA = 0,
}
