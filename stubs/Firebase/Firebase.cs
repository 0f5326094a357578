// Stand-in for the Firebase SDK (Analytics, Crashlytics, Messaging, Dynamic Links): nothing leaves
// the machine. What the game logs is written to the console; no message or token is ever delivered,
// and a link only when the game is opened from one (GAME_DYNAMIC_LINK).
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		readonly string m_Text;
		public Parameter(string parameterName, string parameterValue) { m_Text = parameterName + "=" + parameterValue; }
		public Parameter(string parameterName, long parameterValue) { m_Text = parameterName + "=" + parameterValue; }
		public override string ToString() { return m_Text; }
	}

	public static class FirebaseAnalytics
	{
		public const string EventSignUp = "sign_up";
		public const string EventTutorialBegin = "tutorial_begin";
		static bool s_Enabled = true;

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			if (s_Enabled) Debug.Log("[Firebase.Analytics] " + name + " " + string.Join<Parameter>(", ", parameters));
		}
		public static void SetUserId(string userId) { Debug.Log("[Firebase.Analytics] user " + userId); }
		public static void SetAnalyticsCollectionEnabled(bool enabled) { s_Enabled = enabled; }
	}
}

namespace Firebase.Crashlytics
{
	public static class Crashlytics
	{
		public static void SetUserId(string identifier) { Debug.Log("[Firebase.Crashlytics] user " + identifier); }
		public static void LogException(Exception exception) { Debug.Log("[Firebase.Crashlytics] " + exception); }
	}
}

namespace Firebase.Messaging
{
	public class FirebaseMessage
	{
		public string From { get; internal set; }
		public string MessageType { get; internal set; }
	}
	public class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; internal set; }
	}
	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; internal set; }
	}

	public static class FirebaseMessaging
	{
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
		public static Task SubscribeAsync(string topic) { Debug.Log("[Firebase.Messaging] subscribe " + topic); return Task.CompletedTask; }
		public static Task UnsubscribeAsync(string topic) { Debug.Log("[Firebase.Messaging] unsubscribe " + topic); return Task.CompletedTask; }
	}
}

namespace Firebase.DynamicLinks
{
	public class ReceivedDynamicLink
	{
		public Uri Url { get; internal set; }
	}
	public class ReceivedDynamicLinkEventArgs : EventArgs
	{
		public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
	}

	// The game opened from a link: the link given by GAME_DYNAMIC_LINK is raised once, to the first handler
	// that subscribes (as a link that opened the app reaches it once it listens).
	public static class DynamicLinks
	{
		static EventHandler<ReceivedDynamicLinkEventArgs> s_Received;
		static bool s_Delivered;

		public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived
		{
			add
			{
				s_Received += value;
				string link = Environment.GetEnvironmentVariable("GAME_DYNAMIC_LINK");
				if (s_Delivered || string.IsNullOrEmpty(link)) return;
				s_Delivered = true;
				s_Received(null, new ReceivedDynamicLinkEventArgs { ReceivedDynamicLink = new ReceivedDynamicLink { Url = new Uri(link) } });
			}
			remove { s_Received -= value; }
		}
	}
}
