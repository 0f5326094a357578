/*
 * Class rows with an ID and localized names are parsed from JSON into a lazily created singleton
 * list that is searched by class ID or read by position.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * [M] クラス情報
 */
[System.Serializable]
public class M_CLASS
{
    public int m_ClassID = 0;
    public string m_Name_JP = "****";
    public string m_Name_EN = "****";

    public string GetName()
    {
        return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName<M_CLASS>(this, "m_Name");
    }
}


/**
 * [M] クラス情報リスト
 */
public class M_CLASS_LIST :DB_TASK_TEMPLATE
{
    static protected M_CLASS_LIST s_Instance;
    static public M_CLASS_LIST Instance
    {
        get
        {
            if(s_Instance == null){
                s_Instance = new M_CLASS_LIST();
            }
            return s_Instance;
        }
    }


    protected List<M_CLASS> m_List;
    public M_CLASS_LIST() : base("M_CLASS")
    {
    }
    public List<M_CLASS> GetList()
    {
        return m_List;
    }
    public M_CLASS FindID(int id)
    {
        // Returns the first row with a matching ID, or null; the list must have been set by
        // InitList.
        return m_List.Find(x => x.m_ClassID == id);
    }

    // Index指定で取得
    public M_CLASS FindIndex(int index)
    {
        return m_List[index];
    }

    //総数を取得する
    public int GetCount()
    {
        return m_List.Count;
    }

    public void InitList(List<M_CLASS> list)
    {
        // The given list is kept as is, so the table reflects later changes to it; SetStateOK then
        // marks loading finished for Load_End.
        m_List = list;
        SetStateOK();
    }

    public override void ResponseJson(string json)
    {
        InitList(JsonHelper.TableListFromJson<M_CLASS>(json));
    }
}
