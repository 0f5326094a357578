/*
 * Holds the player's locally saved settings and flags in one static instance, reached through
 * static properties, and persists it to PlayerPrefs as compressed JSON under a hashed key.
 * LoadData replaces the instance and fills it from storage, and SaveData writes the whole instance
 * back. Setters only change memory, so a change is kept only after SaveData runs. The connection
 * ID and the two access tokens are stored encrypted and decrypted on read. The toast queue methods
 * drop entries whose IsCheckTime returns false and save when they change the queue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.SimpleZip;


[Serializable]
public class AppPlayerPrefs
{
	[SerializeField] public int		m_UserID;					// CPX_USER_ADMIN.admin_user_id

	[SerializeField]
	public string	m_ConnectionIDEnc	= "";						// ConnectionID

	[SerializeField]
	public int		m_Language;										// 言語設定

	[SerializeField]
	public bool		m_Option_MuteBGM	= false;					// BGMオプションで鳴らさない

	[SerializeField]
	public bool		m_Option_MuteSE		= false;					// SEオプションで鳴らさない

	[SerializeField]
	public bool		m_Option_PostEffect	= true;						// ポストエフェクトのオプション

	[SerializeField]
	public bool		m_Option_UnitBandle	= true;						// ユニット３Ｄ化

	public string d_DECK_DATA_KEY = "";
	public string d_SET_DATA_KEY = "";

	[SerializeField]
	public bool		m_SpecialBatch		= false;					// バトル背景が特別カラー

	[SerializeField]
	public bool		m_IsReadSara		= false;					// 頼りのサラ読んだかフラグ

	[SerializeField] 
	public int		m_ReadEventBattleID	= 0;						// 読んだイベントバトルID

	[SerializeField]
	public int		m_ReadCompetitions	= 0;						// 読んだランキング CPX_COMPETITIONS.competition_id

	[SerializeField]
	public int		m_SortOrder;									// ユニット表示ソート

	[SerializeField]
	public bool		m_IsAscending		= true;						// ユニット表示ソート

	[SerializeField]
	public int		m_StoryChapter;									// ストーリー章
	[SerializeField] 
	public int		m_StoryOpenMax		= 0;						// イベント上限

	[SerializeField]
	public List<Menu_ToastData> m_ToastQueue = new List<Menu_ToastData>();	// トーストスケジュールキュー

	public static string				ConnectionID
	{
		get
		{
			if( string.IsNullOrEmpty(s_Instance.m_ConnectionIDEnc) )
			{
				return "";
			}
			return AppCrypt.DecryptPrefs( s_Instance.m_ConnectionIDEnc );
		}
		
		set
		{
			// A value shorter than 16 characters clears the stored ID instead of being encrypted,
			// so the getter then returns "".
			if( value.Length < 16 )
			{
				s_Instance.m_ConnectionIDEnc = "";
				return;
			}
			s_Instance.m_ConnectionIDEnc = AppCrypt.EncryptPrefs( value );
		}
	}
	
	/********************************************************************************/
	/* プレイヤーデータ */
	/********************************************************************************/
	private static AppPlayerPrefs	s_Instance = new AppPlayerPrefs();

	/// <summary>
	/// Language starts as JP, and LoadData forces it back to JP after reading storage as well.
	/// </summary>
	private AppPlayerPrefs()
	{
		m_Language = (int)eLanguage.JP;
	}
	
	//	プレイヤー固有名生成
	public	static string	cPlayerPrefsNode
	{
		// The key is the MD5 hash of the configured prefs directory plus "_Data", so it is the
		// same on every call for one configuration.
		get { return( AppCrypt.GetMd5Hash( AppConfig.cPlayerPrefsDir + "_Data" ) ); }
	}

	public string m_Node_Entering_Room = "";

	public static bool IsForceUserID()
	{
		return false;
	}

	public static bool IsValid()
	{
		return( s_Instance.m_UserID != 0 );
	}

	public static int UserID
	{
		set	{ s_Instance.m_UserID        = value; }
		get	{ return( s_Instance.m_UserID ); }
	}
	
	public static AppPlayerPrefs Data
	{
		get { return( s_Instance ); }
	}

	public static int GetToastNum()
	{
		return(s_Instance.m_ToastQueue.Count);
	}

	public static bool AddToastData( Menu_ToastData toastData )
	{
		// Entries are matched by message text only. A toast whose message is already queued is
		// rejected and false is returned.
		foreach( var item in s_Instance.m_ToastQueue  )
		{
			if( item.m_Message == toastData.m_Message )
			{
				return false;
			}
		}
		s_Instance.m_ToastQueue.Add( toastData );
		return true;
	}

	public static List<Menu_ToastData> GetToastList()
	{
		// lst keeps a reference to the current list. Entries failing IsCheckTime are removed from
		// it. If any remain, the stored queue is swapped for a new empty list, so the caller
		// receives the remaining entries and they leave storage. If none remain, lst is the same
		// empty list that is still stored.
		List<Menu_ToastData> lst = s_Instance.m_ToastQueue;

		//	表示対象クリアを反映してからビルダーに処理を返す
		if( s_Instance.m_ToastQueue.Count > 0 )
		{
			s_Instance.m_ToastQueue.RemoveAll( data => { return !data.IsCheckTime(); } );
			if( s_Instance.m_ToastQueue.Count > 0 )
			{
				s_Instance.m_ToastQueue = new List<Menu_ToastData>();
			}
			SaveData();
		}

		return( lst );
	}

	public static int CheckToastData()
	{
		int num = s_Instance.m_ToastQueue.Count;
		if( num > 0 )
		{
			s_Instance.m_ToastQueue.RemoveAll( data => { return !data.IsCheckTime(); } );
			// Saves only when RemoveAll actually dropped entries, then returns the count left.
			if( num != s_Instance.m_ToastQueue.Count )
			{
				SaveData();
			}
		}
		return( s_Instance.m_ToastQueue.Count );
	}
	
	public static void LoadData()
	{
		if( IsForceUserID() ) 
			return;
		// The instance is rebuilt first, so fields absent from the stored JSON keep their defaults
		// rather than values from the previous instance.
		s_Instance = new AppPlayerPrefs();
		string NODE = cPlayerPrefsNode;
		if( PlayerPrefs.HasKey( NODE ) )
		{
			JsonUtility.FromJsonOverwrite( Zip.Decompress( PlayerPrefs.GetString( NODE ) ), s_Instance );
			//ロケーションは保存する必要無し
			s_Instance.m_Language = (int)eLanguage.JP;
		}
	}
	public static void SaveData()
	{
		if( IsForceUserID() ) 
			return;
		// JsonUtility writes the instance's public and SerializeField fields, and the JSON text is
		// compressed before it is stored.
		string sData = Zip.CompressToString( JsonUtility.ToJson( s_Instance ) );
		PlayerPrefs.SetString( cPlayerPrefsNode, sData );
		PlayerPrefs.Save();
	}

	public bool	m_IsDeveloperCheckOn = true;				// 開発チェック
	public string					m_AccessToken_Twitter = "";             // AccessToken
	public string					m_AccessTokenSecret_Twitter = "";       // AccessTokenSecret

	public static string				AccsessTokenTwitter
	{
		get
		{
			if( string.IsNullOrEmpty(s_Instance.m_AccessToken_Twitter) )
			{
				return "";
			}
			return AppCrypt.DecryptPrefs( s_Instance.m_AccessToken_Twitter );
		}
		
		// Unlike ConnectionID, any value is encrypted and stored here, including an empty string.
		set	{ s_Instance.m_AccessToken_Twitter = AppCrypt.EncryptPrefs(value); }
	}

	public static string				AccessTokenSecretTwitter
	{
		get
		{
			if( string.IsNullOrEmpty(s_Instance.m_AccessTokenSecret_Twitter) )
			{
				return "";
			}
			return AppCrypt.DecryptPrefs( s_Instance.m_AccessTokenSecret_Twitter );
		}
		
		set	{ s_Instance.m_AccessTokenSecret_Twitter = AppCrypt.EncryptPrefs(value); }
	}

	public static bool StoreReviewFlag
	{
		get { return s_Instance.m_StoreReviewFlag; }
		set { s_Instance.m_StoreReviewFlag = value; }
	}

	[SerializeField] public bool	m_StoreReviewFlag	= false;		// ストアレビューフラグ


	[SerializeField] public string	m_InviteId = "";
	public static string InviteId
	{
	    get { return s_Instance.m_InviteId; }
	    set { s_Instance.m_InviteId = value; }
	}

	[SerializeField] public int m_TournamentID = 0;
	public static int TournamentID
	{
		get { return s_Instance.m_TournamentID; }
		set { s_Instance.m_TournamentID = value; }
	}
	[SerializeField] public bool m_IsRequestSocialLogin = true;
	public static bool IsRequestSocialLogin
	{
		get { return s_Instance.m_IsRequestSocialLogin; }
		set { s_Instance.m_IsRequestSocialLogin = value; }
	}
};
