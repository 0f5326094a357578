/// <summary>
/// セリフ実行タイプ
/// </summary>
public enum SERIF_EXEC_TYPE
{
    NONE = 0,

    /// <summary>
    /// Members after NONE are numbered implicitly from 1, so START is 1, PUT_UNIT 12 and TIME 13,
    /// and inserting a line renumbers every member below it.
    /// </summary>
    START,
    LABEL_END,
    TARGET_HP,
    TARGET_DEAD,
    GIMMICK_START,
    BOSS_ESCAPE,
    BOSS_DEAD,
    BOSS_COUNT,
    DEATH_TIME,
    TIME_COUNT,
    TARGET_FIELD_UNIT,
    PUT_UNIT,

    TIME,

};
