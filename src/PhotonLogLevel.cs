/// <summary>Amount of logging output.</summary>
public enum PhotonLogLevel
{
    /// <summary>
    /// Ordered by verbosity, so a level can be compared with less-than or greater-than checks.
    /// </summary>
    ErrorsOnly = 0,
    Informational = 1,
    Full = 2,
}
