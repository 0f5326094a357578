/*
 * Hooks Firebase Messaging into the game. Start registers token and message callbacks, subscribes
 * to the topic for the current server type and marks the component initialised. OnDestroy removes
 * the callbacks only if they were added. A new token is sent to user data once a user ID exists.
 * Ordinary messages trigger a network check.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase.Messaging;

public class FirebaseNotificationReceiver : MonoBehaviour
{
	private bool isInit = false;

	public static async Task Subscribe()
	{
		// The topic name is "/topics/" plus the current server type.
		await FirebaseMessaging.SubscribeAsync("/topics/" + AppConfig.cServerType);
		Debug.Log("[FirebaseNotificationReceiver] Subscribe Topics");
	}
	/// <summary>
	/// Leaves the topic of an earlier server type, matching the name Subscribe builds.
	/// </summary>
	public static async Task Unsubscribe(eServerType prevServerType)
	{
		await FirebaseMessaging.UnsubscribeAsync("/topics/" + prevServerType);
		Debug.Log("FirebaseNotificationReceiver] Unsubscribe Topics");
	}

	private void Start()
	{
		// スクリプト有効時にコールバック用デリゲートを登録
		FirebaseMessaging.TokenReceived += OnTokenReceived;
		FirebaseMessaging.MessageReceived += OnMessageReceived;

		Debug.Log("[FirebaseNotificationReceiver] Add callbacks.");

		// Runs on the thread pool without being awaited, so Start finishes before the subscription
		// does.
		Task.Run(Subscribe);

		// Guards OnDestroy so it removes only callbacks this Start added.
		isInit = true;
	}
	
	private void OnDestroy()
	{
		if (isInit)
		{
			// スクリプト破棄時にコールバック用デリゲートを破棄
			FirebaseMessaging.TokenReceived -= OnTokenReceived;
			FirebaseMessaging.MessageReceived -= OnMessageReceived;

			Debug.Log("[FirebaseNotificationReceiver] Remove callbacks.");
		}
	}

	private void OnTokenReceived(object sender, TokenReceivedEventArgs token)
	{
		Debug.Log("[FirebaseNotificationReceiver] Received Registration Token.");
		//トークン受信処理を実行
		StartCoroutine(UpdateFireBaseToken(token.Token));
	}

	private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
	{
		Debug.Log("[FirebaseNotificationReceiver] Received a new message from: " + e.Message.From);

		switch (e.Message.MessageType)
		{
		case "deleted_messages":
			Debug.Log("[FirebaseNotificationReceiver] Deleted messages.");
			break;
		case "send_error":
			Debug.LogError("[FirebaseNotificationReceiver] Send error.");
			break;
		default:
				Debug.LogFormat("[FirebaseNotificationReceiver] MessageReceived");
				//現在ゲーム中の場合はユーザーデータを取得
				AppManager.Server.NetwarkCheckTimeCall(1.0f);
				break;
		}
	}

	private IEnumerator UpdateFireBaseToken(string token)
	{
		//ユーザーデータロード完了まで待機
		yield return new WaitWhile(() => { return AppManager.UserData.m_UserID == 0; });
		AppManager.UserData.SendFirebaseTokenID(token);

		Debug.Log("[FirebaseNotificationReceiver] Firebae token updated.");
		yield return null;
	}
}
