
/// <summary>
/// Arena rank ids named in code. Ranks up to TRIDENT (1 and 2) have no ranking.
/// </summary>
public enum eArenaRank
{
	ARENA_RANK_TRIDENT = 2,
}
