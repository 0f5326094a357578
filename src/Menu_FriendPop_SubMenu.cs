/*
 * Builds and runs a pop-up list of actions for one friend or timeline user. Open_TimeLine or
 * Open_Friend picks an action list based on how that user relates to the player. Open stores the
 * list with the friend data, rebuilds one button per action from a hidden template, disables the
 * actions whose conditions fail, and then plays the window animation. Click_Btn maps a pressed
 * button back to its action through the button's name. Most actions ask for confirmation first,
 * and their callbacks send the request and close the window.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

/// <summary>
/// サブメニュー.
/// </summary>
public class Menu_FriendPop_SubMenu : MonoBehaviour {

    //=========================================================================
    /// <summary>
    /// サブメニューリスト.
    /// </summary>
    private enum eSubMenu : int {
        /// <summary>
        /// The numeric values are used as button names and inside message keys, so reordering the
        /// members changes both lookups.
        /// </summary>
        NONE = 0,       /** 未定義. */

        MENU,           /** メニュー. */

        BATTLE,         /** 対戦依頼. */
        WATCH,          /** 対戦観戦. */
        TOURNAMENT,     /** 大会エントリー. */
        PROFILE,        /** 他人のプロフ. */

        // フレで使用されるサブメニュー.
        CHAT,           /** チャット. */
        FRIEND_POP,     /** フレンド解除. */
        COMEBACK_REQ,   /** 復帰依頼. */
    }


    /// <summary>
    /// Owning friend window; it supplies the confirm dialogs, the chat pop-up, the list and
    /// timeline groups, and the battle and watch calls.
    /// </summary>
    [SerializeField] private Menu_FriendWindow m_MenuFriendWindow;
    /// <summary>
    /// Animated frame whose height MenuSetup fits to the buttons; Open restarts it and Click_Close
    /// closes it.
    /// </summary>
    [SerializeField] private PresetAnimWindow m_PresetAnimWindow;

    /// <summary>
    /// Hidden prototype button; its parent holds the generated buttons, which GetBtn_Find searches
    /// by name.
    /// </summary>
    [SerializeField] private GameObject m_BtnTemplate;

    /// <summary>
    /// Set only by Open_Friend and null when opened from the timeline; PopFriend uses this to
    /// choose how to release the friend.
    /// </summary>
    private Menu_FriendListContent m_FriendListContent;
    /// <summary>
    /// User the menu was opened for, read by every click handler.
    /// </summary>
    private FRIEND_DATA m_FriendData;
    private eSubMenu[] m_MenuList;
    //=========================================================================
    /// <summary>
    /// 初期化.
    /// </summary>
    public void Setup() {}
    /// <summary>
    /// メニュー初期化.
    /// </summary>
    private void MenuSetup( eSubMenu[] menuList ) {
        RectTransform form = m_PresetAnimWindow.GetComponent<RectTransform>();
        Vector2 size = form.sizeDelta;

        // Removes every button left from an earlier opening except the template itself, then
        // clones the template once for each shown action.
        foreach( Transform item in m_BtnTemplate.transform.parent ) {
            if( item != m_BtnTemplate.transform ) { GameObject.Destroy( item.gameObject ); }
        }
        // Counts only the buttons actually created, so a skipped entry leaves no gap: the y
        // positions go 0, -115, -230 and so on.
        int index = 0;
        for( int i=0; i<menuList.Length; i++ ) {
            // TOURNAMENT is left out while competitions are closed; the later SetBtn_Disable in
            // Open then finds no button and does nothing.
            if( (menuList[i] == eSubMenu.TOURNAMENT)&&(AppGlobalParam.m_IsOpenCompetitions == false) ) { continue; }
            GameObject copy = Util.CreateInstance( m_BtnTemplate );
            // The name is the action's number (PROFILE becomes "5"), which GetBtn_Find and
            // Click_Btn rely on.
            copy.name = ( (int)menuList[i] ).ToString();
            copy.transform.SetParent( m_BtnTemplate.transform.parent, false );
            copy.transform.SetSiblingIndex( index );
            copy.transform.localPosition = new Vector3( 0.0f, -115.0f*index, 0.0f );
            copy.SetActive( true );

            // The key uses the same number in two digits (CHAT gives "mesFriend_Com_SubMenu_06"),
            // and the user's display name fills the text's {0}.
            Util.GetComponentFirst<Text>( copy ).text = string.Format( M_MESSAGE_MULTI_DICT.GetText( string.Format( "mesFriend_Com_SubMenu_{0:D2}", (int)menuList[i] ) ), m_FriendData.m_T_USER_PROFILE.m_DisplayName );

            int image_index = 0;
            // Only the friend-release button uses the second image.
            if( menuList[i] == eSubMenu.FRIEND_POP ) { image_index = 1; }
            Util.GetComponentFirst<Image_Change>( copy ).ChangeIndex( image_index );

            index++;
        }
        m_BtnTemplate.SetActive ( false );

        // Height is 320 for one button plus 115 for each extra one; seven buttons give 320 + 115 ×
        // 6 = 1010.
        size.y = 320 + 115 * (index-1);
        form.sizeDelta = size;
    }
    /// <summary>
    /// サブメニューを開く.
    /// </summary>
    private void Open( FRIEND_DATA friendData, eSubMenu[] menuList ) {
        // Both fields are stored before MenuSetup because the button labels read m_FriendData.
        m_MenuList = menuList;
        m_FriendData = friendData;
        this.MenuSetup( this.m_MenuList );

        this.gameObject.SetActive( true );
        this.m_PresetAnimWindow.SetRoot( this.gameObject );
        this.m_PresetAnimWindow.ReStart();

        // Must run after MenuSetup, since SetBtn_Disable and GetBtn_Find look up the newly made
        // buttons by name; PROFILE has no case and stays enabled.
        for( int i=0; i<menuList.Length; i++ ) {
            eSubMenu subMenu = menuList[i];

            switch( subMenu ) {
            // BATTLE stays usable only when a request can be made, a friend record exists and
            // IsWatch is false; its chance signal is then switched on. Because WATCH needs IsWatch
            // true, at most one of the two is enabled.
            case eSubMenu.BATTLE:
                if ( AppManager.UserData.m_T_REQUEST_BATTLE.IsRequest() == false ) {
                    SetBtn_Disable( menuList[i] );
                } else if( (friendData.m_T_FRIEND == null) || (friendData.IsWatch() == true) ) {
                    SetBtn_Disable( menuList[i] );
                } else {
                    Transform target = GetBtn_Find( menuList[i] );
                    if( target != null ) {
                        Util.GetComponentFirst<Menu_ChanceSignal>( target.gameObject ).SetEnable( true );
                    }
                }
                continue;
            case eSubMenu.WATCH:
                if ( (friendData.m_T_FRIEND == null) || (friendData.IsWatch() == false) ) { SetBtn_Disable( menuList[i] ); }
                continue;
            case eSubMenu.TOURNAMENT:
                // Enabled only when the friend's competition id is above zero.
                if ( friendData.m_TournamentData.m_CompetitionsID > 0 ) { continue; }
                SetBtn_Disable( menuList[i] );
                continue;
            case eSubMenu.CHAT:
            case eSubMenu.FRIEND_POP:
                // Chat and release both require an accepted friendship.
                if( ( friendData.m_T_FRIEND != null ) && (friendData.m_T_FRIEND.m_Status == T_FRIEND.eStatus.FRIEND) ) { continue; }
                SetBtn_Disable( menuList[i] );
                continue;
            case eSubMenu.COMEBACK_REQ:
                // Disabled outside the comeback period, or once m_Comeback is nonzero, which
                // PopComeback sets to 1. COMEBACK_REQ appears only in Open_Friend's friend list,
                // where m_T_FRIEND is non-null.
                if( friendData.IsComebackTime() == false ) {
                    SetBtn_Disable( menuList[i] );
                } else if( friendData.m_T_FRIEND.m_Comeback != 0 ) {
                    SetBtn_Disable( menuList[i] );
                }
                continue;
            }
        }
    }
    /// <summary>
    /// Opens from a timeline entry: only PROFILE for the player's own entry, otherwise six actions
    /// that Open then checks. m_FriendListContent is cleared, so PopFriend sends the release
    /// request itself.
    /// </summary>
    public void Open_TimeLine( FRIEND_DATA friendData ) {
        m_FriendListContent = null;
        if( friendData.m_T_USER_PROFILE.m_UserID == AppManager.GameData.GetUserData().m_UserID ) {
            eSubMenu[] menuList = new eSubMenu[] {
                eSubMenu.PROFILE,
            };
            Open( friendData, menuList );
        } else {
            eSubMenu[] menuList = new eSubMenu[] {
                eSubMenu.PROFILE,
                eSubMenu.BATTLE,
                eSubMenu.WATCH,
                eSubMenu.TOURNAMENT,
                eSubMenu.CHAT,
                eSubMenu.FRIEND_POP,
            };
            Open( friendData,menuList );
        }
    }
    /// <summary>
    /// Opens from a friend list row: only PROFILE for the player, all seven actions for an accepted
    /// friend, and PROFILE plus TOURNAMENT for anyone else.
    /// </summary>
    public void Open_Friend( Menu_FriendListContent content ) {
        m_FriendListContent = content;
        FRIEND_DATA friendData = m_FriendListContent.GetFriendData();
        if( friendData.m_T_USER_PROFILE.m_UserID == AppManager.GameData.GetUserData().m_UserID ) {
            eSubMenu[] menuList = new eSubMenu[] {
                eSubMenu.PROFILE,
            };
            Open( friendData, menuList );
        } else if( (friendData.m_T_FRIEND != null)&&(friendData.m_T_FRIEND.m_Status == T_FRIEND.eStatus.FRIEND) ) {
            eSubMenu[] menuList = new eSubMenu[] {
                eSubMenu.PROFILE,
                eSubMenu.CHAT,
                eSubMenu.BATTLE,
                eSubMenu.WATCH,
                eSubMenu.TOURNAMENT,
                eSubMenu.COMEBACK_REQ,
                eSubMenu.FRIEND_POP,
            };
            Open( friendData, menuList );
        } else {
            eSubMenu[] menuList = new eSubMenu[] {
                eSubMenu.PROFILE,
                eSubMenu.TOURNAMENT,
            };
            Open( friendData, menuList );
        }
    }
    /// <summary>
    /// ボタンの取得.
    /// </summary>
    private Transform GetBtn_Find( eSubMenu subMenu ) {
        Transform parent = m_BtnTemplate.transform.parent;
        string find_name = ( (int)subMenu ).ToString();
        // Returns null when that action has no button, for example TOURNAMENT skipped while
        // competitions are closed.
        return parent.Find ( find_name );
    }
    /// <summary>
    /// ボタンの無効化.
    /// </summary>
    private void SetBtn_Disable( eSubMenu subMenu ) {
        Transform target = GetBtn_Find( subMenu );
        if( target != null ) {
            Util.SetBtnEnable( target.gameObject, false );
        }
    }

    /// <summary>
    /// ボタン押下.
    /// </summary>
    public void Click_Btn( BaseEventData eventData ) {
        AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
        // The pressed object is a generated button, whose name holds the action number set in
        // MenuSetup.
        GameObject Button = ((PointerEventData)eventData).pointerPress;

        eSubMenu subMenu = (eSubMenu)int.Parse( Button.name );
        // PROFILE and unknown values close at once. BATTLE, WATCH, FRIEND_POP and COMEBACK_REQ
        // show a confirm dialog whose OK callback acts and then closes. TOURNAMENT and CHAT open
        // another window without closing here.
        switch( subMenu ) {
        case eSubMenu.PROFILE:
            SingletonSceneBase<Scene_MenuCube>.Instance.PopProfileUserId( m_FriendData.m_T_USER_PROFILE.m_UserID, null );
            this.Click_Close();
            break;
        case eSubMenu.BATTLE:
            m_MenuFriendWindow.Pop_OkCancel( PopBattle, string.Format( M_MESSAGE_MULTI_DICT.GetText( "mesFriend_Com_Confirm_01" ), m_FriendData.m_T_USER_PROFILE.m_DisplayName ) );
            break;
        case eSubMenu.WATCH:
            m_MenuFriendWindow.Pop_OkCancel( PopWatch, string.Format( M_MESSAGE_MULTI_DICT.GetText( "mesFriend_Com_Confirm_02" ), m_FriendData.m_T_USER_PROFILE.m_DisplayName ) );
            break;
        case eSubMenu.TOURNAMENT:
            this.EntryTournament( m_FriendData.m_TournamentData );
            break;
        case eSubMenu.FRIEND_POP:
            m_MenuFriendWindow.Pop_OkCancel( PopFriend, string.Format( M_MESSAGE_MULTI_DICT.GetText( "mesFriend_Com_Confirm_03" ), m_FriendData.m_T_USER_PROFILE.m_DisplayName ) );
            break;
        case eSubMenu.COMEBACK_REQ:
            m_MenuFriendWindow.Pop_OkCancel( PopComeback, string.Format( M_MESSAGE_MULTI_DICT.GetText( "mesFriend_Com_Confirm_04" ), m_FriendData.m_T_USER_PROFILE.m_DisplayName ) );
            break;
        case eSubMenu.CHAT:
            m_MenuFriendWindow.GetComponentPopChatMenu().Open( m_FriendData.m_T_USER_PROFILE.m_DisplayName, ChatMessage );
            break;

        default:
            this.Click_Close();
            break;
        }
    }
    /// <summary>
    /// 対戦依頼.
    /// </summary>
    private void PopBattle() {
        m_MenuFriendWindow.Call_RequestBattle( false, m_FriendData.m_T_FRIEND.m_ToUserID );
        this.Click_Close();
    }
    /// <summary>
    /// 対戦観戦.
    /// </summary>
    private void PopWatch() {
        m_MenuFriendWindow.GoWatch( m_FriendData.m_BattleRoom, m_FriendData.m_T_FRIEND.m_ToUserID );
        this.Click_Close();
    }
    /// <summary>
    /// フレンド解除.
    /// </summary>
    private void PopFriend() {
        // From the friend list, the row handles the release. From the timeline, the request is
        // sent here, and the local record is set to NONE and moved within the list group.
        if( m_FriendListContent != null ) {
            m_FriendListContent.Click_Friend_Release();
        } else {
            SERVER_TASK_FRIEND_CTRL task = new SERVER_TASK_FRIEND_CTRL();
            task.RequestPop( m_FriendData.m_T_USER_PROFILE.m_UserID );
            m_FriendData.m_T_FRIEND.m_Status = T_FRIEND.eStatus.NONE;
            m_MenuFriendWindow.GetComponentGroup_List().MoveFriendData( m_FriendData );
        }
        this.Click_Close();
    }
    /// <summary>
    /// 復帰依頼.
    /// </summary>
    private void PopComeback() {
        SERVER_TASK_FRIEND_COMEBACK task = new SERVER_TASK_FRIEND_COMEBACK();
        task.RequestRequest( m_FriendData.m_T_USER_PROFILE.m_UserID );
        // Marking the request locally makes Open disable COMEBACK_REQ next time; the row and the
        // timeline are then refreshed. m_FriendListContent is set here because only Open_Friend
        // offers this action.
        m_FriendData.m_T_FRIEND.m_Comeback = 1;
        m_FriendListContent.Reflash();
        m_MenuFriendWindow.GetComponentGroup_TimeLine().TaskReflash();
        this.Click_Close();
    }
    private void ChatMessage( int message ) {
        // message is the number picked in the chat menu, sent to this user through the timeline
        // group.
        m_MenuFriendWindow.GetComponentGroup_TimeLine().Send_ChatMessage( m_FriendData.m_T_USER_PROFILE.m_UserID, message );
        this.Click_Close();
    }
    //=========================================================================
    /// <summary>
    /// 閉じる.
    /// </summary>
    public void Click_Close() {
        this.m_PresetAnimWindow.ActiveClose( eResSE.SE_WIN_CLOSE );
    }


    //========================
    // 協力大会.
    private void EntryTournament( T_COMPETITIONS tournamentData ) {
        // Opens the competition information pop-up for the friend's competition; the sub-menu
        // itself stays open.
        Menu_GameCompetitions_information_window information = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate( "Menu_GameCompetitions_information_window" ).GetComponent<Menu_GameCompetitions_information_window>();
        information.Setup( tournamentData.m_CompetitionsID, m_MenuFriendWindow, true );
    }
}
