/// <summary>
/// Byte-backed with implicit values 0, 1 and 2 in declaration order, so the order must stay as it
/// is.
/// </summary>
public enum MatchmakingMode : byte
{
    /// <summary>Fills up rooms (oldest first).</summary>
    FillRoom,

    /// <summary>Distributes players across available rooms sequentially but takes filter into account.</summary>
    SerialMatching,

    /// <summary>Joins a (fully) random room. Expected properties must match but aside from this, any available room might be selected.</summary>
    RandomMatching
}
