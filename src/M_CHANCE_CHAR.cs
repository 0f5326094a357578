/*
 * Chance character placement rows, each a unit ID with position and scale, are read from
 * Setting/M_CHANCE_CHAR through ResourceJson into a singleton dictionary keyed by unit ID, and
 * Find reads them back.
 */
using UnityEngine;
using System.Collections.Generic;


/**
 * [M] チャンスキャラ情報
 */
[System.Serializable]
public class M_CHANCE_CHAR
{
    public int m_UnitID = 0;                // ユニットID
    public float m_PosX = 0;                // X
    public float m_PosY = 0;                // Y
    public float m_Scl = 1;                 // Scl
}

/**
 * [M] チャンスキャラ情報テーブル
 */
public class M_CHANCE_CHAR_DICT :DB_TASK_TEMPLATE
{
    protected static M_CHANCE_CHAR_DICT s_Instance;
    public static M_CHANCE_CHAR_DICT Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new M_CHANCE_CHAR_DICT();
            }
            return s_Instance;
        }
    }
    
    protected Dictionary<int, M_CHANCE_CHAR> m_Dictionary;
    
    public M_CHANCE_CHAR_DICT() : base("Setting/M_CHANCE_CHAR")
    {
    }
    
    public Dictionary<int, M_CHANCE_CHAR> GetDictionary()
    {
        return m_Dictionary;
    }
    
    /// <summary>
    /// IsID is private, so outside code can only probe through Find, which logs an error on a miss.
    /// </summary>
    private bool IsID(int unit_id)
    {
        return (m_Dictionary.ContainsKey(unit_id));
    }
    
    public M_CHANCE_CHAR Find(int unit_id)
    {
        // The incoming ID is first mapped through M_UNIT_PARAM.GetOriginUnitID, so the lookup uses
        // the returned ID and the error log shows that mapped value.
        unit_id = M_UNIT_PARAM.GetOriginUnitID(unit_id);
        if (IsID(unit_id))
        {
            return m_Dictionary[unit_id];
        }
        Debug.LogError("M_CHANCE_CHAR Find = " + unit_id);
        return null;
    }
    
    protected override void ResourceJson(string json)
    {
        m_Dictionary = new Dictionary<int, M_CHANCE_CHAR>();
        
        List<M_CHANCE_CHAR> list = JsonHelper.ListFromJson<M_CHANCE_CHAR>(json);
        foreach(M_CHANCE_CHAR chance_char in list)
        {
            // A repeated m_UnitID keeps the first row and logs the later one instead of letting
            // Dictionary.Add throw.
            if (!m_Dictionary.ContainsKey(chance_char.m_UnitID))
            {
                m_Dictionary.Add(chance_char.m_UnitID, chance_char);
            }
            else
            {
                Debug.LogError("error m_UnitID:" + chance_char.m_UnitID);
            }
        }
    }
}
