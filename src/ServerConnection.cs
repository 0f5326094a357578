#pragma warning disable 1591 // disable warnings on XML comments missing.

/// <summary>
/// Types of servers a client can be connected to.
/// </summary>
public enum ServerConnection
{
    /// <summary>The master server.</summary>
    MasterServer,

    /// <summary>A game server.</summary>
    GameServer,

    /// <summary>The name server.</summary>
    NameServer
}
