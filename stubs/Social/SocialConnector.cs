// Stand-in for the SocialConnector native share plug-in: there is no share sheet here; the share
// is logged and nothing else happens.
namespace SocialConnector
{
	public static class SocialConnector
	{
		public static void Share(string text, string url)
		{
			UnityEngine.Debug.Log("[SocialConnector] share: " + text + " " + url);
		}
	}
}
