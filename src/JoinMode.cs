/// <summary>
/// The byte base keeps each value in 0 to 255; values after Default are implicit (1, 2, 3), so
/// reordering changes the numbers used.
/// </summary>
public enum JoinMode : byte
{
    /// <summary>The room gets created or (re)joined normally. If the room doesn't exist, it gets created.</summary>
    Default = 0,


    /// <summary>Explicitly create the room if it doesn't exist.</summary>
    CreateIfNotExists,


    /// <summary>Join the room or rejoin it.</summary>
    JoinOrRejoin,


    /// <summary>Rejoin the room or don't join at all.</summary>
    RejoinOnly
}
