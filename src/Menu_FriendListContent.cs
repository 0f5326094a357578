/*
 * Draws one row of the friend list for a single FRIEND_DATA entry and sends that row's friend
 * actions to the server. Create instantiates the row and parents it. Setup then stores the group
 * and the data and calls Reflash. Reflash picks one of the per-status button nodes from the friend
 * status, fills in the name, rank icon and game-state text, and sets up that node's buttons. Each
 * click handler starts a SERVER_TASK_FRIEND_CTRL request, changes the local data straight away
 * and, for status changes, hands the data back to the group through MoveFriendData. Update polls
 * that task and runs Setup again once it reports OK.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



/**
 *  フレンドリストのContent.
 */
public class Menu_FriendListContent : MonoBehaviour
{
    // ---------------------------------------------------- 
    // protected.

    private enum eNode {
        /// <summary>
        /// Each value indexes m_Node_List, so the inspector array has to list the nodes in this
        /// order; NUM is one past the last state and stands for "no node".
        /// </summary>
        FRIEND,
        APPLYING,
        PENDING,
        STANDBY,
        NUM,
    }

    /// <summary>
    /// The array is sized NUM by default, so it holds one button node per friend state.
    /// </summary>
    [SerializeField]
    private GameObject[] m_Node_List = new GameObject[ (int)eNode.NUM ];

    [SerializeField]
    private GameObject m_Node_User;

    [SerializeField]
    private GameObject m_Node_State;

    /// <summary>
    /// NUM here means no status node is shown, as happens for the player's own row.
    /// </summary>
    private eNode m_NodeType = eNode.NUM;

    private Menu_FriendGroup_Base m_GroupRoot;
    private FRIEND_DATA m_FriendData;
    /// <summary>
    /// Holds the pending server request, if any; Update watches it and sets it back to null once it
    /// reports OK.
    /// </summary>
    private SERVER_TASK_FRIEND_CTRL m_Task;

    // ----------------------------------------------------
    // public.

    public static Menu_FriendListContent Create( Menu_FriendGroup_Base groupRoot , GameObject rootObject ) {
        // Only instantiates and parents the prefab; Setup must run before Reflash, which reads
        // m_GroupRoot and m_FriendData.
        Menu_FriendListContent _this = AppManager.Resource.Global_Prefab( "Menu_FriendListContent" ).GetComponent<Menu_FriendListContent>();
        Util.SetParentAndLayer( _this.gameObject , rootObject );
        return _this;
    }

    public FRIEND_DATA GetFriendData() {
        return m_FriendData;
    }

    public void Setup( Menu_FriendGroup_Base groupRoot , FRIEND_DATA friendData ) {
        m_GroupRoot = groupRoot;
        m_FriendData = friendData;

        Reflash();
    }

