// Stand-in for the Google Play Games plug-in and Google Play services types that the plug-in files
// kept in src/ name. Nothing signs in: these are the bare types, with no service behind them.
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
