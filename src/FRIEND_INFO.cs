/*
 * Friend-list capacity counters with limit checks. The slot count used by IsWakuMax adds pending
 * applications to friends, so 45 friends plus 5 applying reaches a limit of 50.
 */
using System;
using UnityEngine;

[Serializable]
public class FRIEND_INFO
{
    public int m_MaxFriend;
    public int m_MaxPending;
    public int m_NumFrined;
    public int m_NumApplying;
    public int m_NumPending;

    public bool IsFriendMax()
    {
        return (m_MaxFriend <= m_NumFrined);
    }
    public bool IsPendingMax()
    {
        return (m_MaxPending <= m_NumPending);
    }
    public bool IsWakuMax()
    {
        return (m_MaxFriend <= GetNum_Waku());
    }
    public int GetNum_Waku()
    {
        return (m_NumFrined + m_NumApplying);
    }
}
