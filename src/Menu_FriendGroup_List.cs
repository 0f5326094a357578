/*
 * Shows the player's friend relationships in three tabs (FRIEND, APPLYING, PENDING) inside a
 * scroll view that reuses a pool of row objects. Setup builds the sort dropdown and the row pool,
 * then TaskRequest starts a SERVER_TASK_FRIEND_LIST. Update takes in the first result and sets
 * m_FirstTask. Exec then handles that same result and any later one: it copies the three lists
 * into m_DataList, clears m_Task and re-sorts. UpdateContent draws nothing until the first result
 * arrives, and nothing while a request is outstanding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//====================================================================================================
/*!
	@brief	フレンドリスト
*/
//====================================================================================================
public class Menu_FriendGroup_List : Menu_FriendGroup_Base
{
	/// <summary>
	/// Outstanding list request. While it is non-null, TaskRequest will not issue another request
	/// and UpdateContent returns without drawing.
	/// </summary>
	private SERVER_TASK_FRIEND_LIST	m_Task		= null;
	[SerializeField] private ScrollRect		m_ScrollView	= null;
	[SerializeField] private Text			m_Text_Nothing	= null;
	[SerializeField] private Text			m_NumText		= null;
	[SerializeField] private Dropdown		m_DropDown		= null;

	/// <summary>
	/// One entry per tab, indexed by eTAB_LIST values; UpdateFriendNum reaches the PENDING entry
	/// directly.
	/// </summary>
	[SerializeField] private TabGroup[]		m_TabList		= new TabGroup[3];
	[Serializable] private class TabGroup
	{
		public GameObject	m_Button;
	}

	/// <summary>
	/// The dropdown option index is cast straight to this enum, so option i shows message key
	/// mesFriend_List_DropMenu_{i+1:D2}. NUM is the option count.
	/// </summary>
	public enum eSort
	{
		TIME_STAMP		= 0,
		ITIMACYE		,	//!< 親密度
		RANK			,	//!< アリーナランク
		TOURNAMENT		,	//!< トーナメント
		NUM				,
	};

	enum eTAB_LIST
	{
		FRIEND			,
		APPLYING		,
		PENDING			,
	}

	/// <summary>
	/// Lists indexed by eTAB_LIST; each one is replaced wholesale by the task's list when a
	/// response is taken in.
	/// </summary>
	private List<FRIEND_DATA>[]					m_DataList		= new List<FRIEND_DATA>[]
	{
		new List<FRIEND_DATA>(),
		new List<FRIEND_DATA>(),
		new List<FRIEND_DATA>(),
	};

	eSort						m_SortOrder 	= eSort.TIME_STAMP;
	/// <summary>
	/// Row count the scroll content was last sized for; -1 forces the first resize, even for an
	/// empty list.
	/// </summary>
	int							m_PreViewCount	= -1;
	bool						m_FirstTask		= false;
	int							m_CurrentTab	= (int)eTAB_LIST.FRIEND;
	ScrollContentRing<FRIEND_DATA, Menu_FriendListContent>	m_ContentRing	
										 = new ScrollContentRing<FRIEND_DATA, Menu_FriendListContent>();

	/// <summary>
	/// The selected tab gets image index 1 and stops receiving raycasts, so it can't be clicked
	/// again; the others get index 0 and stay clickable.
	/// </summary>
	void Setup_TabHader( int tab )
	{
		for( int i = 0; i < m_TabList.Length; ++i )
		{
			if( i == tab )
			{
				m_TabList[i].m_Button.GetComponent<Image_Change>().ChangeIndex( 1 );
				m_TabList[i].m_Button.GetComponent<Image>().raycastTarget = false;
			}
			else
			{
				m_TabList[i].m_Button.GetComponent<Image_Change>().ChangeIndex( 0 );
				m_TabList[i].m_Button.GetComponent<Image>().raycastTarget = true;
			}
		}
	}

