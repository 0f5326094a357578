/*
 * Lazily created, privately constructed holder for the stage table loaded from "M_STAGE" through
 * DB_TASK_TEMPLATE. ResponseJson parses the rows and InitList stores them and then marks the task
 * ready; FindID returns null for an unknown ID, while FindIndex throws when out of range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

// M_DB_STAGE_LIST  ステージ表
public class M_STAGE_LIST : DB_TASK_TEMPLATE
{
	protected static M_STAGE_LIST	s_Instance;
	public static M_STAGE_LIST Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new M_STAGE_LIST();
			}
			return s_Instance;
		}
	}

	protected List<M_STAGE>		m_List;
	
	//********************************************************
	// コンストラクタ
	//********************************************************
	private M_STAGE_LIST() : base("M_STAGE")
	{
	}
	public List<M_STAGE> GetList()
	{
		return m_List;
	}

	public M_STAGE	FindID(int id)
	{
		return m_List.Find(delegate (M_STAGE x) { return (x.m_StageID == id); });
	}

	public M_STAGE FindIndex(int index)
	{
		return m_List[index];
	}

	public int GetCount()
	{
		return m_List.Count;
	}

	public void InitList( List<M_STAGE>  list)
	{
		m_List = list;
		
		SetStateOK();
	}
	public override void ResponseJson(string json)
	{
		List<M_STAGE> list = JsonHelper.TableListFromJson<M_STAGE>(json);
		
		InitList(list);

	}
}
