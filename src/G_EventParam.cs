/*
 * Provides shared helpers for a Unity game. AppDateTime keeps a server-synchronised clock and
 * builds date checks and localized time strings from it. StageGimmick and AppGlobalParam hold
 * tuning and debug settings as plain mutable fields. AppInput tracks one mouse or touch gesture,
 * and AndroidBackFunc pairs a GameObject with a callback. The clock works by anchoring:
 * SetDateTime stores a parsed server time with Time.realtimeSinceStartup, and every helper that
 * compares against the present goes through GetNow, which adds the real seconds elapsed since that
 * anchor. AppInput's Update must run once per frame to step its NONE, START, MOVE, END state
 * machine, convert pointer positions into a fixed base-resolution space and classify a quick
 * release as a flick, which callers read through the Is and Get methods.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//=============================================================================
// 日付処理
//=============================================================================
public static class AppDateTime
{
    //-------------------------------------------------------------------------
    // グローバル変数
    //-------------------------------------------------------------------------
    static private System.DateTime m_ReferenceDateTime; // 基準日時

    /// <summary>
    /// Server time captured at the last successful SetDateTime; m_RealtimeSinceStartup records
    /// Time.realtimeSinceStartup at that same moment, so GetNow can advance this value by the real
    /// seconds elapsed since then.
    /// </summary>
    static private System.DateTime m_DateTime;          // サーバ日時
    static private float m_RealtimeSinceStartup;        // RealTimeでのゲーム起動からの経過時間

    /// <summary>
    /// Until SetDateTime succeeds, the anchor is DateTime's default value with an elapsed base of
    /// 0, so GetNow returns year 0001 plus the seconds since startup.
    /// </summary>
    static AppDateTime()
    {
        //基準データ
        m_ReferenceDateTime = System.DateTime.Parse("2017/1/1");

        //基準データ
        m_DateTime = new System.DateTime();

        //起動からの経過時間
        m_RealtimeSinceStartup = 0;

        // ローカルのタイムゾーンを取得
        System.TimeZoneInfo localZone = System.TimeZoneInfo.Local;
        // The local zone is only logged; nothing else here reads it, and GetNow applies no zone
        // conversion.
        Debug.Log("標準表示名: " + localZone.StandardName);

    }

    //-------------------------------------------------------------------------
    // サーバから日付データを受け取る
    //-------------------------------------------------------------------------
    static public void SetDateTime(string dateTimeStr)
    {
        // A null or empty string leaves the previous anchor untouched rather than resetting it; a
        // non-empty string that DateTime.Parse cannot read throws before either field changes.
        if (!string.IsNullOrEmpty(dateTimeStr))
        {
            // Both fields are written together so the elapsed offset used in GetNow starts at zero
            // from the moment this server value arrived.
            m_DateTime = System.DateTime.Parse(dateTimeStr);

            //起動からの経過時間
            m_RealtimeSinceStartup = Time.realtimeSinceStartup;
        }

    }

    //-------------------------------------------------------------------------
    // サーバから受け取った日付と現地時間
    //-------------------------------------------------------------------------
    static public System.DateTime GetNow()
    {
        // Example: a server time of 12:00:00 received when realtimeSinceStartup was 100 gives
        // 12:01:30 once it reads 190. realtimeSinceStartup is not scaled by Time.timeScale, so
        // changing game speed does not skew this clock.
        return m_DateTime.AddSeconds(Time.realtimeSinceStartup - m_RealtimeSinceStartup);
    }

    //-------------------------------------------------------------------------
    // サーバから受け取った日付と現地時間
    //-------------------------------------------------------------------------
    static public string GetNowToString()
    {
        // Hyphenated 24-hour layout such as 2017-03-05 14:07:09, the same layout
        // CalcDateTime_ResetDay returns.
        return GetNow().ToString("yyyy-MM-dd HH:mm:ss");
    }

    //-------------------------------------------------------------------------
    // サーバから受け取った日付と現地時間
    //-------------------------------------------------------------------------
    static public string GetNowToStringWeek()
    {
        // Same as GetNowToString with the current culture's abbreviated day name inserted in
        // parentheses.
        return GetNow().ToString("yyyy-MM-dd(ddd) HH:mm:ss");
    }

    //-------------------------------------------------------------------------
    // デイリー日付を取得
    //-------------------------------------------------------------------------
    static public System.DateTime GetDaily()
    {
        // Shifts the clock back four hours, so a time between midnight and 04:00 still falls on
        // the previous calendar date; for example, 03:30 on the 5th reports a date of the 4th.
        return GetNow().AddHours(-4);
    }

    //-------------------------------------------------------------------------
    // 基準日時
    //-------------------------------------------------------------------------
    static public System.DateTime GetReference()
    {
        // Fixed 2017-01-01 set in the static constructor; GetReferenceTimeSpan measures from it.
        return m_ReferenceDateTime;
    }

    //-------------------------------------------------------------------------
    // 日時
    //-------------------------------------------------------------------------
    static public string DateTimeToString(System.DateTime dateTime)
    {
        // Slash-separated layout, unlike the hyphenated one used by GetNowToString.
        return dateTime.ToString("yyyy/MM/dd HH:mm:ss");
    }

    //-------------------------------------------------------------------------
    // 日時
    //-------------------------------------------------------------------------
    static public long DateTimeToLongTime(System.DateTime dateTime)
    {
        long time = 0; // result

        // Packs each field into two decimal digits after the year, so 2017-01-02 03:04:05 becomes
        // 20170102030405. The 100L literals keep every step in long, because the finished 14-digit
        // value does not fit in an int.
        time = ((dateTime.Year * 100L + dateTime.Month) * 100L + dateTime.Day) * 100L + dateTime.Hour;
        time = (time * 100L + dateTime.Minute) * 100L + dateTime.Second;

        return time;
    }

    //-------------------------------------------------------------------------
    // 日時
    //-------------------------------------------------------------------------
    static public System.DateTime LongTimeToDateTime(long longTime)
    {
        // Unpacks the form made by DateTimeToLongTime by peeling two digits at a time from the
        // right: seconds, minutes, hours, day, month, then four digits of year.
        int temp; // working
        int second;
        int minute;
        int hour;
        int day;
        int month;
        int year;

        // Example: 20170102030405 % 100 gives 5 seconds and leaves 201701020304 for the next step.
        temp = (int)(longTime % 100L);
        longTime /= 100L;
        second = temp;

        temp = (int)(longTime % 100L);
        longTime /= 100L;
        minute = temp;

        temp = (int)(longTime % 100L);
        longTime /= 100L;
        hour = temp;

        temp = (int)(longTime % 100L);
        longTime /= 100L;
        day = temp;

        temp = (int)(longTime % 100L);
        longTime /= 100L;
        month = temp;

        // Year takes four digits, and anything above them is dropped by the modulo; an
        // out-of-range part such as month 13 makes the DateTime constructor throw.
        temp = (int)(longTime % 10000L);
        longTime /= 10000L;
        year = temp;

        return new System.DateTime(year, month, day, hour, minute, second);
    }

    //-------------------------------------------------------------------------
    // 日付差
    //-------------------------------------------------------------------------
    static public System.TimeSpan GetTimeSpan(System.DateTime dateTime)
    {
        // Positive when dateTime lies in the past relative to GetNow and negative when it is still
        // ahead; the Remain and Before formatters depend on this sign.
        return GetNow() - dateTime;
    }

    //-------------------------------------------------------------------------
    // 基準日付差
    //-------------------------------------------------------------------------
    static public System.TimeSpan GetReferenceTimeSpan()
    {
        // Time elapsed from 2017-01-01 up to the synchronised now.
        return GetTimeSpan(GetReference());
    }

    //-------------------------------------------------------------------------
    //  日付差
    //-------------------------------------------------------------------------
    static public System.TimeSpan GetTimeSpan_FromString(string datetimeStr)
    {
        // Throws if the string cannot be parsed; unlike the range helpers, this method has no
        // empty-string guard.
        System.DateTime targetDateTime = System.DateTime.Parse(datetimeStr);

        return GetTimeSpan(targetDateTime);
    }

    //-------------------------------------------------------------------------
    // 時間内かチェック
    //-------------------------------------------------------------------------
    static public bool CheckInTime(System.DateTime? startDatetime, System.DateTime? endDatetime)
    {
        // Read once so that both bounds compare against the same instant.
        System.DateTime time = GetNow();

        // A null bound is open; with both bounds null, the result is true.
        if (null != startDatetime)
        {
            // Bounds are inclusive: now equal to start or to end still counts as inside the range.
            if (startDatetime > time)
            {
                return false;
            }
        }
        if (null != endDatetime)
        {
            if (endDatetime < time)
            {
                return false;
            }
        }

        return true;
    }

    //-------------------------------------------------------------------------
    // Unix時刻の取得
    //-------------------------------------------------------------------------
    static public uint GetUnixTime(System.DateTime dateTime)
    {
        // Ticks are 100 ns, so dividing the difference by 10,000,000 gives whole seconds. Both
        // values are compared as raw ticks with no time-zone conversion, and the result is cast to
        // uint.
        uint time =  (uint)((dateTime.Ticks - System.DateTime.Parse("1970-01-01 00:00:00").Ticks) / 10000000);

        return time;
    }

    //-------------------------------------------------------------------------
    // 日時
    //-------------------------------------------------------------------------
    static public uint GetUnixTime_FromString(string datetimeStr)
    {
        System.DateTime targetDateTime = System.DateTime.Parse(datetimeStr);

        return GetUnixTime(targetDateTime);
    }

    //-------------------------------------------------------------------------
    // 時間内かチェック
    //-------------------------------------------------------------------------
    static public bool CheckInTime_FromString(string startDatetimeStr, string endDatetimeStr = null)
    {
        // Null or empty strings become open bounds, so passing only a start checks only that now
        // has reached that start.
        System.DateTime? startDatetime = null;
        System.DateTime? endDatetime = null;
        if (! string.IsNullOrEmpty(startDatetimeStr))
        {
            startDatetime = System.DateTime.Parse(startDatetimeStr);
        }
        if (!string.IsNullOrEmpty(endDatetimeStr))
        {
            endDatetime = System.DateTime.Parse(endDatetimeStr);
        }

        // Delegates after parsing so both overloads share the same inclusive bound logic.
        return CheckInTime(startDatetime, endDatetime);
    }

    //-------------------------------------------------------------------------
    // 期間文字列
    //-------------------------------------------------------------------------
    static public string GetTimeRangeString(System.DateTime? startDatetime, System.DateTime? endDatetime)
    {
        // Examples: both dates give "01/02 03:04 ～ 01/05 18:00", only a start gives "01/02 03:04
        // ～", only an end gives "～ 01/05 18:00", and neither gives an empty string.
        string str = "";

        if (null != startDatetime)
        {
            str += startDatetime.Value.ToString("MM/dd HH:mm");
            str += " ～";
        }
        if (null != endDatetime)
        {
            // An empty string at this point means no start was written, so the tilde goes before
            // the end time instead of after a start.
            if (string.IsNullOrEmpty(str))
            {
                str += "～ ";
            }
            else
            {
                str += " ";
            }
            str += endDatetime.Value.ToString("MM/dd HH:mm");
        }

        return str;
    }

    //-------------------------------------------------------------------------
    // 期間文字列
    //-------------------------------------------------------------------------
    static public string GetTimeRangeString_FromString(string startDatetimeStr, string endDatetimeStr)
    {
        // Uses the same mapping from empty string to open bound as CheckInTime_FromString.
        System.DateTime? startDatetime = null;
        System.DateTime? endDatetime = null;
        if (!string.IsNullOrEmpty(startDatetimeStr))
        {
            startDatetime = System.DateTime.Parse(startDatetimeStr);
        }
        if (!string.IsNullOrEmpty(endDatetimeStr))
        {
            endDatetime = System.DateTime.Parse(endDatetimeStr);
        }

        return GetTimeRangeString(startDatetime, endDatetime);
    }

    //-------------------------------------------------------------------------
    // 経過時間 Short
    //-------------------------------------------------------------------------
    static public string GetRemainStringS(System.TimeSpan timeSpan)
    {
        string str = "";
        // timeSpan is now minus target, so negating it turns a future target into a positive
        // remaining amount; the int casts truncate toward zero.
        int seconds = -(int)timeSpan.TotalSeconds;
        int minutes = -(int)timeSpan.TotalMinutes;

        // A target already passed yields negative seconds, which are shown as 0.
        if (seconds < 0)
        {
            seconds = 0;
        }

        //残り時間(分)
        if (minutes > 0)
        {
            // Whole minutes are shown once at least one remains. With 90 s left, minutes is 1 and
            // the minutes text shows 1; with 30 s left, minutes is 0 and the seconds text shows
            // 30; a passed target shows 0 seconds.
            str = string.Format(M_MESSAGE_MULTI_DICT.GetText("timeCom_Remain_Minutes"), minutes);
        }
        //残り時間(秒)
        else
        {
            str = string.Format(M_MESSAGE_MULTI_DICT.GetText("timeCom_Remain_Seconds"), seconds);
        }

        return str;
    }

    //-------------------------------------------------------------------------
    // 経過時間 Short
    //-------------------------------------------------------------------------
    static public string GetRemainStringS_FromString(string datetimeStr)
    {
        System.TimeSpan timeSpan = GetTimeSpan_FromString(datetimeStr);

        return GetRemainStringS(timeSpan);
    }

    //-------------------------------------------------------------------------
    // 経過時間 Short
    //-------------------------------------------------------------------------
    static public string GetBeforStringS(System.TimeSpan timeSpan)
    {
        string str = "";
        // Unlike GetRemainStringS, the span is not negated, so this counts time since a past
        // target; it still formats through the same timeCom_Remain_ message keys.
        int seconds = (int)timeSpan.TotalSeconds;
        int minutes = (int)timeSpan.TotalMinutes;

        if (seconds < 0)
        {
            seconds = 0;
        }

        //経過時間(分)
        if (minutes > 0)
        {
            str = string.Format(M_MESSAGE_MULTI_DICT.GetText("timeCom_Remain_Minutes"), minutes);
        }
        //経過時間(秒)
        else
        {
            str = string.Format(M_MESSAGE_MULTI_DICT.GetText("timeCom_Remain_Seconds"), seconds);
        }

        return str;
    }

    //-------------------------------------------------------------------------
    // 経過時間 Short
    //-------------------------------------------------------------------------
    static public string GetBeforStringS_FromString(string datetimeStr)
    {
        System.TimeSpan timeSpan = GetTimeSpan_FromString(datetimeStr);

        return GetBeforStringS(timeSpan);
    }

    //-------------------------------------------------------------------------
    // 経過時間 Long
    //-------------------------------------------------------------------------
    static public string GetRemainStringL(System.TimeSpan timeSpan)
    {
        // Negated as in GetRemainStringS, so a future target passes positive minutes and seconds
        // to GetMakeTimeString.
        return GetMakeTimeString("Remain", -(int)timeSpan.TotalMinutes, -(int)timeSpan.TotalSeconds);
    }

    //-------------------------------------------------------------------------
    // 経過時間 Long
    //-------------------------------------------------------------------------
    static public string GetBeforeStringL(System.TimeSpan timeSpan)
    {
        // Passed unchanged, so a past target gives positive values; the key argument makes
        // GetMakeTimeString look up the timeCom_Before_ entries.
        return GetMakeTimeString("Before", (int)timeSpan.TotalMinutes, (int)timeSpan.TotalSeconds);
    }

    //-------------------------------------------------------------------------
    // 経過時間 Long
    //-------------------------------------------------------------------------
    static public string GetMakeTimeString(string key, int minutes, int seconds)
    {
        // Builds the message key from timeCom_, the key argument and a unit suffix, so each key
        // looks up its own Seconds, Minutes, Hours and Days entries in M_MESSAGE_MULTI_DICT.
        string str = "";

        //数値調整
        {
            // Negative seconds mean a target on the opposite side of now; they clamp to 0 and so
            // always land in the seconds branch.
            if (seconds < 0)
            {
                seconds = 0;
            }
        }

        // Derived from minutes only. Minutes, with a capital M, is the leftover within the hour
        // and is used only by the hours text.
        int hours = minutes / 60; //時間
        int Minutes = minutes % 60; //分
        int days = hours / 24; //日

        //残り時間(秒)
        if (seconds < 60)
        {
            // Branches are tested by size: under a minute shows seconds, under an hour shows
            // minutes, under a day shows hours plus leftover minutes, and anything else shows
            // whole days. Example: minutes 150 and seconds 9000 give hours 2, Minutes 30 and days
            // 0, so the hours text shows 2 and 30; minutes 3000 gives days 2.
            str = string.Format(M_MESSAGE_MULTI_DICT.GetText("timeCom_"+ key + "_Seconds"), seconds);
        }
        //残り時間(分)
        else if (minutes < 60)
        {
            str = string.Format(M_MESSAGE_MULTI_DICT.GetText("timeCom_" + key + "_Minutes"), minutes);
        }
        else if (days == 0)
        {
            str = string.Format(M_MESSAGE_MULTI_DICT.GetText("timeCom_" + key + "_Hours"), hours, Minutes);
        }
        else
        {
            str = string.Format(M_MESSAGE_MULTI_DICT.GetText("timeCom_" + key + "_Days"), days);
        }

        return str;
    }

    //-------------------------------------------------------------------------
    // 経過時間 Long
    //-------------------------------------------------------------------------
    static public string GetRemainStringL_FromString(string datetimeStr)
    {
        System.TimeSpan timeSpan = GetTimeSpan_FromString(datetimeStr);

        return GetRemainStringL(timeSpan);
    }

    //-------------------------------------------------------------------------
    // 経過時間 Long
    //-------------------------------------------------------------------------
    static public string GetBeforeStringL_FromString(string datetimeStr)
    {
        System.TimeSpan timeSpan = GetTimeSpan_FromString(datetimeStr);

        return GetBeforeStringL(timeSpan);
    }

    //-------------------------------------------------------------------------
    // 経過時間 Long
    //-------------------------------------------------------------------------
    static public string GetRemainStringPack_FromString(string title_label, string datetimeStr, string finish_label)
    {
        // Combines an optional title label with a countdown to datetimeStr.
        System.TimeSpan timeSpan = GetTimeSpan_FromString(datetimeStr);

        string str = "";
        if (!string.IsNullOrEmpty(title_label))
        {
            str = M_MESSAGE_MULTI_DICT.GetText(title_label);
        }

        // まだ開始していない
        if (timeSpan.TotalMinutes < 0)
        {
            // TotalMinutes below zero means the target is still ahead, so the remaining time
            // follows the title.
            str += GetRemainStringL(timeSpan);
        }
        else
        {
            // 期間終了表示がある
            if (!string.IsNullOrEmpty(finish_label))
            {
                // This is an assignment, not an append: once the target has passed, the finish
                // text replaces the title entirely.
                str = M_MESSAGE_MULTI_DICT.GetText(finish_label);
            }
            else
            {
                // Without a finish label, a passed target is formatted as a countdown whose
                // negated values clamp to 0, which gives the zero-seconds text.
                str += GetRemainStringL(timeSpan);
            }
        }

        return str;
    }

    //-------------------------------------------------------------------------
    // 経過時間 Long
    //-------------------------------------------------------------------------
    static public string GetBeforeStringPack_FromString(string title_label, string datetimeStr, string finish_label)
    {
        // Mirrors GetRemainStringPack_FromString, but shows elapsed time since datetimeStr.
        System.TimeSpan timeSpan = GetTimeSpan_FromString(datetimeStr);

        string str = "";
        if (!string.IsNullOrEmpty(title_label))
        {
            str = M_MESSAGE_MULTI_DICT.GetText(title_label);
        }

        // 終わっている
        if (timeSpan.TotalMinutes > 0)
        {
            // Only a span greater than zero minutes counts as passed; a target exactly at now
            // takes the else branch.
            str += GetBeforeStringL(timeSpan);
        }
        else
        {
            // 期間終了表示がある
            if (!string.IsNullOrEmpty(finish_label))
            {
                // As in the Remain variant, the finish text replaces the title rather than being
                // appended to it.
                str = M_MESSAGE_MULTI_DICT.GetText(finish_label);
            }
            else
            {
                // A future target gives negative values that clamp to 0, so this appends the
                // zero-seconds text after the title.
                str += GetBeforeStringL(timeSpan);
            }
        }

        return str;
    }

    //-------------------------------------------------------------------------
    // ログインボーナス期間ラベル作成
    //-------------------------------------------------------------------------
    static public string GetLoginBonusPeriod(string startTime, string endTime)
    {
        // The format text receives start month, start day, end month and end day as four integer
        // arguments.
        string format = M_MESSAGE_MULTI_DICT.GetText("mesLogin_Bonus_period");

        // A missing date falls back to a fixed string, so the split below still finds month and
        // day fields.
        string st = string.IsNullOrEmpty(startTime) ? "9999-12-31 04:00:00" : startTime;
        string et = string.IsNullOrEmpty(endTime) ? "9999-12-31 04:00:00" : endTime;

        // Splitting on hyphen and space turns "2017-03-05 04:00:00" into year, month, day and time
        // parts, so indexes 1 and 2 give 3 and 5 once int.Parse drops the leading zeros. The input
        // must therefore be in hyphenated year-month-day form.
        string[] base_st = st.Split('-', ' ');
        string[] base_ed = et.Split('-', ' ');
        return string.Format(format, int.Parse(base_st[1]), int.Parse(base_st[2]), int.Parse(base_ed[1]), int.Parse(base_ed[2]));
    }

    //-------------------------------------------------------------------------
    // 曜日取得
    //-------------------------------------------------------------------------
    static public int GetDayOfWeek(string startTime)
    {
        string st = string.IsNullOrEmpty(startTime) ? "9999-12-31 04:00:00" : startTime;

        string[] base_st = st.Split('-', ' ');
        // Only the date part is used; the time after the space is ignored.
        System.DateTime dt = new System.DateTime(int.Parse(base_st[0]), int.Parse(base_st[1]), int.Parse(base_st[2]));

        // The DayOfWeek cast gives 0 for Sunday through 6 for Saturday.
        return (int)dt.DayOfWeek;
    }

    //-------------------------------------------------------------------------
    // 日付リセット
    //-------------------------------------------------------------------------
    static public string CalcDateTime_ResetDay(string updateTime, int dailyResetHours = 4)
    {
        // データの日付
        System.DateTime dt = System.DateTime.Parse(updateTime);

        // 切り替え時間を加味する
        dt = dt.AddHours(-dailyResetHours);

        // 日でまとめる
        dt = new System.DateTime(dt.Year, dt.Month, dt.Day);

        // 切り替え時間を戻す
        dt = dt.AddHours(dailyResetHours);

        // 1日追加
        dt = dt.AddDays(1);

        // Returns the first reset boundary after updateTime. With the default 4 hours, 2017-03-05
        // 02:00:00 shifts to 03-04 22:00, truncates to 03-04 00:00, moves back to 03-04 04:00 and
        // gains a day, giving 2017-03-05 04:00:00; 2017-03-05 10:00:00 gives 2017-03-06 04:00:00.
        return dt.ToString("yyyy-MM-dd HH:mm:ss");
    }

    //-------------------------------------------------------------------------
    // 日付リセット
    //-------------------------------------------------------------------------
    static public bool CheckDateTime_ResetDay(string dateTime)
    {
        bool check_flag = false;

        // 切り替え時間を加味した日付を求める
        string check_dt = CalcDateTime_ResetDay(dateTime);
        // 日付判定
        check_flag = CheckInTime_FromString(check_dt, null);

        // True once GetNow has reached the next reset boundary after dateTime, meaning at least
        // one daily reset has passed since then; it always uses the default four-hour offset.
        return check_flag;
    }

    //-------------------------------------------------------------------------
    // 公開時間チェック
    //-------------------------------------------------------------------------
    static public int OPEN_LimitedTimeCheck()
    {
        // Returns 1 when the open-time message is absent or now has reached it, and 0 before that
        // time. The message text itself is parsed as the start date, so unreadable text makes the
        // parse throw.
        if (!M_MESSAGE_MULTI_DICT.IsText("mesRelease_OpenTime"))
        {
            return 1;
        }

        if (CheckInTime_FromString(M_MESSAGE_MULTI_DICT.GetText("mesRelease_OpenTime"), null))
        {
            return 1;
        }

        return 0;
    }
}

//=============================================================================
// ステージギミック
//=============================================================================
public class StageGimmick
{
    // 種類
    public int m_Type;

    // アイテム
    public bool m_ItemGetNormalUnit;

    // ランダム幅
    public float m_Battery1TimingRand;
    /// <summary>
    /// These timing random widths have no initializer and so start at 0, unlike every other float
    /// in this class.
    /// </summary>
    public float m_Battery2TimingRand;
    public float m_Battery3TimingRand;
    public float m_FloorDamage1TimingRand;
    public float m_FloorDamage2TimingRand;

    // アイテム
    public float m_ItemPutTiming = 30f;
    public float m_ItemPutTimingRand = 5f;
    public float m_ItemDelTiming = 10f;
    public float m_ItemXBase = 2f;
    public float m_ItemXRand = 0.5f;
    public float m_ItemYBase = 3f;
    public float m_ItemYRand = 1f;
    public float m_ItemPoint = 5f;
    public float m_ItemGetTime = 3f;

    // 砲台1
    public float m_Battery1Timing = 10f;
    /// <summary>
    /// Each battery and floor-damage block repeats the same group of centre, random offset, range,
    /// damage, notice, knockback and throw speed fields; batteries 2 and 3 add reaction and damage
    /// timing values.
    /// </summary>
    public float m_Battery1CenterX = -2f;
    public float m_Battery1CenterY = 2f;
    public float m_Battery1CenterRandX = 1f;
    public float m_Battery1CenterRandY = 1f;
    public float m_Battery1Range = 2f;
    public float m_Battery1Damage = 100f;
    public float m_Battery1Notice = 3f;
    public float m_Battery1NockBackPower = 1f;
    public float m_Battery1ThrowSpeed = 20f;

    // 砲台2
    public float m_Battery2Timing = 20f;
    public float m_Battery2CenterX = -2f;
    public float m_Battery2CenterY = 2f;
    public float m_Battery2CenterRandX = 1f;
    public float m_Battery2CenterRandY = 1f;
    public float m_Battery2Range = 3f;
    public float m_Battery2Damage = 200f;
    public float m_Battery2Notice = 3f;
    public float m_Battery2NockBackPower = 1f;
    public float m_Battery2ThrowSpeed = 20f;
    public float m_Battery2ReactionTime = 3f;
    public float m_Battery2ReactionValue = 100f;
    public float m_Battery2DamageTiming = 1f;

    // 砲台3
    public float m_Battery3Timing = 5f;
    public float m_Battery3CenterX = -2f;
    public float m_Battery3CenterY = 2f;
    public float m_Battery3CenterRandX = 1f;
    public float m_Battery3CenterRandY = 1f;
    public float m_Battery3Range = 2f;
    public float m_Battery3Damage = 50f;
    public float m_Battery3Notice = 3f;
    public float m_Battery3NockBackPower = 1f;
    public float m_Battery3ThrowSpeed = 20f;
    public float m_Battery3ReactionTime = 3f;
    public float m_Battery3ReactionValue = 100f;
    public float m_Battery3DamageTiming = 1f;

    // 床ダメージ1
    public float m_FloorDamage1Timing = 10f;
    public float m_FloorDamage1CenterX = -2f;
    public float m_FloorDamage1CenterY = 2f;
    public float m_FloorDamage1CenterRandX = 1f;
    public float m_FloorDamage1CenterRandY = 1f;
    public float m_FloorDamage1Range = 5f;
    public float m_FloorDamage1Damage = 100f;
    public float m_FloorDamage1Notice = 2f;
    public float m_FloorDamage1NockBackPower = 1f;
    public float m_FloorDamage1ThrowSpeed = 20f;

    // 床ダメージ2
    public float m_FloorDamage2Timing = 5f;
    public float m_FloorDamage2CenterX = -2f;
    public float m_FloorDamage2CenterY = 2f;
    public float m_FloorDamage2CenterRandX = 1f;
    public float m_FloorDamage2CenterRandY = 1f;
    public float m_FloorDamage2Range = 4f;
    public float m_FloorDamage2Damage = 40f;
    public float m_FloorDamage2Notice = 2f;
    public float m_FloorDamage2NockBackPower = 1f;
    public float m_FloorDamage2ThrowSpeed = 20f;

    // 風1
    public float m_Wind1Time = 7f;
    public float m_Wind1TimeRand = 5f;
    public float m_Wind1lessTime = 20f;
    public float m_Wind1lessTimeRand = 5f;
    public float m_Wind1ChangeTime = 10f;
    public float m_Wind1ChangeTimeRand = 5f;
    public float m_Wind1MaxPower = 0.005f;

    // 風2
    public float m_Wind2Time = 7f;
    public float m_Wind2TimeRand = 5f;
    public float m_Wind2lessTime = 20f;
    public float m_Wind2lessTimeRand = 5f;
    public float m_Wind2ChangeTime = 10f;
    public float m_Wind2ChangeTimeRand = 5f;
    public float m_Wind2MaxPower = 0.005f;
}

//=============================================================================
// ゲーム共通
//=============================================================================
public static class AppGlobalParam
{
    //-------------------------------------------------------------------------
    // 募金に関するパラメータ
    //-------------------------------------------------------------------------

    // ユーザ毎のブロック募金最大数
    public static int BLOCK_DONATION_ONEDAY_NUM = 60;

    // 募金してブロッジェムGETのパラメータ
    public static int DONATION_REWARD_ITEM_ID = 200;
    /// <summary>
    /// Every setting in this class is a public static mutable field, so any code can change it at
    /// run time and every reader sees the change; the values written here are only the start-up
    /// defaults.
    /// </summary>
    public static int DONATION_REWARD_ITEM_NUM = 10;


    // 行動力回復時間
    public static float m_ActionRecovery = 3.8f;   //行動力回復時間
    public static float m_MultiActionRecovery = 4.4f;   //行動力回復時間

    // CPUの出現指示感覚
    public static float m_CPUPutMin = 7f;
    public static float m_CPUPutMax = 12f;

    // レンダリングフェード生成
    public static bool m_FadeExec = true;

    // デバッグ画面表示制御
    public static bool m_ViewGame = false;

    // デバッグ用IDとSide
    public static int m_DebugPlayerID = -1;
    public static int m_DebugPlayerSide = -1;

    // グリッドデバッグ用
    public static bool m_GridEnable = false;

    // 当たり判定デバック
    public static float m_Battle2KingOffset = 2.0f;
    public static float m_Battle2KingAreaRange = 8.0f;

    // ガードキング
    public static float m_KingPositionAttackDamageValue = 0.2f;
    public static float m_KingPositionDefenceDamageValue = 3.0f;

    // キャラ戦闘時当たり判定スケールモデルと合わせる
    public static bool m_EnableCollisionScale = true;

    // 戦闘デバック情報表示
    public static bool m_DebugInfo = true;
    public static bool m_DebugAttakRange = true;                    //攻撃範囲デバック表示
    public static bool m_DebugAttakSearchRange = true;              //攻撃サーチ範囲デバック表示
    public static bool m_DebugCollisionSize = true;                 //攻撃コリジョンサイズデバック表示 
    public static bool m_DebughitCollisionSize = true;              //被ダメージコリジョンサイズデバック表示
    public static bool m_DebugTap = true;                           //タップデバック表示
    /// <summary>
    /// Unlike the debug display flags above it, log output starts disabled.
    /// </summary>
    public static bool m_DebugLogEnable = false;                    //ログ出力

    // ギミックデバッグ
    public static StageGimmick m_StageGimmick = new StageGimmick();

    // AIデバッグ
    public static bool m_AIExec = true;

    // ネットワーク情報表示
    public static bool m_NetworkInfo = false;

    // SE余白
    public static float m_StartSETime = 0.85f;

    // 壁の太さ
    public static float m_SupportLineWidth = 0.5f;
    public static float m_SupportCollisionWidth = 3.0f;

    // 回復キャラがダメージを受けているキャラに移動するか
    public static bool m_HealCharHPDownCharTarget = true;

    // ヒールキャラが帰り道の間に回復するか
    public static bool m_ReturnHealWalk = false;

    // 残り朝日
    public static int m_CostAdjust = 2;

    // ヒールキャラが回復するHPしきい値
    public static float m_ReturnHealHPThreshold = 0.5f;

    // ガードの出現率
    public static float m_GuardAppearancePer = 0.5f;

    // キングのノックバック威力
    public static float m_NockBackPowerValue = 0.9f;

    // キングのノックバック停止時間
    public static float m_NockBackStopTime = 0f;

    // CPU向けデッキ強制設定
    public static int m_CPUDeckFix = 0;

    // 硬直冷却
    public static float m_GuardPlusCost = 2f;
    public static float m_ConfusionAdjust = 0.5f;

    // ユーザ側移動攻撃
    public static bool m_UserMoveAttackFlag = true;

    // HealerAdjustLength
    public static float m_HealerAdjustLength = 0.32f;
    public static float m_HealerGuardOffsetX = 2.5f;
    public static float m_HealerGuardOffsetY = 0.5f;

    // キング振動
    public static float m_KingTremorValue = 0.4f;
    public static float m_GuardHealTremorValue = 0.15f;

    // TapOffsetYMax
    public static float m_TapOffsetYMax = 0.25f;

    // キャラ出現SE精度
    public static float m_AppearanceSEPer = 0.5f;

    // キャラ攻撃SE精度
    public static float m_AttackVoiceSEPer = 0.5f;

    // AUTO回復パラメータ
    public static int m_HealerTargetMax = 4;
    public static float m_HealerTargetPerLimit = 0.8f;
    public static float m_HealerTargetPer = 0.5f;
    public static int m_AutoHealMaxHPLimit = 1000;

    // Tap S切り替え機能 true:切り draw:区別無し
    public static bool m_TapChancelEnable = true;

    // 召喚演出時間デバック
    public static float m_BattleEntry_RotateTime = 0.5f;
    public static float m_BattleEntry_MovingTime = 0.5f;

    // 募金切り替え時間 ※分
    public static int m_Donation_ChangeMinute = 7 * 60;

    // ファイルログ
    public static bool m_FileLog = false;

    // 城内待機時間
    public static float m_HealerExecTime = 40f;

    // ガード待機時間
    public static float m_GuardExecTime = 30f;

    // ヒール同時クールタイム
    public static int m_HealerExecMax = 3;

    // ガード同時クールタイム
    public static int m_GuardExecMax = 3;

    // ガードキャラパラメータ
    public static float m_GuardStayTime = 2f;
    public static bool m_GuardReturn = true;

    // キングタップ補正
    public static float m_TapStartTime = 0.1f;

    // 陣形キング範囲
    public static bool m_ArrangementKingArea = true;

    // 陣形キング範囲のユーザーのみ
    public static bool m_ArrangementKingAreaOnly = true;

    // Autoタップスキル
    public static bool m_AutoTapSkill = false;

    public static bool m_KingMoveAreaHalf = true;

    // キングサイズ
    public static int m_KingSizeUpType = 3;

    // SEの最大数
    public static int m_SEMaxCount = 3;

    // 移動範囲スケール
    public static float m_KingAreaScale = 1.3f;

    // 画像デベロッパー決戦演出用
    public static bool m_DeveloperJoint = false;

    // チュートリアルデバック用
    public static int m_TutorialDebugNo = -1;

    // ゲームスピードタイムスケール
    public static int m_GameSpeed = 1;

    // タップサイズ
    public static float m_TapSize = 0.3f;
    public static bool m_TapArea1 = false;
    public static bool m_TapArea2 = false;
    public static bool m_TapArea3 = false;
    /// <summary>
    /// Of the four tap area flags, only the fourth starts enabled.
    /// </summary>
    public static bool m_TapArea4 = true;

    // リプレイバージョン
    public static int m_ReplayVersion = 16;

    //リプレイ
    public static SimpleSync.ReplayMode m_ReplayMode = SimpleSync.ReplayMode.NO_REPLAY;

    // リプレイダウンロード方法
    public static int m_ReplayInType = 0;

    //ローカル戦
    public static bool m_SinglePlay = false;

    //観戦モード
    public static bool m_WatchingMode = false;

    //観戦ユーザーID
    public static int m_WatchingUserID = -1;

    //プレイヤーサイド反転
    public static bool m_WatchingReverse = false;

    // タイムストップ
    public static bool m_TimeStop = false;

    // キング移動停止
    public static bool m_KingAttackStop = false;

    // テスト戦闘
    public static bool m_DebugMatch = false;

    // 観戦テスト
    public static bool m_DebugWatch = false;

    // 召喚ダメージ削除
    public static bool m_NewDamage = false;

    // 大会中かの取り扱い変数
    public static bool m_IsOpenCompetitions = false;

    // Dynamic Linksパラメータ
    public static IEnumerable<KeyValuePair<string, IEnumerable<string>>> m_DynamicLinksParam = null;

    //-------------------------------------------------------------------------
    // Dynamic Linkを処理するための関数
    //-------------------------------------------------------------------------
    public static KeyValuePair<string, string> GetDynamicLinksParam(string key)
    {
        // Returns a pair of nulls while no parameters are stored; m_DynamicLinksParam is never
        // assigned inside this class.
        if (m_DynamicLinksParam == null) return new KeyValuePair<string, string>(null, null);

        // The key match is exact and case-sensitive, and only the first matching entry is used.
        // With no match, FirstOrDefault yields the default pair, whose Key is null.
        var result = m_DynamicLinksParam.Where(x => x.Key == key).FirstOrDefault();

        // A null or empty key is therefore reported as not found.
        if (string.IsNullOrEmpty(result.Key)) return new KeyValuePair<string, string>(null, null);

        // Only the first value of a multi-valued parameter is returned; an empty value list gives
        // a null value with the key still set.
        return new KeyValuePair<string, string>(result.Key, result.Value.FirstOrDefault());
    }
}

//=============================================================================
// タッチ入力処理
//=============================================================================
public class AppInput
{
    /*
         * 入力状態
         */
    private enum eTouchState
    {
        NONE,
        START,
        MOVE,
        END,
    };
    /// <summary>
    /// Advanced by Update: NONE becomes START on a press, MOVE on each following held frame, END on
    /// the release frame, and NONE again on the next idle frame.
    /// </summary>
    private eTouchState m_TouchState;

    /*
     * フリック状態
     */
    public enum eDirection
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT,
    };
    /// <summary>
    /// Set only on the release frame and cleared at the next press or idle frame, so a flick can be
    /// read only while the state is END.
    /// </summary>
    private eDirection m_TouchFlick;

    // 時間
    private float m_TouchTime;

	/*
	 * マウス（タッチ）座標取得
	 */
	public Vector2 GetMousePoint()
	{
		// 画面サイズの差
		float s_height = (float)Screen.height / (float)Screen.width;
		// Height-to-width ratios of the real screen and of the fixed base resolution; comparing
		// them shows whether the screen is relatively wider or taller than the base shape.
		float s_width = AppManager.BASE_SCREEN_SIZE.y / AppManager.BASE_SCREEN_SIZE.x;

		// 座標
		Vector2 pos = Vector2.zero;
		// Input.mousePosition has its origin at bottom-left; the next step flips y so the origin
		// is top-left, matching how pos is built below.
		Vector2 touch_pos = Input.mousePosition;

		// タッチ座標の変換
		touch_pos.y = Screen.height - (int)touch_pos.y;

		float	offsetX		= 0.0f;
		float	offsetY		= 0.0f;
		float	baseScreenW	= AppManager.BASE_SCREEN_SIZE.x;
		float	baseScreenH	= AppManager.BASE_SCREEN_SIZE.y;
		float	screenW		= Screen.width;
		float	screenH		= Screen.height;

		// When the screen is relatively wider than the base, positions are scaled by height so the
		// full base height fits, and offsetX centres the extra width.
		if (s_width > s_height)
		{
			float	calcScaleX	= baseScreenH / screenH;

			// 横画面が長いので横画面に合わせる
			float baseW = screenW * calcScaleX;
			// Example with a hypothetical base of 1000x500 and a 2000x800 screen: the scale is
			// 500/800 = 0.625, the scaled width is 1250 and offsetX is 125, so a touch at x 1000,
			// the screen centre, maps to 625 - 125 = 500, the base centre.
			offsetX		= (baseW - baseScreenW) * 0.5f;
			pos.x		= (int)((touch_pos.x * calcScaleX - offsetX));

			float	baseH		= baseScreenH / screenH;
			offsetY = 0;
			// y uses the same height scale with no offset, because heights match exactly in this
			// branch.
			pos.y		= (int)((touch_pos.y * baseH - offsetY));
		}
		else
		{
			// When the screen is relatively taller or the same shape, positions are scaled by
			// width and offsetY centres the extra height; touches in the margins give values below
			// 0 or beyond the base size.
			offsetX = 0.0f;

			float	calcScaleX	= baseScreenW / screenW;

			// 縦画面が長いので画面に合わせる
			pos.x		= (int)((touch_pos.x * calcScaleX - offsetX));

			float	baseW		= baseScreenW / screenW;
			offsetY		= (screenH * baseW - baseScreenH) * 0.5f;
			pos.y		= (int)((touch_pos.y * baseW - offsetY));
		}

		// Each component has been truncated to whole base units by the int casts.
		return pos;
	}

    //-------------------------------------------------------------------------
    // 入力処理
    //-------------------------------------------------------------------------
    public void Update()
    {
        // タッチ開始処理
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // A press resets the position history and the flick result, and the Time.time stored
            // below starts the 0.5 s flick window.
            m_TouchState = eTouchState.START;
            m_TouchFlick = eDirection.NONE;

            // 座標
            m_TouchStartPos = GetMousePoint();
            m_TouchPrePos = m_TouchStartPos;
            m_TouchEndPos = m_TouchStartPos;
            m_TouchSubPos = Vector2.zero;

            // 時間
            m_TouchTime = Time.time;

        }

        // タッチ中
        else if (Input.GetKey(KeyCode.Mouse0))
        {
            // 開始位置から移動したか
            if (m_TouchState == eTouchState.START || m_TouchState == eTouchState.MOVE)
            {
                // Only a gesture begun by a press or by SetStart advances; a button that was
                // already held while the state was NONE is ignored until the next press.
                m_TouchState = eTouchState.MOVE;

                // 座標
                m_TouchPrePos = m_TouchEndPos;
                m_TouchEndPos = GetMousePoint();
                // Half of the movement since the previous frame.
                m_TouchSubPos = m_TouchEndPos - m_TouchPrePos;
                m_TouchSubPos /= 2;

            }
        }

        // タッチ終了
        else if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            // タッチ終了を通知して一回だけ動く
            if (m_TouchState != eTouchState.NONE)
            {
                // END is set for this single release frame. The next call with the button idle
                // falls into the final branch and clears it, so IsTouch and IsFlick are true for
                // exactly one Update.
                m_TouchState = eTouchState.END;
                m_TouchFlick = eDirection.NONE;
                
                // 座標
                m_TouchEndPos = GetMousePoint();
                m_TouchSubPos = m_TouchEndPos - m_TouchPrePos;
                m_TouchSubPos /= 2;

                // 0.5秒未満で指定数以上のタッチならフリックとする
                if ((Time.time - m_TouchTime) <= 0.5f)
                {
                    // 座標移動
                    Vector2 sp = CalcPos_UI(m_TouchStartPos);
                    // Positions are converted to UI units (base units times 0.01, y up), so the
                    // threshold below is in those units: 1.5 corresponds to 150 base units.
                    Vector2 ep = CalcPos_UI(m_TouchEndPos);
                    float x = (ep.x - sp.x);
                    float y = (ep.y - sp.y);

                    // しきい値
                    float th = 1.5f;

                    // X方向移動が優先
                    if (Mathf.Abs(y) < Mathf.Abs(x))
                    {
                        // 右方向
                        if (th < x)
                        {
                            // Horizontal movement wins when |x| > |y|, and equal magnitudes
                            // produce no flick. Example: a 200-unit rightward swipe in 0.3 s gives
                            // x = 2.0 > 1.5, so the result is RIGHT.
                            m_TouchFlick = eDirection.RIGHT;
                        }
                        // 左方向
                        else if ((-th) > x)
                        {
                            m_TouchFlick = eDirection.LEFT;
                        }
                    }
                    // Y方向移動が優先
                    else if (Mathf.Abs(x) < Mathf.Abs(y))
                    {
                        // 上方向
                        if (th < y)
                        {
                            // Because CalcPos_UI flips y to point upward, UP means the finger
                            // moved toward the top of the screen.
                            m_TouchFlick = eDirection.UP;
                        }
                        // 下方向
                        else if ((-th) > y)
                        {
                            m_TouchFlick = eDirection.DOWN;
                        }
                    }
                }

            }
        }

        // ステート初期化
        else
        {
            if (m_TouchState != eTouchState.NONE)
            {
                // Idle frames reset both values, which is what ends the one-frame END state.
                m_TouchState = eTouchState.NONE;
            }
            if (m_TouchFlick != eDirection.NONE)
            {
                m_TouchFlick = eDirection.NONE;
            }
        }

    }

    // 座標
    private Vector2 CalcPos_Screen(Vector2 pos)
    {
        // A plain scale to hundredths with no re-centring, so y still points down.
        return new Vector2(pos.x, pos.y) * 0.01f;
    }
    private Vector2 CalcPos_UI(Vector2 pos)
    {
        // Moves the origin to the centre of the base area, flips y to point up, then scales by
        // 0.01: the base centre maps to (0, 0) and the top-left corner to (-width/2, height/2)
        // times 0.01.
        return new Vector2(pos.x - AppManager.BASE_SCREEN_SIZE.x * 0.5f, (AppManager.BASE_SCREEN_SIZE.y * 0.5f) - pos.y) * 0.01f;
    }

    // 座標まとめ
    private Vector2 m_TouchStartPos = Vector2.zero;
    /// <summary>
    /// Start stays fixed from the press; Pre and End slide forward on each held frame, and End
    /// keeps the last recorded point after release.
    /// </summary>
    private Vector2 m_TouchPrePos = Vector2.zero;
    private Vector2 m_TouchEndPos = Vector2.zero;
    private Vector2 m_TouchSubPos = Vector2.zero;
    public Vector2 GetPos_Screen()
    {
        return CalcPos_Screen(m_TouchEndPos);
    }
    public Vector2 GetPos_UI()
    {
        // Reads the last recorded point, which stops updating after release; GetNowPos_UI reads
        // the live pointer instead.
        return CalcPos_UI(m_TouchEndPos);
    }

    public Vector2 GetNowPos_UI()
    {
        return CalcPos_UI(GetMousePoint());
    }

    /*
     * タッチが終了したか
     */
    public bool IsTouch()
    {
        // True only during the single Update cycle that follows a release.
        return m_TouchState == eTouchState.END;
    }

    /*
     * タッチ開始か
     */
    public bool IsStart()
    {
        // START lasts one Update: the next held frame turns it into MOVE even if the pointer did
        // not move.
        return m_TouchState == eTouchState.START;
    }

    /*
     * タッチ開始設定
     */
    public void SetStart()
    {
        // Repeats the press setup from Update, so a caller can restart the gesture at the current
        // pointer, re-basing drag offsets and the flick timer without a new press.
        m_TouchState = eTouchState.START;
        m_TouchFlick = eDirection.NONE;

        // 座標
        m_TouchStartPos = GetMousePoint();
        m_TouchPrePos = m_TouchStartPos;
        m_TouchEndPos = m_TouchStartPos;
        m_TouchSubPos = Vector2.zero;

        // 時間
        m_TouchTime = Time.time;
    }

    /*
     * ドラッグ中か
     */
    public bool IsDrag()
    {
        // True on every held frame after the first, whether or not the pointer moved.
        return m_TouchState == eTouchState.MOVE;
    }

    /*
     * 押しているか
     */
    public bool IsOn()
    {
        // True through START, MOVE and the END frame.
        return m_TouchState != eTouchState.NONE;
    }

    /*
     * ドラッグ移動量
     */
    public Vector2 GetDragMove()
    {
        // Total movement from the press to the last recorded point, in base units with y pointing
        // down.
        return (m_TouchEndPos - m_TouchStartPos);
    }
    public Vector2 GetDragMove_Screen()
    {
        // The same offset scaled by 0.01, with y still pointing down.
        return CalcPos_Screen(m_TouchEndPos) - CalcPos_Screen(m_TouchStartPos);
    }
    public Vector2 GetDragMove_UI()
    {
        // Uses the live pointer rather than m_TouchEndPos, and y points up as in UI space.
        return CalcPos_UI(GetMousePoint()) - CalcPos_UI(m_TouchStartPos);
    }

    /*
     * フリックか
     */
    public bool IsFlick()
    {
        // A flick direction is reported only on the END frame, which is the only frame where
        // Update sets m_TouchFlick.
        return IsTouch() && m_TouchFlick != eDirection.NONE;
    }

    /*
     * フリック方向取得
     */
    public eDirection GetFlick()
    {
        if (IsFlick())
        {
            return m_TouchFlick;
        }

        return eDirection.NONE;
    }

}

//*****************************************************************************
// AndroidBackFunc
//*****************************************************************************
public class AndroidBackFunc
{
    /// <summary>
    /// The callback returns a bool that ExecFunc passes straight back to its caller.
    /// </summary>
    public delegate bool Func();

    /// <summary>
    /// The object this entry is bound to, matched by CheckGameObject.
    /// </summary>
    GameObject m_Ref;
    Func m_Func;

    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public AndroidBackFunc(GameObject obj, Func func = null)
    {
        // The callback may be omitted, in which case ExecFunc reports false.
        m_Ref = obj;
        m_Func = func;
    }

    //-------------------------------------------------------------------------
    // 対象オブジェクトか
    //-------------------------------------------------------------------------
    public bool CheckGameObject(GameObject obj)
    {
        // Uses UnityEngine.Object equality against the instance given to the constructor.
        return m_Ref == obj;
    }
    //-------------------------------------------------------------------------
    // 実行
    //-------------------------------------------------------------------------
    public bool ExecFunc()
    {
        // A missing callback is reported as false, the same result as a callback that returns
        // false.
        if (m_Func != null)
        {
            return m_Func();
        }

        return false;
    }

}
