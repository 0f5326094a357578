/// <summary>
/// Used internally by PUN when dealing with initial room-entry and room-creations.
/// </summary>
internal enum JoinType
{
    /// <summary>
    /// We'll call a server to create a new room and we'll join it.
    /// </summary>
    CreateRoom,

    /// <summary>
    /// We'll call a server to join an existing room but only if it exists.
    /// </summary>
    JoinRoom,

    /// <summary>
    /// We'll call a server to join any room but fail if there is none.
    /// </summary>
    JoinRandomRoom,

    /// <summary>
    /// We'll call a server to join or if it doesn't exist, create a room. 
    /// </summary>
    JoinOrCreateRoom,
}
