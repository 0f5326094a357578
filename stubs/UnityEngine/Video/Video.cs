// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip): no decoding; a player is prepared at once and plays nothing (length 0).
namespace UnityEngine.Video
{
	public class VideoClip : Object { }

	public class VideoPlayer : Behaviour
	{
		public string url;
		public long frame;
		public double length { get { return 0; } }
		public bool isPrepared { get; private set; }
		public bool isPaused { get; private set; }
		public void Prepare() { isPrepared = true; }
		public void Play() { isPrepared = true; isPaused = false; }
		public void Pause() { isPaused = true; }
	}
}
