/*
 * Overlay states: Unknown is -1, then Shown 1 to Dismissed 4, without 0.
 */
namespace GooglePlayGames.BasicApi
{
	public enum VideoCaptureOverlayState
	{
		Unknown = -1,
		Shown = 1,
		Started = 2,
		Stopped = 3,
		Dismissed = 4
	}
}
