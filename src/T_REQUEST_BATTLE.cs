/*
 * Battle request record plus helpers for two time windows. Resending a request is gated at one
 * minute after the request time, and a timeline post at ten minutes after a given time. Instance
 * methods read m_RequestDatetime; the static ones take any string that DateTime.Parse accepts.
 */
using System;

/// <summary>
/// 対戦リクエストの送信情報。
/// </summary>
[Serializable]
public class T_REQUEST_BATTLE
{
	public int m_UserID;                                // ユーザーID
    public int m_ToUserID;                              // 対戦相手
    public int m_TimeLine;                              // リクエスト時間
    public string m_RoomName = "";                      // ルーム名
	public string m_RequestDatetime;					// リクエスト登録日時（データベース側で自動作成する）

	/// <summary>リクエスト送信可否</summary>
	public bool IsRequest()
	{
		// A zero m_TimeLine allows sending without reading m_RequestDatetime. Otherwise sending is
		// allowed when AppDateTime.CheckInTime for the one-minute mark is false.
		if (m_TimeLine == 0)
		{
			return true;
		}
		return !AppDateTime.CheckInTime(null, GetRequestNextDatetime(m_RequestDatetime));
	}

	/// <summary>リクエストの残り時間を文字列で取得</summary>
	public string RemainRequestTime()
	{
		if (IsRequest())
		{
			// Placeholder shown while a request can be sent, instead of a countdown.
			return "--:--:--";
		}
		return AppDateTime.GetRemainStringL_FromString(GetRequestNextDatetimeToString(m_RequestDatetime));
	}

	/// <summary>リクエスト送信可否</summary>
	public static bool IsRequestValid(string datetime)
	{
		// Not negated, so this is the opposite of the time test in IsRequest.
		return AppDateTime.CheckInTime(null, GetRequestNextDatetime(datetime));
	}
	/// <summary>リクエストを再送信できる日時のDateTypeを取得</summary>
	public static DateTime GetRequestNextDatetime(string datetime)
	{
		DateTime time1 = DateTime.Parse(datetime);
		// A request at 12:00:00 can be resent from 12:01:00.
		time1 = time1.AddMinutes(1);
		return time1;
    }

    /// <summary>リクエストを再送信できる日時を文字列で取得</summary>
    public static string GetRequestNextDatetimeToString(string datetime)
	{
        return GetRequestNextDatetime(datetime).ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>タイムライン送信可否</summary>
    public static bool IsTimeLineValid(string datetime)
	{
		return AppDateTime.CheckInTime(null, GetTimeLineDatetime(datetime));
	}
	/// <summary>タイムラインを送信できる日時のDateTypeを取得</summary>
	public static DateTime GetTimeLineDatetime(string datetime)
	{
		DateTime time1 = DateTime.Parse(datetime);
		time1 = time1.AddMinutes(10);
		return time1;
	}
	/// <summary>タイムラインを送信できる日時を文字列で取得</summary>
	public static string GetTimeLineDatetimeToString(string datetime)
	{
		return GetTimeLineDatetime(datetime).ToString("yyyy-MM-dd HH:mm:ss");
	}
}
