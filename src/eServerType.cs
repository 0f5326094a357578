/// <summary>
/// NUM is 9, the count of server kinds above it. Keep it last.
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
	NUM
}
