/*===========================================================================*/
/** リワードボードリセット
 */
/*===========================================================================*/
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Popup that asks the player to spend energy to reset the reward board before a battle. Call Setup
/// first. Click_Reset opens a yes/no confirmation. Setup_Reset checks the energy balance and sends
/// the reset request. Update polls that request, and when it succeeds Click_Start runs the stored
/// start action.
/// </summary>
public class Menu_RewardRestWindow : Menu_PopupWindowBase
{
    [SerializeField]
    MessageLabel m_Text_Main;

    [SerializeField]
    Text m_Text_UseEnagy;

    [SerializeField]
    Text m_Text_HaveEnagy;

    [SerializeField]
    GameObject m_Btn_Energy;




    /*---------------------------------------------------------------------------*/
    /** 初期化
     */
    public void Setup( eBattleType battleType, Action startAct )
    {
        m_BattleType = battleType;
        m_StartAction = startAct;

        T_USER_DATA userData = AppManager.GameData.GetUserData();

        // m_Energy is the energy cost of one reset, read from config. Click_Reset shows it in the
        // confirmation text, and Setup_Reset compares it with the player's balance.
        m_Energy = AppConfig.BATTLE_REWARD_RESET();

        int userEnagy = userData.GetHaveItemNum( ITEM_ID.ENERGY );


        // The main message is filled with the configured reward limit, and the two labels below
        // show the cost and the current balance as "x" plus the number.
        m_Text_Main.SetLabelValue( AppConfig.BATTLE_REWARD_LIMIT() );

        m_Text_UseEnagy.text = "x" + m_Energy.ToString();

        m_Text_HaveEnagy.text = "x" + userEnagy.ToString();

        // Every Setup makes the energy button clickable again and paints the button, its "icon"
        // child and its "text" child white. Find returns null if a child with that name is absent,
        // and the GetComponent call on it would then throw.
        Color endColor = Color.white;
        m_Btn_Energy.GetComponent<Image>().raycastTarget = true;
        m_Btn_Energy.GetComponent<Image>().color = endColor;
        m_Btn_Energy.transform.Find( "icon" ).GetComponent<Image>().color = endColor;
        m_Btn_Energy.transform.Find( "text" ).GetComponent<Text>().color = endColor;
    }




    /*===========================================================================*/
    /** 毎フレーム呼ばれます
        ここが更新の基本となる部分です
     */
    void Update()
    {
        // 終了通信待ち
        {
            // Runs only while a reset request is pending. m_ServerTask is cleared before
            // Click_Start, so the start action runs once per successful request and Setup_Reset
            // can send a new request later.
            if ( m_ServerTask != null && m_ServerTask.IsStateOK() == true )
            {
                m_ServerTask = null;
                Click_Start();
            }
        }
    }




    /*---------------------------------------------------------------------------*/
    /** バトル開始(リセット後)のボタンが押されました
     */
    public void Click_Start()
    {
        // With no start action stored, a successful reset only clears the pending request.
        if ( m_StartAction != null ) m_StartAction();
    }




    /*---------------------------------------------------------------------------*/
    /** バトル開始(リセット前)のボタンが押されました
     */
    public void Click_Reset()
    {
        GameObject wkObj = Scene_MenuCube.Instance.PopupCreate( "Menu_MessagePopup" );
        wkObj.name = "Menu_MessagePopup";
        Menu_MessagePopup win = wkObj.GetComponent<Menu_MessagePopup>();
        // Setup_Reset is registered as the popup's callback, so the energy check and the server
        // request run only from the confirmation popup, not directly from this click.
        win.SetFunc( Setup_Reset, true );
        win.AddMessage( string.Format( M_MESSAGE_MULTI_DICT.GetText( "mesCstatus_Reset_Use_Enegy" ), m_Energy.ToString() ) );
        win.SetMode( Menu_MessagePopup.eMode.YES_NO );
    }




    /*---------------------------------------------------------------------------*/
    /** リワードボードのリセットを開始します
     */
    void Setup_Reset()
    {
        int userEnagy = AppManager.GameData.GetUserData().GetHaveItemNum( ITEM_ID.ENERGY );
        // On a shortage, the missing amount goes to the lack-warning window and no request is
        // sent. Example: cost 3 and balance 1 open the warning with 2 energy.
        if ( userEnagy < m_Energy )
        {
            T_ITEM item = new T_ITEM();
            item.m_ItemID = (int)ITEM_ID.ENERGY;
            item.m_Num    = m_Energy - userEnagy;
            Scene_MenuCube.Instance.PopupCreate( "Menu_LackWarningWindow" ).GetComponent<Menu_LackWarningWindow>().SetupSearchItem( item );
            return;
        }

        // Skips a duplicate request while one is still pending. Input is masked before the request
        // is sent.
        if ( m_ServerTask == null )
        {
            MaskBlock( true );

            m_ServerTask = new SERVER_TASK_RESET();
            m_ServerTask.Request();
        }
        return;
    }



    /*---------------------------------------------------------------------------*/
    eBattleType  m_BattleType;
    /// <summary>
    /// Non-null only from Setup_Reset's request until Update sees it succeed.
    /// </summary>
    SERVER_TASK_RESET  m_ServerTask;
    int m_Energy;
    Action m_StartAction;
}
