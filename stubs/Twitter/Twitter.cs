// Stand-in for Twitter Kit for Unity (TwitterKit.Unity) and the Twity client: no Twitter account
// is reachable. There is no saved session, sign-in answers failure and every API request answers
// failure, through the callers' own failure branches.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TwitterKit.Unity
{
	public class AuthToken
	{
		public string token, secret;
	}

	public class TwitterSession
	{
		public AuthToken authToken;
		public string userName;
	}

	public class ApiError
	{
		public int code;
		public string message;
	}

	public static class Twitter
	{
		public static TwitterSession Session { get { return null; } }
		public static void Init() { }
		public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
		{
			Debug.Log("[Twitter] not signed in: no Twitter account here");
			failureCallback(new ApiError { code = -1, message = "not signed in" });
		}
		public static void LogOut() { }
	}
}

namespace TwitterKit.Unity.Settings
{
	public static class TwitterSettings
	{
		public static string ConsumerKey { get { return ""; } }
		public static string ConsumerSecret { get { return ""; } }
	}
}

namespace Twity
{
	public static class Oauth
	{
		public static string consumerKey, consumerSecret, accessToken, accessTokenSecret;
	}

	public static class Client
	{
		public static IEnumerator Get(string APIPath, Dictionary<string, string> APIParams, Action<bool, string> callback)
		{
			yield return null;
			Debug.Log("[Twity] " + APIPath + ": not signed in");
			callback(false, "not signed in");
		}
	}
}
