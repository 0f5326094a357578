/// <summary>
/// Volume groups numbered 0 to 3; VOL_NUM and its alias NUM both equal 4.
/// </summary>
public enum eVolGroup
{
	VOL_MASTER,
	VOL_BGM,
	VOL_JINGLE,
	VOL_SE,
	VOL_NUM,
	NUM = VOL_NUM
}
