/// <summary>
/// Names for DisposeType values: DISPOSE is a unit of the deck.
/// </summary>
public static class eUnitDisposeType
{
	public const DisposeType DISPOSE = DisposeType.DECK;
}
