using System;

/// <summary>
/// ログイン状態
/// </summary>
[Serializable]
public class T_USER_LOGIN
{
    public int m_LoginNum;                              // 累計ログイン数
    public int m_LoginDayNum;                           // 累計ログイン日数
    /// <summary>
    /// Unlike m_LoginDayNum, this counts only consecutive days.
    /// </summary>
    public int m_LoginDayRunning;                       // 連続ログイン日数
    public int m_LoginDayInterval;                      // ログイン無日数
    public string m_LastLoginDatetime = "";             // 最終ログイン
}
