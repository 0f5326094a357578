/*
 * Internal contract for a Twitter bridge: initialisation with consumer credentials, log-in,
 * log-out, session access, email requests and composing posts.
 */
namespace TwitterKit.Internal
{
	interface ITwitter
	{
		void Init (string consumerKey, string consumerSecret);

		void LogIn ();

		void LogOut ();

		Unity.TwitterSession Session ();

		void RequestEmail (Unity.TwitterSession session);

		void Compose (Unity.TwitterSession session, string imageUri, string text, string[] hashtags);
	}
}
