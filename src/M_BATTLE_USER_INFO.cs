/*
 * Battle user info rows, each a Table number with an array of name and emblem entries, are read
 * from the Setting/M_BATTLE_USER_INFO text through the base loader's ResourceJson hook and indexed
 * by Table in a lazily created singleton dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BattleUserInfo {
  public string Name = "";
  public int Emblem = 0;
}

/**
 * [M] バトルユーザー情報
 */
[System.Serializable]
public class M_BATTLE_USER_INFO
{
  public int Table = 0;
  public BattleUserInfo[] Info;

  void SetupFuncInfo(FuncInfo _funcinfo) {
    System.Type type = typeof(Battle_StageSkill);
    
    string name = "StoryExec" + _funcinfo.name;
    // Reflection looks for a public method on Battle_StageSkill named StoryExec plus the given
    // name and taking one Battle_Player; if none exists m_Func stays null and the name is logged.
    _funcinfo.m_Func = type.GetMethod(name, new System.Type[] {typeof(Battle_Player)});
    if (_funcinfo.m_Func == null) {
      Debug.Log("Not Defined func :" + name);
      }
    }

  // Use this for initialization
  public void Setup() {
    // An absent Info array becomes empty so code reading it needn't check for null.
    if (Info == null) { 
      Info = new BattleUserInfo[0]; 
    }
  }
}

/**
 * [M] バトルユーザー情報テーブル
 */
public class M_BATTLE_USER_INFO_DICT :DB_TASK_TEMPLATE
{
  static protected M_BATTLE_USER_INFO_DICT s_Instance;
  static public M_BATTLE_USER_INFO_DICT Instance
  {
    get
    {
      if(s_Instance == null){
        s_Instance = new M_BATTLE_USER_INFO_DICT();
      }
      return s_Instance;
    }
  }

  protected Dictionary<int, M_BATTLE_USER_INFO> m_Dictionary;

  public M_BATTLE_USER_INFO_DICT() : base("Setting/M_BATTLE_USER_INFO")
  {
  }

  public Dictionary<int, M_BATTLE_USER_INFO> GetDictionary()
  {
    return m_Dictionary;
  }
  
  public bool IsID(int id)
  {
    return m_Dictionary.ContainsKey(id);
  }
  
  public M_BATTLE_USER_INFO Find(int id)
  {
    if(IsID(id)){
        return m_Dictionary[id];
    }
    Debug.LogError("M_BATTLE_USER_INFO Find = " + id);
    return null;
  }

  protected override void ResourceJson(string json)
  {
    m_Dictionary = new Dictionary<int, M_BATTLE_USER_INFO>();
          
    List<M_BATTLE_USER_INFO> list = JsonHelper.ListFromJson<M_BATTLE_USER_INFO>(json);
    foreach(M_BATTLE_USER_INFO info in list)
    {
      info.Setup();
      // On duplicate Table numbers the first row is kept and later ones are logged.
      if(!m_Dictionary.ContainsKey(info.Table)){
        m_Dictionary.Add(info.Table, info);
      }else{
        Debug.LogError("error Table:"+info.Table);
      }
    }
  }
}
