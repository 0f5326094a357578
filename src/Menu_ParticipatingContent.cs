/*
 * Fills one row of a competition participant list and lets the player open that participant's
 * profile or spectate their current match. Setup must run first. It stores the participant record
 * and draws the rank, name, win points and emblem. It also decides once whether watching is
 * allowed and caches that in _isWatch. ClickProfile and ClickWatch both read the stored
 * participant, and ClickWatch does nothing unless Setup marked the row watchable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_ParticipatingContent : MonoBehaviour
{
    [SerializeField]
    private GameObject _rankIcon;
    [SerializeField]
    private Text _TextRank;
    [SerializeField]
    private Text _TextName;
    [SerializeField]
    private Text _TextWinPoint;
    [SerializeField]
    private Menu_EmblemContent _EmblemContent;
    [SerializeField]
    private GameObject _WatchButton;


    /// <summary>
    /// Participant record from the row data; when it is null, the name, points and emblem are left
    /// untouched and the row is never watchable.
    /// </summary>
    private COMPE_PARTICIPANT _compeParticipant = null;
    private bool _isWatch = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    //-------------------------------------------------------------

    public void Setup(Menu_GameCompetitions_window compeWindow, SCROLL_COMPETITIONS_DATA data)
    {
        this._compeParticipant = data.m_ParticipantData;


        //順位アイコン
        if (1 <= data.m_Rank && data.m_Rank <= 3)
        {
            // Ranks 1 to 3 map to icon indexes 0 to 2. Any other rank hides the icon, while the
            // rank number below is still written.
            int index = data.m_Rank - 1;
            this._rankIcon.GetComponent<Image_Change>().ChangeIndex(index);
            this._rankIcon.SetActive(true);
        }
        else
        {
            this._rankIcon.SetActive(false);
        }

        this._TextRank.text = data.m_Rank.ToString();


        //部隊情報
        if ( this._compeParticipant != null)
        {
            this._TextName.text = this._compeParticipant.m_UserProfile.m_DisplayName;
            this._TextWinPoint.text = this._compeParticipant.m_CompeParticipant.m_WinPoint.ToString();
            this._EmblemContent.Setup(this._compeParticipant.m_UserProfile);

        }




        //「見る」ボタン
        this._isWatch = false;
        // Watching needs a competition-type battle with a room name, and a battle time span under
        // 2 once cut to whole minutes: 1.9 minutes becomes 1 and passes, 2.5 becomes 2 and fails.
        if (this._compeParticipant != null
            && this._compeParticipant.m_BattleType == (int)eBattleType.COMPE
            && !string.IsNullOrEmpty(this._compeParticipant.m_BattleRoom))
        {

            if ((int)AppDateTime.GetTimeSpan_FromString(this._compeParticipant.m_BattleDatetime).TotalMinutes < 2)
            {
                this._isWatch = true;
            }
        }

        // Only the unwatchable case changes the button: it is greyed and stops taking raycasts, so
        // taps on its image are not picked up.
        if (this._isWatch == false)
        {
            this._WatchButton.GetComponent<Image>().color = Color.gray;
            this._WatchButton.GetComponent<Image>().raycastTarget = false;
            Util.GetComponentFirst<Text>(this._WatchButton).color = Color.gray;
        }




    }

    public void ClickProfile()
    {
        Scene_MenuCube sceneMenuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        sceneMenuCube.PopProfileUserId(this._compeParticipant.m_CompeParticipant.m_UserID);
    }



    public void ClickWatch()
    {
        if(this._isWatch == false)
        {
            return;
        }

        string battleRoom = this._compeParticipant.m_BattleRoom;


        // Pushes the competitions window name onto the menu scene's boot menu before the battle
        // room and watching globals are set for the scene change.
        SingletonSceneBase<Scene_MenuCube>.Instance.PushBootMenu("Pop:Menu_GameCompetitions_window");

        AppManager.GameData.SetBattleRoomType(eBattleType.TOURNAMENT);
        AppManager.GameData.GetBattleRoom().m_RoomName = battleRoom;

        //観戦モード
        int len_room = battleRoom.Length;
        // The last 8 characters of the room name are read as an integer. When they equal the
        // watched user's ID, the view is not reversed; otherwise m_WatchingReverse is set.
        int pos_first = int.Parse(battleRoom.Substring(len_room - 8));
        AppGlobalParam.m_WatchingMode = true;
        AppGlobalParam.m_WatchingUserID = this._compeParticipant.m_CompeParticipant.m_UserID;
        AppGlobalParam.m_WatchingReverse = !(pos_first == AppGlobalParam.m_WatchingUserID);


        // The scene change comes last, after every watching global has been set.
        SingletonMonoBehaviour<AppManager>.Instance.ChangeScene("Matching", false);

    }

}
