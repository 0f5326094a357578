/*
 * Mission list popup and the two server requests it uses. On Awake the window sends a "List"
 * request; when it succeeds, Update sorts the quests into three tabs and opens the first one that
 * has quests. Rows are drawn by a ScrollContentRing that reuses Menu_MissionContent objects. Each
 * tab switch waits for the CanvasGroupChange fade to finish before the rows move under the new
 * tab's scroll view. A claim, single or bulk, opens a reward window and sends a "StepUp" request.
 * When that reward window closes, the lists are rebuilt from the step-up response. m_TaskList and
 * m_TaskStepup serve as the window's state: while either is set, no new claim starts.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The request is sent from the constructor, so creating the object starts the network call.
/// </summary>
class SERVER_TASK_MISSION_LIST : AppServerTask
{
	public List<QUEST_DATA>          m_QuestList = new List<QUEST_DATA>();
	public List<M_GIFT_REWARD>       m_RewardList = new List<M_GIFT_REWARD>() ;

	/// <summary>
	/// "Quest" is the endpoint passed to AppServerTask, and MODE "List" selects the list operation.
	/// </summary>
	public SERVER_TASK_MISSION_LIST() : base("Quest")
	{
		SetParam( AppConfigParam.MODE , "List" ) ;
		Request() ;
	}
	public override void ResponseJson( string json )
	{
		// JsonUtility fills public fields by name, so m_QuestList and m_RewardList must match the
		// response keys.
		JsonUtility.FromJsonOverwrite(json, this);
	}
}

/// <summary>
/// Unlike the list task, the constructor only sets the mode; the request goes out from
/// RequestQuestID or RequestQuestList.
/// </summary>
class SERVER_TASK_MISSION_STEPUP : AppServerTask
{
	public List<QUEST_DATA>    m_QuestList = new List<QUEST_DATA>();
    public List<M_REWARD_APPLY> m_RewardBindList;

	public SERVER_TASK_MISSION_STEPUP() : base("Quest")
	{
		SetParam( AppConfigParam.MODE , "StepUp" ) ;
	}

	// 1つ受け取い
	public void RequestQuestID( int quest_id )
	{
		// Sends one quest ID as plain digits.
		SetParam( AppConfigParam.ID , quest_id.ToString() ) ;
		Request() ;
	}

	// 複数受け取る
	public void RequestQuestList( List<int> list )
	{
		// Example: a list of 3, 7 and 12 builds "3,7,12", which is then wrapped as "[3,7,12]".
		string str = "" ;
		foreach( int num in list )
		{
			if( !string.IsNullOrEmpty(str) )
			{
				str += "," ;
			}
			str += num.ToString() ;
		}
		// An empty list leaves the string empty, so an empty ID is sent without brackets.
		if( !string.IsNullOrEmpty(str) )
		{
			str = "[" + str + "]" ;
		}
		SetParam( AppConfigParam.ID , str ) ;
		Request() ;
    }

    /// <summary>
    /// Overwrites the quest list and reward bindings from the response and hands the same JSON to
    /// the user data.
    /// </summary>
    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);

        AppManager.GameData.GetUserData().ResponseJson(json);

        // 今回リワードされたクエストIDに紐付くリワード内容
        m_RewardBindList.Sort((M_REWARD_APPLY a, M_REWARD_APPLY b) =>
        {
            // The bound rewards are sorted with M_REWARD_APPLY.SortExec before the reward window
            // reads them.
            return M_REWARD_APPLY.SortExec(ref a, ref b);
        });
    }
}


// ミッション一覧ウインドウ
public class Menu_MissionListWindow : Menu_PopupWindowBase
{
	public class TabGroup
	{
		public CanvasGroup	m_CanvasGroup ;
		public GameObject	m_ListNode ;
		public GameObject	m_Bikkuri ;
	}

	[SerializeField] TabGroup[]	m_TabGroup = new TabGroup[3] ;

	/// <summary>
	/// Per-tab arrays indexed 0 to 2, matching m_QuestTypeList: tab 0 holds daily quests, tab 2
	/// holds quests with both start and end times, and tab 1 holds the rest.
	/// </summary>
	[SerializeField] CanvasGroup[] m_CanvasGroup = new CanvasGroup[3] ;
	[SerializeField] GameObject[] m_Bikkuri = new GameObject[3] ;
	[SerializeField] ScrollRect[] m_ScrollRect = new ScrollRect[3] ;
	[SerializeField] GameObject	m_TabRoot ;

	[SerializeField] GameObject m_BtnAll ;

	/// <summary>
	/// IDs of the current tab's claimable quests, rebuilt by UpdateContent and used by the bulk
	/// claim.
	/// </summary>
	List<int> m_RewardQuestID = new List<int>() ;

	/// <summary>
	/// -1 means no tab has been opened yet; ClickTab plays its sound only when an earlier tab
	/// exists.
	/// </summary>
	int	m_CurrentTab = -1 ;
	bool[] m_TabBikkuri = new bool[3] ;

	/// <summary>
	/// Uncleared quests for each tab, filled by MakeContentList.
	/// </summary>
	List<QUEST_DATA>[]	m_QuestTypeList = new List<QUEST_DATA>[]{ new List<QUEST_DATA>() , new List<QUEST_DATA>() , new List<QUEST_DATA>() } ;

	/// <summary>
	/// Non-null while the list request is pending; Update clears it once the response is handled.
	/// </summary>
	SERVER_TASK_MISSION_LIST	m_TaskList ;
	SERVER_TASK_MISSION_STEPUP	m_TaskStepup ;

	/// <summary>
	/// Group rewards from the list response; rows read it to show GROUP_SET rewards.
	/// </summary>
	List<M_GIFT_REWARD>	m_RewardList = new List<M_GIFT_REWARD>() ;

	/// <summary>
	/// Reuses a small set of row objects and rebinds them to quests as the list scrolls.
	/// </summary>
	ScrollContentRing<QUEST_DATA,Menu_MissionContent>	m_ContentRing = new ScrollContentRing<QUEST_DATA,Menu_MissionContent>() ;

	/// <summary>
	/// Set while a claim waits for its response; Update nulls it after filling it, so that step
	/// runs once.
	/// </summary>
	Battle_ResultRewardWindow	m_RewardWindow ;

    /// <summary>
    /// Makes the one-shot quest tutorial start only once, after no request is pending.
    /// </summary>
    bool m_CheckOneshotTutorial = false;

	public List<M_GIFT_REWARD> GetRewardList()
	{
		return m_RewardList ;
	}


	/// <summary>
	/// True during the tab fade; clicks, UpdateContent and row re-parenting wait until Update sees
	/// the fade finish.
	/// </summary>
	bool m_TabChangeFlag;

	/////////////////

	public void ClickTab( int tab )
	{
		// Clicks during a fade are ignored.
		if( !m_TabChangeFlag )
		{
			// Clicking the current tab skips the fade and only refreshes the tab images.
			if(m_CurrentTab != tab)
			{
				m_TabChangeFlag = true;

				CanvasGroup preGroup = null;
				if (m_CurrentTab >= 0 )
				{
					// 切り替え時の前回のエフェクトをなくすために
					preGroup = m_CanvasGroup[m_CurrentTab];

					AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
				}

				// The fade starts from the old tab's group, or from nothing on the first open.
				GetComponent<CanvasGroupChange>().ChangeStart(preGroup, m_CanvasGroup[tab]);

				m_CurrentTab = tab ;
			}

			// The selected tab button uses image 1 and all others use image 0.
			for( int i = 0 ; i < m_TabRoot.transform.childCount ; i++ )
			{
				GameObject node = m_TabRoot.transform.GetChild(i).gameObject ;
				if( i == m_CurrentTab )
				{
					node.GetComponent<Image_Change>().ChangeIndex(1) ;
				}
				else
				{
					node.GetComponent<Image_Change>().ChangeIndex(0) ;
				}
			}
		}
	}

	/// <summary>
	/// Hides every group except the given one; with -1 all are hidden.
	/// </summary>
	void SetupTab( int tab )
	{
		for( int i = 0 ; i < m_CanvasGroup.Length ; i++ )
		{
			if( i == tab )
			{
				m_CanvasGroup[i].gameObject.SetActive(true) ;
				m_CanvasGroup[i].alpha = 1.0f ;
				m_CanvasGroup[i].blocksRaycasts = true ;
			}
			else
			{
				m_CanvasGroup[i].gameObject.SetActive(false) ;
				m_CanvasGroup[i].alpha = 0.0f ;
				m_CanvasGroup[i].blocksRaycasts = false ;
			}
		}
	}

	/// <summary>
	/// Sets up an empty, hidden window and sends the list request; Update shows the data when it
	/// arrives.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The bulk claim button stays disabled until UpdateContent finds a claimable quest.
		Util.SetBtnEnable( m_BtnAll , false ) ;

		for( int i = 0 ;i < m_CanvasGroup.Length ; i++ )
		{
			m_Bikkuri[i].SetActive(false) ;

			// Clears each tab's scroll content so that only ring rows end up under it.
			Util.GameObjectChildDestroy( m_ScrollRect[i].content.gameObject ) ;
		}

		// m_CurrentTab is still -1 here, so all tabs start hidden until ClickTab.
		SetupTab( m_CurrentTab ) ;

		// Creating the task sends the list request.
		m_TaskList = new SERVER_TASK_MISSION_LIST() ;

		// The factory creates rows under tab 0's scroll content, inactive; ChangeParent moves them
		// after each tab switch.
		m_ContentRing.Setup
		(
			delegate( ScrollContentRing<QUEST_DATA,Menu_MissionContent>.WorkData workData )
			{
				// コンテンツ生成
				workData.m_Content = AppManager.Resource.Scene_Prefab( "Menu_MissionContent" ).GetComponent<Menu_MissionContent>() ;
				workData.m_Content.transform.SetParent( m_ScrollRect[0].content ) ;
				workData.m_Content.gameObject.SetActive(false) ;
			} ,
			6 ,
			1
		) ;
		// Row height in the units GetContentHeight returns; MakeContentList multiplies it by the
		// row count.
		m_ContentRing.SetContentHeight( 1.8f ) ;
	}

	/// <summary>
	/// Claimable quests come first, then ascending quest ID.
	/// </summary>
	int QuestSort( ref QUEST_DATA a , ref QUEST_DATA b )
	{
		int compare = 0 ;

		// Example: if a is claimable and b is not, aa is 1, bb is 0 and compare is -1, so a sorts
		// first.
		int aa = a.IsReward()?1:0 ;
		int bb = b.IsReward()?1:0 ;

		compare = bb - aa ;
		if( compare == 0 )
		{
			compare = a.m_M_QUEST.m_QuestID - b.m_M_QUEST.m_QuestID ;
		}

		return compare ;
	}

	// データリストを作る
	void MakeContentList( List<QUEST_DATA> list )
	{
		// All badges are cleared and set again below from the new data.
		for( int i = 0 ; i< m_CanvasGroup.Length ; i++ )
		{
			m_Bikkuri[i].SetActive(false) ;
		}

		for( int i = 0; i < m_QuestTypeList.Length ; i++ )
		{
			m_QuestTypeList[i].Clear() ;
		}

		foreach( QUEST_DATA data in list )
		{
			// Converts the quest's JSON fields to the per-step arrays Menu_MissionContent reads,
			// so it must run before any row is set up.
			data.m_M_QUEST.JsonToArray() ;
			// Cleared quests are left out of every tab.
			if( !data.IsClear() ) // 未達成のもの
			{
				// PERIOD_DAY quests take precedence over the start/end rule, so a daily quest with
				// both times still goes to tab 0.
				int type = 1;
				if(data.m_M_QUEST.m_BlockType == eBlockType.PERIOD_DAY)
				{
					type = 0;
				}
				else if (string.IsNullOrEmpty(data.m_M_QUEST.m_StartDatetime) == false &&string.IsNullOrEmpty(data.m_M_QUEST.m_EndDatetime) == false) 
				{
					type = 2 ;
				}
				m_QuestTypeList[type].Add( data ) ;
			}
		}

		// それぞれの"お知らせ"を立てる
		bool newsFlag = false ;
		// Each tab is sorted, gets a badge if any quest in it is claimable, and has its content
		// resized.
		for( int i = 0; i < m_QuestTypeList.Length ; i++ )
		{
			m_QuestTypeList[i].Sort( delegate( QUEST_DATA a , QUEST_DATA b )
			{
				return QuestSort( ref a , ref b ) ;
			}) ;

			// Set when this tab has at least one claimable quest; newsFlag is set when any tab has
			// one.
			bool bikkuriFlag = false ;
			foreach( QUEST_DATA data in m_QuestTypeList[i] )
			{
				if( data.IsReward() ) // 達成OK
				{
					if( !bikkuriFlag )
					{
						bikkuriFlag = true ;
					}
					if( !newsFlag )
					{
						newsFlag = true ;
					}
				}
			}

			// 一時非表示からのコンテンツの再配置。
			// このタイミングでないと背景もろともコンテンツが全部消えて帰ってこない
			ScrollRect scrollRect = m_ScrollRect[i] ;
			float itemHeight = m_ContentRing.GetContentHeight() ;
			Vector2 size = scrollRect.content.sizeDelta ;
			// Example: 5 quests with a row height of 1.8 give a content height of 9.
			size.y = itemHeight * m_QuestTypeList[i].Count ;
			scrollRect.content.sizeDelta = size ;
			scrollRect.enabled = false;
            scrollRect.enabled = true;

            m_Bikkuri[i].SetActive( bikkuriFlag ) ;
		}

		// フラグのアップデートをしました
		if( AppManager.UserData.SetNewsFlag( 8 , newsFlag ) )
		{
			// メニューのバッチ更新
			if( Scene_MenuCube.IsInstance() )
			{
				// Runs only when SetNewsFlag with index 8, set from newsFlag, reports a change,
				// and only when the menu scene exists.
				Scene_MenuCube.Instance.UpdateMenuBatch() ;
			}
		}

	}


	// コンテンツの更新
	public void UpdateContent()
	{
		// Does nothing until the open animation ends or while a tab fade runs, since the rows may
		// still be under the old tab.
		if( !IsOpenEnd() )
		{
			return ;
		}

		if( m_TabChangeFlag )
		{
			return ;
		}

		// The position is divided by 100 before it reaches the ring; a content y of 360 gives 3.6.
		Vector2 pos = m_ScrollRect[m_CurrentTab].content.localPosition ;
		float cellSize = 100 ;
		pos = pos / cellSize ;

		// 一括受け取りの数を調べる
		m_RewardQuestID.Clear() ;
		// Rebuilt every call, so the bulk claim always uses the current tab's claimable quests.
		foreach( QUEST_DATA data in m_QuestTypeList[m_CurrentTab] )
		{
			if( data.IsReward() )
			{
				m_RewardQuestID.Add( data.m_M_QUEST.m_QuestID ) ;
			}
		}
		// The bulk button is enabled only when at least one quest here can be claimed.
		Util.SetBtnEnable( m_BtnAll , m_RewardQuestID.Count > 0 ) ;

		m_ContentRing.Update
		(
			// バインド関数
			delegate( ScrollContentRing<QUEST_DATA,Menu_MissionContent>.WorkData workData )
			{
				// Each reused row is rebound by calling Menu_MissionContent.Setup with this window
				// and its quest.
				workData.m_Content.Setup( this , workData.m_Work ) ;
			} ,
			m_QuestTypeList[m_CurrentTab] ,
			pos.y
		) ;
	}

	// 毎フレーム実行
	void Update()
	{
		// Nothing is processed until the window's open animation finishes.
		if( !IsOpenEnd() )
		{
			return ;
		}

		// タブ入れ替えたらコンテンツの親も変更する
		if( m_TabChangeFlag )
		{
			// Once the fade ends, the rows move under the new tab's content and are rebound.
			if( !GetComponent<CanvasGroupChange>().IsExec() )
			{
				m_TabChangeFlag = false;
				m_ContentRing.ChangeParent( m_ScrollRect[m_CurrentTab].content.gameObject )  ;

				// コンテンツ更新
				UpdateContent() ;
			}
		}

		// タスクリスト
		if( m_TaskList != null )
		{
			// Only a successful list response is handled; until then the window stays empty.
			if( m_TaskList.IsStateOK() )
			{
				// 報酬リストを登録しておく
				m_RewardList = m_TaskList.m_RewardList ;

				// The reward list is stored first because rows with group rewards read it while
				// they are built.
				MakeContentList( m_TaskList.m_QuestList ) ;
				m_TaskList = null ;
            
				// 初回タブを開く
				if( m_QuestTypeList[0].Count > 0 )
				{
					// Opens the daily tab if it has quests, otherwise tab 1; the rows are filled
					// when that tab's fade ends.
					ClickTab( 0 ) ;
				}
				else
				{
					ClickTab( 1 ) ;
				}
			}
		}
		else if( m_TaskStepup != null )
		{
			// Waits until the step-up request has finished, whether it succeeded or failed.
			if( m_TaskStepup.IsExecEnd() )
            {
				// On success the task stays set, blocking new claims until the reward window
				// closes and QuestRewardAfter runs.
				if( m_TaskStepup.IsStateOK() )
				{
                    if (m_RewardWindow != null)
                    {
                        // The reward window shows the bound rewards, and closing it triggers the
                        // list rebuild.
                        m_RewardWindow.SetupList(m_TaskStepup.m_RewardBindList);
                        // 閉じるタイミングを登録
                        m_RewardWindow.SetCloseAction(() =>
                        {
                            QuestRewardAfter();
                        });

                        // Clearing this makes the success step run once, even though Update keeps
                        // seeing the finished task.
                        m_RewardWindow = null;
                    }
				}
                else
                {
                    // On failure the task is dropped and input is unblocked without touching the
                    // lists.
                    m_TaskStepup = null;

                    MaskBlock(false);
                    return;
                }
            }
        }
		else
		{
            // Reached only when neither request is pending.
            if (!m_CheckOneshotTutorial)
            {
				m_CheckOneshotTutorial = true;
				// クエストウィンドウが開かれているとき、初クエストチュートリアルを呼ぶ。
				Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eQuest001);
			}
        }
	}

	// クエストステップアップ後の挙動
	void QuestRewardAfter()
    {
		// The lists are rebuilt from the quest list in the step-up response, not from a new list
		// request.
		if( m_TaskStepup != null )
		{
			// リスト更新
			MakeContentList( m_TaskStepup.m_QuestList ) ;

			// 背景もろともコンテンツをぜんぶ削除します
			m_ContentRing.Clear() ;

			// 再配置
			{
				// Rows were cleared above, so this rebinds the current tab from the new data.
				UpdateContent() ;
			}

			// Clearing the task and the mask allows the next claim.
			m_TaskStepup = null ;
			MaskBlock(false);
		}
	}

	// クエストステップアップ
	public void QuestSetpup( QUEST_DATA questData )
	{
		// A second claim while one is pending is ignored.
		if( m_TaskStepup == null )
		{
			// The reward window is created before the request so Update has somewhere to show the
			// result.
			m_RewardWindow = Scene_MenuCube.Instance.PopupCreate("Battle_ResultRewardWindow").GetComponent<Battle_ResultRewardWindow>();
			m_RewardWindow.SetupWindow( "mesBattle_Rewards_Title" );

			m_TaskStepup = new SERVER_TASK_MISSION_STEPUP() ;
			m_TaskStepup.RequestQuestID( questData.m_M_QUEST.m_QuestID ) ;
			// Blocks input until the request fails or the reward window closes.
			MaskBlock(true);
		}
	}

	// 一括クエストステップアップ
	public void QuestSetpupAll()
	{
		// Like QuestSetpup, but claims every quest in m_RewardQuestID after a confirmation.
		if( m_TaskStepup == null )
		{
			if( m_RewardQuestID.Count > 0 )
			{
				AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE ) ;
				// The confirmation message is formatted with the number of quests to claim; the
				// request is sent only if the player chooses OK.
				SingletonMonoBehaviour<AppManager>.Instance.PopupMessage
				(
					Menu_MessagePopup.eMode.OK_CANCEL , 
					string.Format( M_MESSAGE_MULTI_DICT.GetText("mesMission_GetAltogether") , m_RewardQuestID.Count ) , 
					delegate()
					{
						m_RewardWindow = Scene_MenuCube.Instance.PopupCreate("Battle_ResultRewardWindow").GetComponent<Battle_ResultRewardWindow>();
						m_RewardWindow.SetupWindow( "mesBattle_Rewards_Title" );

						m_TaskStepup = new SERVER_TASK_MISSION_STEPUP() ;
						// Sends the IDs collected by the last UpdateContent as one bracketed list.
						m_TaskStepup.RequestQuestList( m_RewardQuestID ) ;
						MaskBlock(true);
					} 
				);
			}
		}
	}
}
