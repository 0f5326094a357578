/*
 * Holds a user's win points for one event, with an update time.
 */
using System;
using UnityEngine;

//イベント戦績テーブル
[Serializable]
public class T_EVENT_BATTLE
{
	public int m_EventID;		// イベントのID

	public int m_UserID;		// 実IDのみ
	public int m_WinPoint;
	public string m_Updatetime;
}
