/*
 * Shows one competition's details in a popup and lets the user join, leave or tweet it. Setup(int)
 * fetches the competition, then Setup(COMPETITIONS_DATA) asks for the user's own participation.
 * Update waits for that request, then SetupUI fills the texts, buttons and reward slots from both
 * results. A Mode field steps through setup, opening, idle and the follow-up of each button, and a
 * separate Time field moves the countdown from waiting to running to ended. Each new request
 * replaces m_MyCompetitionsTask, and Update acts only once the latest one reports its state OK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;


/// <summary>
/// 大会情報ウィンドウ
/// </summary>
// Menu_GameCompetitions_information_window (Clone).prefab
public class Menu_GameCompetitions_information_window : Menu_PopupWindowBase
{
    [SerializeField] Text _TextTitle   = null;
    [SerializeField] Text _TextTime    = null;
    [SerializeField] Text _TextEnd     = null;
    [SerializeField] Text _TextLimit   = null;
    [SerializeField] Text _TextPassword   = null;
    [SerializeField] Text _TextPlayerNum = null;
    [SerializeField] Text _TextMinimum   = null;

    [SerializeField] GameObject _TwitterButton      = null;
    [SerializeField] GameObject _SecessionButton    = null;
    [SerializeField] GameObject _ParticipationButton = null;

    [SerializeField] ScrollRect  _ScrollRect = null;

    /// <summary>
    /// Reward slots for each category: the host, ranks one to five and every entrant. SetupUI hides
    /// them all, then fills them according to each reward's remainStop value.
    /// </summary>
    [SerializeField] List<GameObject> _RewarHostList = new List<GameObject>();
    [SerializeField] List<GameObject> _Rewar1stList = new List<GameObject>();
    [SerializeField] List<GameObject> _Rewar2ndList = new List<GameObject>();
    [SerializeField] List<GameObject> _Rewar3rdList = new List<GameObject>();
    [SerializeField] List<GameObject> _Rewar4thList = new List<GameObject>();
    [SerializeField] List<GameObject> _Rewar5thList = new List<GameObject>();
    [SerializeField] List<GameObject> _RewarEntryList = new List<GameObject>();

    [SerializeField] Image  _TitleImage = null;

    /// <summary>
    /// Holds only the latest server request, since Setup, EventEntry and EventSecession each
    /// replace it. SetupUI reads the user's participation result from it, so a request made before
    /// SetupUI runs changes what the UI shows.
    /// </summary>
    SERVER_TASK_COMPETITIONS            m_MyCompetitionsTask;
    /// <summary>
    /// The competition being displayed, taken from the GetCompeData reply or passed in directly.
    /// </summary>
    private COMPETITIONS_DATA           _CompetitionsData = new COMPETITIONS_DATA();
    /// <summary>
    /// The window that opened this popup; Entry and Secession forward to it when it is a
    /// Menu_GameCompetitions_window.
    /// </summary>
    private Menu_PopupWindowBase        _ParentWindow;
    private Mode                        _Mode = Mode.Setup;
    private Time                        _Time = Time.Start;
    private bool                        _IsOpenCompeWindow = false;
    private TweetComponent              _TweetComponent = null;

    /// <summary>
    /// Password sent with the join request; it stays 0 unless it is set from outside before
    /// EventEntry runs.
    /// </summary>
    [HideInInspector]public int InputPassword = 0;

    //--------------------------------
    // プロパティ
    //--------------------------------
    public bool IsEnd
    {
        get;
        set;
    }

    /// <summary>
    /// モード
    /// </summary>
    private enum Mode
    {
        Setup,      // セットアップ
        Open,       // 開く演出
        Exec,       // 実行中
        Entry,      // 参加
        Secession,  // 脱退
        Twitter,    // ツイッター
        Error,      // エラーダイアログ
    }

    private enum Time
    {
        Start,      // 開始 or ウェイティングタイム中表示
        Update,     // 更新中
        EndSetup,   // 終了セットアップ
        End,        // 終了している
    };

    // Use this for initialization
    void Start()
    {
        _Mode = Mode.Setup;
	}

    // Update is called once per frame
    void Update()
    {
        // While Setup(int) is still fetching the competition, the force block stops every step
        // below.
        if (IsForceBlock())
            return;

        // No mode runs until the current request has finished, so Setup waits for the
        // participation reply, and Entry or Secession waits for the join or leave reply.
        if (m_MyCompetitionsTask == null || !m_MyCompetitionsTask.IsStateOK())
            return;

        // A positive return state from the latest request overrides the current mode for this
        // frame; Error resets it to 0 so this branch fires only once.
        if (0 < m_MyCompetitionsTask.m_ReturnState)
        {
            _Mode = Mode.Error;
        }

        switch (_Mode)
        {
            case Mode.Setup:    SetupUI();          break;
            case Mode.Open:     Open();             break;
            case Mode.Exec:     Exec();             break;
            case Mode.Entry:    Entry();            break;
            case Mode.Secession:Secession();        break;
            case Mode.Twitter:  Twitter();          break;
            case Mode.Error:    Error();            break;
        }

        // The countdown advances on every frame the task is ready, whatever the mode.
        UpdateTime();
    }

    private void UpdateTime()
    {
        // Start moves to Update once now lies between start and end. Before the start it shows the
        // waiting label with the time left until the start; after the end it hides the time and
        // goes to EndSetup. End has no case, so the countdown stops there.
        switch (_Time)
        {
            case Time.Start:
                if (AppDateTime.CheckInTime_FromString(_CompetitionsData.m_Competitions.m_StartDatetime, _CompetitionsData.m_Competitions.m_EndDatetime))
                {
                    _Time = Time.Update;
                }
                else
                {
                    // Now lies outside the start-end range here, so comparing it with the parsed
                    // end time tells "not started yet" from "already over".
                    var start = System.DateTime.Parse(_CompetitionsData.m_Competitions.m_EndDatetime);
                    if (AppDateTime.GetNow() < start)
                    {
                        _TextTime.gameObject.SetActive(true);
                        _TextTime.text = M_MESSAGE_MULTI_DICT.GetText("mesUserGame_WaitngTime") + Menu_GameCompetitions_window.GetRemainTime(_CompetitionsData.m_Competitions.m_StartDatetime);
                    }
                    else
                    {
                        _TextTime.gameObject.SetActive(false);
                        _Time = Time.EndSetup;
                    }
                }
                break;

            case Time.Update:
                if (AppDateTime.CheckInTime_FromString(_CompetitionsData.m_Competitions.m_StartDatetime, _CompetitionsData.m_Competitions.m_EndDatetime))
                {
                    _TextTime.text = M_MESSAGE_MULTI_DICT.GetText("timeCom_Title_Season") + Menu_GameCompetitions_window.GetRemainTime(_CompetitionsData.m_Competitions.m_EndDatetime);
                }
                else
                {
                    _TextTime.gameObject.SetActive(false);
                    _Time = Time.EndSetup;
                }
                break;

            case Time.EndSetup:
                // IsEnd is raised and the end label shown once; the state then leaves this switch
                // for good.
                IsEnd = true;
                _TextEnd.gameObject.SetActive(true);
                _Time = Time.End;
                break;
        }
    }

    private void Open()
    {
        // The scroll view is pinned to the top on every frame of the opening effect until
        // IsOpenEnd reports true, after which the popup idles in Exec.
        _ScrollRect.verticalNormalizedPosition = 1.0f;

        if (!IsOpenEnd())
            return;
        _Mode = Mode.Exec;
    }

    /// <summary>
    /// 実行中
    /// </summary>
    private void Exec()
    {

    }

    /// <summary>
    /// 参加
    /// </summary>
    private void Entry()
    {
        // Runs once the join request has finished without error. A parent competition list window
        // takes over with the finished request. Any other parent is closed, and if the popup was
        // opened with isOpenCompeWindow set, a fresh competition list popup is created.
        if (_ParentWindow)
        {
            Menu_GameCompetitions_window window = _ParentWindow.GetComponent<Menu_GameCompetitions_window>();
            if (window)
            {
                window.GoToEntryWindow(m_MyCompetitionsTask);
            }
            else
            {
                _ParentWindow.ClickClose();
                // 大会情報ウィンドウより開いた場合、大会リストを開く
                if( _IsOpenCompeWindow )
                {
                    Scene_MenuCube scene = SingletonSceneBase<Scene_MenuCube>.Instance;
                    scene.PopupCreate("Menu_GameCompetitions_window");
                }
            }
        }

        // This popup closes in every case, and going back to Exec makes the handler run once per
        // request.
        ClickClose();
        _Mode = Mode.Exec;
    }

    /// <summary>
    /// 脱退
    /// </summary>
    private void Secession()
    {
        // After the leave request finishes, a parent competition list window is switched to its
        // create screen; other parents are left as they are.
        if(_ParentWindow)
        {
            Menu_GameCompetitions_window window  = _ParentWindow.GetComponent<Menu_GameCompetitions_window>();
            if (window)
            {
                window.GoToCreateWindow();
            }
        }

        ClickClose();
        _Mode = Mode.Exec;
    }

    /// <summary>
    /// ツイッター
    /// </summary>
    private void Twitter()
    {
        // Stays in Twitter mode, which ignores further tweet clicks, until the component reference
        // compares null; Unity's null check also reports null for a destroyed component.
        if (_TweetComponent == null )
        {
            _Mode = Mode.Exec;
        }
    }

    /// <summary>
    /// エラー
    /// </summary>
    private void Error()
    {
        // Code 1 leaves the window open after its message, and codes 2 and 3 close it when the
        // message is dismissed. Any other positive code shows nothing but is still cleared below.
        switch ( m_MyCompetitionsTask.m_ReturnState )
        {
            case 1:
                // 定員オーバー
                SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Entry_Fail1"), null);
                break;

            case 2:
                // 参加できない (大会終了時間 - 1時間)
                SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Entry_Fail2"), ClickClose );
                break;

            case 3:
                SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesResource_Lack_Ticket"), ClickClose );
                break;
        }

        // Clearing the code keeps Update from re-entering Error on the next frame.
        m_MyCompetitionsTask.m_ReturnState = 0;
        _Mode = Mode.Exec;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="competitionsID"></param>
    public void Setup(int competitionsID ,Menu_PopupWindowBase window, bool isOpenCompeWindow = false )
    {
        _ParentWindow = window;
        _IsOpenCompeWindow = isOpenCompeWindow;

        // Blocking Update keeps SetupUI from running on empty data while the competition is
        // fetched.
        SetForceBlock(true);
        StartCoroutine(SetupSub( competitionsID));
    }

    IEnumerator SetupSub( int competitionsID)
    {
        m_MyCompetitionsTask = new SERVER_TASK_COMPETITIONS();
        m_MyCompetitionsTask.SetupGetCompetitions(competitionsID);
        m_MyCompetitionsTask.Request();

        // Polls once per frame until the fetch completes, then hands the data to the other
        // overload together with the parent and flag stored earlier.
        while (!m_MyCompetitionsTask.IsStateOK())
        {
            yield return null;
        }
        Setup(m_MyCompetitionsTask.m_CompetitionsData, _ParentWindow, _IsOpenCompeWindow );
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="competitionsData"></param>
    public void Setup(COMPETITIONS_DATA competitionsData, Menu_PopupWindowBase window, bool isOpenCompeWindow = false )
    {
        _CompetitionsData = competitionsData;
        _ParentWindow = window;
        _IsOpenCompeWindow = isOpenCompeWindow;

        // Asks for the current user's participation with type 1; SetupUI later reads the user's
        // competition, the participant list and the reward list from this reply.
        m_MyCompetitionsTask = new SERVER_TASK_COMPETITIONS();
        m_MyCompetitionsTask.SetupGetParticipation(AppManager.UserData.m_UserID, 1);
        m_MyCompetitionsTask.Request();
        // Unblocking lets Update run SetupUI, which still happens only after this new request
        // completes.
        SetForceBlock(false);
    }

    /// <summary>
    /// UIのセットアップ
    /// </summary>
    private void SetupUI()
    {
        // 主催者
        _TextTitle .text =  _CompetitionsData.m_UserProfile.m_DisplayName;

        // 終了
        _TextEnd.text = M_MESSAGE_MULTI_DICT.GetText("mesUserGame_End");
        _TextEnd.gameObject.SetActive(false);

        // バナーセットアップ
        string label = SingletonMonoBehaviour<AppManager>.Instance.GetLanguageFile("tournament_plate01_XX");
        _TitleImage.sprite = AppManager.Resource.LoadSprite_Single(AssetBundleSystem.eCacheType.Temp, "product/" + label);

        // 残り時間
        _TextTime.gameObject.SetActive(true);
        // There are three cases. While running, the buttons follow the user's participation. Past
        // the cutoff judged by IsEndParticipation, the end label shows and buttons appear only
        // greyed out. Otherwise the competition has not started, and the time until the start is
        // shown.
        if (AppDateTime.CheckInTime_FromString(_CompetitionsData.m_Competitions.m_StartDatetime, _CompetitionsData.m_Competitions.m_EndDatetime))
        {
            _TextTime.text = M_MESSAGE_MULTI_DICT.GetText("timeCom_Title_Season") + Menu_GameCompetitions_window.GetRemainTime(_CompetitionsData.m_Competitions.m_EndDatetime);
            // ボタンセットアップ
            SetupButton();
        }
        else if (Menu_GameCompetitions_window.IsEndParticipation(_CompetitionsData.m_Competitions.m_EndDatetime))
        {
            // If the user is in this competition, only a greyed leave button shows; otherwise only
            // a greyed join button shows.
            if (m_MyCompetitionsTask.m_CompetitionsData.m_Competitions.m_CompetitionsID == _CompetitionsData.m_Competitions.m_CompetitionsID)
            {
                SetupButtonSub(_ParticipationButton, false, false);
                SetupButtonSub(_SecessionButton, true, false);
            }
            else
            {
                SetupButtonSub(_ParticipationButton, true, false);
                SetupButtonSub(_SecessionButton, false, false);
            }

            IsEnd = true;
            _TextEnd.gameObject.SetActive(true);
            _TextTime.gameObject.SetActive(false);
        }
        else
        {
            _TextTime.text = M_MESSAGE_MULTI_DICT.GetText("timeCom_Title_Season") + Menu_GameCompetitions_window.GetRemainTime(_CompetitionsData.m_Competitions.m_StartDatetime);
            // ボタンセットアップ
            SetupButton();
        }

        // 挑戦制限時間
        {
            // Subtracting the start's time of day from the end and formatting as HH:mm gives the
            // hours and minutes between them. For example, a 10:30 start and a 13:00 end give
            // 02:30; the format drops whole days.
            System.DateTime start = System.DateTime.Parse(_CompetitionsData.m_Competitions.m_StartDatetime);
            System.DateTime end   = System.DateTime.Parse(_CompetitionsData.m_Competitions.m_EndDatetime);
            System.DateTime diff  = end - start.TimeOfDay;
            _TextLimit.text = diff.ToString("HH:mm");
        }   

        // パスワード
        _TextPassword.text = _CompetitionsData.m_Competitions.m_Password==0 ? M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Secret_2") : M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Secret_1");
        
        // 参加人数
        int count = m_MyCompetitionsTask.m_CompeParticipantData.Count;
        // The participant count from the participation reply is shown against the maximum, e.g.
        // 3/8.
        _TextPlayerNum.text = count.ToString() + "/" + _CompetitionsData.m_Competitions.m_MaxPlayerNum.ToString();

        // 開催条件
        _TextMinimum.text = _CompetitionsData.m_Competitions.m_MinimumPlayerNum.ToString();


        // 賞品リストを全非表示
        for(int idx=0; idx<_RewarEntryList.Count; idx++)
        {
            // All seven lists are indexed up to _RewarEntryList.Count, so the other six must be at
            // least that long.
            _RewarHostList[idx]     .SetActive(false);
            _RewarEntryList[idx]    .SetActive(false);
            _Rewar1stList[idx]      .SetActive(false);
            _Rewar2ndList[idx]      .SetActive(false);
            _Rewar3rdList[idx]      .SetActive(false);
            _Rewar4thList[idx]      .SetActive(false);
            _Rewar5thList[idx]      .SetActive(false);
        }

        // 賞品リストのセットアップ
        int hostIndex = 0;
        int entryIndex = 0;
        int rank1Index = 0;
        int rank2Index = 0;
        int rank3Index = 0;
        int rank4Index = 0;
        int rank5Index = 0;
        foreach( M_REWARD_APPLY data in m_MyCompetitionsTask.m_RewardList )
        {
            // Only rewards whose apply_rate matches this competition's m_TotalRewardID are placed.
            // remainStop picks the category: -1 for host, 0 for entry, 1 to 5 for a rank; any
            // other value is skipped.
            if( data.apply_rate != _CompetitionsData.m_Competitions.m_TotalRewardID ) continue;

            switch (data.remainStop)
            {
                case -1:
                    // Each category keeps its own counter, passed by ref, so whatever
                    // SetupRewardData does with it decides which slot the next reward of that
                    // category uses.
                    Menu_GameCompetitions_window.SetupRewardData(_RewarHostList[hostIndex], data, ref hostIndex);
                    break;

                case 0:
                    Menu_GameCompetitions_window.SetupRewardData(_RewarEntryList[entryIndex], data, ref entryIndex);
                    break;

                case 1:
                    Menu_GameCompetitions_window.SetupRewardData(_Rewar1stList[rank1Index], data, ref rank1Index);
                    break;

                case 2:
                    Menu_GameCompetitions_window.SetupRewardData(_Rewar2ndList[rank2Index], data, ref rank2Index);
                    break;

                case 3:
                    Menu_GameCompetitions_window.SetupRewardData(_Rewar3rdList[rank3Index], data, ref rank3Index);
                    break;

                case 4:
                    Menu_GameCompetitions_window.SetupRewardData(_Rewar4thList[rank4Index], data, ref rank4Index);
                    break;

                case 5:
                    Menu_GameCompetitions_window.SetupRewardData(_Rewar5thList[rank5Index], data, ref rank5Index);
                    break;
            }

        }

        _ScrollRect.verticalNormalizedPosition = 1.0f;
        // Open takes over on the next frame to play the opening effect.
        _Mode = Mode.Open;
    }

    /// <summary>
    /// ボタンのセットアップ
    /// </summary>
    private void SetupButton()
    {
        // まだ大会に参加していない
        if( m_MyCompetitionsTask.m_CompetitionsData.m_Competitions.m_CompetitionsID <= 0 )
        {
            // 全て表示
            SetupButtonSub(_ParticipationButton, true,  true);
            SetupButtonSub(_SecessionButton,     false, false);
            return;
        }

        // An ID of zero or less, handled above, means the user is in no competition, so joining is
        // offered. For this competition, join is hidden and leave shows, greyed when the user is
        // that competition's m_UserID. In any other competition, join shows greyed and leave is
        // hidden.
        if (m_MyCompetitionsTask.m_CompetitionsData.m_Competitions.m_CompetitionsID == _CompetitionsData.m_Competitions.m_CompetitionsID)
        {
            // 参加ボタン不可
            SetupButtonSub(_ParticipationButton, false, false);

            if (m_MyCompetitionsTask.m_CompetitionsData.m_Competitions.m_UserID == AppManager.UserData.m_UserID)
            {
                // 脱退ボタン不可
                SetupButtonSub(_SecessionButton, true, false);
            }
            else
            {
                // 脱退ボタン可能
                SetupButtonSub(_SecessionButton, true, true);
            }
        }
        else
        {
            // 参加ボタン不可
            SetupButtonSub(_ParticipationButton, true, false);
            // 脱退ボタン不可
            SetupButtonSub(_SecessionButton, false, false);
        }
    }

    private void SetupButtonSub(GameObject button, bool visible, bool enable)
    {
        // 表示しない
        if (!visible)
        {
            // A hidden button ignores the enable flag.
            button.SetActive(false);
            return;
        }

        // 色変更
        if (enable)
        {
            // The Image's raycastTarget decides whether the button receives pointer events, so
            // grey plus no raycast gives a visible but unusable button; the label is the Text
            // found by Util.GetComponentFirst.
            button.GetComponent<Image>().raycastTarget = true;
            button.GetComponent<Image>().color = Color.white;
            Util.GetComponentFirst<Text>(button).color = Color.white;
        }
        else
        {
            button.GetComponent<Image>().raycastTarget = false;
            button.GetComponent<Image>().color = Color.gray;
            Util.GetComponentFirst<Text>(button).color = Color.gray;
        }
        button.SetActive(true);
    }

    /// <summary>
    /// ツイッター
    /// </summary>
    public void ClickTwitter()
    {
        // Acts only while idle, so clicks during a tweet are ignored. The message key and the
        // dynamic link of the latest request's competition go to a TweetComponent added to this
        // object.
        if (_Mode == Mode.Exec)
        {
            // Twitter投稿
            string text    = "mesFriend_Tweet_PostMessage_02";
            string url     = m_MyCompetitionsTask.m_CompetitionsData.m_Competitions.m_DynamicLink;

            _TweetComponent = gameObject.AddComponent<TweetComponent>();
            _TweetComponent.Setup(text, url, "tw_tournament_info.png", true);
            _Mode = Mode.Twitter;
        }
    }

    /// <summary>
    /// 脱退
    /// </summary>
    public void ClickSecession()
    {
        // Clicks are ignored while a request is pending; with no request at all they go through.
        if (m_MyCompetitionsTask != null && !m_MyCompetitionsTask.IsStateOK())
            return;

        SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Exit_Confirm"), EventSecession);
    }

    /// <summary>
    /// 参加
    /// </summary>
    public void ClickEntry()
    {
        if (m_MyCompetitionsTask != null && !m_MyCompetitionsTask.IsStateOK())
            return;


        // パスワード入力あり
        if (0 < _CompetitionsData.m_Competitions.m_Password)
        {
            // A password above 0 leads to the password popup after confirmation; 0 goes straight
            // to the join confirmation.
            SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Entry_Input_pwd"), EventPassword);
        }
        else
        {
            SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Entry_Confirm"), EventEntry);
        }
    }


    /// <summary>
    /// パスワード入力ポップアップ
    /// </summary>
    public void EventPassword()
    {
        Scene_MenuCube scene = SingletonSceneBase<Scene_MenuCube>.Instance;
        Menu_PasswordInputPopup chk = scene.PopupCreate("Menu_PasswordInputPopup").GetComponent<Menu_PasswordInputPopup>();
        chk.Setup(this);
    }

    /// <summary>
    /// 参加
    /// </summary>
    public void EventEntry()
    {
        // The new join request replaces the previous one. Entry mode waits in Update until the
        // request completes, and a positive return state sends the popup to Error instead.
        m_MyCompetitionsTask = new SERVER_TASK_COMPETITIONS();
        m_MyCompetitionsTask.SetupParticipation(_CompetitionsData.m_Competitions.m_CompetitionsID, InputPassword);
        m_MyCompetitionsTask.Request();
        _Mode = Mode.Entry;
    }

    /// <summary>
    /// 脱退
    /// </summary>
    public void EventSecession()
    {
        // Leaving follows the same pattern: Secession runs once this request finishes without
        // error.
        m_MyCompetitionsTask = new SERVER_TASK_COMPETITIONS();
        m_MyCompetitionsTask.SetupSecession();
        m_MyCompetitionsTask.Request();
        _Mode = Mode.Secession;
    }

}
