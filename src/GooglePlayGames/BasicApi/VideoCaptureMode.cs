/*
 * Capture modes with Unknown at -1, so File is 0 and Stream 1.
 */
namespace GooglePlayGames.BasicApi
{
	public enum VideoCaptureMode
	{
		Unknown = -1,
		File,
		Stream
	}
}
