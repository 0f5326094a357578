/// <summary>
/// Apply targets with spaced codes; UNIT is 20 and UNIT_CLASS is 21.
/// </summary>
public enum eApplyType
{
	NONE = 0,
	ITEM = 10,
	UNIT = 20,
	UNIT_CLASS = 21,
	EMBLEM = 30,
	GROUP_SET = 100,
	GROUP_RANDOM = 200
}
