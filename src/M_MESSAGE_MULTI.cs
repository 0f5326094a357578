/*
 * Resolves localized message text by label from two lazily created tables, one for system messages
 * and one for UI messages, each filled from a startup resource or a DB response. Every table is
 * keyed by the label's string hash, so lookups must hash the same label text. The static helpers
 * read only tables that already exist and fall back to an unknown marker string, and the ranking
 * helpers pick an ordinal suffix template and format the number into it.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------.
//	マルチ言語メッセージマスター.
//------------------------------------------------------.
[System.Serializable]
public class M_MESSAGE_MULTI
{
	public string m_Label = "unknown";
	public string m_Text_JP = "unknown";
	public string m_Text_EN = "unknown";
	public string GetText()
	{
		string text = AppManager.Instance.GetLanguageName( this , "m_Text" );
		// Null or empty localized text falls back to the label, so a missing translation stays
		// identifiable.
		if( string.IsNullOrEmpty( text ) )
		{
			return "label:" + m_Label;
		}
		return text;
	}
}

//-------------------------------------------------------------------------------.
//	マルチ言語メッセージ定義リスト.
//-------------------------------------------------------------------------------.
public class M_MESSAGE_MULTI_DICT : DB_TASK_TEMPLATE
{
	protected static M_MESSAGE_MULTI_DICT	s_System;
	protected static M_MESSAGE_MULTI_DICT	s_UI;
	public static M_MESSAGE_MULTI_DICT System
	{
		get
		{
			if(	s_System == null ) s_System = new M_MESSAGE_MULTI_DICT( "Message/M_MESSAGE_SYSTEM" );
			return s_System;
		}
	}
	public static M_MESSAGE_MULTI_DICT UI
	{
		get
		{
			if(	s_UI == null ) s_UI = new M_MESSAGE_MULTI_DICT( "M_MESSAGE_UI" );
			return s_UI;
		}
	}

	//---------------------------------------------------------------.
	//	マスターが持つフォーラムを検索します.
	//---------------------------------------------------------------.
	public static string FindForum( string label )
	{
		// The looked-up text is a format template: {0} receives the user code and {1} the inquiry
		// ID.
		return string.Format( FindUrl( label ) , AppManager.UserData.m_UserCode, AppManager.UserData.m_InquiryID );
	}
	//---------------------------------------------------------------.
	//	マスターが持つフォーラムを検索します.
	//---------------------------------------------------------------.
	public static string FindUrl( string label )
	{
		return GetText( label );
	}

	//-----------------------------------------------.
	//	ハッシュ参照.
	//-----------------------------------------------.
	protected Dictionary<int, M_MESSAGE_MULTI> m_Dictionary = new Dictionary<int, M_MESSAGE_MULTI>();
	
	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	private M_MESSAGE_MULTI_DICT( string table_name ) : base( table_name ) {}
		
	//コード用ジャンプ先取得
	public	Dictionary<int, M_MESSAGE_MULTI> GetDictionary(){ return m_Dictionary; }
	
	//コード上で動的に設定した文字列を使うのは、ローカライズに漏れる原因になるのでNG。
	//  原因を探すのが大変なので、使って欲しくない気持ちが分かっていただけると思います。
	
	//リザルトからハッシュ値（ラベル）があるかどうか
	public bool			IsHash( int hashCode ){	return m_Dictionary.ContainsKey( hashCode ); }

	//	リザルトからハッシュ値を取得.
	public M_MESSAGE_MULTI FindHash( int hashCode )
	{
		if (IsHash(hashCode))
		{
			return m_Dictionary[hashCode];
		}
		return null;
	}
	public string FindText(string label)
	{
		// Looks only in this table, unlike the static GetText, and returns the unknown marker when
		// the label is absent.
		M_MESSAGE_MULTI mt = FindHash(label.GetHashCode());
		if (mt != null)
		{
			return mt.GetText();
		}
		return "unknown:" + label;
	}
	//------------------------------------------------------------.
	//	リスト取得.
	//------------------------------------------------------------.
	public void InitList(List<M_MESSAGE_MULTI> _loadParamList)
	{
		// Each load replaces the whole dictionary rather than merging; Add throws when two rows
		// share a label, before SetStateOK.
		m_Dictionary = new Dictionary<int, M_MESSAGE_MULTI>();
		for (int i = 0; i < _loadParamList.Count; i++)
		{
			m_Dictionary.Add(_loadParamList[i].m_Label.GetHashCode(), _loadParamList[i]);
		}
		SetStateOK();
	}

	//起動時ロード用
	protected override void ResourceJson(string json)
	{
		InitList(JsonHelper.ListFromJson<M_MESSAGE_MULTI>(json));
	}

	//DB用
	public override void ResponseJson( string json )
	{
		InitList( JsonHelper.TableListFromJson<M_MESSAGE_MULTI>( json ) );
	}

	//リザルトからハッシュ値（ラベル）があるかどうか
	public static bool IsText( string label )
	{
		M_MESSAGE_MULTI mt = null;
		int	hash = label.GetHashCode();
		// System is checked before UI here, the reverse of GetText; tables not yet created are
		// skipped rather than created.
		if (s_System != null && System.IsHash(hash))
		{
			mt = System.FindHash(hash);
		}
		else if (s_UI != null && UI.IsHash(hash))
		{
			mt = UI.FindHash(hash);
		}

		if( mt != null )
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//	リザルトからハッシュ値を取得.
	public static string GetText( string label )
	{
		M_MESSAGE_MULTI mt = null;
		int	hash = label.GetHashCode();
		// UI wins when both tables hold the label.
		if ( s_UI != null && UI.IsHash( hash ) )
		{
			mt = UI.FindHash( hash );
		}
		else if( s_System != null && System.IsHash( hash ) )
		{
			mt = System.FindHash( hash );
		}

		if( mt != null) 
		{
			return mt.GetText();
		}
		else
		{
			return "unknown:" + label;
		}
	}

	public string GetRankingString( int num )
	{
		string	mes;
		// 11, 12 and 13 take the th template; otherwise the last digit picks st, nd or rd, so 21
		// gives st, 22 nd, 3 rd and 14 th. The template comes from the static GetText, not from
		// this instance's table.
		if (num == 11 || num == 12 || num == 13)
		{
			mes = GetText("mesRanking_th");
		}
		else if (num % 10 == 1)
		{
			mes = GetText("mesRanking_st");
		}
		else if (num % 10 == 2)
		{
			mes = GetText("mesRanking_nd");
		}
		else if (num % 10 == 3)
		{
			mes = GetText("mesRanking_rd");
		}
		else
		{
			mes = GetText("mesRanking_th");
		}
		return	string.Format( mes, num ); 
	}
	public string GetRankingUpperString(int num)
	{
		string mes;
		// Same suffix rules as GetRankingString, using the _upper templates.
		if (num == 11 || num == 12 || num == 13)
		{
			mes = GetText("mesRanking_th_upper");
		}
		else if (num % 10 == 1)
		{
			mes = GetText("mesRanking_st_upper");
		}
		else if (num % 10 == 2)
		{
			mes = GetText("mesRanking_nd_upper");
		}
		else if (num % 10 == 3)
		{
			mes = GetText("mesRanking_rd_upper");
		}
		else
		{
			mes = GetText("mesRanking_th_upper");
		}
		return string.Format( mes, num ); 
	}
	public string GetRankingLowerString(int num)
	{
		string mes;
		// Same suffix rules as GetRankingString, using the _lower templates.
		if (num == 11 || num == 12 || num == 13)
		{
			mes = GetText("mesRanking_th_lower");
		}
		else if (num % 10 == 1)
		{
			mes = GetText("mesRanking_st_lower");
		}
		else if (num % 10 == 2)
		{
			mes = GetText("mesRanking_nd_lower");
		}
		else if (num % 10 == 3)
		{
			mes = GetText("mesRanking_rd_lower");
		}
		else
		{
			mes = GetText("mesRanking_th_lower");
		}
		return string.Format(mes, num);
	}
}
