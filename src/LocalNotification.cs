/*
 * Writes a would-be local notification to the Unity log, with the time it would fire, its title,
 * message and badge.
 */
using System;
using UnityEngine;

//--------------------------------------------------------------------------------
//	ローカル通知
//--------------------------------------------------------------------------------
public static class LocalNotification
{
	//	delay後に通知を予約する。この環境には端末の通知が無いのでログに残す
	public static void SendNotificationSimple( TimeSpan delay, string title, string message, int badge )
	{
		// Fire time is local now plus delay, e.g. 10:00:00 with a 90-minute delay logs 11:30:00.
		Debug.Log( "LocalNotification at " + DateTime.Now.Add( delay ).ToString( "yyyy/MM/dd HH:mm:ss" ) + " [" + title + "] " + message + " badge:" + badge );
	}
}
