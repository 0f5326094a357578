/*
 * Shows arena rankings on tabs 0 and 1, where tab 1 reads last-season values, and the player's
 * recent battle records on tab 2. Start fills the rank dropdown and picks the tab, then StartTask
 * sends a server request. Update polls that request until IsStateOK, runs StartContent to build
 * the list, and sets the task field back to null. Because of this, a non-null m_Task or
 * m_Task_WorldBattle also means a request is still pending, and Click_Tab checks for that. Records
 * for tab 2 are fetched once and reused afterwards. On long ranking lists, top and bottom arrows
 * follow the scroll position and can drive an automatic scroll.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Update does nothing until IsOpenEnd from the base class returns true. ClickClose falls back to
/// the base implementation.
/// </summary>
public class Menu_RankingWindow : Menu_ReplayWindowBase
{
	//	ランキングリストタイプ
	private enum ListType
	{
		/// <summary>
		/// User is 0, which is also the fallback when SetupReturn cannot parse the list type. A
		/// User list asks for the entries around the player and scrolls to the player. A Top list
		/// asks from the top and scrolls to the start.
		/// </summary>
		User = 0,
		Top
	}

	[SerializeField]
	private GameObject	m_ListTypeButton = null;

	[SerializeField]
	private Text	m_ListTypeText = null;

	[SerializeField]
	private GameObject		m_RankObject = null;

	[SerializeField]
	private GameObject		m_RankIcon = null;

	[SerializeField]
	private Dropdown	m_Rank_DropDown = null;

	/// <summary>
	/// Indexed by tab number 0 to 2. SetTabGroupActive makes the selected button non-clickable.
	/// </summary>
	[SerializeField]
	private GameObject[]	m_TabBtn = new GameObject[3];

	[SerializeField]
	private GameObject m_RewardButton = null;

	[SerializeField]
	private GameObject m_RankingPlate = null;
	[SerializeField]
	private GameObject m_ResultPlate = null;
	[SerializeField]
	private GameObject m_AggregateHour = null;
	[SerializeField]
	private GameObject m_List_ScrollView = null;
	[SerializeField]
	private GameObject m_List_Content = null;
	[SerializeField]
	private GameObject m_List_EmptyObject = null;
	[SerializeField]
	private GameObject m_MessageText = null;

	[SerializeField]
	private GameObject m_TopUnderRoot = null;
	[SerializeField]
	private GameObject m_TopRoot = null;
	[SerializeField]
	private GameObject m_UnderRoot = null;

	/// <summary>
	/// Set by StartTask and nulled by Update once StartContent has used the result, so it is
	/// non-null only while a rank request is outstanding.
	/// </summary>
	private SERVER_TASK_RANK_LIST	m_Task = null;

	/// <summary>
	/// Follows the same lifecycle as m_Task, but is only ever created once because of
	/// m_CacheRecordList.
	/// </summary>
	private SERVER_TASK_WORLD_BATTLE	m_Task_WorldBattle = null;

	private int			m_Tab = 0;
	/// <summary>
	/// The rank currently chosen in the dropdown. It is written only through RankChange.
	/// </summary>
	private int			m_RankID = 0;

	/// <summary>
	/// The whole second of Time.time last seen by UpdateTime.
	/// </summary>
	private int			m_TimeIndex = 0;

	/// <summary>
	/// Set by MakeContentList when the list has enough rows to need the top and bottom arrows.
	/// </summary>
	private bool		m_IsTopUnderRoot = false;

	/// <summary>
	/// Seconds since the list was last scrolled. Once it reaches cTopUnderRootVanishTime, the
	/// animator's "all" flag is cleared.
	/// </summary>
	private float		m_TopUnderRootTime = 0;
	private const float cTopUnderRootVanishTime = 2.0f;
	private float		m_TopUnderRootPosition = 0.0f;
	/// <summary>
	/// Change in normalized scroll position per second, set by ClickTop and ClickBottom. Zero means
	/// no automatic scroll.
	/// </summary>
	private float		m_TopUnderMoveSpeed = 0.0f;
	private const float cTopUnderMoveSpeed = 3.0f;

	/// <summary>
	/// Offsets fed into the scroll position calculation when the player's own rank is shown; the
	/// ranking header counts as larger than the result header.
	/// </summary>
	private const float cHeaderSizeRanking = 2.0f;
	private const float cHeaderSizeResult = 1.0f;
	private ListType	m_ListType = ListType.Top;

	/// <summary>
	/// Number of record rows shown on tab 2, capped at 10.
	/// </summary>
	private int m_ContetntCount = 0;
	/// <summary>
	/// Record rows indexed in display order; OnScrollValueChanged toggles them by index.
	/// </summary>
	private GameObject[] m_ContentsList;
	private List<BATTLE_RECORD>	m_RecordList = new List<BATTLE_RECORD>();

	private GameObject m_RankingObject = null;
	private GameObject m_ResultObject = null;
	
	/// <summary>
	/// Maximum number of rows MakeContentList builds, the player's own row included.
	/// </summary>
	private const int cViewRankingContentCount = 50;

	/// <summary>
	/// Becomes true after the first world battle result is processed. From then on, tab 2 rebuilds
	/// from m_RecordList without a new request.
	/// </summary>
	private bool m_CacheRecordList = false;
	/// <summary>
	/// Values restored by SetupReturn, where -1 means none. StartContent resets m_StartTab to -1
	/// once it has applied them.
	/// </summary>
	private int m_StartTab = -1;
	private int m_StartRankID = -1;
	private ListType	m_StartListType = ListType.Top;

	private bool m_CheckOneshotTutorial = false;

	/// <summary>
	/// Raised around assignments to the dropdown value made by code, so that OnValueChanged, if
	/// triggered by them, skips the select sound.
	/// </summary>
	private bool m_MuteDropDownSE = false;

	//------------------------------------------------
	//	初期化
	void Start()
	{	
		//	表示チェンジ処理
		m_ListTypeButton.SetActive(false);
		// Everything starts hidden; StartContent and UpdateObject show the parts the chosen tab
		// needs.
		m_RankObject.SetActive(false);
		m_RewardButton.SetActive(false);
		m_List_ScrollView.SetActive( false );

		m_AggregateHour.SetActive(false);
		m_RankingPlate.SetActive(false);
		m_ResultPlate.SetActive(false);

		// Removes any rows left in the list content.
		Util.GameObjectChildDestroy( m_List_Content );

		// Options are built in reverse order: option i uses the entry at index ArenaBattleNum - i
		// - 1, and the last two entries, indexes 1 and 0, are left out. With 7 entries, the
		// options use indexes 6 down to 2, which is 5 options.
		var OptionDataList	= new List<Dropdown.OptionData>();
		var ArenaBattleNum	= M_ARENA_BATTLE_LIST.Instance.GetCount();
		var OptionDataNum	= ArenaBattleNum;
		var OptionData		= new Dropdown.OptionData[OptionDataNum];

		for( var i = 0; i < ( ArenaBattleNum - 2 ); i++ )
		{
			OptionData[i]	= new Dropdown.OptionData();
			var ArenaBattle	= M_ARENA_BATTLE_LIST.Instance.FindIndex( ArenaBattleNum - i - 1 );
			OptionData[i].text		= ArenaBattle.GetName();
			OptionData[i].image		= AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, ArenaBattle.m_RankID);
			OptionDataList.Add( OptionData[i] );
		}

		m_Rank_DropDown.ClearOptions();
		m_Rank_DropDown.AddOptions( OptionDataList );

		m_MessageText.SetActive( false );

		// With no restored state, the window starts on tab 0 with the default list type, Top,
		// unless SetupReturn changed it.
		if ((m_StartTab == -1))
		{
			Setup(0, m_StartListType);	//	自ランクのみ
		}
		else
		{
			Setup(m_StartTab, m_StartListType);
		}
		m_TabBtn[0].GetComponent<Image_Change>().ChangeIndex(0);
		//セットアップ開始
		StartTask();
		AppManager.UserData.SendNewsFlag(10, false);

		// Refreshes the menu badge only when the menu scene exists.
		if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
		{
			SingletonSceneBase<Scene_MenuCube>.Instance.UpdateMenuBatch();
		}
	}

	// ReturnStringから再度Setup
	public void SetupReturn(string returnString)
	{
		// Expects at least three colon-separated fields: tab, rank ID and list type. For example,
		// "2:5:1" gives tab 2, rank 5 and Top. Unparsable fields fall back to -1, -1 and User.
		// Start reads these values, so they affect the initial setup only if this runs before
		// Start.
		string[] list = returnString.Split(':');
		m_StartTab		= Util.IntTryParseDef(list[0], -1);
		m_StartRankID	= Util.IntTryParseDef(list[1], -1);
		m_StartListType	= (ListType)Util.IntTryParseDef(list[2], 0);
		SetTabGroupActive( m_StartTab );
	}

	//------------------------------------------------

	private void Setup( int tab, ListType listType )
	{
		m_ListType = listType;
		SetTabGroupActive( tab );
	}

	private void SetTabGroupActive( int tab )
	{
		// Resetting the timer to the vanish time keeps the arrows hidden until the list is
		// scrolled again.
		m_TopUnderRootTime = cTopUnderRootVanishTime;

		m_Tab = tab;
		// The selected tab shows image index 1 and ignores clicks; all other tabs show index 0 and
		// accept clicks.
		for(int i = 0; i < m_TabBtn.Length; i++)
		{
			if(i == tab)
			{
				m_TabBtn[i].GetComponent<Image>().raycastTarget = false;
				m_TabBtn[i].GetComponent<Image_Change>().ChangeIndex(1);
			}
			else
			{
				m_TabBtn[i].GetComponent<Image>().raycastTarget = true;
				m_TabBtn[i].GetComponent<Image_Change>().ChangeIndex(0);
			}
		}
	}

	//------------------------------------------------
	//	API-SERVERより受け取ったデータから表示 : タブ1(競技ランキング)
	private void MakeRankPerformance()
	{
		// Opens the result popup only when the server reports a nonzero reward flag. The flag is
		// then cleared in both the task and the user data, so the same result is not shown twice.
		if( 0 != m_Task.m_RankingRewardFlag )
		{
			var prefab							= AppManager.Resource.Scene_Prefab("Menu_Rankingresult_window");
			Menu_RankingResultWindow   window	= prefab.GetComponent<Menu_RankingResultWindow>();
			window.Setup(m_Task.m_T_ARENA_RANK, m_Task.m_RewardList, m_Task.m_RankingRewardFlag, 0, this.transform, false);
			prefab.transform.SetParent(this.transform, false);

			AppManager.UserData.m_T_ARENA_RANK.m_RankingRewardFlag = m_Task.m_RankingRewardFlag = 0;
		}
	}

	private void MakeContentList( int tab )
	{
		// A default tab of 1 from the server means the last season is being shown, so points, rank
		// and positions are taken from the last-season fields.
		var isLastSeason		= ( m_Task.m_DefaultTab == 1 );
		var myPoint				= AppManager.UserData.m_T_ARENA_RANK.m_Point;
		if(isLastSeason) {	myPoint = AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonPoint;	}

		// These layout components are turned back on because the tab 2 list turns them off to
		// place its rows by hand.
		m_List_Content.GetComponent<ContentSizeFitter>().enabled = true;
		m_List_Content.GetComponent<VerticalLayoutGroup>().enabled = true;

		Util.GameObjectChildDestroy( m_List_Content );

		m_IsTopUnderRoot = false;

		int		i							= 0;
		float	fContentHeight				= 0.0f;
		float	CurrsentOffset				= 0.0f;

		var		TargetID					= 0;
		var		myRankID					= AppManager.UserData.m_T_ARENA_RANK.m_RankID;

		// Decides whether the list is long enough for arrows. When the player's own rank is shown,
		// a header takes up room, so fewer entries are needed: 4 on tab 0 and 5 on tab 1, instead
		// of 6. The header size is also kept for the scroll calculation.
		switch( m_Tab )
		{
		case 0:
			if( m_RankID == myRankID )
			{
				if( 4 <= m_Task.m_RankingList.Count ) { m_IsTopUnderRoot = true; }
				CurrsentOffset		= cHeaderSizeRanking;
			}
			else
			{
				if( 6 <= m_Task.m_RankingList.Count ) { m_IsTopUnderRoot = true; }
			}
			break;

		case 1:
			if( m_RankID == AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonRank )
			{
				if( 5 <= m_Task.m_RankingList.Count ) { m_IsTopUnderRoot = true; }
				CurrsentOffset		= cHeaderSizeResult;
			}
			else
			{
				if( 6 <= m_Task.m_RankingList.Count ) { m_IsTopUnderRoot = true; }
			}
			break;
		}

		// There are three outcomes. An empty list shows the aggregation message. A User list while
		// the player has zero points shows the excluded message and drops the arrows. Otherwise
		// the rows are built.
		if( m_Task.m_RankingList.Count == 0 )
		{
			m_MessageText.SetActive( true );
			m_MessageText.GetComponent<Text>().text	= M_MESSAGE_MULTI_DICT.GetText("mesRanking_aggregate");
		}
		else if( ( 0 == myPoint ) && ( m_ListType == ListType.User ) )
		{
			m_MessageText.SetActive( true );
			m_MessageText.GetComponent<Text>().text	= M_MESSAGE_MULTI_DICT.GetText("mesRanking_Excluded");
			m_IsTopUnderRoot = false;
		}
		else
		{
			var		IsAddMyRank					= false;
			int     CurrentNumber				= 0;
			GameObject prefab;

			//	空オブジェクト
			AddEmptyObject();

			// The content order is: spacer, header plate (ranking on tab 0, result otherwise),
			// spacer, rows, spacer.
			if( m_Tab == 0 )
			{
				//	ランキング
				m_RankingObject					= GameObject.Instantiate( m_RankingPlate );
				m_RankingObject.SetActive( true );
				m_RankingObject.transform.SetParent( m_List_Content.transform ,false );
			}
			else
			{
				//	リザルト
				m_ResultObject					= GameObject.Instantiate( m_ResultPlate );
				m_ResultObject.SetActive( true );
				m_ResultObject.transform.SetParent( m_List_Content.transform, false );
			}

			//	空オブジェクト
			AddEmptyObject();

			// Finds TargetID, the index of the entry whose ranking position equals the player's.
			// This applies only when the selected rank is the player's. If no entry matches,
			// TargetID stays 0. The single & evaluates both sides, which gives the same result
			// here.
			if (isLastSeason) { myRankID = AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonRank;	}
			foreach ( RANK_DATA data in m_Task.m_RankingList )
			{
				var TargetRanking	= (data.m_T_ARENA_RANK.m_Ranking			== AppManager.UserData.m_T_ARENA_RANK.m_Ranking);
				if (isLastSeason) {	TargetRanking	= (data.m_T_ARENA_RANK.m_LastSeasonRanking	== AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonRanking);	}
				if( (m_RankID == myRankID) & TargetRanking)
				{
					TargetID = i;
					break;
				}
				++i;
			}

			i					= 0;
			var MyPosition		= AppManager.UserData.m_T_ARENA_RANK.m_Ranking;
			if (isLastSeason) {	MyPosition = AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonRanking;	}

			// The player's own row is built from local user data and inserted before the first
			// entry at the player's position. Entries with the player's user ID are skipped, so
			// the player appears only once. If no entry is at that position, no own row is added.
			foreach ( RANK_DATA data in m_Task.m_RankingList )
			{
				var CurrentPosition	= data.m_T_ARENA_RANK.m_Ranking;
				if (isLastSeason) {	CurrentPosition = data.m_T_ARENA_RANK.m_LastSeasonRanking;	}

				//	自分が対象ランクなら自分を追加
				if( ( false == IsAddMyRank ) && ( m_RankID == myRankID ) && ( CurrentPosition == MyPosition ) )
				{
					prefab		= AppManager.Resource.Scene_Prefab("Menu_RankingContent");
					var ret		= new RANK_DATA();
					ret.m_T_USER_PROFILE	= AppManager.UserData.m_T_USER_PROFILE;
					ret.m_T_ARENA_RANK		= AppManager.UserData.m_T_ARENA_RANK;
					prefab.GetComponent<Menu_RankingContent>().Setup( CurrentNumber, ret, m_List_ScrollView, isLastSeason );
					prefab.transform.SetParent(m_List_Content.transform ,false);
					IsAddMyRank		= true;

					++CurrentNumber;
					++fContentHeight;
				}

				if( data.m_T_USER_PROFILE.m_UserID != AppManager.UserData.m_T_USER_PROFILE.m_UserID )
				{
					prefab		= AppManager.Resource.Scene_Prefab("Menu_RankingContent");
					prefab.GetComponent<Menu_RankingContent>().Setup( CurrentNumber, data, m_List_ScrollView, isLastSeason );
					prefab.transform.SetParent(m_List_Content.transform ,false);

					// On Top lists every row advances CurrentNumber. On User lists it advances
					// only once fContentHeight reaches TargetID - 2. For example, with TargetID 5,
					// the rows added while fContentHeight is 0, 1 or 2 all get the same number.
					if (m_ListType == ListType.Top || fContentHeight >= (TargetID - 2))
					{ 
						++CurrentNumber;
					}

					++fContentHeight;
				}

				// fContentHeight counts every row added, the player's row included. Building stops
				// at 50 rows.
				if( fContentHeight >= cViewRankingContentCount )
				{
					break;
				}
			}

			AddEmptyObject();
			m_List_ScrollView.SetActive( true );
			m_MessageText.SetActive( false );
		}

		// A User list scrolls so the player's row is in view. Near the start (TargetID < 2.5) it
		// goes to the top, and near the end to the bottom. Otherwise it maps linearly: with
		// TargetID 20, 50 rows, 50 entries and offset 2, fOffset is 0.04, (20-2.5)/44 is about
		// 0.398, scaled this gives 0.422, and the position is 0.578. The division by the list
		// count is reached only when TargetID is nonzero, which needs a non-empty list.
		if ( ListType.Top == m_ListType ) { m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f; }
		else
		{
			float fPosition		= 1.0f;
			if( (float)TargetID < 2.5 )
			{
				fPosition		= 1.0f;
			}
			else if( (float)TargetID > ( fContentHeight - 1 - 2.5 ) )
			{
				fPosition		= 0.0f;
			}
			else
			{
				var fOffset			= CurrsentOffset / (float)m_Task.m_RankingList.Count;
				fPosition			= ( (float)TargetID - 2.5f ) / ( fContentHeight - 1 - 5 );
				fPosition			= ( fPosition * ( 1.0f - fOffset ) ) + fOffset;
				fPosition			= 1.0f - fPosition;
			}
			m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = fPosition;
		}

		//	ヘルプボタン更新
		SetHelpWindow();
	}

	//------------------------------------------------
	//	API-SERVERより受け取ったデータから表示 : タブ3(最近の記録)
	private void MakeContentList_WorldBattle()
	{
		// Rows here are placed by localPosition, so the automatic layout is turned off.
		m_List_Content.GetComponent<ContentSizeFitter>().enabled = false;
		m_List_Content.GetComponent<VerticalLayoutGroup>().enabled = false;

		Util.GameObjectChildDestroy( m_List_Content );

		// The first build takes the task's records and keeps them. Later builds reuse the kept
		// list, because the task is null by then.
		if( m_CacheRecordList == false ) { m_RecordList = m_Task_WorldBattle.m_RecordList; }

		float	height		= 0;
		m_ContetntCount		= 0;
		//	表示オブジェクト
		foreach ( BATTLE_RECORD data in m_RecordList )
		{
			// Counts records for the selected rank that have more than one player; records with
			// one player or fewer are skipped in both passes.
			if( data.m_WORLD_BATTLE_LOG.m_RankID == m_RankID )
			{
				if(data.m_PLAYER_LIST.Length <= 1) continue; //自分が参加してない勇者交換勝負はリストに追加しない

				m_ContetntCount++;
			}
		}

		//10件より多い場合は最新の10件をで切る
		if(m_ContetntCount > 10) { m_ContetntCount = 10;}

		// Array.Resize creates the array if it is null and trims or grows it to the capped count.
		System.Array.Resize(ref m_ContentsList, m_ContetntCount);

		int e = 0;
		foreach(BATTLE_RECORD data in m_RecordList)
		{
			// Takes the first 10 matching records in list order, so e stays within the array
			// resized above.
			if( data.m_WORLD_BATTLE_LOG.m_RankID == m_RankID && e < 10)
			{
				if(data.m_PLAYER_LIST.Length <= 1) continue; //自分が参加してない勇者交換勝負

				m_ContentsList[e]	= AppManager.Resource.Scene_Prefab("Menu_BattleRecordContent");

				// Every row reports its own height; the last one is used for the content size and
				// stays 0 when there are no rows.
				height				= m_ContentsList[e].GetComponent<RectTransform>().sizeDelta.y;
				var script			= m_ContentsList[e].GetComponent<Menu_BattleRecordContent>();
				script.Setup( this,data, m_RankID );
				script.transform.SetParent( m_List_Content.transform, false );
				script.GetComponent<PresetAnimCanvasGroup>().PlayFadeIn(m_ContetntCount);

				// Rows are centred horizontally and stacked downward by their height. With a
				// height of 100, row 0 sits at y -50 and row 2 at y -250.
				Vector3 pos = new Vector3(m_List_Content.GetComponent<RectTransform>().sizeDelta.x * 0.5f,-height*(e+0.5f),0);
				m_ContentsList[e].transform.localPosition = pos;
				// Only the first three rows start active; OnScrollValueChanged switches rows on
				// and off as the list scrolls.
				m_ContentsList[e].SetActive(e < 3);
				e++;
			}
		}

		//	戦績情報がない
		if( m_ContetntCount == 0 )
		{
			m_MessageText.SetActive( true );
			m_MessageText.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText("mesReply_World_Nothing");
		}
		else
		{
			m_List_ScrollView.SetActive( true );
			m_MessageText.SetActive( false );
		}

		// The content height is the row height times the row count, so the scroll range covers
		// every row.
		Vector2 contentSize		= m_List_Content.GetComponent<RectTransform>().sizeDelta;
		contentSize.y			= height * m_ContetntCount;
		m_List_Content.GetComponent<RectTransform>().sizeDelta	= contentSize;

		m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;

		//	ヘルプボタン更新
		SetHelpWindow();
	}

	private void AddEmptyObject()
	{
		// Appends an active clone of the spacer template to the end of the list content.
		var prefab	= GameObject.Instantiate( m_List_EmptyObject );
		prefab.SetActive( true );
		prefab.transform.SetParent( m_List_Content.transform ,false );

	}

	private void StartContent()
	{
		// On tab 2, restored state selects the saved rank with the select sound muted, then the
		// record list is rebuilt.
		if( m_Tab == 2 )
		{
			if ( m_StartTab != -1 )
			{
				m_RankObject.SetActive(true);
				var rankId	= m_StartRankID;

				//コードで値を代入しているのでドロップダウンの音を無視する
				if ( m_StartTab == 2)	{ m_MuteDropDownSE = true; }

				m_Rank_DropDown.value	= ConvertRankIDToValue(rankId, m_Rank_DropDown);

				//コードで値を代入しているのでドロップダウンの音を無視する
				m_MuteDropDownSE = false;
				RankChange( rankId );
			}
			MakeContentList_WorldBattle();
			UpdateObject();
		}
		else
		{
			// The first time ranking content is built, the dropdown is still hidden. The task's
			// arena rank is copied into user data and a rank is chosen: the player's own rank,
			// else the restored rank. A default tab of 1 overrides both with the last-season rank,
			// where 0 becomes 1. Without restored state, the tab then follows the server's default
			// tab before the list is built.
			if( GameObjectExtensions.GetActive(m_RankObject) == false )
			{
				m_RankObject.SetActive( true );
				AppManager.UserData.m_T_ARENA_RANK = m_Task.m_T_ARENA_RANK;
				int RankID = AppManager.UserData.m_T_ARENA_RANK.m_RankID;
				if ( m_StartRankID != -1 ) { RankID	= m_StartRankID; }
				if ( m_Task.m_DefaultTab == 1 )
				{
					RankID = AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonRank;
					if ( RankID == 0 ) { RankID = 1; }
				}
				//コードで値を代入しているのでドロップダウンの音を無視する
				m_MuteDropDownSE = true;
				m_Rank_DropDown.value = ConvertRankIDToValue( RankID, m_Rank_DropDown );
				//コードで値を代入しているのでドロップダウンの音を無視する
				m_MuteDropDownSE = false;
				RankChange( RankID );
				if ( m_StartTab == -1 )
				{
					if ( m_Task.m_DefaultTab == 0 )
					{
						SetTabGroupActive(0);
					}
					else
					{
						SetTabGroupActive(1);
					}
				}
			}

			MakeRankPerformance();
			MakeContentList( m_Tab );
			m_TimeIndex = 0;
			UpdateObject();
		}
		// Clears the restored tab so later changes do not apply it again.
		m_StartTab = -1;
	}

	void Update()
	{
		//	表示演出以外が完了していないならなにもしない
		if( IsOpenEnd() == false )
		{ return; }

		// Content is built only after the window has finished opening and the request reports OK.
		// Nulling the task afterwards allows tab clicks again.
		if( m_Task != null )
		{
			if( m_Task.IsStateOK() )
			{
                StartContent();
				m_Task = null;
			}
		}
		else if( !m_CheckOneshotTutorial )
		{
			// Runs once, on the first frame with no pending rank request.
			m_CheckOneshotTutorial = true;
			Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eRanking001);
		}

		// The world battle result is processed at most once; after that, the cache flag stops any
		// further request.
		if( !m_CacheRecordList &&
			m_Task_WorldBattle != null && IsOpenEnd() && m_Task_WorldBattle.IsStateOK() )
		{
			StartContent();
			m_Task_WorldBattle = null;
			m_CacheRecordList = true;
		}

		// The arrows and the timer apply only to the ranking tabs.
		if( m_Tab != 2 )
		{
			//	上下　線
			UpdateTopUnderRoot();

			//	時間更新
			UpdateTime();
		}
	}

	//	現在　トップオブジェクトを見ているか？
	//	現在　アンダーオブジェクトを見てるいるか？
	private void UpdateTopUnderRoot()
	{
		// Runs only when no rank request is pending, or when its result is ready.
		if( ( m_Task == null ) || ( m_Task.IsStateOK() ) )
		{
			if( m_IsTopUnderRoot == true )
			{
				m_TopUnderRoot.SetActive(true);

				// The arrows fade once 2 seconds pass without scrolling. The timer resets only
				// when the position changed and lies between 0.01 and 0.99, so resting at either
				// end lets them fade.
				var position = m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition;

				//	経過時間
				if( m_TopUnderRootTime >= cTopUnderRootVanishTime ) { m_TopUnderRoot.GetComponent<Animator>().SetBool( "all", false ); }
				else { m_TopUnderRoot.GetComponent<Animator>().SetBool( "all", true ); }

				//	スクロール位置が動いた　/　画面が上限下限にいっている
				if( ( m_TopUnderRootPosition != position ) &&
		            ( 0.01f <= position ) && ( position <= 0.99f ) )
				{
					//	直す
					m_TopUnderRootTime		= 0.0f;
				}
				else
				{
					m_TopUnderRootTime		= m_TopUnderRootTime + Time.deltaTime;
				}

				//	現在位置を保存
				m_TopUnderRootPosition		= position;

				//	数値取得
				if( ( 0.01f < position ) && ( position < 0.99f ) )
				{
					// In the middle both arrows are shown. At the bottom (0.01 or less) only the
					// top arrow is shown, and at the top only the bottom arrow.
					m_TopUnderRoot.GetComponent<Animator>().SetBool( "top", true );
					m_TopUnderRoot.GetComponent<Animator>().SetBool( "under", true );
				}
				else if( position <= 0.01f )
				{
					m_TopUnderRoot.GetComponent<Animator>().SetBool( "top", true );
					m_TopUnderRoot.GetComponent<Animator>().SetBool( "under", false );

				}
				else
				{
					m_TopUnderRoot.GetComponent<Animator>().SetBool( "top", false );
					m_TopUnderRoot.GetComponent<Animator>().SetBool( "under", true );

				}
			}
			else
			{
				// Short lists hide the arrows completely.
				m_TopUnderRoot.GetComponent<Animator>().SetBool( "all", false );
				m_TopUnderRoot.SetActive(false);
			}

			// The arrow images accept clicks only while the animator flags show them.
			if (m_TopUnderRoot.GetComponent<Animator>().GetBool("all"))
			{
				m_TopRoot.GetComponent<Image>().raycastTarget	= m_TopUnderRoot.GetComponent<Animator>().GetBool("top");
				m_UnderRoot.GetComponent<Image>().raycastTarget	= m_TopUnderRoot.GetComponent<Animator>().GetBool("under");
			}
			else
			{
				m_TopRoot.GetComponent<Image>().raycastTarget	= false;
				m_UnderRoot.GetComponent<Image>().raycastTarget	= false;
			}

			//	移動速度有効
			if( m_TopUnderMoveSpeed != 0 )
			{
				// Scrolls automatically at the speed set by ClickTop or ClickBottom. Once the
				// position passes 1 or 0, it is clamped there and the speed is reset to zero.
				m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition + ( m_TopUnderMoveSpeed * Time.deltaTime );

				var vnp	= m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition;
				if( vnp > 1 )
				{
					m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
					m_TopUnderMoveSpeed											= 0;
				}
				else if( vnp < 0 )
				{
					m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition	= 0;
					m_TopUnderMoveSpeed													= 0;
				}
			}
		}
	}

	//	時間更新
	private void UpdateTime()
	{
		if( m_Task == null )
		{
			// m_TimeIndex changes at most once per whole second, and only while no rank request is
			// pending.
			int t = (int)Time.time;		//	1sec
			if ( t == m_TimeIndex ) { return; }
			m_TimeIndex = (int)t;
		}
	}

    //	タスク開始
	private void StartTask()
	{
		// Hides the arrows straight away for the new content.
		m_TopUnderRoot.GetComponent<Animator>().SetBool( "all", false );
		m_TopUnderRootTime	= cTopUnderRootVanishTime;

		// Tab 2 sends a request only the first time. With cached records it builds straight away.
		// While a request is already in flight it does nothing.
		if( m_Tab == 2 )
		{
			if( m_Task_WorldBattle == null )
			{
				if(m_CacheRecordList == false)
				{
					m_Task_WorldBattle	= new SERVER_TASK_WORLD_BATTLE();
					m_Task_WorldBattle.RequestData();
				}
				else
				{
					StartContent();
				}
			}
		}
		else if( m_Task == null )
		{
			m_Task			= new SERVER_TASK_RANK_LIST();
			// Before the dropdown is shown, rank -1 is sent. After that, ContentStartPerson tells
			// whether the selected rank is the player's, current or last season on tab 1.
			int RankID =  -1;
			var ContentStartPerson =  true;
			if ( GameObjectExtensions.GetActive(m_RankObject) )
			{
				RankID	= m_RankID;
				ContentStartPerson = RankID == AppManager.UserData.m_T_ARENA_RANK.m_RankID;
				if ( m_Tab == 1 ) { ContentStartPerson = RankID == AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonRank; }
			}

			// A User request is sent only for a User list on the player's own rank; anything else
			// asks from the top.
			if( ( m_ListType == ListType.Top ) || ( !ContentStartPerson ) )
			{
				m_Task.RequestDataTop( RankID, m_Tab );
			}
			else
			{
				m_Task.RequestDataUser( RankID, m_Tab );
			}
		}
	}

	//------------------------------------------------

	public  void Click_Tab( int tab )
	{
		// Clicks are ignored on the current tab and while either request is pending.
		if( ( m_Tab != tab ) &&
			( m_Task == null ) &&
			( m_Task_WorldBattle == null ) )
		{
			SetTabGroupActive( tab );
			StartTask();
			AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		}
	}

	//------------------------------------------------
	//------------------------------------------------
	//------------------------------------------------

	//	RankID⇔Value 変換
	private int ConvertRankIDToValue( int rankID, Dropdown dropdown )
	{
		// Both conversions use the same formula, so each undoes the other. With 5 options, value 0
		// is rank ID 7 and value 4 is rank ID 3. A null dropdown gives 0 and 1 respectively.
		if ( null == dropdown ) { return 0; }
		return dropdown.options.Count - rankID + 2;
	}

	private int ConvertValueToRankID( int value, Dropdown dropdown )
	{
		if ( null == dropdown ) { return 1; }
		return dropdown.options.Count - value + 2;
	}

	//	ドロップダウンが変更されたときの演出
	public void OnValueChanged( Dropdown dropdown )
	{
		if (!m_MuteDropDownSE)
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		}

		// Picking a rank sends a new request for it. StartTask ignores this while a rank request
		// is still pending.
		int Value = ConvertValueToRankID( dropdown.value, dropdown );
		RankChange( Value );
		StartTask();
	}

	public void RankChange( int rankID )
	{
		m_RankID	= rankID;
	}

	//	ヘルプボタンの更新
	public void SetHelpWindow()
	{
		//	ランク名表示
		m_RankIcon.GetComponent<PresetHelpWindow>().SetRankMessage(m_RankID, HelpWindow.RankTypeBitFlag.SAME|HelpWindow.RankTypeBitFlag.NEXT);

		//	昇格　降格範囲
		if( ( m_Tab == 0 ) && ( null != m_RankingObject ) )
		{
			// The promotion and demotion plates exist only on tab 0, and only after
			// MakeContentList has created the ranking plate.
			m_RankingObject.transform.Find("plate_2").GetComponent<PresetHelpWindow>().SetRankMessage(m_RankID, HelpWindow.RankTypeBitFlag.PROMOTED );
			m_RankingObject.transform.Find("plate_3").GetComponent<PresetHelpWindow>().SetRankMessage(m_RankID, HelpWindow.RankTypeBitFlag.DEMOTED );
		}
	}

	public void OnListChanged()
	{
		// Toggles between Top and User and requests again; the label is refreshed by UpdateObject
		// once the result is built.
		if( m_ListType == ListType.Top )
		{
			m_ListType = ListType.User;
		}
		else
		{
			m_ListType = ListType.Top;
		}

		StartTask();
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
	}

	private void UpdateObject()
	{
		// The selected rank is compared with the player's rank: the current rank, or the
		// last-season rank on tab 1, with 0 treated as 1. The list-type button and header text
		// appear only on the player's own rank; otherwise the header plate is hidden. The label
		// text key depends on the current list type.
		int RankID	= AppManager.UserData.m_T_ARENA_RANK.m_RankID;
		if( 1 == m_Tab )
		{
			RankID	= AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonRank;
		}
		if( 0 == RankID )
		{
			RankID	= 1;
		}

		//	自ランクとの一致
		if( m_Tab == 2 )
		{
			m_ListTypeButton.SetActive( false );
		}
		else if( m_RankID == RankID )
		{
			m_ListTypeButton.SetActive( true );

			SetupRankingText();
		}
		else
		{
			m_ListTypeButton.SetActive( false );
			if( m_Tab == 0 )
			{
				if( null != m_RankingObject ) { m_RankingObject.SetActive( false ); }
			}
			else
			{
				if( null != m_ResultObject ) { m_ResultObject.SetActive( false ); }
			}
		}

		//	リワード　表示
		if( m_Tab == 0 )
		{
			// The reward button and the aggregation time are shown only on tab 0.
			m_RewardButton.SetActive(true);

			if( null != m_RankingObject )
			{
				m_RankingObject.transform.Find("plate_2/Text_promoted").gameObject.SetActive( true );
				m_RankingObject.transform.Find("plate_2").gameObject.SetActive( true );
				m_RankingObject.transform.Find("plate_3").gameObject.SetActive( true );
			}

			m_AggregateHour.SetActive( true );
		}
		else
		{
			m_RewardButton.SetActive(false);
			m_AggregateHour.SetActive( false );
		}

		//	リストタイプ 文言
		if( m_ListType == ListType.User ) { m_ListTypeText.text = M_MESSAGE_MULTI_DICT.GetText("btnRanking_Button_Top"); }
		else { m_ListTypeText.text = M_MESSAGE_MULTI_DICT.GetText("btnRanking_Button_You"); }
	}

	private void SetupRankingText()
	{
		var Point			= AppManager.UserData.m_T_ARENA_RANK.m_Point;
		// Ranks below 1 are shown as 1.
		var Ranking			= Math.Max( 1, AppManager.UserData.m_T_ARENA_RANK.m_Ranking );

		if( 1 == m_Tab )
		{
			Point			= AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonPoint;
			Ranking			= Math.Max( 1, AppManager.UserData.m_T_ARENA_RANK.m_LastSeasonRanking );
		}

		var TotalMember		= AppManager.UserData.m_RANK_ARENA_RANK.m_TotalMember;
		var PromotedPer		= M_ARENA_BATTLE_LIST.Instance.FindID( m_RankID ).m_PromotedPer;
		var PromotedPt		= M_ARENA_BATTLE_LIST.Instance.FindID( m_RankID ).m_PromotedValue;
		var DemotedPer		= M_ARENA_BATTLE_LIST.Instance.FindID( m_RankID ).m_DemotedPer;

		if( m_Tab == 0 )
		{
			if( null != m_RankingObject ) { m_RankingObject.SetActive( true ); }
		}
		else
		{
			if( null != m_ResultObject ) { m_ResultObject.SetActive( true ); }
		}

		if( m_Tab == 0 )
		{
			if( null != m_RankingObject )
			{
				var stringRanking	= "---";

				// With zero points no rank is shown, only "---".
				if( 0 != Point )
				{
					stringRanking	= M_MESSAGE_MULTI_DICT.UI.GetRankingString( Ranking );
				}

				m_RankingObject.transform.Find("plate_1/Text_now").gameObject.GetComponent<Text>().text  = M_MESSAGE_MULTI_DICT.GetText("mesRanking_Now") + stringRanking;

				// The promotion count is the member count times the percentage, rounded up. For
				// example, 250 members at 10% gives 25, and 5 at 10% gives 1. A nonpositive
				// percentage shows the "none" text instead. A count of 0, which happens with no
				// members, is raised to 1.
				var numUp		= (int)Mathf.Ceil( (float)TotalMember * (float)PromotedPer / 100f );
				if( 0 >= PromotedPer )
				{
					m_RankingObject.transform.Find("plate_2/Text_promoted").gameObject.GetComponent<Text>().text  = M_MESSAGE_MULTI_DICT.GetText("mesRanking_Up_None");
				}
				else
				{
					if( 0 == numUp ) { numUp = 1; }
					m_RankingObject.transform.Find("plate_2/Text_promoted").gameObject.GetComponent<Text>().text  = M_MESSAGE_MULTI_DICT.UI.GetRankingString( numUp ) + M_MESSAGE_MULTI_DICT.GetText("mesRanking_upper");
				}

				var objDemotedNone	= m_RankingObject.transform.Find("plate_3/Text_demoted").gameObject;
				var objDemotedNum	= m_RankingObject.transform.Find("plate_3/Text_point").gameObject;
				// A demotion value of 0 shows the "none" text; otherwise the formatted value is
				// shown and its width is fitted to the text.
				if( 0 == DemotedPer )
				{
					objDemotedNone.SetActive( true );
					objDemotedNum.SetActive( false );
					objDemotedNone.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText("mesRanking_Down_None");
				}
				else
				{
					objDemotedNone.SetActive( false );
					objDemotedNum.SetActive( true );
					objDemotedNum.GetComponent<Text>().text = string.Format( M_MESSAGE_MULTI_DICT.GetText("mesRanking_pt_lower"), DemotedPer );

					//	更新（幅だけ違うので）
					var sizeDelta						= objDemotedNum.GetComponent< RectTransform >().sizeDelta;
					objDemotedNum.GetComponent<RectTransform>().sizeDelta	= new Vector2( objDemotedNum.GetComponent< Text >().preferredWidth, sizeDelta.y );
				}
				m_RankingObject.transform.Find("plate_4/Text_point").gameObject.GetComponent<Text>().text = string.Format( M_MESSAGE_MULTI_DICT.GetText("mesRanking_pt_upper"), PromotedPt );
			}
		}
		else
		{
			if( null != m_ResultObject )
			{
				// The result plate shows only the final rank.
				var stringRanking	= "---";

				if( 0 != Point )
				{
					stringRanking	= M_MESSAGE_MULTI_DICT.UI.GetRankingString( Ranking );
				}

				m_ResultObject.transform.Find("plate_1/Text_now").gameObject.GetComponent<Text>().text  = M_MESSAGE_MULTI_DICT.GetText("mesRanking_Final_Rank") + stringRanking;
			}
		}
	}

	public void OnScrollValueChanged( Vector2 vec )
	{
		if( m_Tab == 2 )
		{
			var vnp = Mathf.Clamp	( vec.y, 0, 1);
			// pos is the row index at the top of the view, and rows within 1.5 of it stay active.
			// With 10 rows at position 0.5, pos is 4.5 and rows 3 to 6 are active.
			float pos = (m_ContetntCount - 1) * (1.0f - vnp);

			for( var i = 0; i < m_ContentsList.Length; i++ )
			{
				bool flag = true;

				if(i < pos - 1.5f)
				{
					flag = false;
				}
				else if(i > pos + 1.5f)
				{
					flag = false;
				}
				else
				{
					flag = true;
				}
				
				m_ContentsList[i].SetActive(flag);
			}
		}
	}

	public void OnOpenRewardWindow()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		// Opens the reward popup for the rank selected in the dropdown.
		SingletonSceneBase< Scene_MenuCube >.Instance.PopupCreate( "Menu_RankingRewardWindow" ).GetComponent< Menu_RankingRewardWindow >().Setup( m_RankID );
	}

	public void ClickTop()
	{
		//	上下移動　スピードセット
		m_TopUnderMoveSpeed			= 1.0f - m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition;
		m_TopUnderMoveSpeed			= m_TopUnderMoveSpeed * cTopUnderMoveSpeed;
	}

	public void ClickBottom()
	{
		//	上下移動　スピードセット
		m_TopUnderMoveSpeed			= 0.0f - m_List_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition;
		m_TopUnderMoveSpeed			= m_TopUnderMoveSpeed * cTopUnderMoveSpeed;
	}

	public override void ClickClose()
	{
		// While the dropdown list is open, its child named "Dropdown List" exists, so close acts
		// on the dropdown first.
		if( m_Rank_DropDown.transform.Find("Dropdown List") != null )
		{
			m_Rank_DropDown.Hide();
		}
		else
		{
			base.ClickClose();
		}
	}
}
