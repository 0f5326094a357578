/// <summary>
/// Value 1 is skipped, so SqlLobby is 2 and AsyncRandomLobby is 3; the numbers are fixed and must
/// not be renumbered.
/// </summary>
public enum LobbyType : byte
{
    /// <summary>This lobby is used unless another is defined by JoinRandom or CreateRoom.</summary>
    Default = 0,


    /// <summary>This lobby works like default, except that JoinRandom also sends the expectedRoomProperties and expectedMaxPlayers to matchmake.</summary>
    SqlLobby = 2,


    /// <summary>This lobby type lists rooms like Default but JoinRandom has random approach.</summary>
    AsyncRandomLobby = 3,
}
