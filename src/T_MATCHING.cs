/*
 * Keeps two user-ID lists, protect and public, that arrive as JSON strings and are parsed into
 * arrays by JsonToArray, which must run before any lookup. The IndexOf methods give a position
 * counted from the end of a list, and the IsCheck methods only report presence. Both All forms
 * test the protect list first. The class also tracks a daily reward count that GetRewardDayCount
 * resets.
 */
using System;
using UnityEngine;

/// <summary>
/// マッチング
/// </summary>
[Serializable]
public class T_MATCHING
{
    public string m_ProtectJson = "[]";
    public string m_PublicJson = "[]";
	public string m_UpdateDatetime = "";

    public int[] m_ProtectArray = new int[0];
    public int[] m_PublicArray = new int[0];
    public int m_RewardCount = 0;                       // 報酬獲得回数
    public int m_ChancePoint = 0;                       // チャンスポイント

    public int GetRewardDayCount()
    {
        // Below the limit the stored count is returned as is. At or above it, a calendar day
        // different from that of m_UpdateDatetime clears the field itself to 0, so this call
        // changes state; m_UpdateDatetime must then parse as a date.
        if(m_RewardCount >= AppConfig.BATTLE_REWARD_LIMIT())
        {
            DateTime now = AppDateTime.GetNow();
            DateTime upddate = DateTime.Parse(m_UpdateDatetime);
            if( now.ToString("yyyy/MM/dd") != upddate.ToString("yyyy/MM/dd") )
            {
                m_RewardCount = 0;
            }
        }
        return m_RewardCount;
    }

    public void JsonToArray()
    {
        m_ProtectArray = JsonHelper.ArryFromJson<int>(m_ProtectJson);
        m_PublicArray = JsonHelper.ArryFromJson<int>(m_PublicJson);
    }

    // 配列内検索 IndexOf版（逆順）
    private int IndexOf_Array(ref int[] arrayData, int user_id)
    {
        int index =  System.Array.IndexOf(arrayData, user_id);
        if(index>=0)
        {
            // Converts to a position from the end: in a 5-element array a match at index 1 gives
            // 3, and the last element gives 0. An absent ID stays -1.
            index = arrayData.Length - (index + 1);
        }
        return index;
    }
    public int IndexOf_Protect(int user_id)
    {
        return IndexOf_Array(ref m_ProtectArray, user_id);
    }
    public int IndexOf_Public(int user_id)
    {
        return IndexOf_Array(ref m_PublicArray, user_id);
    }
    public int IndexOf_All(int user_id)
    {
        int index;
        // プロテクト対象か判定
        if ((index = IndexOf_Protect(user_id)) != -1)
        {
            return index;
        }
        // 公開対象か判定
        if ((index = IndexOf_Public(user_id)) != -1)
        {
            return index;
        }
        return -1;
    }
    // 配列内検索 Any版（結果のみ）
    public bool IsCheck_Protect(int user_id)
    {
        return Array.Exists(m_ProtectArray, x => x == user_id);
    }
    public bool IsCheck_Public(int user_id)
    {
        return Array.Exists(m_PublicArray, x => x == user_id);
    }
    public bool IsCheck_All(int user_id)
    {
        // プロテクト対象か判定
        if(IsCheck_Protect(user_id))
        {
            return true;
        }
        // 公開対象か判定
        if (IsCheck_Public(user_id))
        {
            return true;
        }
        return false;
    }
}
