/*
 * Shop master rows and the checks built on them. M_SHOP holds a product's text, price, sale period
 * and purchase limit; its contents arrive as three JSON strings that JsonToArray turns into
 * parallel type, ID and count arrays, which every array-based query reads. m_Attr packs several
 * decimal fields read by digit position. SHOP_DATA pairs a row with its purchase counter (T_BLOCK)
 * to decide whether the product is listed and how its price is shown, and SHOP_DATA_CHECK holds
 * check results including a bitmask of item types.
 */
using UnityEngine;

/// <summary>
/// Counts summed by GetEnergyPayAndFree: m_Pay from item ID 110, m_Free from item ID 120.
/// </summary>
public class ENERGY_PACK
{
	public int		m_Pay;
	public int		m_Free;
	
	public int GetNum()
	{
		return m_Pay + m_Free;
	}
	public bool IsPayAndFree()
	{
		if ((m_Pay > 0) && (m_Free > 0))
		{
			return true;
		}
		return false;
	}
}

//----------------------------------
// マスタテーブル
//----------------------------------
[System.Serializable]
public class M_SHOP
{
	public	string	GetTitle()
	{
		return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName(this, "m_Title");
	}

	public string m_Title_JP = "****";
	public string m_Title_EN = "****";

	public	string	GetComment()
	{
		return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName(this, "m_Comment");
	}

	public string m_Comment_JP = "****";
	public string m_Comment_EN = "****";
	
 	public	int		m_ShopID;		//[PrimaryKey]
	public	eShopType		m_ShopType;
	public	int		m_ConsumeItem;
	public	int		m_ConsumeNum;
	public	int		m_Attr;			//属性
	public	int		m_Rank;
	public	string	m_StartDatetime;
	public	string	m_EndDatetime;
	public	int		m_CycleDay;
	public	eBlockType		m_BlockType;
	public	int		m_BlockNum;
	public	int		m_ResetEnergy;
	public	string	m_IconName;

	public string	m_ApplyTypeJson = "";
	public string	m_ApplyIDJson = "";
	public string	m_ApplyNumJson = "";
	public eApplyType[] m_ApplyTypeArray;
	public int[]	m_ApplyIDArray;
	public int[]	m_ApplyNumArray;

	public	string	GetSaleData()
	{
		return SingletonMonoBehaviour<AppManager>.Instance.GetLanguageName(this, "m_SaleData");
	}
	public bool IsSaleData()
	{
		string saleData = GetSaleData();

		return (!string.IsNullOrEmpty(saleData));
	}
	public string m_SaleData_JP = "";
	public string m_SaleData_EN = "";

	/// <summary>
	/// Returns the decimal digit of m_Attr at place keta. With m_Attr = 312045: keta 1 gives 5
	/// (bulk), keta 10 gives 4 (sale), keta 10000 gives 1 (sort), keta 100000 gives 3 (banner).
	/// </summary>
	private	int GetAttr_Value(int keta)
	{
		return  ((m_Attr / keta) % 10);
	}

	public bool IsAttr_Bluk()
	{
		if (0 != GetAttr_Value(1))
		{
			return true;
		}
		return false;
	}

	public bool IsAttr_Sale()
	{
		if (0 != GetAttr_Value(10))
		{
			return true;
		}
		return false;
	}

	public int GetAttr_Category()
	{
		// Category spans two digits, hundreds and thousands: 312045 / 100 = 3120, % 100 = 20.
		return  ((m_Attr / 100) % 100);
	}
	public int	GetAttr_Sort()
	{
		return GetAttr_Value(10000);
	}
	public int		GetAttr_Banner()
	{
		return GetAttr_Value(100000);
	}

	//------------------------------
	public void JsonToArray()
	{
		// The queries below index all three arrays with the same i, so the three JSON strings must
		// list the same number of entries.
		m_ApplyTypeArray = JsonHelper.ArryFromJson<eApplyType>(m_ApplyTypeJson);
		m_ApplyIDArray = JsonHelper.ArryFromJson<int>(m_ApplyIDJson);
		m_ApplyNumArray = JsonHelper.ArryFromJson<int>(m_ApplyNumJson);
	}

