/*
 * Loads event battle setups from a resource JSON into a dictionary keyed by each row's No, behind
 * a lazily created instance; the dictionary is null until ResourceJson runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マスタールーレット：イベントバトル設定リスト(サラ用)
/// </summary>
public class M_EVENT_SARA_DICT : DB_TASK_TEMPLATE
{
	protected static M_EVENT_SARA_DICT s_Instance;
	protected Dictionary<int, M_EVENT_SARA> m_Dictionary;

	public static M_EVENT_SARA_DICT Instance { get { return s_Instance ?? (s_Instance = new M_EVENT_SARA_DICT()); } }
	public M_EVENT_SARA_DICT() : base("Setting/M_EVENT_SARA") { }

	public Dictionary<int, M_EVENT_SARA> GetDictionary() { return m_Dictionary; }

	public bool IsID(int id) { return m_Dictionary.ContainsKey(id); }
	public M_EVENT_SARA Find(int _no)
	{
		if (IsID(_no))
		{
			return m_Dictionary[_no];
		}
		Debug.LogError("M_EVENT_SARA Find = " + _no);
		return null;
	}
	protected override void ResourceJson(string json)
	{
		m_Dictionary = new Dictionary<int, M_EVENT_SARA>();
		List<M_EVENT_SARA> _list = JsonHelper.ListFromJson<M_EVENT_SARA>(json);
		foreach (M_EVENT_SARA _data in _list)
		{
			_data.Setup();
			// On a repeated No the first row is kept and the later one is only logged; Setup has
			// already run on both.
			if (false == m_Dictionary.ContainsKey(_data.No))
			{
				m_Dictionary.Add(_data.No, _data);
			}
			else
			{
				Debug.LogError("error MatchData No:" + _data.No);
			}
		}
	}
}
