using System;


/// <summary>
/// Flags enum in one byte: Game is bit 0 and Actor is bit 1, leaving six bits for any later flags.
/// </summary>
[Flags]
public enum PropertyTypeFlag : byte
{
    /// <summary>No properties, used when you don't want to return any result.</summary>
    None = 0,

    /// <summary>Used to select game properties in webhooks.</summary>
    Game = 1 << 0,

    /// <summary>Used to select actor/player properties in webhooks.</summary>
    Actor = 1 << 1,

    /// <summary>Used to select both game and actor (player) properties in webhooks.</summary>
    GameAndActor = Game | Actor
}
