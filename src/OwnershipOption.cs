/// <summary>How the ownership of a networked object may change.</summary>
public enum OwnershipOption
{
    /// <summary>
    /// Fixed is 0, so a default-initialised field means ownership cannot change.
    /// </summary>
    Fixed = 0,
    Takeover = 1,
    Request = 2,
}
