// Stand-in for Unity's Social API (UnityEngine.Social.localUser): the local user of the active platform,
// Google Play Games (stubs/GooglePlayGames), which signs it in and out.
namespace UnityEngine
{
	public static class Social
	{
		public class LocalUser
		{
			public bool authenticated { get; internal set; }
			public string id { get { return authenticated ? "local-player" : ""; } }
		}
		public static LocalUser localUser { get; } = new LocalUser();
	}
}
