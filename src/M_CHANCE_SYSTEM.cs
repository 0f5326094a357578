/*
 * Chance events are described by a master row, M_CHANCE_SYSTEM, with a type, trigger rate,
 * threshold, music names and win and lose rewards stored as JSON strings, and by a current-state
 * row, T_CHANCE_SYSTEM, holding the running value. CHANCE_DATA pairs one of each with a developer
 * ID and two JSON lists, and its JsonToArray must run before the reward arrays are read, since
 * they start null.
 */
using UnityEngine;

/**
 * [M] チャンスシステム情報
 */
[System.Serializable]
public class M_CHANCE_SYSTEM
{
    // タイプ
    public enum eType
    {
        /// <summary>
        /// NONE is 0 and BONUS_VS takes 1 implicitly; the last digit of each value is what IsTeam
        /// checks.
        /// </summary>
        NONE = 0,
        BONUS_VS,           // ボーナスタイム(vs)

        BONUS_TEAM = 2,     // ボーナスタイム(team)

        DEVELOP_VS = 101,   // チャレンジ(vs)

        SPREAD_TEAM = 202,  // チャンスを分かち合え(team)、且つ全員勝利条件あり

        SPREAD_DUPLI_TEAM = 212,    // チャンスを手に入れろ(team)、且つ他チームとチャンスを競い合う

        DUPLI_VS = 301,     // チャンスを盗れ(vs)
    }


    public int m_ChanceID = 0;              // ID
    public eType m_ChanceType = eType.NONE; // タイプ
    /// <summary>
    /// Rate is in ten-thousandths, so 2500 stands for 25 percent.
    /// </summary>
    public int m_ChancePer = 0;             // 発動率 10000分率
    public int m_ChanceValue = 0;           // 基準値到達ごとに促進
    public string m_ChanceData;             // 補足情報

    public string m_BgmName = "";           // BGM名を設定

    public string m_JingleWin = "";         // 勝利ジングルBGM名

    public string m_WinTypeJson = "";       // 勝利報酬情報のJson(変換後はm_WinTypeArray[])
    public string m_WinIDJson = "";         // 勝利報酬情報のJson(変換後はm_WinIDArray[])
    public string m_WinNumJson = "";        // 勝利報酬情報のJson(変換後はm_WinNumArray[])

    public string m_LoseTypeJson = "";      // 敗北報酬情報のJson(変換後はm_LoseTypeArray[])
    public string m_LoseIDJson = "";        // 敗北報酬情報のJson(変換後はm_LoseIDArray[])
    public string m_LoseNumJson = "";       // 敗北報酬情報のJson(変換後はm_LoseNumArray[])

    public eApplyType[] m_WinTypeArray = null;      // 勝利報酬情報のJson(変換ずみリスト)
    public int[] m_WinIDArray = null;                   // 勝利報酬情報のJson(変換ずみリスト)
    public int[] m_WinNumArray = null;                  // 勝利報酬情報のJson(変換ずみリスト)

    public eApplyType[] m_LoseTypeArray = null;     // 敗北報酬情報のJson(変換ずみリスト)
    public int[] m_LoseIDArray = null;                  // 敗北報酬情報のJson(変換ずみリスト)
    public int[] m_LoseNumArray = null;                 // 敗北報酬情報のJson(変換ずみリスト)

    /// <summary>
    /// チーム戦のチャンスかどうか
    /// </summary>
    public bool IsTeam()
    {
        // Team means the type's value ends in 2: BONUS_TEAM 2, SPREAD_TEAM 202 and
        // SPREAD_DUPLI_TEAM 212 give true, while 0, 1, 101 and 301 give false.
        return ((int)m_ChanceType % 10 == 2);
    }


    /// <summary>
    /// JSON情報を再変換する
    /// </summary>
    public void JsonToArray()
    {
        // Type lists parse straight into eApplyType values; ID and amount lists parse as ints.
        m_WinTypeArray = JsonHelper.ArryFromJson<eApplyType>(this.m_WinTypeJson);
        m_WinIDArray = JsonHelper.ArryFromJson<int>(this.m_WinIDJson);
        m_WinNumArray = JsonHelper.ArryFromJson<int>(this.m_WinNumJson);
               
        m_LoseTypeArray = JsonHelper.ArryFromJson<eApplyType>(this.m_LoseTypeJson);
        m_LoseIDArray = JsonHelper.ArryFromJson<int>(this.m_LoseIDJson);
        m_LoseNumArray = JsonHelper.ArryFromJson<int>(this.m_LoseNumJson);
    }
}

/**
 * [T] チャンスシステム情報
 */
[System.Serializable]
public class T_CHANCE_SYSTEM
{
    public int m_ChanceID = 0;              // ID
    public int m_ChanceValue = 0;           // 現在値
    public string m_ChanceData;             // 補足情報
}

/**
 * チャンス情報
 */
[System.Serializable]
public class CHANCE_DATA
{
    public int m_DeveloperID = 0;
    public M_CHANCE_SYSTEM m_M_CHANCE_SYSTEM = new M_CHANCE_SYSTEM();
    public T_CHANCE_SYSTEM m_T_CHANCE_SYSTEM = new T_CHANCE_SYSTEM();
    public string m_ChanceDataTo = "";
    public string m_ChanceDataFrom = "";

    /// <summary>
    /// JSON情報を再変換する
    /// </summary>
    public void JsonToArray()
    {
        // Only the master row has JSON to convert; the current-state row is left as is.
        m_M_CHANCE_SYSTEM.JsonToArray();
    }

    /// <summary>
    /// To側の件数を取得
    /// </summary>
    public int GetChanceDataTo_Count()
    {
        // Each call re-parses the JSON and returns its element count, with 0 for null or empty
        // text so no parse is attempted.
        if (!string.IsNullOrEmpty(m_ChanceDataTo))
        {
            return JsonHelper.ArryFromJson<int>(m_ChanceDataTo).Length;
        }
        return 0;
    }

    /// <summary>
    /// From側の件数を取得
    /// </summary>
    public int GetChanceDataFrom_Count()
    {
        if (!string.IsNullOrEmpty(m_ChanceDataFrom))
        {
            return JsonHelper.ArryFromJson<int>(m_ChanceDataFrom).Length;
        }
        return 0;
    }
}
