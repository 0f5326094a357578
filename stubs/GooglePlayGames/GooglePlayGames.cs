// Stand-in for the Google Play Games plug-in: its platform, which signs the local player in when the
// user asks (a silent sign-in keeps what was signed in before) and out again, and the bare Google Play
// services types that the plug-in files kept in src/ name.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public void Authenticate(System.Action<bool> callback, bool silent)
		{
			if (!silent) UnityEngine.Social.localUser.authenticated = true;
			UnityEngine.Debug.Log("[PlayGamesPlatform] signed in: " + UnityEngine.Social.localUser.authenticated);
			callback(UnityEngine.Social.localUser.authenticated);
		}
		public void SignOut() { UnityEngine.Social.localUser.authenticated = false; }
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class GoogleApiClient { }
	public class PendingResult<R> { }
	public class Status { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }
	public class Stats_LoadPlayerStatsResultObject { }
}

namespace GooglePlayGames.BasicApi
{
	public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
	public class TurnBasedMatch { }
}