	//エネルギー 微小　少量
	public static bool IsApplyEnergyGroup(eApplyType type, int id)
	{
		// ID range is inclusive at both ends, and only ITEM entries qualify.
		if (type == eApplyType.ITEM)
		{
			if ((100 <= id) && (id <= 120))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Counts entries, but all energy-group entries together count as one. Example: [ITEM 110, ITEM
	/// 120, UNIT 5] gives 2; an empty array gives 0.
	/// </summary>
	public int GetArrayCount()
	{
		bool hit = false;
		int num = 0;
		if (m_ApplyTypeArray.Length > 0)
		{
			for(int i=0; i<m_ApplyTypeArray.Length; i++)
			{
				if (IsApplyEnergyGroup(m_ApplyTypeArray[i], m_ApplyIDArray[i]))
				{
					if (hit == false)
					{
						hit = true;
						num++;
					}
				}
				else
				{
					num++;
				}
			}
		}
		return num;
	}

	public ENERGY_PACK  GetEnergyPayAndFree()
	{
		ENERGY_PACK		ret = new ENERGY_PACK();

		if (m_ApplyTypeArray.Length > 0)
		{
			for(int i=0; i<m_ApplyTypeArray.Length; i++)
			{
				if (m_ApplyTypeArray[i] == eApplyType.ITEM)
				{
					// Only IDs 110 and 120 are summed; other IDs in the energy range 100..120 are
					// ignored here.
					if (m_ApplyIDArray[i] == 110)
					{
						ret.m_Pay += m_ApplyNumArray[i];
					} else if (m_ApplyIDArray[i] == 120)
					{
						ret.m_Free += m_ApplyNumArray[i];
					}
				}
			}
		}
		return ret;
	}

	//これしかない...
	public bool IsEnergyOnly()
	{
		// True only when every entry is in the energy group: with more than one entry, a count of
		// 1 leaves no room for a non-energy entry. A single entry always gives false.
		if (m_ApplyTypeArray.Length > 1)
		{
			if (GetArrayCount () == 1)
			{
				return true;
			}
		}
		return false;
	}

	//エネルギーセット
	public bool InEnergyPack()
	{
		// The count falls below the length only when two or more energy-group entries were merged,
		// so a single energy entry gives false.
		if (m_ApplyTypeArray.Length != GetArrayCount ())
		{
			return true;
		}
		return false;
	}

	public bool IsSetPack()
	{
		int num = GetArrayCount();

		return (1 < num);
	}

	public bool IsFindApply(eApplyType applyType, int applyID)
	{
		for(int i=0; i<m_ApplyTypeArray.Length; i++)
		{
			if (m_ApplyTypeArray[i] == applyType)
			{
				if (m_ApplyIDArray[i] == applyID)
				{
					return true;
				}
			}
		}
		return false;
	}

	//---------------------------
	public bool IsCheckDay()
	{
		// The period check comes first; the cycle test can only turn a true result into false.
		bool ret = AppDateTime.CheckInTime_FromString(m_StartDatetime, m_EndDatetime);

		if (ret)
		{
			// A cycle of 0 or 1 skips the test, which also keeps the modulo away from zero.
			if (m_CycleDay > 1)
			{
				if (false == string.IsNullOrEmpty(m_StartDatetime))
				{
					// Only the date part before the first space is passed on. Example: a span of
					// 14 days with m_CycleDay 7 leaves 0 and the day is kept; 15 days leaves 1 and
					// it is rejected.
					System.TimeSpan dTime = AppDateTime.GetTimeSpan_FromString(m_StartDatetime.Split(' ')[0]);
					int days = ((int)dTime.TotalDays % m_CycleDay);
					if (days != 0)
					{
						//範囲外
						return false;
					}
				}
			}
		}
		return ret;
	}

	public string GetCommentText()
	{
		// A non-empty localized comment is returned as is; otherwise one line per apply entry is
		// built.
		string ret = GetComment();

		if (string.IsNullOrEmpty(ret))
		{
			int num = m_ApplyTypeArray.Length;

			ret = "";
			for(int i=0; i<num; i++)
			{
				// A newline goes in front of every entry once some text exists, so the result
				// never starts with one.
				if (false == string.IsNullOrEmpty(ret))
				{
					ret += "\n";
				}
				switch(m_ApplyTypeArray[i])
				{
				case eApplyType.ITEM:
				{
					M_ITEM item = M_ITEM_DICT.Instance.Find(m_ApplyIDArray[i]);
					if (item != null)
					{
						ret += item.GetName() + " x" + m_ApplyNumArray[i].ToString();
					}
					else
					{
						ret += "not item =" + m_ApplyIDArray[i].ToString();
					}
				}
					break;
				// Unit, class and emblem lines show no count; only items and the default case
				// append the number.
				case eApplyType.UNIT:
				{
					//ここだけ加工
					M_UNIT_PARAM param = M_UNIT_PARAM_DICT.Instance.Find(m_ApplyIDArray[i]);
					M_CLASS classData = M_CLASS_LIST.Instance.FindID(param.m_ClassID);
					
					ret += classData.GetName() + ":" + param.GetName();
				}
					break;
				case eApplyType.UNIT_CLASS:
				{
					M_CLASS classData = M_CLASS_LIST.Instance.FindID(m_ApplyIDArray[i]);
					ret += "Class:" + classData.GetName();
				}
					break;
				case eApplyType.EMBLEM:
				{
					M_EMBLEM emblem = M_EMBLEM_LIST.Instance.FindID(m_ApplyIDArray[i]);
					ret += emblem.GetName();
				}
					break;
				default:
					ret += "??? x" + m_ApplyNumArray[i].ToString();
					break;
				
				}
			}
		}
		return ret;
	}
}


[System.Serializable]
public class SHOP_DATA
{
	public M_SHOP	m_M_SHOP;
	public T_BLOCK	m_T_BLOCK;

	//------------------------------
	// ここまでのブロックなら？
	public bool IsProductLineup(int maxRankID)
	{
		if (m_M_SHOP.m_Rank > maxRankID)
		{
			return false;
		}

		if (false == m_M_SHOP.IsCheckDay())
		{
			return false;
		}
		

		//購入数制限
		if (m_M_SHOP.m_BlockNum > 0)
		{
			// Example: m_BlockNum 3 and m_T_BLOCK.m_Value 3 leave 0, so it is hidden; a null
			// m_T_BLOCK counts as nothing bought yet.
			int remain = m_M_SHOP.m_BlockNum;
			if (m_T_BLOCK != null)
			{
				remain -= m_T_BLOCK.m_Value;
			}
			if (remain <= 0)
			{
				return false;
			}
			//購入数制限数 / 購入した数 で表示制御
		}
		else
		{
			//デイリーパックの購入チェック
			for(int i=0; i<m_M_SHOP.m_ApplyTypeArray.Length; i++)
			{
				if (m_M_SHOP.m_ApplyTypeArray[i] == eApplyType.ITEM)
				{
					M_ITEM item = M_ITEM_DICT.Instance.Find(m_M_SHOP.m_ApplyIDArray[i]);
					if (item == null)
					{
						Debug.LogError("Error Shop Not ItemID =" + m_M_SHOP.m_ApplyIDArray[i]);
					}
					else
					{
						//連続購入チェック
						ITEM_TYPE	itemType = item.GetItemType();
						if (ITEM_TYPE.DAYSPACK == itemType)
						{
							T_ITEM	t_item = AppManager.UserData.FindHaveItemID(item.m_ItemID);
							
							if (AppManager.UserData.CheckDaysPackBuy(t_item, item) == false)
							{
								return false;
							}
						}
					}
				}
			}
		}
					
		return true;
	}

	public string GetPriceString()
	{
		// Zero cost is checked first, so a free product shows the free text even when
		// m_ConsumeItem is 1.
		if (m_M_SHOP.m_ConsumeNum == 0)
		{
			return M_MESSAGE_MULTI_DICT.GetText("btngacha_muryou_01");
		}
		else if (m_M_SHOP.m_ConsumeItem == 1)
		{
          return CompleteProject.Purchaser.Instance.GetLocalizePriceString(m_M_SHOP);
        }
		else
		{
			return "x" + m_M_SHOP.m_ConsumeNum.ToString();
		}
	}
}

public class SHOP_DATA_CHECK
{
	public eShopCheck	m_Check;
	//shop
	public uint				m_ItemTypeFlag;		//その種類があるかのフラグ
	public int				m_BuyMax;		//購入制限数

	public M_ITEM			m_DaysPack;		//何日目か
					
	public int				m_FrontDays;
	public int				m_RemainDays;		//購入可能日数
	public int				m_HavePrice;		//所持数

	public int[]			m_HaveItem = null;		//アイテムやキャラ所持判定用

	public void SetInItemType(ITEM_TYPE itemType)
	{
		// Sets the bit at the item type's numeric value: value 3 gives mask 8.
		uint data = (uint)1 << (int)itemType;
		m_ItemTypeFlag |= data;
	}

	public bool IsInItemType(ITEM_TYPE itemType)
	{
		uint data = (uint)1 << (int)itemType;
		if ((m_ItemTypeFlag & data) != 0)
		{
			return true;
		}
		return false;
	}
}
