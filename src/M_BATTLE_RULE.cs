/*
 * Battle rules are fixed in code rather than loaded: the singleton's private constructor fills
 * three M_BATTLE_RULE entries, callers look them up by ID or index, and Clone gives a copy that
 * can be changed without touching the shared list.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * [M] バトルルール情報
 */
[System.Serializable]
public class M_BATTLE_RULE
{
    public int m_ID = 0;
    public int m_PlayerNum_Total = 2;
    public int m_PlayerNum_Human = 1;
    public int m_PlayerNum_Team = 1;
    public int m_Minute = 3;
    public float m_ActionSpeed = 1;
    public eRuleType m_RuleType;
    public string m_Rule_JP = "";
    public string m_Rule_EN = "";

	public string GetRule()
    {
        return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName<M_BATTLE_RULE>(this, "m_Rule");
    }

    public M_BATTLE_RULE Clone()
    {
        // MemberwiseClone is a shallow copy, which here copies every field outright since they are
        // all numbers, enums or strings.
        return (M_BATTLE_RULE)MemberwiseClone();
    }

}

/**
 * [M] バトルルール情報リスト
 */
public class M_BATTLE_RULE_LIST
{
    static protected M_BATTLE_RULE_LIST s_Instance;
    public List<M_BATTLE_RULE> GetList()
    {
        return m_List;
    }

    static public M_BATTLE_RULE_LIST Instance
    {
        get
        {
            if(s_Instance == null){
                s_Instance = new M_BATTLE_RULE_LIST();
            }
            return s_Instance;
        }
    }
    protected List<M_BATTLE_RULE> m_List = new List<M_BATTLE_RULE>();
    /// <summary>
    /// Private, so the only instance is the one Instance creates; the m_List initializer has
    /// already run when this body adds to it.
    /// </summary>
    private M_BATTLE_RULE_LIST()
    {
        //hard code
        {
        // The three rules differ only in counts: ID 0 has 2 players with 1 human, ID 1 has 2
        // players both human, and ID 2 has 4 human players with a team value of 2.
        M_BATTLE_RULE info = new M_BATTLE_RULE();
        info.m_ID = 0;
        info.m_PlayerNum_Total = 2;
        info.m_PlayerNum_Human = 1;
        info.m_PlayerNum_Team = 1;
        info.m_Rule_JP = "キングを倒せ";
        info.m_Rule_EN = "キングを倒せ";
        m_List.Add(info);
        }
        //hard code
        {
        M_BATTLE_RULE info = new M_BATTLE_RULE();
        info.m_ID = 1;
        info.m_PlayerNum_Total = 2;
        info.m_PlayerNum_Human = 2;
        info.m_PlayerNum_Team = 1;
        info.m_Rule_JP = "キングを倒せ";
        info.m_Rule_EN = "キングを倒せ";
        m_List.Add(info);
        }
        //hard code
        {
        M_BATTLE_RULE info = new M_BATTLE_RULE();
        info.m_ID = 2;
        info.m_PlayerNum_Total = 4;
        info.m_PlayerNum_Human = 4;
        info.m_PlayerNum_Team = 2;
        info.m_Rule_JP = "キングを倒せ";
        info.m_Rule_EN = "キングを倒せ";
        m_List.Add(info);
        }
    }

    public M_BATTLE_RULE FindID(int id)
    {
        return m_List.Find(x => x.m_ID == id);
    }

    // Index指定で取得
    public M_BATTLE_RULE FindIndex(int index)
    {
        return m_List[index];
    }

    //総数を取得する
    public int GetCount()
    {
        return m_List.Count;
    }
}
