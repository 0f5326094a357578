/*
 * Holds the status part of a server response: a status code, a message for display, a time string,
 * debug-only values and toast requests.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RESPONSE_STATUS
{
	public int statusCode;                          // ステータスコード
	public string dispMessage = "";                 // 表示メッセージ
	public string DateTime;                         // 時刻
	public int DEBUG_MODE;                          // デバッグ時のみ送られてくる
	public int CASH_CTRL_VER;                       // デバッグ時のみ送られてくる
	public int CASH_CTRL_SRC;                       // デバッグ時のみ送られてくる
	public int TIME_MAGIC;							// デバッグ時のみ送られてくる

	// サーバーからトースト表示の指示があったリスト
	public List<Menu_ToastData> ToastDataList = new List<Menu_ToastData>();
}
