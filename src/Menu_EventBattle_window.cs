/*
 * Drives the event battle popup. On start it asks the server for the event data. Once that task
 * reports OK, each frame runs the step for m_Mode: SetupUI, the empty update step, SetupEnd and
 * the empty End step. SetupUI fills the banner, the star cost and the reward track, keeps the
 * event's start and end strings, and copies the battle limits into the static
 * EVENT_BATTLE_LIMIT_DATA. UpdateTime runs after every step and switches to SetupEnd once the
 * current time leaves the event window. m_SpecialContent must be set through SetSpecialContent
 * before the end step or a banner click runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Menu_EventBattle_window : Menu_PopupWindowBase
{
	//==============================================================
	[SerializeField]
	private List<GameObject>	m_RewardItemList = new List<GameObject>();

	[SerializeField]
	private GameObject			m_NodeReward;

	[SerializeField]
	private GameObject			m_RewardArrow;
	[SerializeField]
	private Image				m_RewardGauge;

	/// <summary>
	/// One check per reward step, set to index 1 when the step is done. The count of this list is
	/// the number of steps, so a win point at or past it means the track is complete.
	/// </summary>
	[SerializeField]
	private List<Image_Change>	m_RewardCheckList = new List<Image_Change>();
	/// <summary>
	/// Bars lit alongside the checks. The complete branch indexes both lists by this list's count,
	/// so the check list must be at least as long.
	/// </summary>
	[SerializeField]
	private List<GameObject>	m_RewardBarList = new List<GameObject>();



	[SerializeField]
	private Text				m_WinStartText;

	//アクティブ期間
	[SerializeField]
    private Text                m_SeasonText;
    [SerializeField]
    private GameObject			m_SeasonParent;

	[SerializeField]
	private GameObject			m_Complete;

	[SerializeField]
	private GameObject			m_TextNote;	//期間中のみ表示のコメント

	[SerializeField]
	private GameObject			m_EndText;	//終了時のコメント

	//バトルボタン
	[SerializeField]
	private GameObject			m_BattleButton;





    /// <summary>
    /// Taken once in UpdateRewardList before the arrow moves, so every offset is measured from the
    /// same origin.
    /// </summary>
    private Vector3 m_ArrowBasePosition;


    //バナー
    [SerializeField]
    private Image m_EventBanner;
    private Menu_SpecialContent m_SpecialContent;


	//======================================================================


	private SERVER_TASK_EVENT_BATTLE m_Task;
	/// <summary>
	/// Both stay null until SetupUI copies them from the task; while either is null, UpdateTime
	/// treats the event as over.
	/// </summary>
	private string		m_StartTime;
	private string		m_EndTime;

	public enum eMode
	{
		SetupUI = 0,
		Update,
		SetupEnd,
		End,
	}
	/// <summary>
	/// Only moves forward: SetupUI to Update, Update to SetupEnd through UpdateTime, then SetupEnd
	/// to End.
	/// </summary>
	private eMode	m_Mode;

	//======================================================================
	private void Start()
	{
		m_Task = new SERVER_TASK_EVENT_BATTLE();
		// Sent once. Update does nothing until IsStateOK is true, so no step reads the task's data
		// before the response arrives.
		m_Task.GetStartUpData();
		m_Task.Request();

		m_Mode = eMode.SetupUI;
	}

	private void Update()
	{
		if (m_Task == null || m_Task.IsStateOK() == false)
		{
			return;
		}

		//---------------------------------------------
		switch (m_Mode)
		{
		case eMode.SetupUI:	SetupUI(); break;
		case eMode.Update:	UpdateSub(); break;
		case eMode.SetupEnd:SetupEnd(); break;
		case eMode.End:		End(); break;
		}
		// Runs after every step, so an event window that closes while the popup is open moves the
		// mode to SetupEnd, which is handled on the next frame.
		UpdateTime();
	}

	
	//--------------------------
	// 初回
	//--------------------------
	private void SetupUI()
	{
		//バナー
        m_EventBanner.sprite = AppManager.Resource.LoadEventBannerImage(2000, m_Task.m_M_EventBattle.m_EventID, 1);

		m_WinStartText.text = "x" + m_Task.m_M_EventBattle.m_UseStarNum.ToString();

		// WinPoint is also the index of the current step: with 2 wins, steps 0 and 1 are checked
		// and the arrow sits on step 2.
		UpdateRewardList(m_Task.m_RewardList, m_Task.m_T_EventBattle.m_WinPoint);

		m_StartTime = m_Task.m_StartTime;
		m_EndTime 	= m_Task.m_EndTime;

		//カレントに保存
		EVENT_BATTLE_LIMIT_DATA.BattleNum = this.m_Task.m_T_EventBattle.m_WinPoint;

		EVENT_BATTLE_LIMIT_DATA.PowerLimitClass = m_Task.m_M_EventBattle.m_PowerLimitClass;
		EVENT_BATTLE_LIMIT_DATA.PowerLimitLevel = m_Task.m_M_EventBattle.m_PowerLimitLevel;
		EVENT_BATTLE_LIMIT_DATA.PowerLimitSkill	= m_Task.m_M_EventBattle.m_PowerLimitSkill;

		// Reset first, so an event without a helper does not keep the flag from an earlier setup.
		// The helper fields are copied only when the first helper ID is above zero.
		EVENT_BATTLE_LIMIT_DATA.IsHelpUnitEnabel = false;
		if (m_Task.m_M_EventBattle.m_HelpUnitID.Length != 0)
		{
			//ヘルパーが設定されていたら
			if (0 < m_Task.m_M_EventBattle.m_HelpUnitID[0])
			{
				EVENT_BATTLE_LIMIT_DATA.IsHelpUnitEnabel = true;

				EVENT_BATTLE_LIMIT_DATA.HelpUnitID = m_Task.m_M_EventBattle.m_HelpUnitID;
				EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitClass = m_Task.m_M_EventBattle.m_HelpUnitLimitClass;
				EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitLevel = m_Task.m_M_EventBattle.m_HelpUnitLimitLevel;
				EVENT_BATTLE_LIMIT_DATA.HelpUnitLimitSkill = m_Task.m_M_EventBattle.m_HelpUnitLimitSkill;
			}
		}

		//----------------------------------
		m_Mode = eMode.Update;
		// Checked at once, so an event already outside its window ends in this same frame.
		UpdateTime();
		if (m_Mode == eMode.SetupEnd)
		{
			SetupEnd();
		}
	}

	public void SetSpecialContent (Menu_SpecialContent content)
	{
		m_SpecialContent = content;
	}

	
	//--------------------------
	//　更新
	//--------------------------
	private void UpdateSub()
	{
	}


	//--------------------------
	// 終了
	//--------------------------
	private void SetupEnd()
	{
		//-----------------------------------------
		//バトルボタンを押せなくする
		m_BattleButton.GetComponent<Image>().raycastTarget = false;
		// Greys only the first child's image, while the complete branch of UpdateRewardList greys
		// every child image and text.
		m_BattleButton.transform.GetChild(0).GetComponent<Image>().color = Color.gray;



		//------------------------------
		m_SeasonParent.SetActive(false);
		// Needs SetSpecialContent to have been called before this runs.
		m_SpecialContent.EventEnd();

		m_TextNote.SetActive(false);
		m_SeasonParent.SetActive(false);
		m_EndText.SetActive(true);
		m_Mode = eMode.End;
	}
	private void End()
	{
	}


	//---------------------------------------
	//報酬リストの更新
	//---------------------------------------
	private void UpdateRewardList(List<M_REWARD_APPLY> rewardList, int rewardID)
	{
		foreach (GameObject reward in m_RewardItemList)
		{
			reward.SetActive(false);
		}

		m_ArrowBasePosition = m_RewardArrow.transform.localPosition;

		//最後の報酬を受け取ったか？
		if (m_RewardCheckList.Count <= rewardID)
		{
			// The track is complete when the win point reaches the check count: with 5 checks, a
			// WinPoint of 5 or more shows the complete marker, stops the button taking clicks,
			// marks every step and hides the arrow.
			m_Complete.SetActive(true);

			//---------------------------------------
			//バトルボタンを押せなくする
			m_BattleButton.GetComponent<Image>().raycastTarget = false;

			//バトルボタンの色を灰色にする
			Transform buttonTransform = m_BattleButton.transform;
			// The button's own Image is skipped, so only its children turn grey.
			foreach (Image image in buttonTransform.GetComponentsInChildren<Image>())
			{
				//バトルボタンは除外する
				if (m_BattleButton != image.gameObject)
				{
					image.color = Color.gray;
				}
			}
			foreach (Text text in buttonTransform.GetComponentsInChildren<Text>())
			{
				//バトルボタンは除外する
				if (m_BattleButton != text.gameObject)
				{
					text.color = Color.gray;
				}
			}


			//----------------------------------------------------------
			//ボタンの設定
			for (int i = 0; i < m_RewardBarList.Count; i++)
			{
				m_RewardCheckList[i].ChangeIndex(1);
				m_RewardCheckList[i].gameObject.GetComponent<Image>().raycastTarget = false;

				m_RewardBarList[i].SetActive(true);
			}
			m_RewardArrow.SetActive(false);
		}
		else
		{
			m_NodeReward.SetActive(true);
			int item = 0;

			
			// Shows only the rewards whose remainStop equals the current step. SetupRewardData
			// advances item through ref, so the matches fill slots from slot 0 in a row.
			foreach (var reward in rewardList)
			{
				//1回の報酬を表示
				if (reward.remainStop == rewardID)
				{
					{
						Menu_GameCompetitions_window.SetupRewardData(m_RewardItemList[item], reward, ref item);
					}
				}
			}

			//-----------------------------------------
			//ボタンの設定
			for (int i = 0; i < rewardID; i++)
			{
				// Marks every step before the current one: for rewardID 3, indices 0, 1 and 2.
				m_RewardCheckList[i].ChangeIndex(1);
				m_RewardBarList[i].SetActive(true);
			}
			UpdateArrowPosition(rewardID);
		}
	}

	private void UpdateArrowPosition(int id)
	{
		// Each step sits 90 units right of the stored origin: step 3 puts the arrow at the origin
		// plus (270, 0).
		m_RewardArrow.transform.localPosition = m_ArrowBasePosition + new Vector3(90.0f, 0.0f) * id;
		m_RewardArrow.SetActive(true);
	}

	private void UpdateTime()
	{
		//終了処理中と終了後はなにもしない
		if (m_Mode == eMode.SetupEnd ||
			m_Mode == eMode.End)
		{
			// Returning in the end modes keeps SetupEnd from being scheduled a second time.
			return;
		}


		//-------------------------
		if (m_StartTime != null && m_EndTime != null && AppDateTime.CheckInTime_FromString(m_StartTime, m_EndTime))
		{
			//イベント終了まで
			m_SeasonText.text = M_MESSAGE_MULTI_DICT.GetText( "timeCom_Title_Finish" ) + Menu_GameCompetitions_window.GetRemainTime(m_EndTime);
		}
		else
		{
			// Either time is missing or now is outside the window. SetupEnd then runs at once when
			// called from SetupUI, otherwise on the next frame.
			m_Mode = eMode.SetupEnd;
		}
	}




	//=====================================================
	//クリックイベント
	//=====================================================
	//-----------------------------------------
	// バトル
	//-----------------------------------------
	public void ClickBattleStart()
	{
		T_USER_DATA userData = AppManager.GameData.GetUserData();

		// Not enough stars opens the lack warning and stops before any other check.
		if (userData.GetHaveItemNum(ITEM_ID.STAR) < m_Task.m_M_EventBattle.m_UseStarNum)
		{
			//----------------------------------------
			T_ITEM item = AppManager.UserData.FindHaveItemID((int)ITEM_ID.STAR);	//スターは40
			if (item == null)
			{
				// With no star entry held, a new item carries the shortfall, the cost minus the
				// held count. A held entry is passed as it is.
				item = new T_ITEM();
				item.m_ItemID = (int)ITEM_ID.STAR;
				item.m_Num = m_Task.m_M_EventBattle.m_UseStarNum - userData.GetHaveItemNum(ITEM_ID.STAR);
			}
			SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_LackWarningWindow").GetComponent<Menu_LackWarningWindow>().SetupSearchItem(item);

			return;
		}


		// Once WinPoint reaches the length of m_RewardType, no battle starts and an error message
		// is shown instead.
		if (m_Task.m_M_EventBattle.m_RewardType.Length <= m_Task.m_T_EventBattle.m_WinPoint)
		{
			SingletonMonoBehaviour<AppManager>.Instance.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, "@バトル可能回数を超えています", eRecoveryMode.NONE);
			return;
		}

		//受け渡し情報
		SingletonSceneBase<Scene_MenuCube>.Instance.Click_LimitedEventBattle(m_Task.m_T_EventBattle.m_EventID);
		// The event ID goes to the scene before the boot menu entry is pushed.
		SingletonSceneBase<Scene_MenuCube>.Instance.PushBootMenu("Pop:LimitedEventBattle");
	}


	/// <summary>
	/// Shows the rewards of another step without changing the checks. All slots are hidden, those
	/// whose remainStop equals id are filled again, and the arrow moves to that step.
	/// </summary>
	public void ClickHisoItem(int id)
	{
		//--------------------------------------------------------------------
		//子ノードを全て非表示にしてから
		for (int i = 0; i < m_RewardItemList.Count; i++)
		{
			m_RewardItemList[i].SetActive(false);
		}



		//--------------------------------------------------------------------
		//ID一致したところだけON
		int item = 0;

		foreach (M_REWARD_APPLY reward in m_Task.m_RewardList)
		{
			//1回の報酬を表示
			if (reward.remainStop == id)
			{
				{
					Menu_GameCompetitions_window.SetupRewardData(m_RewardItemList[item], reward, ref item);
				}
			}
		}


		//----------------------------------
		UpdateArrowPosition(id);
	}

    public void ClickBanner()
    {
        //リンク有りなら遷移する
        if (!string.IsNullOrEmpty(m_SpecialContent.BannerLink))
        {
            // A link containing ".html" is added to the news base URL and opened in a web view.
            // Any other non-empty link goes to Queue_Push as it is, and an empty link opens the
            // information window.
            if (0 <= m_SpecialContent.BannerLink.IndexOf(".html"))
            {
                string url = (M_MESSAGE_MULTI_DICT.FindUrl("webView_News") + m_SpecialContent.BannerLink);
                SingletonSceneBase<Scene_MenuCube>.Instance.PopupWebView(url, null);
            }
            else
            {
                SingletonSceneBase<Scene_MenuCube>.Instance.Queue_Push(m_SpecialContent.BannerLink);
            }
        }
        else
        {
            SingletonSceneBase<Scene_MenuCube>.Instance.PopInformationWindow();
        }
	}
}