    public void Reflash() {
        // The node type is reset first, so a status the switch does not handle leaves NUM and
        // every node hidden.
        m_NodeType = eNode.NUM;

        // 自分である.
        if( m_GroupRoot.GetFriendWindow().IsMyUser( m_FriendData.m_T_USER_PROFILE.m_UserID ) ) {
            // The player's own row gets no action node: NUM matches none of the four node indices,
            // so the loop below hides all of them.
            m_NodeType = eNode.NUM;

        }
        else {
            // Each case records the node type and then runs the setup for that node's buttons,
            // before the activation loop below turns the node on.
            switch( m_FriendData.m_T_FRIEND.m_Status ) {
                // フレンドではない.
                case T_FRIEND.eStatus.NONE:
                    m_NodeType = eNode.STANDBY;
                    SetupNode_Stanbay( m_Node_List[ (int)m_NodeType ] );
                    break;
                // フレンド申請されている.
                case T_FRIEND.eStatus.PENDING:
                    m_NodeType = eNode.PENDING;
                    SetupNode_Pending( m_Node_List[ (int)m_NodeType ] );
                    break;
                // フレンド申請中.
                case T_FRIEND.eStatus.APPLYING:
                    m_NodeType = eNode.APPLYING;
                    SetupNode_Applying( m_Node_List[ (int)m_NodeType ] );
                    break;
                // フレンドである.
                case T_FRIEND.eStatus.FRIEND:
                    m_NodeType = eNode.FRIEND;
                    SetupNode_Friend( m_Node_List[ (int)m_NodeType ] );
                    break;
            }
        }

        // 有効ノードの切り替え.
        for( int i=0 ; i<m_Node_List.Length ; i++ ) {
            // Exactly one node ends up active, the one whose index equals m_NodeType; when
            // m_NodeType is NUM, none is.
            if( i == (int)m_NodeType ) {
                m_Node_List[ i ].SetActive( true );
            }
            else {
                m_Node_List[ i ].SetActive( false );
            }
        }

        // ユーザ名        
        m_Node_User.transform.Find( "usrname_text" ).GetComponent<Text>().text = m_FriendData.m_T_USER_PROFILE.m_DisplayName;
        // The rank icon is taken from the ARENA_RANK atlas using m_ArenaRank as the sprite key.
        m_Node_User.transform.Find( "icon_rank" ).GetComponent<Image>().sprite = AppManager.Resource.GetResAtlasSpr( eAtlas.ARENA_RANK , m_FriendData.m_ArenaRank );

        // ゲーム状況.
        int gameState = m_FriendData.m_GameState;

        // 切断常態かつ時間外.
        if( m_NodeType == eNode.FRIEND && gameState == T_USER_PROFILE.GAME_STATE_DICONNECT && m_FriendData.IsComebackTime() ) {
            // 呼び戻し不可.
            if( m_FriendData.m_T_FRIEND.m_Comeback == 0 ) {
                // 10 and 11 are codes local to this method; they only choose the message in the
                // switch below and are never stored back into m_FriendData.
                gameState = 10;
            }
            // 呼び戻し可.
            else {
                gameState = 11;
            }
        }
        // 観戦待ち中.
        else if( gameState == T_USER_PROFILE.GAME_STATE_WAIT && m_FriendData.IsWatch() ) {
            // The disconnect branch is checked first, so code 2 is used only when that branch did
            // not apply.
            gameState = 2;
        }

        // Only DICONNECT shows the last-login time, built from m_GameDatetime.
        switch( gameState ) {
            case T_USER_PROFILE.GAME_STATE_DICONNECT:
                m_Node_State.transform.Find( "text" ).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "timeCom_Title_LastLogin" ) + AppDateTime.GetBeforeStringL_FromString( m_FriendData.m_GameDatetime );
                break;
            // default shares the WAIT branch, so any state not listed here shows the same text as
            // waiting.
            default:
            case T_USER_PROFILE.GAME_STATE_WAIT:
                m_Node_State.transform.Find( "text" ).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "mesFriend_List_02_04" );
                break;
            case 2:
                m_Node_State.transform.Find( "text" ).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "mesFriend_List_02_05" );
                break;
            case T_USER_PROFILE.GAME_STATE_BATTLE:
                m_Node_State.transform.Find( "text" ).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "mesFriend_List_02_06" );
                break;
            case 10:
                m_Node_State.transform.Find( "text" ).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "mesFriend_List_02_07" );
                break;
            case 11:
                m_Node_State.transform.Find( "text" ).GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "mesFriend_List_02_08" );
                break;
        }
    }

    /**
     *  ノード：フレンド申請可能.
     */
    private void SetupNode_Stanbay( GameObject nodeRoot ) {
        // The apply button is disabled while IsWakuMax reports true.
        Util.SetBtnEnable( nodeRoot.transform.Find( "btn_ok" ).gameObject , !AppManager.GameData.GetUserData().m_FRIEND_INFO.IsWakuMax() );
    }

    /**
     *  ノード：申請されている.
     */
    private void SetupNode_Pending( GameObject nodeRoot ) {
        // Here only the OK button's image child is passed to SetBtnEnable.
        Util.SetBtnEnable( nodeRoot.transform.Find( "btn_ok/btn_img" ).gameObject , !AppManager.GameData.GetUserData().m_FRIEND_INFO.IsWakuMax() );
    }

    /**
     *  ノード：申請中.
     */
    private void SetupNode_Applying( GameObject nodeRoot ) {

    }

    /**
     *  ノード：フレンドである.
     */
    private void SetupNode_Friend( GameObject nodeRoot ) {
        GameObject heart = nodeRoot.transform.Find( "friendship/node_heart" ).gameObject;
        GameObject favorite = nodeRoot.transform.Find( "favorite/Image" ).gameObject;

        // 友好度の表示.
        int itimacy = m_FriendData.m_T_FRIEND.m_Itimacy / 15;
        // Hearts are shown with integer division by 15. For example, an m_Itimacy of 47 gives 3,
        // so children 0 to 2 are shown and the rest are hidden.
        for( int i=0 ; i<heart.transform.childCount ; i++ ) {
            heart.transform.GetChild( i ).gameObject.SetActive( i < itimacy );
        } 

        // お気に入りの表示.
        if( m_FriendData.m_T_FRIEND.m_Favorite != T_FRIEND.FAVORITE_OFF ) {
            // The star is shown for any value other than FAVORITE_OFF.
            favorite.SetActive( true );
        }
        else {
            favorite.SetActive( false );
        }
    }

    // 監視用.
    void Update() {
        // When the request reports OK, the row is rebuilt from the same, already changed,
        // m_FriendData.
        if( m_Task != null && m_Task.IsStateOK() ) {
            Setup( m_GroupRoot , m_FriendData );
            m_Task = null;
        }
    }

    /**
     *  プロフィールボタンの押下.
     */
    public void Click_Profile() {
        AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

        // ユーザのプロフィールを開く.
        SingletonSceneBase<Scene_MenuCube>.Instance.PopProfileUserId( m_FriendData.m_T_USER_PROFILE.m_UserID , null );
    }

    /**
     *  サブメニュー表示.
     */
    public void Click_SubMenu() {
        AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
        // Passes this row to the submenu, which can read the entry back through GetFriendData.
        m_GroupRoot.GetFriendWindow().GetComponentPopSubMenu().Open_Friend( this );
    }

    /**
     *  お気に入りのボタン押下.
     */
    public void Click_Friend_Favorite() {
        // Toggles the favorite between FAVORITE_OFF and FAVORITE_ON. Any value other than OFF
        // counts as on and becomes OFF.
        int favorite = m_FriendData.m_T_FRIEND.m_Favorite;

        if( favorite == T_FRIEND.FAVORITE_OFF ) {
            favorite = T_FRIEND.FAVORITE_ON;

            AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
        }
        else {
            favorite = T_FRIEND.FAVORITE_OFF;

            AppManager.Audio.PlaySE( eResSE.SE_CANCEL );
        }

        // お気に入りの設定.
        m_Task = new SERVER_TASK_FRIEND_CTRL();
        // The local value is written right after the request is sent. The star is redrawn only
        // when Update sees the task report OK.
        m_Task.RequestFavorite( m_FriendData.m_T_USER_PROFILE.m_UserID , favorite );
        m_FriendData.m_T_FRIEND.m_Favorite = favorite;
    }

    /**
     *  フレンドからはずすボタン押下.
     */
    public void Click_Friend_Release() {
        AppManager.Audio.PlaySE( eResSE.SE_CANCEL );

        // フレンドからはずす
        m_Task = new SERVER_TASK_FRIEND_CTRL();
        m_Task.RequestPop( m_FriendData.m_T_USER_PROFILE.m_UserID );
        // The status is changed locally before MoveFriendData, so the group receives the entry
        // already marked as not a friend.
        m_FriendData.m_T_FRIEND.m_Status = T_FRIEND.eStatus.NONE;
        m_GroupRoot.MoveFriendData( m_FriendData );
    }   
    
    /**
     *  申請キャンセルボタン押下.
     */
    public void Click_Applying_Cancel() {
        AppManager.Audio.PlaySE( eResSE.SE_CANCEL );

        // フレンド申請のキャンセル
        m_Task = new SERVER_TASK_FRIEND_CTRL();
        m_Task.RequestPop( m_FriendData.m_T_USER_PROFILE.m_UserID );
        m_FriendData.m_T_FRIEND.m_Status = T_FRIEND.eStatus.NONE;
        m_GroupRoot.MoveFriendData( m_FriendData );
    }    

    /**
     *  フレンド申請OKボタン押下.
     */
    public void Click_Pending_OK() {
        AppManager.Audio.PlaySE( eResSE.SE_OK );

        // The OK sound plays even when IsWakuMax is true; in that case no request is sent and the
        // row stays as it is.
        if( AppManager.GameData.GetUserData().m_FRIEND_INFO.IsWakuMax() == false ) {
            // フレンド申請のOK.
            m_Task = new SERVER_TASK_FRIEND_CTRL();
            m_Task.RequestPush( m_FriendData.m_T_USER_PROFILE.m_UserID );
            m_FriendData.m_T_FRIEND.m_Status = T_FRIEND.eStatus.FRIEND;
            m_GroupRoot.MoveFriendData( m_FriendData );
        }
    }

    /**
     *  フレンド申請NGボタン押下.
     */
    public void Click_Pending_NG() {
        AppManager.Audio.PlaySE( eResSE.SE_CANCEL );

        // フレンド申請のキャンセル
        m_Task = new SERVER_TASK_FRIEND_CTRL();
        m_Task.RequestPop( m_FriendData.m_T_USER_PROFILE.m_UserID );
        m_FriendData.m_T_FRIEND.m_Status = T_FRIEND.eStatus.NONE;
        m_GroupRoot.MoveFriendData( m_FriendData );
    }

    /**
     *  申請ボタン押下.
     */
    public void Click_Standby_Applying() {
        AppManager.Audio.PlaySE( eResSE.SE_OK );

        // Uses the same IsWakuMax check as Click_Pending_OK. On success the entry is marked
        // APPLYING locally and handed to the group.
        if( AppManager.GameData.GetUserData().m_FRIEND_INFO.IsWakuMax() == false ) {
            // フレンド申請
            m_Task = new SERVER_TASK_FRIEND_CTRL();
            m_Task.RequestPush( m_FriendData.m_T_USER_PROFILE.m_UserID );
            m_FriendData.m_T_FRIEND.m_Status = T_FRIEND.eStatus.APPLYING;
            m_GroupRoot.MoveFriendData( m_FriendData );
        }
    }
}
