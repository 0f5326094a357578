/*
 * Holds per-unit boot text, with Japanese and English name and description fields, and a list of
 * those rows loaded from server JSON. ResponseJson parses the table, and InitList replaces the
 * list and marks the task ready. GetName and GetText pass a shared field prefix to
 * AppManager.Instance.GetLanguageName.
 */
using System.Collections.Generic;
using UnityEngine;

//=================================================================
[System.Serializable]
public class M_UNIT_BOOT
{
	public int m_UnitID;	// UnitID
	public string m_Name_JP = "***";
	public string m_Name_EN = "***";
	public string m_Text_JP = "***";
	public string m_Text_EN = "***";

	// 名称取得
	public string GetName()
	{
		return AppManager.Instance.GetLanguageName(this, "m_Name");
	}

	// 名称取得
	public string GetText()
	{
		return AppManager.Instance.GetLanguageName(this, "m_Text");
	}
}


//=================================================================

public class M_UNIT_BOOT_LIST : DB_TASK_TEMPLATE
{
	protected List<M_UNIT_BOOT> m_List = new List<M_UNIT_BOOT>();

	//-----------------------
	// コンストラクタ
	public M_UNIT_BOOT_LIST() : base("M_UNIT_BOOT") {}

	//-----------------------
	// データインスタンスを取得
	public List<M_UNIT_BOOT> GetList()
	{
		return m_List;
	}

	//-----------------------
	// インデックスで検索
	public M_UNIT_BOOT FindIndex(int index)
	{
		// There is no bounds check: an index outside 0 to GetCount() - 1 throws
		// ArgumentOutOfRangeException.
		return m_List[index];
	}

	// 要素数
	public int GetCount()
	{
		return m_List.Count;
	}

	//-----------------------
	// リスト登録
	public void InitList(List<M_UNIT_BOOT> list)
	{
		m_List = list;
		SetStateOK();
	}

	//-----------------------
	// サーバレスポンス
	public override void ResponseJson(string json)
	{
		InitList( JsonHelper.TableListFromJson<M_UNIT_BOOT>(json) );
	}
}
