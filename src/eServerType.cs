/// <summary>
/// NUM is 12, the count of server kinds above it. Keep it last.
/// </summary>
public enum eServerType
{
	DEVELOP,
	LORRIBEX,
	MIST,
	DEMO,
	PERSON,
	STAGING,
	PTW,
	CBT,
	PROD,
	STG,
	STG_INT,
	STG_INT_DEBUG,
	NUM
}
