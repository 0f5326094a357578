/*
 * Collects log entries in an in-memory list, each tagged with its log type and the synced frame
 * count read at the moment Add is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class DebugLogData
{
    public int m_Frame;
    public LogType m_Type;
    public string m_Log;
}

public class DebugLog
{
    public List<DebugLogData> m_DebugLogList = new List<DebugLogData>();
    /// <summary>
    /// Entries stay in insertion order until Clear empties the list.
    /// </summary>
    public void Add(LogType _type, string _log)
    {
        var setparam = new DebugLogData();
        setparam.m_Frame = SingletonMonoBehaviour<SimpleSync.SimpleSyncManager>.Instance.GetNowSyncedFrames();
        setparam.m_Type = _type;
        setparam.m_Log = _log;
        m_DebugLogList.Add(setparam);
    }
    public void Clear()
    {
        m_DebugLogList.Clear();
    }
}