	/// <summary>
	/// Clicks on the tab already shown are ignored. Otherwise the row pool is cleared and the view
	/// scrolled to the top, so rows from the old tab are not reused before the re-sort.
	/// </summary>
	public void Click_Tab( int tab )
	{
		if( m_CurrentTab != tab )
		{
			AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

			m_CurrentTab = tab;

			for( int i = 0; i < m_TabList.Length; ++i )
			{
				if( m_CurrentTab == i )
				{
					m_TabList[i].m_Button.GetComponent<Image_Change>().ChangeIndex( 1 );
					m_TabList[i].m_Button.GetComponent<Image>().raycastTarget = false;
				}
				else
				{
					m_TabList[i].m_Button.GetComponent<Image_Change>().ChangeIndex( 0 );
					m_TabList[i].m_Button.GetComponent<Image>().raycastTarget = true;
				}
			}

			m_ContentRing.Clear();
			m_ScrollView.verticalScrollbar.value	= 1.0f;

			SetupContent();
			UpdateTabNum();
		}
	}

	/// <summary>
	/// A positive count hides the message; otherwise the text is picked for the current tab and
	/// shown.
	/// </summary>
	private void SetText_Nothing( int count )
	{
		if( count > 0 )
		{
			m_Text_Nothing.gameObject.SetActive( false );
		}
		else
		{
			switch( (eTAB_LIST)m_CurrentTab )
			{
			case eTAB_LIST.FRIEND:
				m_Text_Nothing.text = M_MESSAGE_MULTI_DICT.GetText( "mesFriend_List_Nothing" );
				break;

			case eTAB_LIST.APPLYING:
				m_Text_Nothing.text = M_MESSAGE_MULTI_DICT.GetText( "mesFriend_Application_Nothing" );
				break;

			case eTAB_LIST.PENDING:
				m_Text_Nothing.text = M_MESSAGE_MULTI_DICT.GetText( "mesFriend_Approval_Nothing" );
				break;

			default:
				m_Text_Nothing.text = "";
				break;
			}
			m_Text_Nothing.gameObject.SetActive( true );
		}
	}


	//----------------------------------------------------------------------------------------------------
	/*! @brief	セットアップ 
	*/
	public override void Setup(){
		// Removes rows left from a previous setup before the ring creates new ones.
		Util.GameObjectChildDestroy( m_ScrollView.content.gameObject );

		Setup_TabHader( m_CurrentTab );

		m_Text_Nothing.gameObject.SetActive( false );

		// Resetting the value before rebuilding the options makes m_SortOrder start at TIME_STAMP
		// on every setup.
		m_DropDown.value = 0;
		m_DropDown.options.Clear();
		int num = (int)eSort.NUM;
		// With competitions closed, num = 4 - 1 = 3, so only options 01 to 03 exist and TOURNAMENT
		// can't be chosen.
		if( !AppGlobalParam.m_IsOpenCompetitions )
		{
			num--;
		}
		for( int i = 0; i < num; ++i )
		{
			m_DropDown.options.Add
			(
				new Dropdown.OptionData()
				{
					text = M_MESSAGE_MULTI_DICT.GetText( string.Format( "mesFriend_List_DropMenu_{0:D2}", i+1 ) )
				}
			);
		}
		m_SortOrder = (eSort)m_DropDown.value;

		m_ScrollView.verticalScrollbar.value	= 1.0f;

		// Pre-creates hidden row objects under the scroll content; the ring later binds data to
		// them in UpdateContent.
		m_ContentRing.Setup( workData =>
		{
			workData.m_Content	= Menu_FriendListContent.Create( this, m_ScrollView.content.gameObject );
			workData.m_Content.gameObject.SetActive( false );
		}
		,6,1);

		TaskRequest();
	}

	void UpdateTabNum()
	{
		string[] MESSAGE_KEY_TABLE = new string[]
		{
			"mesFriend_List_02_01",
			"mesFriend_List_02_02",
			"mesFriend_List_02_03",
		};
		// The tab's format text gets {0} filled with that tab's entry count.
		m_NumText.text = string.Format( M_MESSAGE_MULTI_DICT.UI.FindText( MESSAGE_KEY_TABLE[m_CurrentTab] ), m_DataList[m_CurrentTab].Count );
	}

