// Stand-in for Unity's Social API (UnityEngine.Social.localUser): there is no social platform, so the local user is never authenticated.
namespace UnityEngine
{
	public static class Social
	{
		public class LocalUser { public bool authenticated { get { return false; } } }
		public static LocalUser localUser { get; } = new LocalUser();
	}
}
