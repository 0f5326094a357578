
/// <summary>
/// What a treasure capsule is opened with; sent as the TYPE of SERVER_TASK_CAPSULE.
/// </summary>
public static class PUB_CAPSULE_OPEN_TYPE
{
	public const int USE_STAR	= 0;	// スター
	public const int USE_ENERGY	= 1;	// エナジー
}
