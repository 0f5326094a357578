/*
 * Stores decks and the units registered in them, using two text encodings. T_DECK keeps unit IDs
 * in a ten-slot array and converts it to and from a JSON string through JsonHelper. DECK_UNIT_JSON
 * instead writes each unit's ID, class, level and skill as comma-separated numbers and joins units
 * with '/'.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//=================================================================
// デッキテーブル
[Serializable]
public class T_DECK
{
	public int m_DeckID;			// デッキ番号
	public string m_Name;			// デッキ名

	public int[] m_UnitID = new int[10];				// ユニットID
	public string m_UnitIDJson;		// UnitID json

	public string GetName()
	{
		if( string.IsNullOrEmpty( m_Name ) )
		{
			// An unnamed deck gets the default label plus a letter taken from the deck number:
			// m_DeckID 0 gives 'A' and 2 gives 'C'.
			return M_MESSAGE_MULTI_DICT.GetText("mesDeck_DefaultName")+(char)('A'+m_DeckID);
		}
		else
		{
			return m_Name;
		}
	}
	public void JsonToArray()
	{
		m_UnitID = JsonHelper.ArryFromJson<int>(m_UnitIDJson);
	}
	public void ArrayToJson()
	{
		m_UnitIDJson = JsonHelper.ArryToJson<int>(m_UnitID);
	}
}

//=================================================================
// デッキ登録ユニット情報
[Serializable]
public class DECK_UNIT
{
	public int m_UnitID;
	public int m_ClassID;
	public int m_Level;
	public int m_Skill;
	public void FromJson(string json)
	{
		// Expects four comma-separated integers in the order ID, class, level, skill, such as
		// "12,3,40,2". Fewer fields throw IndexOutOfRangeException, and non-numeric text throws
		// FormatException.
		string[] list = json.Split(',');
		m_UnitID = int.Parse(list[0]);
		m_ClassID = int.Parse(list[1]);
		m_Level = int.Parse(list[2]);
		m_Skill = int.Parse(list[3]);
	}
	public string ToJson()
	{
		return string.Format("{0:D},{1:D},{2:D},{3:D}", m_UnitID, m_ClassID, m_Level, m_Skill );
	}
}

//=================================================================
// デッキ登録ユニット情報
public class DECK_UNIT_JSON
{
	public List<DECK_UNIT> m_DeckList = new List<DECK_UNIT>();

	public void Clear()
	{
		m_DeckList = new List<DECK_UNIT>();
	}

	public T_UNIT_DATA GetUnitData(int index)
	{
		T_UNIT_DATA unitData = new T_UNIT_DATA(){
			m_UnitID =  m_DeckList[index].m_UnitID,
			m_ClassID = m_DeckList[index].m_ClassID,
			m_Level   = m_DeckList[index].m_Level,
			m_Skill   = m_DeckList[index].m_Skill,
		};

		return unitData;
	}

	public void AddUnitData(T_UNIT_DATA unitData)
	{
		DECK_UNIT deckUnit = new DECK_UNIT();
		deckUnit.m_UnitID = unitData.m_UnitID;
		deckUnit.m_ClassID = unitData.m_ClassID;
		deckUnit.m_Level = unitData.m_Level;
		deckUnit.m_Skill = unitData.m_Skill;

		m_DeckList.Add( deckUnit );
	}

	public void AddUnitInfo(UNIT_INFO unitInfo)
	{
		AddUnitData( unitInfo.Data );
	}

	public void FromJson(string json)
	{
		Clear();
		// Clear runs first, so parsed units replace the list rather than extend it. An empty
		// string splits into one empty entry, which DECK_UNIT.FromJson cannot parse.
		string[] list = json.Split('/');
		for (int i = 0; i < list.Length; i++)
		{
			DECK_UNIT du = new DECK_UNIT();
			du.FromJson(list[i]);
			m_DeckList.Add(du);
		}
	}

	public string ToJson()
	{
		string json = "";
		for (int i = 0; i < m_DeckList.Count; i++)
		{
			// A '/' goes only between units, so two units give "1,2,3,4/5,6,7,8" and an empty list
			// gives an empty string.
			if (i != 0)
			{
				json += "/";
			}
			json += m_DeckList[i].ToJson();
		}
		return json;
	}
}
