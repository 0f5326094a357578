/*
 * A rank reward row keeps its type, ID and amount lists as JSON strings, and JsonToArray parses
 * each into an int array.
 */
using UnityEngine;

/**
 * [M] アリーナランク報酬
 */
[System.Serializable]
public class M_ARENA_RANK_REWARD
{
    public string m_ApplyTypeJson = "";
    public string m_ApplyIDJson = "";
    public string m_ApplyNumJson = "";
    public int m_RankID = 0;
    public int m_RankPos = 0;
    /// <summary>
    /// These stay null until JsonToArray runs.
    /// </summary>
    public int[] m_ApplyTypeArray = null;
    public int[] m_ApplyIDArray = null;
    public int[] m_ApplyNumArray = null;

    public void JsonToArray()
    {
        m_ApplyTypeArray = JsonHelper.ArryFromJson<int>(m_ApplyTypeJson);
        m_ApplyIDArray = JsonHelper.ArryFromJson<int>(m_ApplyIDJson);
        m_ApplyNumArray = JsonHelper.ArryFromJson<int>(m_ApplyNumJson);
    }
}
