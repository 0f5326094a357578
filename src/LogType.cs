/// <summary>
/// Log categories numbered 0 to 4 in declaration order; NONE is the default.
/// </summary>
public enum LogType
{
    NONE,
    DAMAGE,
    SE,
    SKILL,
    EFFECT,
};
