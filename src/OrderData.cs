/*
 * Defines plain data types and the parsers for colon-separated text tables. PLAYER_INFO is a
 * serializable player summary whose display tag comes from the tac-name list. StatusData turns
 * "number:text[:S]" lines into status entries. StepupData turns "type:step:rate:field" lines into
 * stepped growth rules and writes the results into an M_UNIT_PARAM field found by name through
 * reflection, driven by the class, level or skill count of a unit.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// プレイヤー情報
/// プレイヤーID、ランクID、エンブレムID、デベロッパーID、タックネームID
/// </summary>
[Serializable]
public class PLAYER_INFO
{
    //タックネーム
    public string GetTacName()
    {
        // Builds the tag from all five IDs through the tac-name list.
        return M_TAC_NAME_LIST.Instance.FindName(m_UserID, m_TacNameID, m_DeveloperID, m_EmblemID, m_RankID);
    }

    public int m_UserID;		// プレイヤーID
    public int m_RankID;		// ランクID
    public int m_EmblemID;		// エンブレムID
    public int m_DeveloperID;	// デベロッパーID
    public int m_TacNameID;		// タックネームID
    public int m_WinPoint;		// 勝利ポイント

    /// <summary>
    /// Placeholder text shown until a real name is assigned.
    /// </summary>
    public string m_Name = "***";
    public string m_TwitterEmblemURL = "";

    public int m_Degree = -1;
}

// Statsuコンテンツ
public class StatusData
{

    public int m_StatsuNo;				// ステータス番号
    public string m_StatsuStr;          // ステータス文字列
    public bool m_ShortDisp;			// 一覧用 true / バトル用 false
    public bool m_SkillGroupEnable;		// スキル制御を有効にするか？

    //-----------------------------------------------------------
    // コンストラクター
    //-----------------------------------------------------------
    public StatusData(int no, string str, string shortString = null)
    {
        m_StatsuNo = no;
        m_StatsuStr = str;
        // Only a third column of exactly "S" marks an entry for list display; null, empty or any
        // other text gives battle display.
        if (!string.IsNullOrEmpty(shortString) && shortString == "S")
        {
            m_ShortDisp = true;
        }
        else
        {
            m_ShortDisp = false;
        }
    }

    public static List<StatusData> MakeStatusDataList(string statusTableStr)
    {
        List<StatusData> statusDataList = new List<StatusData>();
        // Strips carriage returns so both CRLF and LF tables split into the same lines.
        string[] statusTableList = statusTableStr.Replace("\r", "").Split('\n');
        foreach (string words in statusTableList)
        {
            string[] ws = words.Split(':');
            // Lines with fewer than two parts, such as blank lines, are skipped silently.
            if (ws.Length >= 2)
            {
                try
                {
                    // With exactly two parts there is no short-display flag; any parts beyond the
                    // third are ignored.
                    if (ws.Length == 2)
                    {
                        statusDataList.Add(new StatusData(int.Parse(ws[0]), ws[1]));
                    }
                    else
                    {
                        statusDataList.Add(new StatusData(int.Parse(ws[0]), ws[1], ws[2]));
                    }
                }
                catch
                {
                    // A line whose number does not parse is logged and skipped, so the remaining
                    // lines still load.
                    Debug.LogError("error words.Split = " + words);
                }
            }
        }
        return statusDataList;
    }
}


// ステップ設定の演算データ
public class StepupData
{
    public enum eUpType
    {
        Ratio = 0,		// 乗算
        Addition,		// 加算
        Subtraction,	// 減算
    }

    public eUpType m_Type;		// 演算
    public int m_StepLevel;		// ステップ間隔
    public float m_StepValue;		// ステップ値
    public string m_StatsuStr;    // ステータス

    //-----------------------------------------------------------
    // コンストラクター
    //-----------------------------------------------------------
    public StepupData(eUpType type, int stepLevel, float stepValue, string str)
    {
        m_Type = type;
        m_StepLevel = stepLevel;
        m_StepValue = stepValue;
        m_StatsuStr = str;
    }

    public bool IsMemberType_Int(M_UNIT_PARAM calcParam)
    {
        return calcParam.IsMemberType_Int(m_StatsuStr);
    }
    int GetMemberValue_Int(M_UNIT_PARAM calcParam)
    {
        return calcParam.GetMemberValue_Int(m_StatsuStr);
    }
    float GetMemberValue_Float(M_UNIT_PARAM calcParam)
    {
        return calcParam.GetMemberValue_Float(m_StatsuStr);
    }

    public float CalcValue(int up_count, float base_value)
    {
        // Integer division counts whole steps only: with up_count 7 and m_StepLevel 3, mul is 2; a
        // count of 2 gives mul 0 and the base value is returned unchanged.
        int mul = up_count / m_StepLevel;
        float c = base_value;
        if (mul != 0)
        {
            if (m_Type == eUpType.Ratio)
            {
                // Ratio compounds per step: base 100, rate 1.1 and mul 2 give 100 * 1.21 = 121,
                // while Addition with 5 would give 110.
                c = c * Mathf.Pow(m_StepValue, mul);
            }
            else if (m_Type == eUpType.Addition)
            {
                c = c + m_StepValue * mul;
            }
            else
            {
                c = c - m_StepValue * mul;
            }
        }
        return c;
    }
    public float CalcFloat(M_UNIT_PARAM calcParam, int up_count)
    {
        return CalcValue(up_count, GetMemberValue_Float(calcParam));
    }
    public int CalcInt32(M_UNIT_PARAM calcParam, int up_count)
    {
        // Reads the field as a float and floors the result, so 133.1 becomes 133.
        return Mathf.FloorToInt(CalcValue(up_count, GetMemberValue_Float(calcParam)));
    }
    public void CalcUpdate(M_UNIT_PARAM calcParam, int up_count)
    {
        // The field is found by its public name taken from the table's fourth column.
        FieldInfo field = calcParam.GetType().GetField(m_StatsuStr);
        // Float fields take the unrounded value and int fields the floored one; fields of any
        // other type are left unchanged.
        if (field.FieldType == typeof(float))
        {
            field.SetValue(calcParam, CalcFloat(calcParam, up_count));
        }
        else if (field.FieldType == typeof(int))
        {
            field.SetValue(calcParam, CalcInt32(calcParam, up_count));
        }
    }

    //-----------------------------------------------------------
    // ステップ算出テーブル
    //-----------------------------------------------------------
    //		+:0:0.0:HP
    // Type:Step:Rate:ステータス

    public static List<StepupData> MakeStepupDataList(string statusTableStr)
    {
        List<StepupData> stepup_data_list = new List<StepupData>();
        if (!string.IsNullOrEmpty(statusTableStr))
        {
            string[] paramsTableList = statusTableStr.Replace("\r", "").Split('\n');
            foreach (string words in paramsTableList)
            {
                string[] ws = words.Split(':');
                // Only lines with exactly four parts become rules.
                if (ws.Length == 4)
                {
                    // Any first token other than "+" or "-" is treated as multiplication.
                    eUpType type = eUpType.Ratio;
                    if (ws[0] == "+")
                    {
                        type = eUpType.Addition;
                    }
                    else if (ws[0] == "-")
                    {
                        type = eUpType.Subtraction;
                    }
                    try
                    {
                        int step = int.Parse(ws[1]);
                        // float.Parse uses the invariant culture, so "1.5" parses the same
                        // whatever decimal mark the device locale uses.
                        float rate = float.Parse(ws[2], System.Globalization.CultureInfo.InvariantCulture);
                        stepup_data_list.Add(new StepupData(type, step, rate, ws[3]));
                    }
                    catch
                    {
                        Debug.LogError("error words.Split = " + words);
                    }
                }
            }
        }
        return stepup_data_list;
    }

    static void CalcUpdate_UnitParam(M_UNIT_PARAM calcParam, int up_count, string statusTableStr)
    {
        // A zero count or a missing table leaves the parameters untouched.
        if (up_count == 0 || string.IsNullOrEmpty(statusTableStr))
        {
            return;
        }
        // A negative count is only logged with the unit ID; the rules are still applied with it.
        if (up_count < 0)
        {
            Debug.Log("UnitID=" + calcParam.m_UnitID);
        }
        List<StepupData> step_list = MakeStepupDataList(statusTableStr);
        // Rules are applied in table order to the same object, so later rules see earlier results:
        // for HP 100 with a count of 2, "+:1:5:HP" gives 110 and then "*:1:1.1:HP" gives 133 for
        // an int field.
        for (int i = 0; i < step_list.Count; ++i)
        {
            step_list[i].CalcUpdate(calcParam, up_count);
        }
    }
    public static void CalcUpdate_UnitParam_FromClass(M_UNIT_PARAM calcParam, int up_value)
    {
        // The class value is used as the step count directly.
        StepupData.CalcUpdate_UnitParam(calcParam, up_value, calcParam.m_ClassUp_StatusTable);
    }
    public static void CalcUpdate_UnitParam_FromLevel(M_UNIT_PARAM calcParam, int level)
    {
        // Level 1 gives a count of 0 and so no change; the skill version below offsets by one in
        // the same way.
        StepupData.CalcUpdate_UnitParam(calcParam, level - 1, calcParam.m_LevelUp_StatusTable);
    }
    public static void CalcUpdate_UnitParam_FromSkill(M_UNIT_PARAM calcParam, int skill)
    {
        StepupData.CalcUpdate_UnitParam(calcParam, skill - 1, calcParam.m_SkillUp_StatusTable);
    }
}
