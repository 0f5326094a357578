/*
 * System settings arrive as JSON, are parsed into CMS_SYSTEM rows and indexed by m_SystemId in a
 * lazily created singleton table, whose lookups answer per-ID status checks such as the store
 * review switch.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * [CMS] システム情報
 */
[System.Serializable]
public class CMS_SYSTEM
{
    public int m_SystemId = 0;
    public int m_SystemStatus = 0;
}

/**
 * [CMS] システム情報テーブル
 */
public class CMS_SYSTEM_DICT :DB_TASK_TEMPLATE
{
    static protected CMS_SYSTEM_DICT s_Instance;
    static public CMS_SYSTEM_DICT Instance
    {
        get
        {
            if(s_Instance == null){
                s_Instance = new CMS_SYSTEM_DICT();
            }
            return s_Instance;
        }
    }

    protected Dictionary<int, CMS_SYSTEM> m_Dictionary;

    public CMS_SYSTEM_DICT() : base("CMS_SYSTEM")
    {
    }

    public Dictionary<int, CMS_SYSTEM> GetDictionary()
    {
        return m_Dictionary;
    }

    public bool IsID(int id)
    {
        return m_Dictionary.ContainsKey(id);
    }

    public CMS_SYSTEM Find(int id)
    {
        if(IsID(id)){
            return m_Dictionary[id];
        }
        return null;
    }

    public void InitList(List<CMS_SYSTEM> list)
    {
        // The dictionary is created here, so IsID and Find work only after this has run;
        // Dictionary.Add throws if two rows share an ID.
        m_Dictionary = new Dictionary<int, CMS_SYSTEM>();
        foreach(CMS_SYSTEM info in list)
        {
            m_Dictionary.Add(info.m_SystemId, info);
        }
        SetStateOK();
    }

    public override void ResponseJson(string json)
    {
        InitList(JsonHelper.TableListFromJson<CMS_SYSTEM>(json));
    }

    // ストアレビュー有効判定
    public bool IsStoreReview(int id)
    {
        CMS_SYSTEM info = Find(id);
        // True only when the row exists and its status is above zero, so a missing ID reads as
        // disabled.
        return info != null && info.m_SystemStatus > 0;
    }
}
