/*
 * Runs the friend search and the SERVER_TASK_FRIEND_TWITTER list inside the friend window.
 * Click_Find starts a search task, and Click_Tab starts a list request on the APPLYING tab. Exec
 * then handles the task that matches the current tab: a search shows its first hit in
 * m_SearchContent, and a list result replaces m_DataList and rebuilds the scroll ring. While the
 * server reports the list as PROCESSING, a coroutine sends the request again every three seconds
 * and Exec waits. Setup must run before UpdateContent, since it creates the ring's content items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using eState = FRIEND_DATA.eGameState;

public class Menu_FriendGroup_Find : Menu_FriendGroup_Base
{
	[System.Serializable]
	class TabGroup
	{
		public GameObject	m_Button;
		public GameObject	m_Node;
	}

	[SerializeField]
	TabGroup[]	m_TabList = new TabGroup[3];


	enum eTAB_LIST
	{
		FRIEND = 0,
		APPLYING,
		PENDING,
	}
	private int			m_CurrentTab;
	

	[SerializeField]
	private GameObject		m_SearchContent;

	[SerializeField]
	private GameObject		m_TwitterContent;

	[SerializeField]
	InputField				m_InputText;

	////////////////////////////////
	[SerializeField]
	Text					m_Text_Nothing;
	[SerializeField]
	ScrollRect				m_ScrollView;
	/////////////////////////////////
	// Private Member.
	/////////////////////////////////
	List<FRIEND_DATA>				m_DataList = new List<FRIEND_DATA>();
	/// <summary>
	/// Row count the content height was last sized for. It starts at -1 so the first sizing always
	/// runs, even for an empty list.
	/// </summary>
	int								m_PreViewCount = -1;

	ScrollContentRing<FRIEND_DATA, Menu_FriendListContent> m_ContentRing = new ScrollContentRing<FRIEND_DATA, Menu_FriendListContent>();

	SERVER_TASK_FRIEND_FIND			m_TaskFriendFind;
	SERVER_TASK_FRIEND_TWITTER		m_TaskFriendTwitter;

	/// <summary>
	/// Set while TwitterF4FListUpdate is polling; Exec skips the list task until it is cleared.
	/// </summary>
	bool isTwitterUpdateRunning;

	/////////////////////////////////////////////////////////////////
	// メソッド.
	/////////////////////////////////////////////////////////////////
    private void Setup_TabHader(int tab)
    {
		// The selected tab is lit and stops taking raycasts, so it can't be clicked again, and
		// only its node is shown.
		for (int i = 0; i < m_TabList.Length; ++i)
		{
			if (i == tab)
			{
				m_TabList[i].m_Button.GetComponent<Image_Change>().ChangeIndex(1);
				m_TabList[i].m_Button.GetComponent<Image>().raycastTarget = false;
				m_TabList[i].m_Node .SetActive(true);
			}
			else
			{
				m_TabList[i].m_Button.GetComponent<Image_Change>().ChangeIndex(0);
				m_TabList[i].m_Button.GetComponent<Image>().raycastTarget = true;
				m_TabList[i].m_Node .SetActive(false);
			}
		}
    }

    public void Click_Tab(int tab)
	{
		if (m_CurrentTab != tab)
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			m_CurrentTab = tab;

			Setup_TabHader(m_CurrentTab);
		}

		// Runs even when the tab is already current, so each click on the APPLYING tab sends a new
		// list request.
		if (m_CurrentTab == (int)eTAB_LIST.APPLYING)
		{
			// Twitterフレンドタブ
			Setup_TwitterFriend();
		}
	}

	public override void Setup()
	{
		m_SearchContent.SetActive(false);
		Setup_TabHader(m_CurrentTab);

		//---------------------------------
		m_ContentRing.Setup(
			(ScrollContentRing<FRIEND_DATA, Menu_FriendListContent>.WorkData workData) =>
			{
				// Each ring slot gets its own list item under the scroll content, hidden until the
				// ring places it.
				workData.m_Content = Menu_FriendListContent.Create(this, m_ScrollView.content.gameObject);
				workData.m_Content.gameObject.SetActive(false);
			}, 
			6, 1
		);

		// 本来はgoogle play用にネイティブ対応すべき機能だが、緊急対応として文字入力のみの対応とする
		eServerType serverType = AppConfig.cServerType;
		// On the staging server types the search input takes only letters and digits; all other
		// types keep standard input.
		if ((eServerType.STG == serverType) ||
			(eServerType.STG_INT == serverType) ||
			(eServerType.STG_INT_DEBUG == serverType))
		{
			// IOS TEST / GP TEST / GP本実装
			m_InputText.contentType = InputField.ContentType.Alphanumeric;
		}
		else
		{
			// それ以外は今まで通り
			m_InputText.contentType = InputField.ContentType.Standard;
		}
	}

	public override void TaskRequest()
	{
		//ボタンが開かれていしまたはリクエストフラグが立っていたら
		if(m_SearchContent.GetActive() == true || m_ReloadTask == true)
		{
			m_ReloadTask = false;
			m_SearchContent.SetActive(false);
            this.Click_Find();
		}
        
	}

    public override void TaskReload(bool sync)
    {
        // true runs the search now; false only raises the flag, so the search waits for the next
        // TaskRequest.
        if (sync == true)
        {
            this.TaskRequest();
        }
        else
        {
            base.TaskReload(sync);
        }
    }


	public override void Exec()
	{
		if (m_TaskFriendFind != null && m_CurrentTab == (int)eTAB_LIST.FRIEND)
		{
			if (m_TaskFriendFind.IsStateOK())
			{
				// Only the first hit is shown, and an empty result leaves m_SearchContent hidden.
				// The task is dropped either way, so each search is handled once.
				if (m_TaskFriendFind.m_FindList.Count > 0)
				{
					m_SearchContent.GetComponent<Menu_FriendListContent>().Setup(m_MenuFriendWindow.GetComponentGroup_List(), m_TaskFriendFind.m_FindList[0]);
					m_SearchContent.SetActive(true);
				}
				m_TaskFriendFind = null;
			}
		}
		else if(m_TaskFriendTwitter != null && m_CurrentTab == (int)eTAB_LIST.APPLYING)
		{
			//非同期リスト更新処理続行中は更新しない
			if(this.isTwitterUpdateRunning)
			{
				return;
			}

			//通信完了
			if (m_TaskFriendTwitter.IsStateOK())
			{
				//---------------------
				// 結果取得
                if (m_TaskFriendTwitter.m_FindList.Count > 0)
				{
                    // An empty result keeps the previous list. Otherwise m_DataList becomes the
                    // task's own List object, so changes through either reference are shared.
                    m_DataList = m_TaskFriendTwitter.m_FindList;
				}

				//---------------------
				// Twitterフレンドリスト内のユーザー情報を非同期で更新開始
				if (m_TaskFriendTwitter.m_Status == SERVER_TASK_FRIEND_TWITTER.eTWITTER_F4F_UPDATE.PROCESSING)
				{
                    // The flag is raised right after the start; the coroutine's first step is a
                    // wait, so it can't clear the flag before this line.
                    StartCoroutine(this.TwitterF4FListUpdate());
				    this.isTwitterUpdateRunning = true;
				}
				else
				{
					// The task is kept while the coroutine polls, so once the status leaves
					// PROCESSING, the next Exec reads the final list and then drops the task.
					m_TaskFriendTwitter = null;
				}
				// Clearing the ring before SetupContent rebuilds every row from the new list.
				m_ContentRing.Clear();
                this.SetupContent();
				Debug.Log("List Updated.");
			}
		}
	}

	private IEnumerator TwitterF4FListUpdate()
	{
		// Polls every 3 seconds while the last response still says PROCESSING; each reply
		// overwrites m_Status on this same task.
		while(m_TaskFriendTwitter.m_Status == SERVER_TASK_FRIEND_TWITTER.eTWITTER_F4F_UPDATE.PROCESSING)
		{
            yield return new WaitForSeconds(3.0f);
            m_TaskFriendTwitter.Request();
		}

		this.isTwitterUpdateRunning = false;
		Debug.Log("Twitter Update Finish.");
	}

	public void Click_Find()
	{
		// Empty input sends nothing and leaves the current result shown.
		if (!string.IsNullOrEmpty(m_InputText.text))
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

			m_SearchContent.SetActive(false);

			m_TaskFriendFind = new SERVER_TASK_FRIEND_FIND();
			m_TaskFriendFind.RequestFind(m_InputText.text);
		}
	}

    /// <summary>
    /// Twitterフレンドリストの更新処理発行
    /// </summary>
	private void Setup_TwitterFriend()
	{
		m_SearchContent.SetActive(false);
		m_TaskFriendTwitter = new SERVER_TASK_FRIEND_TWITTER();
		m_TaskFriendTwitter.Request();
		Debug.Log("Request Twitter");
	}

	public override void MoveFriendData(FRIEND_DATA frindData)
	{
		m_MenuFriendWindow.GetComponentGroup_TimeLine().TaskReflash();
		// Removes entries with the same target user ID before adding the new one, so that user
		// appears once, at the end.
		m_DataList.RemoveAll(x => x.m_T_FRIEND.m_ToUserID == frindData.m_T_FRIEND.m_ToUserID);

		this.AddFriendData(frindData);
	}

	public void AddFriendData(FRIEND_DATA frindData)
	{
		m_DataList.Add(frindData);
		this.UpdateFriendNum();
	}

	private void UpdateFriendNum()
	{
	}

	private int GetLoginNum(List<FRIEND_DATA> list)
	{
		int ret = 0;

		foreach (FRIEND_DATA data in list)
		{
			// Counts entries whose game state is anything but NONE: a list of 5 with 3 such
			// entries gives 3.
			if (data.m_GameState != (int)eState.NONE)
			{
				ret++;
			}
		}

		return ret;
	}

	private void UpdateTabNum()
	{
	}
	private void FirstContent()
	{
		List<FRIEND_DATA> list = m_DataList;

		// Resizes only when the count changed, and unlike UpdateContent it also scrolls back to
		// the top.
		if (m_PreViewCount != list.Count)
		{
			m_PreViewCount = list.Count;
			float height = m_ContentRing.GetContentHeight();

			Vector2 size = m_ScrollView.content.sizeDelta;
			// Content height is the ring's row height times the row count: 120 per row and 5 rows
			// give 600.
			size.y = height * m_PreViewCount;
			m_ScrollView.content.sizeDelta = size;

			// 高さ更新通知.
			m_ScrollView.enabled = false;
			m_ScrollView.enabled = true;
			m_ScrollView.verticalNormalizedPosition = 1.0f;

			// テキスト再設定.
			SetText_Nothing(list.Count);
		}
	}

	private void SetText_Nothing(int count)
	{
		if (count > 0)
		{
			m_Text_Nothing.gameObject.SetActive(false);
			return;
		}

		m_Text_Nothing.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_Search_Result_03");
		m_Text_Nothing.gameObject.SetActive(true);
	}

	private void SetupContent()
	{
		this.SetText_Nothing(m_DataList.Count);
		m_ContentRing.SetUpdateIndex();
		this.UpdateContent();
    }

	public void UpdateContent()
	{
		List<FRIEND_DATA> list = m_DataList;

		//---------------------------
		// 高さ更新.
		//---------------------------
		if (m_PreViewCount != list.Count)
		{
			m_PreViewCount = list.Count;
			float height = m_ContentRing.GetContentHeight();

			Vector2 size = m_ScrollView.content.sizeDelta;
			size.y = height * m_PreViewCount;
			m_ScrollView.content.sizeDelta = size;

			// 高さ更新通知.
			m_ScrollView.enabled = false;
			m_ScrollView.enabled = true;
			
			// テキスト再設定.
			this.SetText_Nothing(list.Count);
		}

		// The content's local position is divided by 100 before its y goes to the ring: a content
		// at y 350 gives 3.5.
		Vector2 scrollPosition = m_ScrollView.content.localPosition;
		float moveRate = 100.0f;
		scrollPosition /= moveRate;
		
		//---------------------------
		// スクロール位置更新.
		m_ContentRing.Update(
		(ScrollContentRing<FRIEND_DATA, Menu_FriendListContent>.WorkData workData) =>
		{
			// Each slot the ring places is filled with its list entry.
			workData.m_Content.Setup(this, workData.m_Work);
		}
		, list, scrollPosition.y);
	}

}