	/// <summary>
	/// Sends all three counts, plus the number of friends whose game state isn't NONE, to the
	/// window. It also shows the "bikkuri" child on the PENDING tab whenever that list is
	/// non-empty.
	/// </summary>
	void UpdateFriendNum()
	{
		int friend_count	= m_DataList[(int)eTAB_LIST.FRIEND	].Count;
		int applying_count	= m_DataList[(int)eTAB_LIST.APPLYING].Count;
		int pending_count	= m_DataList[(int)eTAB_LIST.PENDING	].Count;
		int login_num		= GetLoginNum( m_DataList[(int)eTAB_LIST.FRIEND	] );

		m_MenuFriendWindow.SetFrendListNum( friend_count, applying_count, pending_count, login_num );

		UpdateTabNum();

		m_TabList[ (int)eTAB_LIST.PENDING ].m_Button.transform.Find("bikkuri").gameObject.SetActive( pending_count > 0 );

	}

	/// <summary>
	/// Example: three friends, one with state NONE, gives 2.
	/// </summary>
	int GetLoginNum( List<FRIEND_DATA> list )
	{
		int count = 0;
		foreach( var it in list )
		{
			if( it.m_GameState != FRIEND_DATA.eGameState.NONE )
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Resizes the content only when the count changed: height = row height × count, e.g. 12 rows
	/// give 12 times GetContentHeight(). It also jumps to the top.
	/// </summary>
	void FirstContent()
	{
		var dataList = m_DataList[m_CurrentTab];

		if( m_PreViewCount != dataList.Count )
		{
			m_PreViewCount = dataList.Count;

			float height = m_ContentRing.GetContentHeight();
			var siz	= m_ScrollView.content.sizeDelta;
			siz.y	= height * m_PreViewCount;
			m_ScrollView.content.sizeDelta	= siz;

			//レイアウト登録が再設定されるように再描画命令する。
			m_ScrollView.enabled = false;
			m_ScrollView.enabled = true;

			//再描画命令より更新を強かをしている。
			m_ScrollView.verticalNormalizedPosition	= 1.0f;

			SetText_Nothing( dataList.Count );
		}
	}

	public void UpdateContent()
	{
		// Before the first response, or while a reload is in flight, m_DataList may not match what
		// the rows show.
		if( m_FirstTask == false )
		{
			return;
		}

		if( m_Task != null )
		{
			return;
		}

		var dataList = m_DataList[m_CurrentTab];

		if( m_PreViewCount != dataList.Count )
		{
			m_PreViewCount = dataList.Count;

			float height = m_ContentRing.GetContentHeight();
			var siz	= m_ScrollView.content.sizeDelta;
			siz.y	= height * m_PreViewCount;
			m_ScrollView.content.sizeDelta	= siz;

			//レイアウト登録が再設定されるように再描画命令する。
			m_ScrollView.enabled = false;
			m_ScrollView.enabled = true;

			SetText_Nothing( dataList.Count );
		}

		// Scroll offset expressed in rows of a fixed 100 units; e.g. a localPosition.y of 250
		// gives 2.5.
		Vector2 position = m_ScrollView.content.localPosition;
		float cell_height	= 100.0f;
		position = position / cell_height;
		// The ring binds each visible slot's entry to its row through
		// Menu_FriendListContent.Setup.
		m_ContentRing.Update
		(
			workData =>
			{
				workData.m_Content.Setup( this, workData.m_Work );
			}
			,dataList
			,position.y
		);
	}
		
	/// <summary>
	/// Sorts the current tab in place; SetUpdateIndex marks the rows for rebinding before
	/// UpdateContent redraws them.
	/// </summary>
	private void SetupContent()
	{
		var list = m_DataList[m_CurrentTab];

		list.Sort( (a,b) =>
		{
			return SortExec( ref m_SortOrder, ref a, ref b );
		});

		SetText_Nothing( list.Count );

		m_ContentRing.SetUpdateIndex();
		UpdateContent();
	}

	/*
		リクエスト発行
	*/
	public override void TaskRequest()
	{
		// Only one request at a time. Clearing the ring keeps stale rows from showing while the
		// request waits.
		if( m_Task == null )
		{
			m_Task = new SERVER_TASK_FRIEND_LIST();
			m_Task.Request();
			m_ContentRing.Clear();
		}
	}

	/*
		再セットアップ時のリロード
	*/
	public override void TaskReload( bool sync )
	{
		// A false sync keeps the current data untouched.
		if( sync )
		{
			TaskRequest();
		}
	}

	void Update()
	{
		// m_Task is left non-null here, so Exec takes the same result again on its next call,
		// clears m_Task and sorts. No code here resets m_FirstTask, so later responses go only
		// through Exec.
		if( m_FirstTask == false && m_Task != null )
		{
			if( m_Task.IsStateOK() )
			{
				m_DataList[(int)eTAB_LIST.FRIEND	] = m_Task.m_FriendList;
				m_DataList[(int)eTAB_LIST.APPLYING	] = m_Task.m_ApplyingList;
				m_DataList[(int)eTAB_LIST.PENDING	] = m_Task.m_PendingList;
				ProfileToSave();
				UpdateFriendNum();

				m_FirstTask = true;

				if( GetFriendWindow().IsTab( Menu_FriendWindow.eTAB_MAIN.LIST ) )
				{
					FirstContent();
				}
			}
		}
	}

	public override void Exec()
	{
		if( m_FirstTask && m_Task != null )
		{
			if( m_Task.IsStateOK() )
			{
				m_DataList[(int)eTAB_LIST.FRIEND	] = m_Task.m_FriendList;
				m_DataList[(int)eTAB_LIST.APPLYING	] = m_Task.m_ApplyingList;
				m_DataList[(int)eTAB_LIST.PENDING	] = m_Task.m_PendingList;
				ProfileToSave();

				m_Task = null;

				UpdateFriendNum();

				// When the list tab isn't showing, the content is sized and this object
				// deactivated. SetupContent still runs, so the order is sorted when the tab is
				// opened.
				if( GetFriendWindow().IsTab( Menu_FriendWindow.eTAB_MAIN.LIST ) == false )
				{
					FirstContent();
					base.gameObject.SetActive( false );
				}

				SetupContent();
			}
		}
	}
	/// <summary>
	/// Searches FRIEND, APPLYING and PENDING in that order by profile user ID; the first match
	/// wins, and null is returned if there is none.
	/// </summary>
	public FRIEND_DATA FindFriendData( int user_id )
	{
		for( int i = 0; i < m_DataList.Length; ++i )
		{
			FRIEND_DATA hit = null;
			hit = m_DataList[i].Find( x => x.m_T_USER_PROFILE.m_UserID == user_id );
			if( hit != null )
			{
				return hit;
			}
		}
		return null;
	}

	/*!
		@brief	再申請されているかどうか
	*/
	public bool IsComeBackRequest( int user_id )
	{
		// True only for an entry in FRIEND status with a non-zero m_Comeback.
		FRIEND_DATA	data = GetFriendWindow().GetComponentGroup_List().FindFriendData( user_id );
		if( data != null &&
			data.m_T_FRIEND.m_Status	== T_FRIEND.eStatus.FRIEND &&
			data.m_T_FRIEND.m_Comeback	!= 0 )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removing every matching m_ToUserID from all tabs first means a status change moves the entry
	/// rather than duplicating it.
	/// </summary>
	public override void MoveFriendData( FRIEND_DATA frindData )
	{
		m_MenuFriendWindow.GetComponentGroup_TimeLine().TaskReflash();

		for( int i = 0; i < m_DataList.Length; ++i )
		{
			m_DataList[i].RemoveAll( x => x.m_T_FRIEND.m_ToUserID == frindData.m_T_FRIEND.m_ToUserID );
		}

		AddFriendData( frindData );
	}

	/*!
		@brief	フレンドデータに追加する
	*/
	public void AddFriendData( FRIEND_DATA frindData )
	{
		// NONE status adds nothing, but the counts are still refreshed.
		switch( frindData.m_T_FRIEND.m_Status )
		{
		case T_FRIEND.eStatus.PENDING:
			m_DataList[(int)eTAB_LIST.PENDING	].Add( frindData );
			break;
		case T_FRIEND.eStatus.APPLYING:
			m_DataList[(int)eTAB_LIST.APPLYING	].Add( frindData );
			break;
		case T_FRIEND.eStatus.FRIEND:
			m_DataList[(int)eTAB_LIST.FRIEND	].Add( frindData );
			break;
		case T_FRIEND.eStatus.NONE:
			break;
		}
		m_ContentRing.SetUpdateIndex();
		UpdateFriendNum();
	}

	/// <summary>
	/// When the favourite values differ, a comes first if its value is positive, otherwise b.
	/// Otherwise it sorts descending by the chosen key, e.g. intimacy a=30, b=50 gives 20, so b
	/// goes first. Ties and TIME_STAMP fall back to the larger timestamp first.
	/// </summary>
	private int SortExec( ref eSort order, ref FRIEND_DATA a, ref FRIEND_DATA b )
	{
		int sort = 0;

		if( a.m_T_FRIEND.m_Favorite != b.m_T_FRIEND.m_Favorite )
		{
			if( a.m_T_FRIEND.m_Favorite > 0 )
			{
				sort = -1;
			}
			else
			{
				sort = 1;
			}
		}
		else
		{
			switch( order )
			{
			case eSort.ITIMACYE:
				sort = b.m_T_FRIEND.m_Itimacy - a.m_T_FRIEND.m_Itimacy;
				break;
			case eSort.RANK:
				sort = b.m_ArenaRank - a.m_ArenaRank;
				break;
			case eSort.TOURNAMENT:
				sort = b.m_TournamentData.m_CompetitionsID - a.m_TournamentData.m_CompetitionsID;
				break;
			}
			//等しいなら登録時間で調べる。
			if( sort == 0 )
			{
				//時間が大きかったら上に来るように強制
				if( a.m_UnitTimeStamp > b.m_UnitTimeStamp )
				{
					sort = -1;
				}
				else if( a.m_UnitTimeStamp < b.m_UnitTimeStamp )
				{
					sort = 1;
				}
			}
		}

		return sort;
	}
	
	public void Click_Sort()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

		// The sound plays on every click, but the list is re-sorted only when the selection
		// changed.
		if( m_DropDown.value != (int)m_SortOrder )
		{
			m_SortOrder = (eSort)m_DropDown.value;
			SetupContent();
		}
	}

	/// <summary>
	/// Registers the profile of every entry in all three tabs with the friend window.
	/// </summary>
	void ProfileToSave()
	{
		for( int i = 0; i < m_DataList.Length; ++i )
		{
			foreach( FRIEND_DATA it in m_DataList[i] )
			{
				GetFriendWindow().AddUserProfile( it.m_T_USER_PROFILE );
			}
		}
	}

	/*!
		@brief	フレンド状態を検索する
	*/
	public T_FRIEND.eStatus GetFriendStatus( int user_id )
	{
		// Matches on m_ToUserID, unlike FindFriendData, which matches the profile's user ID.
		// Returns NONE when there is no match.
		for( int i = 0; i < m_DataList.Length; ++i )
		{
			foreach( FRIEND_DATA it in m_DataList[i] )
			{
				if( user_id == it.m_T_FRIEND.m_ToUserID )
				{
					return it.m_T_FRIEND.m_Status;
				}
			}
		}
		return T_FRIEND.eStatus.NONE;
	}

}//class Menu_FriendGroup_List : Menu_FriendGroup_Base
