/*
 * Stores rows that pair a pattern number with a string, loaded from server JSON into a shared
 * list. ResponseJson parses the rows, and InitList swaps in the new list and marks the task ready.
 * Rows are then looked up by m_Ptn or by position.
 */
using System.Collections.Generic;
using UnityEngine;

//=================================================================
[System.Serializable]
public class M_UNIT_PTN_STATUS
{
	public int m_Ptn;
	public string m_Data = "****";
}


//=================================================================

public class M_UNIT_PTN_STATUS_LIST : DB_TASK_TEMPLATE
{

	// シングルトン
	protected static M_UNIT_PTN_STATUS_LIST s_Instance = null;
	public static M_UNIT_PTN_STATUS_LIST Instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = new M_UNIT_PTN_STATUS_LIST();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Null until InitList runs, so every accessor needs the table loaded first.
	/// </summary>
	protected List<M_UNIT_PTN_STATUS> m_List = null;

	//-----------------------
	// コンストラクタ
	public M_UNIT_PTN_STATUS_LIST() : base("M_UNIT_PTN_STATUS") {}

	//-----------------------
	// データインスタンスを取得
	public List<M_UNIT_PTN_STATUS> GetList()
	{
		return m_List;
	}

	//-----------------------
	// 検索
	public M_UNIT_PTN_STATUS FindID(int id)
	{
		// A linear search that returns the first row whose m_Ptn matches, or null when none does.
		return m_List.Find( x => (x.m_Ptn == id) );
	}

	// インデックスで検索
	public M_UNIT_PTN_STATUS FindIndex(int index)
	{
		return m_List[index];
	}

	// 要素数
	public int GetCount()
	{
		return m_List.Count;
	}

	//-----------------------
	// リスト登録
	public void InitList(List<M_UNIT_PTN_STATUS> list)
	{
		m_List = list;
		SetStateOK();
	}

	//-----------------------
	// サーバレスポンス
	public override void ResponseJson(string json)
	{
		InitList( JsonHelper.TableListFromJson<M_UNIT_PTN_STATUS>(json) );
	}
}
