/// <summary>
/// Others is 0, so an unset byte sends to everyone except this client.
/// </summary>
public enum ReceiverGroup : byte
{
    /// <summary>Default value. Sends to all other players but not this client.</summary>
    Others = 0,

    /// <summary>Sends to all players including this client.</summary>
    All,
    
    /// <summary>Sends only to the room's master client.</summary>
    MasterClient,
}
