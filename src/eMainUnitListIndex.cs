/// <summary>
/// Index of a main unit in the main unit list, the eMainUnit order: king, healer, tank (guard).
/// </summary>
public static class eMainUnitListIndex
{
	public const eMainUnit KING = eMainUnit.King;
	public const eMainUnit HEALER = eMainUnit.Healer;
	public const eMainUnit TANK = eMainUnit.Guard;
}
