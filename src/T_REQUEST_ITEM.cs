/*
 * Item request record with its timing rules: a request may be sent again eight hours after
 * m_RequestDatetime, and the donation period lasts three days from it. An empty m_RequestDatetime
 * means nothing was sent, so IsRequestTime and IsPeriodTime both return true. IsRequest needs both
 * an empty slot (item ID 0) and an open send time.
 */
using UnityEngine;
using System;

/// <summary>
/// アイテムリクエスト
/// </summary>
[Serializable]
public class T_REQUEST_ITEM
{
    public int m_UserID;                                // ユーザーID
    public int m_ItemID;                                // アイテムID
    public int m_TimeLine;                              // リクエスト時間
    public int m_Num;                                   // 要求数
    public int m_Value;                                 // 寄付数
    public int m_ComeBy;                                // コンプリート猶予
    public string m_RequestDatetime;                    // リクエスト登録日時（データベース側で自動作成する）

    /// <summary>カラが判定</summary>
    public bool IsRequestEmpty()
    {
        if( m_ItemID == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>リクエスト送信可否</summary>
    public bool IsRequestTime()
    {
        // 未送信
        if (string.IsNullOrEmpty(m_RequestDatetime))
        {
            return true;
        }
        // Negated: sending is open once CheckInTime for the eight-hour mark returns false.
        return !AppDateTime.CheckInTime(null, GetRequestNextDatetime(m_RequestDatetime));
    }

    /// <summary>リクエスト着信可否</summary>
    public bool IsRequest()
    {
        if ((IsRequestEmpty() && IsRequestTime()))
        {
            return true;
        }
        return false;
    }

    /// <summary>応募受付確認</summary>
    public bool IsPeriodTime()
    {
        // 未送信
        if (string.IsNullOrEmpty(m_RequestDatetime))
        {
            return true;
        }
        // Not negated, unlike IsRequestTime: the period is open while CheckInTime for the
        // three-day mark is true.
        return AppDateTime.CheckInTime(null, GetRequestPeriodDatetime(m_RequestDatetime));
    }
    /// <summary>応募受付期間を取得</summary>
    public string GetPeriodTime()
    {
        // Parses m_RequestDatetime with no empty check, so call it only after a request was sent.
        return GetRequestPeriodDatetimeToString(m_RequestDatetime);
    }

    /// <summary>リクエストの残り時間を文字列で取得</summary>
    public string RemainRequestTime()
    {
        if (IsRequestTime())
        {
            // Placeholder instead of a countdown when a request can already be sent.
            return "--:--:--";
        }
        return AppDateTime.GetRemainStringL_FromString(GetRequestNextDatetimeToString(m_RequestDatetime));
    }

    /// <summary>リクエストを再送信できる日時のDateTypeを取得</summary>
    public static DateTime GetRequestNextDatetime(string datetime)
    {
        DateTime time1 = DateTime.Parse(datetime);
        // A request at 09:30:00 can be resent at 17:30:00 the same day.
        time1 = time1.AddHours(8);  // 本番８時間
        return time1;
    }

	/// <summary>リクエストを再送信できる日時を文字列で取得</summary>
	public static string GetRequestNextDatetimeToString(string datetime)
	{
        return GetRequestNextDatetime(datetime).ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>応募受付期間（３日間）を過ぎているか</summary>
    public static DateTime GetRequestPeriodDatetime(string datetime)
    {
        DateTime time1 = DateTime.Parse(datetime);
        // Three whole days later, at the same clock time.
        time1 = time1.AddDays(3);  // 本番３日間
        return time1;
    }

    /// <summary>応募受付期間</summary>
    public static string GetRequestPeriodDatetimeToString(string datetime)
    {
        return GetRequestPeriodDatetime(datetime).ToString("yyyy-MM-dd HH:mm:ss");
    }
}
