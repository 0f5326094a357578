/*
 * Arena rank rows are parsed from JSON into M_ARENA_BATTLE entries and held, in received order, by
 * a lazily created singleton list that is searched by rank ID or read by index.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * [M] アリーナバトル情報
 */
[System.Serializable]
public class M_ARENA_BATTLE
{
    public int m_RankID = 0;
    public int m_StageID = 0;
    public int m_PromotedPer = 0;
    public int m_PromotedValue = 0;
    public int m_DemotedPer = 0;
    public int m_RewardMain = 0;
    public int m_RewardCapsule = 0;
    public float m_PointRate_Win = 0;
    public float m_PointRate_Lose = 0;
    public string m_Name_JP = "****";
    public string m_Name_EN = "****";
	
    public string GetName()
    {
        // The prefix m_Name is passed to AppManager, matching the m_Name_JP and m_Name_EN fields
        // that hold the localized text.
        return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName<M_ARENA_BATTLE>(this, "m_Name");
    }
    
    public string GetInfo()
    {
        return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName<M_ARENA_BATTLE>(this, "m_Info");
    }
}


/**
 * [M] アリーナバトル情報リスト
 */
public class M_ARENA_BATTLE_LIST :DB_TASK_TEMPLATE
{
    static protected M_ARENA_BATTLE_LIST s_Instance;
    static public M_ARENA_BATTLE_LIST Instance
    {
        get
        {
            if(s_Instance == null){
                s_Instance = new M_ARENA_BATTLE_LIST();
            }
            return s_Instance;
        }
    }


    protected List<M_ARENA_BATTLE> m_List;

    public M_ARENA_BATTLE_LIST() : base("M_ARENA_BATTLE")
    {
    }


    public List<M_ARENA_BATTLE> GetList()
    {
        return m_List;
    }

    public M_ARENA_BATTLE FindID(int id)
    {
        // Returns the first row with this rank ID, or null when none matches; m_List must already
        // be set by InitList.
        return m_List.Find(x => x.m_RankID == id);
    }


    // Index指定で取得
    public M_ARENA_BATTLE FindIndex(int index)
    {
        // Index is position in the received list, not rank ID; an index outside 0 to GetCount()-1
        // throws.
        return m_List[index];
    }

    //総数を取得する
    public int GetCount()
    {
        return m_List.Count;
    }


    public void InitList(List<M_ARENA_BATTLE> list)
    {
        m_List = list;
        SetStateOK();
    }

    public override void ResponseJson(string json)
    {
        InitList(JsonHelper.TableListFromJson<M_ARENA_BATTLE>(json));
    }
}
