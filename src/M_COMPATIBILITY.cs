/*
 * Compatibility multipliers between attackers and defenders are loaded from one JSON object
 * holding three row lists, for features, tapped features and unit IDs. Each list is turned into a
 * nested From to To dictionary, and the public getters look a pair up there, falling back to a
 * neutral 1 when the pair is absent. InitList or ResponseJson must run before any lookup, because
 * the three dictionaries start null.
 */
using UnityEngine;
using System.Collections.Generic;


/**
 * 相性情報
 */
[System.Serializable]
public class M_COMPATIBILITY
{
  public int m_FromID = 0;
  public int m_ToID = 0;

  public float m_Value = 1;
}

/**
 * [M] 相性管理
 */
public class M_COMPATIBILITY_DICT : DB_TASK_TEMPLATE
{
  static protected M_COMPATIBILITY_DICT s_Instance;
  static public M_COMPATIBILITY_DICT Instance
  {
    get
    {
      if (s_Instance == null){
        s_Instance = new M_COMPATIBILITY_DICT();
      }
      return s_Instance;
    }
  }

  private Dictionary<int, Dictionary<int, float>> m_Feature;     // 相性情報（ FROM フィーチャー　→　TO フィーチャー　）
  private Dictionary<int, Dictionary<int, float>> m_FeatureTap;  // 相性情報（ FROM フィーチャー　→　TO フィーチャー　）
  private Dictionary<int, Dictionary<int, float>> m_Unit;        // 相性情報（ FROM ユニットID　→　TO ユニットID　）

  /// <summary>
  /// One empty dictionary is shared by every GetUnitAttribute call that misses, so adding to what
  /// that call returns would affect all later misses.
  /// </summary>
  private Dictionary<int, float> m_Empty = new Dictionary<int, float>();// 空の辞書

  public M_COMPATIBILITY_DICT() : base("M_COMPATIBILITY")
  {
  }


  /// <summary>
  /// 相性（レート）を取得
  /// </summary>
  private float GetCompatibilityRate(ref Dictionary<int, Dictionary<int, float>> dict, int fromID, int toID)
  {
    if (dict.ContainsKey(fromID) &&
      dict[fromID].ContainsKey(toID))
    {
      return dict[fromID][toID];
    }
    // A pair with no row defaults to 1, e.g. a table holding only From 3 To 5 = 1.5 gives 1.5 for
    // (3, 5) and 1 for (5, 3).
    return 1f;
  }

  /// <summary>
  /// 相性（レート）を取得 FEATURE
  /// </summary>
  public float GetFeatureCompatibilityRate(FeatureType _attack, FeatureType _defense)
  {
    return GetCompatibilityRate(ref m_Feature, (int)_attack, (int)_defense);
  }

  /// <summary>
  /// 相性（レート）を取得 FEATURE_TAP
  /// </summary>
  public float GetTapFeatureCompatibilityRate(FeatureType _attack, FeatureType _defense)
  {
    return GetCompatibilityRate(ref m_FeatureTap, (int)_attack, (int)_defense);
  }


  /// <summary>
  /// 相性（レート）を取得 UNIT
  /// </summary>
  public float GetUnitCompatibilityRate(int _attack_unit, int _defense_unit)
  {
    return GetCompatibilityRate(ref m_Unit, _attack_unit, _defense_unit);
  }

  /// <summary>
  /// 指定IDの属性リストを取得
  /// </summary>
  public Dictionary<int, float> GetUnitAttribute(int _id)
  {
    if(m_Unit.ContainsKey(_id))
    {
      // The inner dictionary is the table's own, mapping each target ID to its rate for this
      // attacker.
      return m_Unit[_id];
    }
    return m_Empty;
  }

  public void InitList(List<M_COMPATIBILITY> list_FEATURE, List<M_COMPATIBILITY> list_FEATURE_TAP, List<M_COMPATIBILITY> list_UNIT)
  {
    m_Feature = ListToDict(list_FEATURE);
    m_FeatureTap = ListToDict(list_FEATURE_TAP);
    m_Unit = ListToDict(list_UNIT);

    SetStateOK();
  }



  public override void ResponseJson(string json)
  {
    LOAD_TABLE data = new LOAD_TABLE();
    // FromJsonOverwrite fills the three lists by their field names, which must match the JSON keys
    // exactly.
    JsonUtility.FromJsonOverwrite(json, data);

    InitList(data.M_COMPATIBILITY_FEATURE, data.M_COMPATIBILITY_FEATURE_TAP, data.M_COMPATIBILITY_UNIT);
  }

  // リスト → ディクショナリ
  private Dictionary<int, Dictionary<int, float>> ListToDict(List<M_COMPATIBILITY> list)
  {
    Dictionary<int, Dictionary<int, float>> dict = new Dictionary<int, Dictionary<int, float>>();
    foreach (M_COMPATIBILITY info in list)
    {
      if (!dict.ContainsKey(info.m_FromID)) { dict.Add(info.m_FromID, new Dictionary<int, float>()); }

      // A repeated From/To pair keeps the first value and logs the repeat.
      if (!dict[info.m_FromID].ContainsKey(info.m_ToID))
      {
        dict[info.m_FromID].Add(info.m_ToID, info.m_Value);
      }
      else
      {
        Debug.LogErrorFormat("ListToDict error : From={0} / To={1}", info.m_FromID, info.m_ToID);
      }
    }
    return dict;
  }

  [System.Serializable]
  private class LOAD_TABLE
  {
    public List<M_COMPATIBILITY> M_COMPATIBILITY_FEATURE;
    public List<M_COMPATIBILITY> M_COMPATIBILITY_FEATURE_TAP;
    public List<M_COMPATIBILITY> M_COMPATIBILITY_UNIT;
  }
}
