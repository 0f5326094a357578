/*
 * Lazily created holder for the shop table, loaded from the "M_SHOP" source through
 * DB_TASK_TEMPLATE. ResponseJson parses the JSON rows and passes them to InitList, which stores
 * the list, starts purchasing setup and then marks the task ready; the lookup and count methods
 * all read m_List, which stays null until then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

// M_DB_SHOP_MONEY_LIST  ショップ表
public class M_SHOP_MONEY_LIST : DB_TASK_TEMPLATE
{
	protected static M_SHOP_MONEY_LIST	s_Instance;
	protected List<M_SHOP>		m_List;

	//--------------------
	public static M_SHOP_MONEY_LIST Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new M_SHOP_MONEY_LIST();
			}
			return s_Instance;
		}
	}

	//********************************************************
	// コンストラクタ
	//********************************************************
	public M_SHOP_MONEY_LIST() : base("M_SHOP")
	{
	}

	public List<M_SHOP> GetList()
	{
		return m_List;
	}

	public M_SHOP	FindID(int id)
	{
		// Returns null when no row has that ID; FindIndex below throws on an out-of-range index
		// instead.
		return m_List.Find(delegate (M_SHOP x) { return (x.m_ShopID == id); });
	}

	public M_SHOP FindIndex(int index)
	{
		return m_List[index];
	}
	public int GetCount()
	{
		return m_List.Count;
	}

	public int GetCount_Energy()
	{ return GetCount_Type(eShopType.ENERGY);}
	public int GetCount_Special()
	{ return GetCount_Type(eShopType.SPECIAL);}
	
	/// <summary>
	/// Linear scan over all rows on each call.
	/// </summary>
	public int GetCount_Type(eShopType shopType)
	{
		int num = 0;

		foreach(M_SHOP shop in m_List)
		{
			if (shop.m_ShopType == shopType)
			{
				num++;
			}
		}
		return num;
	}

	public void InitList( List<M_SHOP>  list)
	{
		m_List = list;

		CompleteProject.Purchaser.Instance.InitializePurchasing();

		SetStateOK();
	}

	public override void ResponseJson(string json)
	{
		List<M_SHOP> list = JsonHelper.TableListFromJson<M_SHOP>(json);
		
		InitList(list);

	}
}
