/*
 * Shows one recommended competition entry. Setup fills in the name, the player limit, a clock text
 * and the emblem from a COMPETITIONS_DATA. After that, UpdateTime runs each frame as a small state
 * machine that compares the app clock with the competition's start and end strings. Before the
 * start it shows the pre-season guide with a countdown to the start; during the competition it
 * shows the in-season guide with a countdown to the end; after the end it hides every guide and
 * stops updating text. Setup must run before the first Update, because the countdown Text is only
 * found there. Tapping the entry opens an information popup bound to the owning competitions
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu_RecommendedContent : MonoBehaviour
{
    [SerializeField] private Text _CompeNameText = null;
    [SerializeField] private Text _PlayerNum = null;
    [SerializeField] private Text _LimitTimeText = null;
    [SerializeField] private Menu_EmblemContent _EmblemContent = null;
    /// <summary>
    /// Guide objects are used by position: index 0 is the before-start guide, index 1 the running
    /// guide, and index 2 holds the countdown Text.
    /// </summary>
    [SerializeField] private List<GameObject> _SeasonGuideList = null;
    /// <summary>
    /// Found inside guide index 2 during Setup, and null until then.
    /// </summary>
    private Text _SeasonTimerText = null;

    /// <summary>
    /// Start and Update keep polling the clock; EndSetup and End are resting states that do nothing
    /// further.
    /// </summary>
    private enum Mode
    {
        Start = 0,
        Update,
        EndSetup,
        End
    }
    private Mode _Mode = Mode.Start;

    private COMPETITIONS_DATA _CompetitionsData = new COMPETITIONS_DATA();

    private Menu_GameCompetitions_window _competitionsWindow;
    private GameObject _infomationWindow = null;

    void Start()
    {
        _Mode = Mode.Start;
    }

    void Update ()
    {
        UpdateTime();
	}

    private void UpdateTime()
    {
        switch (_Mode)
        {
            case Mode.Start:
                // Inside the start/end window, the mode switches to Update once and only the
                // running guide stays visible; Update then refreshes the countdown.
                if (AppDateTime.CheckInTime_FromString(_CompetitionsData.m_Competitions.m_StartDatetime, _CompetitionsData.m_Competitions.m_EndDatetime))
                {
                    _Mode = Mode.Update;
                    foreach (var obj in _SeasonGuideList)
                    {
                        obj.SetActive(false);
                    }
                    _SeasonGuideList[1].SetActive(true);
                    _SeasonTimerText.gameObject.SetActive(true);
                }
                else
                {
                    // Being outside the window but before the end means the competition has not
                    // started yet. The mode stays Start, so this branch runs again every frame
                    // with a countdown to the start time.
                    DateTime pEndDate = DateTime.Parse(_CompetitionsData.m_Competitions.m_EndDatetime);
                    if (AppDateTime.GetNow() < pEndDate)
                    {
                        _SeasonGuideList[0].SetActive(true);
                        _SeasonTimerText.text = Menu_GameCompetitions_window.GetRemainTime(_CompetitionsData.m_Competitions.m_StartDatetime);
                    }
                    else
                    {
                        foreach (var obj in _SeasonGuideList)
                        {
                            obj.SetActive(false);
                        }
                        _Mode = Mode.EndSetup;
                    }
                }
                break;
            case Mode.Update:
                // Once the end has passed, every guide is hidden and the mode moves on, so no
                // further text updates happen.
                if (AppDateTime.CheckInTime_FromString(_CompetitionsData.m_Competitions.m_StartDatetime, _CompetitionsData.m_Competitions.m_EndDatetime))
                {
                    _SeasonGuideList[1].SetActive(true);
                    _SeasonTimerText.text = Menu_GameCompetitions_window.GetRemainTime(_CompetitionsData.m_Competitions.m_EndDatetime);
                }
                else
                {
                    foreach (var obj in _SeasonGuideList)
                    {
                        obj.SetActive(false);
                    }
                    _Mode = Mode.EndSetup;
                }
                break;
            case Mode.EndSetup:
                break;
            case Mode.End:
                break;
        }
    }

    public void Setup(Menu_GameCompetitions_window compeWindow , COMPETITIONS_DATA data)
    {
        _competitionsWindow = compeWindow;
        _CompetitionsData = data;
        _CompeNameText.text = _CompetitionsData.m_UserProfile.m_DisplayName;
        _PlayerNum.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Userlimit_u"), _CompetitionsData.m_Competitions.m_MaxPlayerNum);
        DateTime startDate = DateTime.Parse(_CompetitionsData.m_Competitions.m_StartDatetime);
        // Subtracting the start's time of day from the end gives the clock text. For example, a
        // start of 10:30 and an end of 18:00 display as 07:30.
        DateTime endDate = DateTime.Parse(_CompetitionsData.m_Competitions.m_EndDatetime) - startDate.TimeOfDay;
        _LimitTimeText.text = endDate.ToString("HH:mm");


        foreach (var obj in _SeasonGuideList)
        {
            obj.SetActive(false);
        }
        // Every guide is hidden first; then the countdown Text in guide 2 is looked up and its own
        // object is switched back on.
        _SeasonTimerText = Util.GetComponentFirst<Text>(_SeasonGuideList[2]);
        _SeasonTimerText.gameObject.SetActive(true);

        _EmblemContent.Setup(_CompetitionsData.m_UserProfile);
    }

    public void ClickEntry()
    {
        // Only one information popup is kept per entry. Under Unity's object equality a destroyed
        // popup compares equal to null, so the entry can open it again after it closes.
        if (_infomationWindow != null)
        {
            return;
        }

        _infomationWindow = Scene_MenuCube.Instance.PopupCreate("Menu_GameCompetitions_information_window");
        _infomationWindow.GetComponent<Menu_GameCompetitions_information_window>().Setup(_CompetitionsData, _competitionsWindow , false);
    }
}
