/*
 * Drives the league tournament popup, which has three tabs: host a league, browse recommended
 * leagues, and follow the league the player is in. Start fires the initial server requests. Update
 * is a per-frame state machine keyed on _Mode: it waits for those requests, builds the UI once,
 * and then runs whichever flow a button has started (create, tab change, recommended list,
 * participation countdown, reward claim, tweet). Most flows replace m_Task with a new request and
 * leave _Mode set so the matching Update handler polls IsStateOK before reading results. The
 * participation flow has its own _Progress sub-state (Wait, Exec, EndSetup, End) that follows the
 * league's start and end times.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//------------------------------------
/// リーグ大会
//------------------------------------
public class Menu_GameCompetitions_window : Menu_PopupWindowBase
{
	/// <summary>
	/// Update dispatches on these states each frame; most non-Normal states poll a pending server
	/// task and then move on by themselves.
	/// </summary>
	private enum eMode {
		Open = 0,
		Normal,
		Create,
		Participation,
		GetReward,
		RewardAfter,
		TabChange,
		SetupRecList,
		RecFilter,
		Twitter
	}
	
	/// <summary>
	/// The values double as indices into _NodeList, _NodeTabs and _ScrollRect, so Create is 0,
	/// Recommended 1 and Participation 2; Non (-1) must never be used as an index.
	/// </summary>
	private enum eTab {
		Non = -1,
		Create = 0,	// 開催する。
		Recommended,// おすすめ
		Participation ,	// 参加中
	};
		
	//------------------------------------
	[SerializeField] private List<GameObject> _NodeList = new List<GameObject>();
	/// <summary>
	/// Tab header images, parallel to _NodeList; index 0 of Image_Change is the selected look and 1
	/// the unselected look.
	/// </summary>
	[SerializeField] private List<Image_Change> _NodeTabs = new List<Image_Change>();
	[SerializeField] private GameObject _WinTab;
	[SerializeField] private List<UnityEngine.UI.Image> m_TitleImageList = new List<UnityEngine.UI.Image>();
	
	//----
	//開催する
	[SerializeField] private List<UnityEngine.UI.Image> m_StartTimeArrowList = new List<Image>();
	[SerializeField] private UnityEngine.UI.Text _CategoryMinimumText;
	[SerializeField] private UnityEngine.UI.Text _WinPowerText;
	[SerializeField] private UnityEngine.UI.Text _WinPasswardText;
	[SerializeField] private UnityEngine.UI.Text _StartTimeText;
	[SerializeField] private List<UnityEngine.UI.Image> m_DuringArrowList = new List<Image>();
	[SerializeField] private UnityEngine.UI.Text _DuringText;
	[SerializeField] private List<UnityEngine.UI.Image> m_PlayerArrowList = new List<Image>();
	[SerializeField] private UnityEngine.UI.Text _PlayerText;
	[SerializeField] private List<UnityEngine.UI.Image> m_PowerArrowList = new List<Image>();
	/// <summary>
	/// Starts true, which is why Start greys m_PowerArrowList[1], the arrow that selects true.
	/// </summary>
	private bool _IsPowerLimit = true;
	[SerializeField] private List<UnityEngine.UI.Image> m_SecretArrowList = new List<Image>();
	[SerializeField] private UnityEngine.UI.Text _TotalText;
	[SerializeField] private UnityEngine.UI.Text _UseTicketText;
	[SerializeField] private List<UnityEngine.GameObject> _RewarHostList = new List<GameObject>();
	[SerializeField] private List<UnityEngine.GameObject> _Rewar1stList = new List<GameObject>();
	[SerializeField] private List<UnityEngine.GameObject> _Rewar2ndList = new List<GameObject>();
	[SerializeField] private List<UnityEngine.GameObject> _Rewar3rdList = new List<GameObject>();
	[SerializeField] private List<UnityEngine.GameObject> _Rewar4thList = new List<GameObject>();
	[SerializeField] private List<UnityEngine.GameObject> _Rewar5thList = new List<GameObject>();
	[SerializeField] private List<UnityEngine.GameObject> _RewarEntryList = new List<GameObject>();
	[SerializeField] private List<UnityEngine.UI.Image> m_TotalArrowList = new List<Image>();
	
	//----
	//おすすめ
	[SerializeField] private Menu_CompetitionsPop_Filter _RecommendFilter;
	[SerializeField] private GameObject _RecommendOrder;
	/// <summary>
	/// Flipped by EventRecommendOder, which also swaps the order icon.
	/// </summary>
	private bool _IsOderUp = true;
	
	//----
	//参加中
	[SerializeField] private UnityEngine.UI.Text _ParticipationPasswardText;
	[SerializeField] private GameObject _TournamentsInfo;
	[SerializeField] private GameObject _ResultInfo;
	[SerializeField] private GameObject _ParticipationButtonCopy;
	[SerializeField] private GameObject _ParticipationButtonInfo;
	[SerializeField] private GameObject _ParticipationContent;
	[SerializeField] private List<UnityEngine.UI.ScrollRect> _ScrollRect = new List<ScrollRect>();
	[SerializeField] private List<UnityEngine.UI.Text> _ParticipationEventName = new List<Text>();
	[SerializeField] private UnityEngine.UI.Text _SeasonGuide;
	[SerializeField] private List<UnityEngine.GameObject> _ProgressUIList;
	[SerializeField] private UnityEngine.UI.Text _TicketText;
	[SerializeField] private GameObject _ParticipatingContent;
	[SerializeField] private GameObject _CompetitionsContent;
	[SerializeField] private List<UnityEngine.GameObject> _InfomationObjectList = new List<GameObject>();
	[SerializeField] private UnityEngine.UI.Text _RankUnitText;
	[SerializeField] private UnityEngine.UI.Text _NotenoughText;
	[SerializeField] private Menu_EmblemContent _EmblemContent;
	[SerializeField] private UnityEngine.UI.Text _HaveTicketText;
	[SerializeField] private GameObject _WarningText;
	[SerializeField] private GameObject _ButtonResult;
	
	//----
	//アニメ
	[SerializeField]
	private GameObject	m_TopUnderRoot;
	[SerializeField]
	private GameObject	m_TopRoot;
	/// <summary>
	/// Seconds the scroll arrows stay visible after the list stops moving; m_TopUnderRootTime
	/// counts up towards it.
	/// </summary>
	private const float	cTopUnderRootVanishTime = 2.0f;
	private float		m_TopUnderRootTime = 0.0f;
	/// <summary>
	/// Last frame's normalized scroll position, used to tell whether the list moved since the
	/// previous frame.
	/// </summary>
	private float		m_TopUnderRootPosition = 0.0f;
	[SerializeField]
	private GameObject	m_UnderRoot;
	/// <summary>
	/// Normalized scroll units per second applied by UpdateTopUnderRoot after ClickTop or
	/// ClickBottom; 0 means no automatic scroll.
	/// </summary>
	private float		m_TopUnderMoveSpeed = 0.0f;
	/// <summary>
	/// Scales the auto-scroll so that any jump to the top or bottom takes about a third of a
	/// second, for example a distance of 0.6 gives a speed of 1.8 per second.
	/// </summary>
	private const float	cTopUnderMoveSpeed = 3.0f;
	
	/// <summary>
	/// Guards SetUpUI so the one-time layout runs only on the first pass out of the Open state.
	/// </summary>
	private bool		_IsSetup = false;
	
	//----
	private eMode _Mode = eMode.Open;
	/// <summary>
	/// Mode to enter after a TabChange pass finishes the tab switch.
	/// </summary>
	private eMode _NextMode = eMode.Normal;
	private eTab _CurrentTab = eTab.Non;
	/// <summary>
	/// Tab requested by the last header click; ClickHeaderTab compares against it to ignore
	/// repeated clicks.
	/// </summary>
	private eTab _NextTab = eTab.Non;
	/// <summary>
	/// Set to the reward popup; RewardAfter waits until Unity reports it destroyed, at which point
	/// it compares equal to null.
	/// </summary>
	private GameObject _RewardWindow = null;	// Result時の報酬ウィンドウ参照
	
	//----
	public UInt32 FilterFlag { get; set; }
	/// <summary>
	/// Current competitions request; it is reassigned by create, recommend, reward and ranking
	/// calls, so its meaning depends on the last call made.
	/// </summary>
	private SERVER_TASK_COMPETITIONS m_Task;
	private SERVER_TASK_COMPETITIONS_UI m_TaskUI;
	/// <summary>
	/// Request for a league opened through a dynamic link; it stays null unless SetupDynamicLink
	/// was called.
	/// </summary>
	private SERVER_TASK_COMPETITIONS m_TaskDLink;
	private TweetComponent _TweetComponent=null;

	//----
	private Menu_SpecialContent _SpecialContent = null;
	private enum Progress {
		Non = -1,
		Wait = 0,
		Exec,
		EndSetup,
		End,
	};
	/// <summary>
	/// Participation sub-state driven by UpdateParticipation; Non until SetupCreateCompetitions
	/// sets Wait.
	/// </summary>
	private Progress _Progress = Progress.Non;
	/// <summary>
	/// The four IDs index the option arrays in m_TaskUI.m_CompetitionsUI and are kept within
	/// 0..Length-1 by the Event*Select handlers.
	/// </summary>
	private int _StartTimeID = 0;
	private int _DuringID = 0;
	private int _PlayerMaxNumID = 0;
	private int _RewardID = 0;
	private bool _IsSecretCompetitions = false;
	/// <summary>
	/// League ID received through a dynamic link; 0 or less means none, and WakeupDynamicLink
	/// resets it to 0 after handling.
	/// </summary>
	private int _DynamicLinkID = 0;
	
	/// <summary>
	/// Pooled scroll entries for the participant ranking list, bound to
	/// m_QuestTypeParticipantListAll.
	/// </summary>
	ScrollContentCompetitions<SCROLL_COMPETITIONS_DATA, Menu_ParticipatingContent> m_ContentParticipantRing = new ScrollContentCompetitions<SCROLL_COMPETITIONS_DATA, Menu_ParticipatingContent>();

	/// <summary>
	/// Pooled scroll entries for the recommended list, bound to m_QuestTypeCompetitionsList.
	/// </summary>
	ScrollContentRing<COMPETITIONS_DATA, Menu_RecommendedContent> m_ContentRecommendRing = new ScrollContentRing<COMPETITIONS_DATA, Menu_RecommendedContent>();
	
	List<SCROLL_COMPETITIONS_DATA>	m_QuestTypeParticipantList = new List<SCROLL_COMPETITIONS_DATA>();
	/// <summary>
	/// Copy of the participant list with position and rank filled in by MakeContentList; this is
	/// the list the ring displays.
	/// </summary>
	List<SCROLL_COMPETITIONS_DATA>	m_QuestTypeParticipantListAll = new List<SCROLL_COMPETITIONS_DATA>();
	
	List<COMPETITIONS_DATA>			m_QuestTypeCompetitionsList = new List<COMPETITIONS_DATA>();
	SCROLL_COMPETITIONS_DATA _MyCompetitionsData;
	
	void Start () {
		_CurrentTab = eTab.Non;
		
		// サーバーから初期データ取得
		m_TaskUI = new SERVER_TASK_COMPETITIONS_UI();
		// Both requests run in parallel; the Open case in Update waits for both before touching
		// any UI.
		m_TaskUI.Request();
		
		// 一覧はまず自分のデータを取得(参加中)
		m_Task = new SERVER_TASK_COMPETITIONS();
		// Asks for the player's own participation first so the window can decide between the host
		// tab and the participation view.
		m_Task.SetupGetParticipation(AppManager.UserData.m_UserID, 1);
		m_Task.Request();

		// 参加者(モデル表示のある)リスト
		int templates = 8;
		int leftSpace = 1;
		// Each ring instantiates its entry prefab as a hidden child of the list content; templates
		// and leftSpace are passed straight through to the ring.
		m_ContentParticipantRing.Setup(
			work => {
				work.m_Content =
					AppManager.Resource.Scene_Prefab ("Menu_ParticipatingContent").GetComponent<Menu_ParticipatingContent> ();
				Util.SetParentAndLayer ( work.m_Content.gameObject, _ParticipatingContent );
				work.m_Content.gameObject.SetActive (false);
			}, templates, leftSpace);

		// おすすめリスト
		m_ContentRecommendRing.Setup (
			work => {
				work.m_Content = AppManager.Resource.Scene_Prefab ("Menu_RecommendedContent").GetComponent<Menu_RecommendedContent> ();
				Util.SetParentAndLayer (work.m_Content.gameObject, _CompetitionsContent);
                work.m_Content.gameObject.SetActive (false);
			},templates, leftSpace);
		
		// 開催する系
		m_StartTimeArrowList[0].color = Color.gray;
		m_StartTimeArrowList[0].raycastTarget = false;
		m_DuringArrowList[0].color = Color.gray;
		m_DuringArrowList[0].raycastTarget = false;
		m_PlayerArrowList[0].color = Color.gray;
		m_PlayerArrowList[0].raycastTarget = false;
		m_PowerArrowList[1].color = Color.gray;
		m_PowerArrowList[1].raycastTarget = false;
		m_SecretArrowList[0].color = Color.gray;
		m_SecretArrowList[0].raycastTarget = false;
		m_TotalArrowList[0].color = Color.gray;
		m_TotalArrowList[0].raycastTarget = false;

		// The title plate sprite file name is resolved for the current language and then shared by
		// both title images.
		string fileName = SingletonMonoBehaviour<AppManager>.Instance.GetLanguageFile(string.Format("tournament_plate01_XX"));
		var sprite = AppManager.Resource.LoadSprite_Single(AssetBundleSystem.eCacheType.Temp, "product/"+fileName);
		m_TitleImageList[0].sprite = sprite;
		m_TitleImageList[1].sprite = sprite;

		_Mode = eMode.Open;
	}
	public void SetSpecialContent(Menu_SpecialContent obj) {
		_SpecialContent = obj;
	}
	
	void Update () {
		switch(_Mode) {
		case eMode.Open:
			// Waits for the base popup's opening animation before checking the server.
			if ( !IsOpenEnd() ) {
				break;
			}

			// waiting...サーバー待ち
			if( !(m_TaskUI.IsStateOK() && m_Task.IsStateOK() && ( m_TaskDLink==null || m_TaskDLink.IsStateOK() )) ) {
				break;
			}
			_Mode = eMode.Normal;
			
			// 基本設定
			SetUpUI();
			// エントリー確認
			WakeupDynamicLink( m_Task.m_CompetitionsData.m_Competitions.m_CompetitionsID );
			break;
			
		case eMode.Create:
			// Polled every frame until the create request finishes.
			SetupCreateCompetitions();
			break;
			
		case eMode.Participation:
			UpdateParticipation();
			break;
			
		case eMode.GetReward:
			UpdateGetReward();
			break;
			
		case eMode.RewardAfter:
			UpdateRewardAfter();
			break;
			
		case eMode.TabChange:
			UpdateTabChange();
			break;
		
		case eMode.SetupRecList:
			SetupRecommendList();
			break;	
			
		case eMode.Normal:
		// These modes wait for user input or for the filter popup, so nothing happens per frame.
		case eMode.RecFilter:
			break;
			
		case eMode.Twitter:
			Twitter();
			break;
		}
	}
	/// <summary>
	/// 基本設定
	/// </summary>
	private void SetUpUI() {
		// Update can reach this again only through the Open state, but the flag keeps the layout
		// from being rebuilt.
		if (_IsSetup)
			return;
			
		// ユーザ名設定
		_ParticipationEventName[0].text = (m_Task.m_CompetitionsData.m_UserProfile.m_DisplayName == "")
											? AppManager.UserData.m_T_USER_PROFILE.m_DisplayName
											: m_Task.m_CompetitionsData.m_UserProfile.m_DisplayName;
		_ParticipationEventName[1].text = _ParticipationEventName[0].text;
		
		//開始時間テキスト
		_StartTimeText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_StartTime_u"), m_TaskUI.m_CompetitionsUI.m_StartTimeArray[_StartTimeID]);
		//開催期間テキスト
		_DuringText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Period_u"), m_TaskUI.m_CompetitionsUI.m_DuringArray[_DuringID]);
		//最大人数テキスト
		_PlayerText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Userlimit_u"), m_TaskUI.m_CompetitionsUI.m_PlayerNumArray[_PlayerMaxNumID]);
		//賞金チケット枚数テキスト
		_TotalText.text = m_TaskUI.m_CompetitionsUI.m_TotalArray[_RewardID].ToString();
		//リーグパスワードテキスト
		var onText = M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Secret_1");
		var offText = M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Secret_2");
		_WinPasswardText.text = _IsSecretCompetitions ? onText : offText;
		//勝者制限
		_WinPowerText.text = _IsPowerLimit ? onText : offText;
		//開催下限テキスト
		_CategoryMinimumText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Userlimit_u"), m_TaskUI.m_CompetitionsUI.m_PlayerMinimumArray[0]);
		
		//報酬
		SetupRewardList(_RewardID);
		
		// シーズン参加中表示
		if( 0<m_Task.m_CompetitionsData.m_Competitions.m_CompetitionsID ) {
			SetupCreateCompetitions(true);
			UpdateParticipation();
		} else {
			//開催するタブ
			SelectTab( eTab.Create, true );
		}
		
		// おすすめフィルタフラグ設定
		_RecommendFilter.SetupPlayerNumButton(m_TaskUI.m_CompetitionsUI.m_PlayerNumArray);
		
		_IsSetup = true;
	}
	
	/// <summary>
	/// タブ変更処理
	/// </summary>
	void UpdateTabChange() {
		// Unforced, so the old and new tab pages cross-fade, with the select sound.
		SelectTab( _NextTab, false, true );
		_Mode = _NextMode;
	}
	
	/// <summary>
	/// 賞金獲得情報を登録
	/// </summary>
	/// <param name="rewardID"></param>
	private void SetupRewardList(int rewardID) {
		
		//トーナメントチケットテキスト
		_TicketText.text = "x" + m_TaskUI.m_CompetitionsUI.m_UseTicketNumArray[rewardID].ToString();
		//チケット消費テキスト
		T_USER_DATA user = AppManager.GameData.GetUserData();
		_HaveTicketText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Ticket_Number"), user.GetHaveItemNum(ITEM_ID.HUNT_TICKET).ToString());
		_UseTicketText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Reward_Description1"), m_TaskUI.m_CompetitionsUI.m_UseTicketNumArray[_RewardID]);

		// Every slot group is hidden up to the entry list's count, so the groups are expected to
		// be at least that long.
		for (int i = 0; i < _RewarEntryList.Count; i++)
        {
			_RewarHostList[i].SetActive(false);
            _RewarEntryList[i].SetActive(false);
			_Rewar1stList[i].SetActive(false);
			_Rewar2ndList[i].SetActive(false);
			_Rewar3rdList[i].SetActive(false);
			_Rewar4thList[i].SetActive(false);
			_Rewar5thList[i].SetActive(false);
        }

		// One counter per slot group; SetupRewardData advances it, so the second matching reward
		// of a group lands in that group's second slot.
		int hostcount = 0;
		int entrycount = 0;
		int rewar1stcount = 0;
        int rewar2ndcount = 0;
        int rewar3rdcount = 0;
        int rewar4thcount = 0;
        int rewar5thcount = 0;

        //報酬を登録する
        foreach (var reward in m_TaskUI.m_RewardList)
        {
			//同じ報酬IDを検出
			if (reward.apply_rate == rewardID)
            {
				int type = reward.remainStop;

				switch (type)
				{
					// 報酬が入る枠(リーグ大会主催者)
				case -1:
						{
							// A group's slots are indexed directly, so a tier must not have more
							// rows for a group than the group has slots.
							SetupRewardData(_RewarHostList[hostcount], reward, ref hostcount);
						}
						break;
					// 報酬が入らなかった枠(リーグ大会参加者)
				case 0:
                        {
                            SetupRewardData( _RewarEntryList[entrycount], reward, ref entrycount );
                        }
                        break;
					// 1位
				case 1:
						{
							
							SetupRewardData( _Rewar1stList[rewar1stcount], reward, ref rewar1stcount );
						}
						break;
					// 2位
				case 2:
						{
							SetupRewardData( _Rewar2ndList[rewar2ndcount], reward, ref rewar2ndcount );
						}
						break;
					// 3位
				case 3:
						{
							SetupRewardData( _Rewar3rdList[rewar3rdcount], reward, ref rewar3rdcount );
						}
						break;
					// 4位
				case 4:
						{
							SetupRewardData( _Rewar4thList[rewar4thcount], reward, ref rewar4thcount );
						}
						break;
					// 5位
				case 5:
						{
							SetupRewardData( _Rewar5thList[rewar5thcount], reward, ref rewar5thcount );
						}
						break;
				}
            }
        }
    }

	/// <summary>
	/// 各報酬のオブジェクトに情報登録
	/// </summary>
	/// <param name="rewardObj">_Rewar**th**の情報を登録したい枠</param>
	/// <param name="reward">登録したい報酬IDに紐ずく報酬情報の連番</param>
	/// <param name="count">カウント数</param>
	public static void SetupRewardData(GameObject rewardObj , M_REWARD_APPLY reward ,ref int count)
    {

        //Spriteを代入
        switch (reward.m_ApplyType)
        {
            // Only item and unit rewards load an icon; any other apply type keeps whatever sprite
            // the slot already had.
            case eApplyType.ITEM:
                //アイテムの場合
                Util.GetComponentFirst<Image>(rewardObj).sprite =
                    AppManager.Resource.LoadItemIcon(reward.m_ApplyID, 0);
                break;
            case eApplyType.UNIT:
                //ユニットの場合
                Util.GetComponentFirst<Image>(rewardObj).sprite =
                    AppManager.Resource.LoadUnitPict(reward.m_ApplyID, 0);
                break;
        }

        //　Textを代入
        Util.GetComponentFirst<Text>(rewardObj).text = "x" + reward.m_ApplyNum.ToString();

        //　情報枠を有効化
        rewardObj.SetActive(true);
        ++count;
    }
	/// <summary>
	/// 参加者リストを作る
	/// </summary>
	/// <param name="ScrollView"></param>
	void MakeContentList(ScrollRect ScrollView) {
			
		m_QuestTypeParticipantListAll.Clear();
		// The ScrollRect is disabled while its content size and position change and enabled again
		// at the end.
		ScrollView.enabled = false;
		
		// 上下アロー表示フラグ無効
		m_IsTopUnderRoot = false;
		
		//上部情報設定
		Vector2 listFirstBlank = new Vector2(0.0f, 0.0f);
		Vector2 listTotalScale = ScrollView.content.GetComponent<RectTransform>().sizeDelta;
		listTotalScale.y = 0.0f;
		
		float tabHeight = 60.0f;

		// 説明文ボタン
		Vector3 pos;
		// Only active info objects take space. Each is centred in its slot by offsetting half its
		// height, and the blank between them is 0 here.
		foreach( GameObject obj in _InfomationObjectList ) {
			if( GameObjectExtensions.GetActive(obj) ) {
				pos = new Vector3( 0, -listTotalScale.y, 0 );
				pos.y -= obj.GetComponent<RectTransform>().sizeDelta.y/2 ;
				pos.z = obj.transform.localPosition.z;
				obj.transform.localPosition = pos;
				listTotalScale.y += obj.GetComponent<RectTransform>().sizeDelta.y;
				listTotalScale.y += listFirstBlank.y;
			}
		}
		
		// 参加者ランキングリスト
		listFirstBlank = new Vector2(0.0f, 120.0f);
		int rank = 1;
		float myListPosition = 0.0f;
		foreach( SCROLL_COMPETITIONS_DATA data in m_QuestTypeParticipantList ) {
			pos = new Vector3(0, -listTotalScale.y, 0);
			pos.y-=tabHeight;
			data.m_Pos = pos;
			data.m_Rank = rank;
			// Records the running height at the player's row. If the player is not listed it stays
			// 0, which scrolls to the top.
			if( data.m_ParticipantData.m_CompeParticipant.m_UserID == AppManager.UserData.m_UserID ) {
				myListPosition = listTotalScale.y;
			}
			m_QuestTypeParticipantListAll.Add(data);
			listTotalScale.y += listFirstBlank.y;
			rank++;
		}
		
		// Example: two 100-unit info objects and 10 participants give a height of 1400 and
		// listHeight 1016. A player ranked 4th sits at 560, so (560+240)/1016 is about 0.79, and
		// the offset is about 0.21. Content shorter than 384 gives a negative ratio, which clamps
		// to 0 and leaves the view at the top.
		float listHeight = listTotalScale.y - 384.0f;	// レイアウトで使われているサイズを除く
		float offset = 1.0f - Mathf.Clamp( (myListPosition + listFirstBlank.y*2.0f) / listHeight, 0.0f, 1.0f);
		ScrollView.verticalNormalizedPosition = offset;
		
		ScrollView.content.GetComponent<RectTransform>().sizeDelta = listTotalScale;
		
		ScrollView.enabled = true;
		
		// More than five rows enables the scroll arrows.
		if( 5<m_QuestTypeParticipantListAll.Count ) {
			m_IsTopUnderRoot = true;
		}
		m_TopUnderRoot.GetComponent<Animator>().SetBool("all", false);
		// Starting the timer at the vanish time keeps the arrows hidden until the user scrolls.
		m_TopUnderRootTime = cTopUnderRootVanishTime;
}
	
	
	/// <summary>
	/// 指定タブ選択
	/// </summary>
	/// <param name="tab"></param>
	private void SelectTab( eTab tab, bool force=false, bool se=false ) {
		// Reselecting the current tab does nothing, not even the sound.
		if ( _CurrentTab == tab ) {
			return;
		}
		
		if ( se ) {
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		}

		//ウィンドウ枠
		_WinTab.SetActive(false);
		
		for( int i=0;i<_NodeTabs.Count;i++) {
			Image_Change obj = _NodeTabs[i];
			if( (int)tab == i ) {
				obj.ChangeIndex(0);
				// The window frame shows only when the requested tab matches one of the headers.
				_WinTab.SetActive(true);
			} else {
				obj.ChangeIndex(1);
			}
				
			_NodeList[i].GetComponent<CanvasGroup>().gameObject.SetActive(false);
			_NodeList[i].GetComponent<CanvasGroup>().alpha = 0.0f;
			
			// シーズン参加中はタブを取り払う
			_NodeTabs[i].gameObject.SetActive( tab != eTab.Participation );
		}
		if ( force ) {
			_NodeList[(int)tab].SetActive(true);
			_NodeList[(int)tab].GetComponent<CanvasGroup>().alpha = 1.0f;
			_NodeList[(int)tab].GetComponent<CanvasGroup>().blocksRaycasts = true;
		} else {
			CanvasGroup prev = _NodeList[(int)_CurrentTab].GetComponent<CanvasGroup>();
			CanvasGroup next = _NodeList[(int)tab].GetComponent<CanvasGroup>();
			prev.gameObject.SetActive(true);
			next.gameObject.SetActive(true);
			GetComponent<CanvasGroupChange>().ChangeStart(prev, next);
		}
		_CurrentTab = tab;
	}

	/// <summary>
	/// ページ選択
	/// </summary>
	public void ClickHeaderTab(int tab){
		//何かしらの操作中なら処理しない
		if ( AppManager.Server.IsTaskEnd() == false ) {
			return;
		}
		
		if(GetComponent<CanvasGroupChange>().IsExec()) {
			return;
		}
		if (tab == (int)_NextTab) {
			return;
		}	

		if ( tab == (int)eTab.Recommended ) {
			if ( m_Task != null && m_Task.IsStateOK()==false ) {
				return;
			}	
				
			_NextTab = (eTab)tab;
							
			// Clears the old recommended entries and starts a fresh request. That call sets
			// SetupRecList, but _Mode is overwritten with TabChange below, and UpdateTabChange
			// then moves on to _NextMode, SetupRecList, which waits for the response.
			m_ContentRecommendRing.Clear();
			EventRecommendUpdateList();
							
			_NextMode = eMode.SetupRecList;
		} else {
			_NextTab = (eTab)tab;
			_NextMode = eMode.Normal;
		}
			
		_Mode = eMode.TabChange;
	}
	
	/// <summary>
	/// 参加者リスト情報更新
	/// </summary>
	// 現在の位置から生成タイミングの境界を設定.
	public void UpdateParticipantontentList () {
		Vector2 pos = _ScrollRect[(int)_CurrentTab].content.localPosition;
		
		// 現在・前回のストップ位置と経過フレームから速度決定
		m_ContentParticipantRing.Update( workData => {
			workData.m_Content.Setup ( this, workData.m_Work );
		}, m_QuestTypeParticipantListAll, pos.y );
	}
	
	/// <summary>
	/// リーグが作れるか実行
	/// </summary>
	/// <param name="force"></param>
	/// <param name="se"></param>
	private void SetupCreateCompetitions(bool force=false, bool se=false) {
		if ( m_Task.IsStateOK()==false ) {
			return;
		}		
		// Return state 3 leads to the not-enough-tickets message; the state is reset so the
		// message is not shown again on a later pass.
		if ( m_Task.m_ReturnState == 3 ) {
			_Mode = eMode.Normal;
			
			m_Task.m_ReturnState = 0;
			SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesResource_Lack_Ticket"));		
			return;
		}
		
		_NextTab = eTab.Participation;
		SelectTab( _NextTab, force, se );
		SetupParticipation();
		
		// Only a newly created league whose start option is index 0 tells the special content that
		// the league starts immediately.
		if ( !force && _StartTimeID == 0 && _SpecialContent != null) {
			_SpecialContent.CompetitionsImmediatelyStart();
		}
		
		// 参加中(startから始まるが)スタート
		_Progress = Progress.Wait;
		_Mode = eMode.Participation;
	}
	
	/// <summary>
	/// 開始時間を選択
	/// </summary>
	public void EventStartTimeSelect( int param ) {
		
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		
		_StartTimeID += param;
		
		// Every arrow is re-enabled first, then only the arrow at a reached limit is greyed.
		foreach( UnityEngine.UI.Image obj in m_StartTimeArrowList ) {
			obj.color = Color.white;
			obj.raycastTarget = true;
		}

		int length = m_TaskUI.m_CompetitionsUI.m_StartTimeArray.Length;
		if ( (length-1) <= _StartTimeID ) {
			_StartTimeID =  length-1 ;
			
			m_StartTimeArrowList[1].color = Color.gray;
			m_StartTimeArrowList[1].raycastTarget = false;
		}
		else if ( _StartTimeID <= 0 ) {
			_StartTimeID = 0 ;
			
			m_StartTimeArrowList[0].color = Color.gray;
			m_StartTimeArrowList[0].raycastTarget = false;
		}
		
		_StartTimeText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_StartTime_u"), m_TaskUI.m_CompetitionsUI.m_StartTimeArray[_StartTimeID]);
	}
	
	/// <summary>
	/// 開催期間を選択
	/// </summary>
	public void EventDuringSelect( int param ) {
		
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		
		_DuringID += param;
		
		foreach( UnityEngine.UI.Image obj in m_DuringArrowList ) {
			obj.color = Color.white;
			obj.raycastTarget = true;
		}

		int length = m_TaskUI.m_CompetitionsUI.m_DuringArray.Length;
		if ( (length-1) <= _DuringID ) {
			_DuringID =  length-1 ;	
			
			m_DuringArrowList[1].color = Color.gray;
			m_DuringArrowList[1].raycastTarget = false;
		}
		else if ( _DuringID <= 0 ) {
			_DuringID = 0 ;

			m_DuringArrowList[0].color = Color.gray;
			m_DuringArrowList[0].raycastTarget = false;
		}
		
		_DuringText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Period_u"), m_TaskUI.m_CompetitionsUI.m_DuringArray[_DuringID]);
	}
	
	/// <summary>
	/// 参加人数を選択
	/// </summary>
	public void EventPlayerMaxNumSelect( int param ) {
		
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		
		_PlayerMaxNumID += param;
		
		foreach( UnityEngine.UI.Image obj in m_PlayerArrowList ) {
			obj.color = Color.white;
			obj.raycastTarget = true;
		}

		int length = m_TaskUI.m_CompetitionsUI.m_PlayerNumArray.Length;
		if ( (length-1) <= _PlayerMaxNumID ) {
			_PlayerMaxNumID =  length-1 ;
				
			m_PlayerArrowList[1].color = Color.gray;
			m_PlayerArrowList[1].raycastTarget = false;
		}
		else if ( _PlayerMaxNumID <= 0 ) {
			_PlayerMaxNumID = 0 ;
			
			m_PlayerArrowList[0].color = Color.gray;
			m_PlayerArrowList[0].raycastTarget = false;
		}
		_PlayerText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Userlimit_u"), m_TaskUI.m_CompetitionsUI.m_PlayerNumArray[_PlayerMaxNumID]);	
		
		//開催下限テキスト
		_CategoryMinimumText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Userlimit_u"), m_TaskUI.m_CompetitionsUI.m_PlayerMinimumArray[_PlayerMaxNumID]);
	}
	
	
	/// <summary>
	/// 総額を選択
	/// </summary>
	public void EventRewardSelect( int param ) {
		
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		
		int oldId = _RewardID;
		_RewardID += param;
		
		foreach( UnityEngine.UI.Image obj in m_TotalArrowList ) {
			obj.color = Color.white;
			obj.raycastTarget = true;
		}

		int length = m_TaskUI.m_CompetitionsUI.m_TotalArray.Length;
		if ( (length-1) <= _RewardID ) {
			_RewardID =  length-1 ;	
			
			m_TotalArrowList[1].color = Color.gray;
			m_TotalArrowList[1].raycastTarget = false;
		}
		else if ( _RewardID <= 0 ) {
			_RewardID = 0 ;	
			
			m_TotalArrowList[0].color = Color.gray;
			m_TotalArrowList[0].raycastTarget = false;
		}
		
		_TotalText.text = m_TaskUI.m_CompetitionsUI.m_TotalArray[_RewardID].ToString();
		
		// 報酬変えの場合は更新
		if ( oldId != _RewardID) {
			SetupRewardList( _RewardID );
		}
	}
	
	/// <summary>
	/// プレイヤーが見られる
	/// </summary>
	public void EventPowerLimit( int param ) {
		
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		
        _IsPowerLimit = (param == 1) ? true : false;

		foreach( UnityEngine.UI.Image obj in m_PowerArrowList ) {
			obj.color = Color.white;
			obj.raycastTarget = true;
		}
		
		if ( _IsPowerLimit ) {
			m_PowerArrowList[1].color = Color.gray;
			m_PowerArrowList[1].raycastTarget = false;
		}
		else {
			m_PowerArrowList[0].color = Color.gray;
			m_PowerArrowList[0].raycastTarget = false;
		}
		
		_WinPowerText.text = _IsPowerLimit ? M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Secret_1") : M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Secret_2");
    }
	
	/// <summary>
	/// パスワード設定
	/// </summary>
	public void EventSecret( int param ) {
		
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		
        _IsSecretCompetitions = (param == 1) ? true : false;

		foreach( UnityEngine.UI.Image obj in m_SecretArrowList ) {
			obj.color = Color.white;
			obj.raycastTarget = true;
		}
		
		if ( _IsSecretCompetitions ) {
			m_SecretArrowList[1].color = Color.gray;
			m_SecretArrowList[1].raycastTarget = false;
		}
		else {
			m_SecretArrowList[0].color = Color.gray;
			m_SecretArrowList[0].raycastTarget = false;
		}
		
		_WinPasswardText.text = _IsSecretCompetitions ? M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Secret_1") : M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Secret_2");
	}
	
	/// <summary>
	/// 「決定」ボタンが押された
	/// </summary>
	public void EventCreate() {
		
		//何かしらの操作中なら処理しない
		if (GetComponent<CanvasGroupChange>().IsExec()) {
			return;
		}
		
		// Blocks a new create while the current request is still pending.
		if ( m_Task!=null && m_Task.IsStateOK()==false) {
			return;
		}
		
		string msg = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Confirm_Msg"), m_TaskUI.m_CompetitionsUI.m_UseTicketNumArray[_RewardID]);
		SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(
			Menu_MessagePopup.eMode.YES_NO,
			msg,
			EventCreateSub
		);
	}
	
	/// <summary>
	/// 作成の確認後の処理
	/// </summary>
	private void EventCreateSub() {
		// 所持チケットとの比較
		T_USER_DATA userData = AppManager.GameData.GetUserData();
		
		// When tickets are short, the lack warning window opens instead of a request. If the
		// player holds no ticket record, a new item record is built whose count is the shortfall,
		// for example a cost of 5 with 2 held gives 3.
		if (userData.GetHaveItemNum(ITEM_ID.HUNT_TICKET) < m_TaskUI.m_CompetitionsUI.m_UseTicketNumArray[_RewardID]) {
			T_ITEM item = AppManager.UserData.FindHaveItemID((int)ITEM_ID.HUNT_TICKET);
			if(item == null) {
				//　所持アイテムリストに無かった場合,チケットのT_ITEM情報を作成
				item = new T_ITEM();
				item.m_ItemID = (int)ITEM_ID.HUNT_TICKET;
				item.m_Num = m_TaskUI.m_CompetitionsUI.m_UseTicketNumArray[_RewardID] - userData.GetHaveItemNum(ITEM_ID.HUNT_TICKET);
			}
			//他のアイテム用のWindowを呼ぶ
			var go = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_LackWarningWindow");
			go.GetComponent<Menu_LackWarningWindow>().SetupSearchItem(item);
			return;
		}

		// 作成実行
		m_Task = new SERVER_TASK_COMPETITIONS();
		m_Task.SetupCreate(
			m_TaskUI.m_CompetitionsUI.m_StartTimeArray[_StartTimeID],
			m_TaskUI.m_CompetitionsUI.m_DuringArray[_DuringID],
			m_TaskUI.m_CompetitionsUI.m_PlayerNumArray[_PlayerMaxNumID],
			m_TaskUI.m_CompetitionsUI.m_PlayerMinimumArray[_PlayerMaxNumID],
			_RewardID,
			_IsPowerLimit,
			_IsSecretCompetitions
		);
		m_Task.Request();
		
		// Create mode polls SetupCreateCompetitions until the response arrives.
		_Mode = eMode.Create;
	}
	
	/// <summary>
	/// おすすめリスト表示
	/// </summary>
	private void SetupRecommendList() {
		if ( m_Task==null || m_Task.IsStateOK()==false) {
			return;
		}
		
		// 最新
		m_QuestTypeCompetitionsList.Clear();
		foreach (var competitionsData in m_Task.m_CompetitionsList) {
			m_QuestTypeCompetitionsList.Add(competitionsData);
		}
		m_ContentRecommendRing.Clear();
		
		UpdateRecommendList();
		_Mode = eMode.Normal;
	}
	
		
	/// <summary>
	/// おすすめフィルターが押された
	/// </summary>
	public void EventRecommendFilter() {
		// Input stays idle in RecFilter until the filter popup changes the mode again.
		_Mode = eMode.RecFilter;
		_RecommendFilter.GetComponent<Menu_CompetitionsPop_Filter>().Open(this);
	}
	
	/// <summary>
	/// おすすめリストを更新
	/// </summary>
	public void EventRecommendUpdateList() {
		if ( m_Task!=null && m_Task.IsStateOK()==false) {
			return;
		}

		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

		// サーバーにリクエスト
		m_Task = new SERVER_TASK_COMPETITIONS();
		m_Task.SetupGetRecommendCompetitionsList( FilterFlag );
		m_Task.Request();

		_Mode = eMode.SetupRecList;
	}
	
	/// <summary>
	/// 並び順が押された
	/// </summary>
	public void EventRecommendOder() {
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

		_IsOderUp = !_IsOderUp;	
		_RecommendOrder.GetComponent<Image_Change>().ChangeIndex( _IsOderUp ? 0 : 1 );
	}
	
	/// <summary>
	/// リストに情報更新
	/// </summary>
	public void UpdateRecommendList() {
		Vector2 pos = _ScrollRect[(int)_CurrentTab].content.localPosition;
		
		// 現在・前回のストップ位置と経過フレームから速度決定
		m_ContentRecommendRing.Update( workData => {
			workData.m_Content.Setup ( this, workData.m_Work );
		}, m_QuestTypeCompetitionsList, pos.y );
	}
	
	
	/// <summary>
	/// 参加中リスト情報更新
	/// </summary>
	private void SetupParticipation() {
		// ユーザー情報
		_TournamentsInfo.SetActive(true);
		_ResultInfo.SetActive(false);
		_ButtonResult.SetActive(false);

		// エントリーしたプレイヤー
		_ParticipationEventName[0].text = (m_Task.m_CompetitionsData.m_UserProfile.m_DisplayName == null)
											? AppManager.UserData.m_T_USER_PROFILE.m_DisplayName
											: m_Task.m_CompetitionsData.m_UserProfile.m_DisplayName;
		_ParticipationEventName[1].text = _ParticipationEventName[0].text;
		
		//　パスワードの数字
		_ParticipationPasswardText.text = (m_Task.m_CompetitionsData.m_Competitions.m_Password==0) ? "-" : m_Task.m_CompetitionsData.m_Competitions.m_Password.ToString("D4");

		// シーズン状態
		foreach( GameObject obj in _ProgressUIList ) {
			obj.SetActive(false);
		}
		_SeasonGuide.gameObject.SetActive(true);
		// Progress UI entry 1 means the league is running now and entry 0 means it is waiting to
		// start.
		if ( AppDateTime.CheckInTime_FromString( m_Task.m_CompetitionsData.m_Competitions.m_StartDatetime, m_Task.m_CompetitionsData.m_Competitions.m_EndDatetime )) {
			_ProgressUIList[1].SetActive(true);	// 開催中
		} else {
			_ProgressUIList[0].SetActive(true);	// 開催待ち
		}
		
		// 参加者リスト
		m_QuestTypeParticipantList.Clear();
		foreach( COMPE_PARTICIPANT data in m_Task.m_CompeParticipantData ) {
			SCROLL_COMPETITIONS_DATA ld = new SCROLL_COMPETITIONS_DATA();
			ld.m_ParticipantData = data;
			m_QuestTypeParticipantList.Add(ld);
		}
		MakeContentList(_ScrollRect[(int)eTab.Participation]);
		
		// 人数条件
		int shortNum = m_Task.m_CompetitionsData.m_Competitions.m_MinimumPlayerNum-m_QuestTypeParticipantList.Count;
		if ( 0<shortNum ) {
			_NotenoughText.gameObject.SetActive(true);
			// 「あと、{%d0}人参加すれば開催します。」
			_NotenoughText.text = string.Format( M_MESSAGE_MULTI_DICT.GetText("mesUserGame_NoRewards_1"), shortNum );
		} else {
			_NotenoughText.gameObject.SetActive(false);
		}
		
		// Static fields, so the league's power limits stay set after this window closes.
		COMPETITIONS_LIMIT_DATA.PowerLimitClass = m_Task.m_CompetitionsData.m_Competitions.m_PowerLimitClass;
		COMPETITIONS_LIMIT_DATA.PowerLimitLevel = m_Task.m_CompetitionsData.m_Competitions.m_PowerLimitLevel;
		COMPETITIONS_LIMIT_DATA.PowerLimitSkill = m_Task.m_CompetitionsData.m_Competitions.m_PowerLimitSkill;
		bool isCopyButton = (m_Task.m_CompetitionsData.m_Competitions.m_Password==0) ? false : true;
		_ParticipationButtonCopy.SetActive(isCopyButton);
	}

	/// <summary>
	/// Whether the list is long enough for the scroll arrows; set by MakeContentList.
	/// </summary>
	private bool					m_IsTopUnderRoot = false;

	/// <summary>
	/// 上下アローの表示設定
	/// </summary>
	private void UpdateTopUnderRoot() {
		if (null == m_Task || m_Task.IsStateOK()) {
			if (m_IsTopUnderRoot)
			{
				m_TopUnderRoot.SetActive(true);
				float position = _ScrollRect[(int)_CurrentTab].verticalNormalizedPosition;
				if( cTopUnderRootVanishTime <= m_TopUnderRootTime ) {	// 消えた後かどうか
					m_TopUnderRoot.GetComponent<Animator>().SetBool("all", false);
				}
				else {
					m_TopUnderRoot.GetComponent<Animator>().SetBool("all", true);
				}
				// The timer restarts only when the list moved and sits strictly between the ends,
				// so resting at either end still lets the arrows fade.
				if( m_TopUnderRootPosition != position && 0.01f<=position && position<=0.99f ) {
					m_TopUnderRootTime = 0.0f;
				}
				else {
					m_TopUnderRootTime += Time.deltaTime;
				}
				m_TopUnderRootPosition = position;
				
				// In a Unity ScrollRect 1 is the top and 0 the bottom, so at the bottom only the
				// top arrow is offered and at the top only the bottom arrow.
				if( 0.01f<position && position<0.99f ) {
					m_TopUnderRoot.GetComponent<Animator>().SetBool("top", true);
					m_TopUnderRoot.GetComponent<Animator>().SetBool("under", true);
				}
				else if( position<=0.01f ) {
					m_TopUnderRoot.GetComponent<Animator>().SetBool("top", true);
					m_TopUnderRoot.GetComponent<Animator>().SetBool("under", false);
				}
				else {
					m_TopUnderRoot.GetComponent<Animator>().SetBool("top", false);
					m_TopUnderRoot.GetComponent<Animator>().SetBool("under", true);
				}
			} else {
				m_TopUnderRoot.GetComponent<Animator>().SetBool("all", false);
				m_TopUnderRoot.SetActive(false);
			}
			// ボタンをすり抜けるように
			if( m_TopUnderRoot.GetComponent<Animator>().GetBool("all") ) {
				m_TopRoot.GetComponent<Image>().raycastTarget = m_TopUnderRoot.GetComponent<Animator>().GetBool("top");
				m_UnderRoot.GetComponent<Image>().raycastTarget = m_TopUnderRoot.GetComponent<Animator>().GetBool("under");
			}
			else {
				m_TopRoot.GetComponent<Image>().raycastTarget = false;
				m_UnderRoot.GetComponent<Image>().raycastTarget = false;
			}
			
			//TOP/BOTTOMボタンを押した時
			//どっちに動いているか
			//-1なら上に動いてる  +1なら下に動いている
			if (0.0f != m_TopUnderMoveSpeed)
			{
				//スクロール設定
				_ScrollRect[(int)_CurrentTab].verticalNormalizedPosition += m_TopUnderMoveSpeed * Time.deltaTime;
				//スクロールの位置を取得
				float position = _ScrollRect[(int)_CurrentTab].verticalNormalizedPosition;
				if (position > 1.0f)
				{
					//1.0fより下にいくと、バグるので防止
					_ScrollRect[(int)_CurrentTab].verticalNormalizedPosition = 1.0f;
					m_TopUnderMoveSpeed = 0.0f;
				}
				else if (position < 0.0f)
				{
					//0.0fより上に行くと、バグるので防止
					_ScrollRect[(int)_CurrentTab].verticalNormalizedPosition = 0.0f;
					m_TopUnderMoveSpeed = 0.0f;
				}
			}
		}
	}
		
	/// <summary>
	/// 自分の位置へ移動
	/// </summary>
	private void EventSelectMyListPositionSub() {
		// Index 2 is the participation scroll view; this centres it vertically.
		_ScrollRect[2].verticalNormalizedPosition = 0.5f;
	}
	
	/// <summary>
	/// パスワードコピー実行
	/// </summary>
	public void EventPasswordCopy() {
		if ( m_Task==null || m_Task.IsStateOK()==false ) {
			return;
		}
		// The clipboard gets the plain number, so a password shown as "0042" is copied as "42".
		GUIUtility.systemCopyBuffer = m_Task.m_CompetitionsData.m_Competitions.m_Password.ToString();
		SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Copy_Msg"));		
	}
	
	/// <summary>
	/// リーグ情報ウィンドウ起動
	/// </summary>
	public void EventInfomation() {
		Menu_GameCompetitions_information_window obj = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_GameCompetitions_information_window").GetComponent<Menu_GameCompetitions_information_window>();
		// Opens the league info window for the current league data, passing this window and false.
		obj.Setup(m_Task.m_CompetitionsData, this, false);
	}
	
	/// <summary>
	/// バトル開始
	/// </summary>
	public void EventBattleStart() {
		if ( m_Task==null || m_Task.IsStateOK()==false ) {
			return;
		}
		// Starts the league battle for the current competition and queues the tournament popup to
		// open again afterwards.
		SingletonSceneBase<Scene_MenuCube>.Instance.Click_TournamentBattle ( m_Task.m_CompetitionsData.m_Competitions.m_CompetitionsID );
		SingletonSceneBase<Scene_MenuCube>.Instance.PushBootMenu("Pop:Tournament");
	}
	
	/// <summary>
	/// 自分の位置へ移動実行
	/// </summary>
	public void EventSelectMyListPosition() {
		EventSelectMyListPositionSub();
	}
	
	/// <summary>
	/// 報酬受取
	/// </summary>
	public void EventGetReward() {
		// The league ID is read before m_Task is replaced, because the new task holds only the
		// reward response; GetReward mode then polls it.
		_Mode = eMode.GetReward;
		
		// 削除タスク
		int delID = m_Task.m_CompetitionsData.m_Competitions.m_CompetitionsID;

		// 取得タスク
		m_Task = new SERVER_TASK_COMPETITIONS();
		m_Task.SetupGetReward(delID);
		m_Task.Request();
	}
	
	
	/// <summary>
	/// ツイート
	/// </summary>
	public void EventTweet() {
		//　初回呼び出しならTweetComponentに登録
		if (_TweetComponent == null)
		{
			//雛形を用意して動的リンクを代入
			string contentsString = "mesFriend_Tweet_PostMessage_02";
			string dynamicLink = m_Task.m_CompetitionsData.m_Competitions.m_DynamicLink;
			// After the league has ended, the second message is used with no dynamic link.
			if ( _Progress == Progress.End )
			{
				//リーグ大会終了後はDynamicLinkを空にする
				contentsString = "mesFriend_Tweet_PostMessage_04";
				dynamicLink = "";
			}
				
			_TweetComponent = gameObject.AddComponent<TweetComponent>();
			//画像はリーグ大会用ツイート画像を設定
			_TweetComponent.Setup(contentsString, dynamicLink ,"tw_tournament_info.png", true );
			_Mode = eMode.Twitter;
		}
	}
	
	
	/// <summary>
	/// UP
	/// </summary>
	public void ClickTop() {
		// Speed is proportional to the remaining distance, so the jump takes the same time from
		// any start. For example, from 0.25 the speed is 0.75*3 = 2.25 per second.
		m_TopUnderMoveSpeed = 1.0f - _ScrollRect[(int)_CurrentTab].verticalNormalizedPosition;
		m_TopUnderMoveSpeed *= cTopUnderMoveSpeed;
	}
	
	/// <summary>
	/// DOWN
	/// </summary>
	public void ClickBottom() {
		// A negative speed moves toward 0, the bottom of the ScrollRect.
		m_TopUnderMoveSpeed = -_ScrollRect[(int)_CurrentTab].verticalNormalizedPosition;
		m_TopUnderMoveSpeed *= cTopUnderMoveSpeed;
	}
	
	/// <summary>
	/// 参加中の更新
	/// </summary>
	private void UpdateParticipation() {
		
		// This early return also holds EndSetup back until the ranking request from
		// EndParticipation completes.
		if( m_Task==null || m_Task.IsStateOK()==false ) {
			return;
		}
		
		switch( _Progress ) {
			case Progress.Wait:
				if ( AppDateTime.CheckInTime_FromString( m_Task.m_CompetitionsData.m_Competitions.m_StartDatetime, m_Task.m_CompetitionsData.m_Competitions.m_EndDatetime )) {
					_Progress = Progress.Exec;
					// Rebuilding switches the progress UI from waiting to running.
					SetupParticipation();
				} else if ( IsEndParticipation(m_Task.m_CompetitionsData.m_Competitions.m_EndDatetime) ) {
					EndParticipation();
				} else {
					// 開催までの時間表示
					if ( GameObjectExtensions.GetActive( _ProgressUIList[0] ) ) {					
						_SeasonGuide.text = M_MESSAGE_MULTI_DICT.GetText("mesUserGame_WaitngTime") + GetRemainTime( m_Task.m_CompetitionsData.m_Competitions.m_StartDatetime );
					}
					// 強制操作中止を解除
					SetForceBlock(false);
				}
				break;
				
			case Progress.Exec:
				if ( AppDateTime.CheckInTime_FromString( m_Task.m_CompetitionsData.m_Competitions.m_StartDatetime, m_Task.m_CompetitionsData.m_Competitions.m_EndDatetime )) {
					_SeasonGuide.text = M_MESSAGE_MULTI_DICT.GetText("timeCom_Title_Season") + GetRemainTime( m_Task.m_CompetitionsData.m_Competitions.m_EndDatetime );
				} else {
					EndParticipation();
				}
				break;
				
			case Progress.EndSetup:
				EndSetup();
				break;
		}
		// The list and arrows update every frame once data is ready, whatever the progress state.
		UpdateParticipantontentList();
		UpdateTopUnderRoot();
	}
	
	/// <summary>
	/// 終了時間過ぎているかどうか?
	/// </summary>
	public static bool IsEndParticipation(string time) {
		DateTime endTime = DateTime.Parse(time);
		DateTime now = AppDateTime.GetNow();
		if ( now<endTime ) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Switches the view from league info to results, asks the server for the final ranking of the
	/// same league, and hides the page so EndSetup can fade it in. _Progress becomes EndSetup,
	/// which waits for the response.
	/// </summary>
	private void EndParticipation() {
		// 終了。順位表示への処理
		foreach( GameObject obj in _ProgressUIList ) {
			obj.SetActive(false);
		}
		_SeasonGuide.gameObject.SetActive(false);
		
		// 表示を切り替え
		_TournamentsInfo.SetActive(false);
		_ResultInfo.SetActive(true);
		_ButtonResult.SetActive(true);

		// リーグデータを取得
		int id = m_Task.m_CompetitionsData.m_Competitions.m_CompetitionsID;
		m_Task = new SERVER_TASK_COMPETITIONS();
		m_Task.SetupLastRanking(id);
		m_Task.Request();
		
		// 参加者リストを更新
		MakeContentList(_ScrollRect[(int)eTab.Participation]);
	
		// フェード処理はここから開始
		_NodeList[2].GetComponent<CanvasGroup>().alpha = 0.0f;
		_Progress = Progress.EndSetup;
	}
	
	/// <summary>
	/// Fades the participation page over 0.2 s. With offset 0 the alpha is time/0.2, for example
	/// 0.5 at 0.1 s, and it ends at exactly 1. With offset 1 it fades out and ends at 0.
	/// </summary>
	private IEnumerator EndParticipationAlpha(float offset) {
		CanvasGroup group = _NodeList[(int)eTab.Participation].GetComponent<CanvasGroup>();
		float baseTime = 0.2f;
		float time = 0.0f;
			
		while(true) {
			group.alpha = Math.Abs( offset - time/baseTime );
			time += Time.deltaTime;
			if ( baseTime <= time ) {
				group.alpha = 1.0f - offset ;
				break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Fills the result plate from the ranking response, shows the warning when there is no reward,
	/// fades the page in and marks the participation as ended.
	/// </summary>
	private void EndSetup(){
		// ユーザー情報の表示
		_ResultInfo.transform.Find("plate_rank/name_plate/name_text").gameObject.GetComponent<Text>().text = AppManager.UserData.m_T_USER_PROFILE.m_DisplayName;
		
		//　順位の表示
		_ResultInfo.transform.Find("plate_rank/rank/Text_num").gameObject.GetComponent<Text>().text = m_Task.m_CompeParticipantData[0].m_CompeParticipant.m_Ranking.ToString();
		
		//　勝ち点の表示
		_ResultInfo.transform.Find("plate_rank/win_point/text").gameObject.GetComponent<Text>().text = m_Task.m_CompeParticipantData[0].m_CompeParticipant.m_WinPoint.ToString();

		//　rankが1～3ならrank_iconを表示する。
		if (m_Task.m_CompeParticipantData[0].m_CompeParticipant.m_Ranking <= 3)
		{
			GameObject rankIconObj = _ResultInfo.transform.Find("plate_rank/rank/rank_icon").gameObject;
			rankIconObj.SetActive(true);
			//　RankごとにチェンジするためにスプライトのIndexを送る
			rankIconObj.GetComponent<Image_Change>().ChangeIndex( m_Task.m_CompeParticipantData[0].m_CompeParticipant.m_Ranking -1 );
			//順位の単位の表示
			string[] keyTable = {"mesUserGame_Ranking_st","mesUserGame_Ranking_nd","mesUserGame_Ranking_rd"};
			_RankUnitText.text = M_MESSAGE_MULTI_DICT.GetText( keyTable[ m_Task.m_CompeParticipantData[0].m_CompeParticipant.m_Ranking -1 ] ); 
		}
		else
		{
			//位なしの場合はこちらの表示
			_RankUnitText.text = M_MESSAGE_MULTI_DICT.GetText( "mesUserGame_Ranking_th" ); 
		}

		//　自分のデータ(プロフィールカード)を設置
		_EmblemContent.Setup(AppManager.UserData.m_T_USER_PROFILE);

		
		if ( m_Task.m_RewardList.Count<=0 )  {
			_WarningText.SetActive(true);
		} else {
			_WarningText.SetActive(false);
		}

		// フェード設定
		StartCoroutine( EndParticipationAlpha(0.0f) );
		
		// 完了
		SetForceBlock(false);
		_Progress = Progress.End;
	}
	
	/// <summary>
	/// 残り時間を表示する
	/// </summary>
	public static string GetRemainTime(string time) {
		TimeSpan span = AppDateTime.GetTimeSpan_FromString(time);

		int hour = (int)span.TotalHours; 
		string str =
			hour.ToString("D2")
			+ ":" + span.Minutes.ToString("D2")
			+ ":" + span.Seconds.ToString("D2");
		return str.Replace("-", "");
	}
	
	/// <summary>
	/// 報酬をもらう
	/// </summary>
	private void UpdateGetReward(){
		if ( m_Task.IsStateOK()==false ) {
			return;
		}

		if ( _SpecialContent!=null ) {
			_SpecialContent.CompetitionsGetReward();
		}
		
		if ( m_Task.m_RewardList.Count<=0 )  {
			SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesUserGame_NoRewards_Msg"), this.GoToCreateWindow);		
			_Mode = eMode.Normal;
			return;
		}
		
		_RewardWindow = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Battle_ResultRewardWindow");
		Battle_ResultRewardWindow reward = _RewardWindow.GetComponent<Battle_ResultRewardWindow>();
		reward.SetupAll( m_Task.m_RewardList,"mesUserGame_TournamentRewards_Title" );
		// Closing the reward window refreshes the whole menu scene.
		reward.SetCloseAction( () =>  {
			SingletonSceneBase<Scene_MenuCube>.Instance.RefreshAll(true);
		} );
		
		_Mode = eMode.RewardAfter;
	}
	
	private void UpdateRewardAfter() {
		// _RewardWindow reads as null only after Unity has destroyed the popup.
		if ( _RewardWindow!=null ) {
			return;
		}
		GoToCreateWindow();
	}
	
	/// <summary>
	/// 参加したトーナメントへ移動
	/// </summary>
    public void GoToEntryWindow(SERVER_TASK_COMPETITIONS task)
    {
        m_Task = task;

        SetupCreateCompetitions(true);
        _Mode = eMode.Participation;
    }

	/// <summary>
	/// 開催するタブに戻る
	/// </summary>
	public void GoToCreateWindow() {
		// Cross-fades back to the host tab from whatever tab is current.
		SelectTab( eTab.Create, false );
		_Mode = eMode.Normal;
	}
	
	/// <summary>
	/// ダイナミックリンクの情報を受け取る
	/// </summary>
	public void SetupDynamicLink(int dynamiclinkID) {
		_DynamicLinkID = dynamiclinkID;//0...リーグに参加していない
		
		// サーバーからリーグ情報を取得
		m_TaskDLink = new SERVER_TASK_COMPETITIONS();
		m_TaskDLink.SetupGetCompetitions(_DynamicLinkID);
		m_TaskDLink.Request();
	}
	/// <summary>
	/// Runs once after setup with the player's own competition ID. It reports a missing league,
	/// offers the host's profile for an ended league the player was not in, opens the info window
	/// when the player is in no league, and warns when the player is in a different league.
	/// </summary>
	public void WakeupDynamicLink(int myCompetitionsID) {
		// なし
		if ( _DynamicLinkID <= 0 ) {
			return;
		}
		
		// リーグがなくなってた
		if (m_TaskDLink.m_CompetitionsData.m_Competitions == null)
		{
			SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesFriend_Share_UserGame_03"));
			_DynamicLinkID = 0;
			return;
		}
		
		// 終わっている
		if ( IsEndParticipation( m_TaskDLink.m_CompetitionsData.m_Competitions.m_EndDatetime ) ) {
			// No prompt is shown when the ended league is the player's own.
			if ( _DynamicLinkID != m_Task.m_CompetitionsData.m_Competitions.m_CompetitionsID ) {
				SingletonMonoBehaviour<AppManager>.Instance.PopupMessage (Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText ("mesFriend_Share_UserGame_01"), SearchUserProfile);
			}
			_DynamicLinkID = 0;
			return;
		}
		
		// 自分が開催するリーグ。説明情報ウィンドウを開く
		if ( myCompetitionsID == 0 ) {
			SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_GameCompetitions_information_window").GetComponent<Menu_GameCompetitions_information_window>().Setup( _DynamicLinkID, this, true );
		} else if ( myCompetitionsID != m_TaskDLink.m_CompetitionsData.m_Competitions.m_CompetitionsID ) {
			// 自分が参加しているリーグとDynamicLinkのリーグが異なる
			SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesFriend_Share_UserGame_02"));
		}
		// Clearing the ID makes the link act only once.
		_DynamicLinkID = 0;
	}
	
	/// <summary>
	/// DynamicLinkからくる呼び出し
	/// </summary>
	void SearchUserProfile() {
		// Opens the profile of the linked league's host.
		SingletonSceneBase<Scene_MenuCube>.Instance.PopProfileUserId(m_TaskDLink.m_CompetitionsData.m_Competitions.m_UserID, null);
	}
	
	private void Twitter() {
		//　Tweetの処理が終わったら通常処理に戻す
		if (_TweetComponent == null)
		{
			_Mode = eMode.Normal;
		}
	}
}
