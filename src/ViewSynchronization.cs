/// <summary>
/// Four synchronization modes, from Off at 0 to UnreliableOnChange at 3.
/// </summary>
public enum ViewSynchronization
{
	Off,
	ReliableDeltaCompressed,
	Unreliable,
	UnreliableOnChange
}
