/*
 * Describes emblem master rows and a lazily created single table that loads them from a JSON
 * response and answers lookups by ID, position and type. ResponseJson hands the parsed rows to
 * InitList, which stores them and reports the task ready; until then the list is null and the
 * lookups that read it would fail. The user-facing queries combine the master list with the
 * player's owned emblem records, and rows flagged m_InitProFlag 1 count as owned from the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// マスターデータ：エンブレム
/// </summary>
[System.Serializable]
public class M_EMBLEM
{
	public int		m_EmblemID;
	public int		m_Type;
	public int		m_InitProFlag;
	public string	m_Name_JP = "****";
	public string	m_Name_EN = "****";
	public string	m_Info_JP = "****";
	public string	m_Info_EN = "****";

	/// <summary>
	/// Text comes from GetLanguageName given the prefix shared by the _JP and _EN fields.
	/// </summary>
	public string GetName() { return AppManager.Instance.GetLanguageName( this, "m_Name" );}
	public string GetInfo() { return AppManager.Instance.GetLanguageName( this, "m_Info" );}
}

//-------------------------------------------------------------------------------.
//	M_EMBLEMリスト.
//-------------------------------------------------------------------------------.
public class M_EMBLEM_LIST : DB_TASK_TEMPLATE
{
	protected static M_EMBLEM_LIST		s_Instance;
	
	protected System.Collections.Generic.List<M_EMBLEM>	m_List;
	
	public static M_EMBLEM_LIST Instance
	{
		get
		{
			if( s_Instance == null ) s_Instance = new M_EMBLEM_LIST();
			return s_Instance;
		}
	}

	public M_EMBLEM_LIST() : base("M_EMBLEM") {}
	
	public System.Collections.Generic.List<M_EMBLEM> GetList()
	{
		return m_List;
	}
	
	public	M_EMBLEM FindID( int id )
	{
		// Returns null when no row carries the ID, whereas FindIndex indexes directly and throws
		// for a position outside the list.
		return m_List.Find( x => x.m_EmblemID == id );
	}

	public M_EMBLEM FindIndex( int index )
	{
		return m_List[index];
	}

	public int GetCount()
	{
		return m_List.Count;
	}

	public int GetCount( EMBLEM_TYPE type )
	{
		return m_List.Count( n => n.m_Type == (int)type );
	}

	//ユーザーが所持しているエンブレムの数を取得
	public int GetUserCount( EMBLEM_TYPE type )
	{
		int userCount = 0;
		T_USER_DATA uData = AppManager.GameData.GetUserData();
		// Walks the same rows under the same rules as FindUserList, so the result equals
		// FindUserList(type).Count; only the first GetHaveEmblemNum owned records are compared.
		List<M_EMBLEM> findList = FindList( type );
		
		for( int i = 0; i < findList.Count; i++ )
		{
			if( findList[i].m_InitProFlag == 1 )
			{
				userCount++;
			}
			else
			{
				for( int j = 0; j < uData.GetHaveEmblemNum(); j++ )
				{
					if( findList[i].m_EmblemID == uData.m_T_EMBLEM[j].m_EmblemID )
						userCount++;
				}
			}
		}

		return userCount;
	}
	
	public List<M_EMBLEM> FindList( EMBLEM_TYPE type )
	{
		return m_List.FindAll( x => x.m_Type == (int)type );
	}

	public List<M_EMBLEM> FindUserList( EMBLEM_TYPE type )
	{
		List<M_EMBLEM> emblemList	= new List<M_EMBLEM>();
		T_USER_DATA uData			= AppManager.GameData.GetUserData();
		List<M_EMBLEM> findList		= FindList( type );

		for( int i = 0; i < findList.Count; i++ )
		{
			if( findList[i].m_InitProFlag == 1 )
			{
				emblemList.Add( findList[i] );
			}
			else
			{
				for( int j = 0; j < uData.GetHaveEmblemNum(); j++ )
				{
					if( findList[i].m_EmblemID == uData.m_T_EMBLEM[j].m_EmblemID )
						emblemList.Add( findList[i] );
				}
			}
		}

		return emblemList;
	}

	public void InitList( System.Collections.Generic.List<M_EMBLEM> list )
	{
		m_List = list;
		SetStateOK();
	}

	public override void ResponseJson( string json )
	{
		InitList( JsonHelper.TableListFromJson<M_EMBLEM>( json ) );
	}

}
