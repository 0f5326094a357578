/*
 * Shows a yes/no confirmation popup with a message, and runs the given action only when OK is
 * pressed. Open stores the action, sets the text and restarts the window animation. OK runs the
 * action and then closes with the OK sound. Cancel and close only close, each with its own sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/**
 *  確認.
 */
public class Menu_FriendPop_OkCancel : MonoBehaviour
{
    // ----------------------------------------------------
    // protected.

    [SerializeField]
    private PresetAnimWindow m_PresetAnimWindow;

    [SerializeField]
    private Text m_Text;

    private Menu_FriendListContent m_FriendListContent;
    private FRIEND_DATA m_FriendData;
    private System.Action m_OkAct;

    // ----------------------------------------------------

    public void Open( System.Action okAct , string message ) {
        m_OkAct = okAct;
        m_Text.text = message;

        this.gameObject.SetActive( true );

        m_PresetAnimWindow.SetRoot( this.gameObject );
        m_PresetAnimWindow.ReStart();
    }

    /**
     *  OKボタン押下.
     */
    public void Click_Ok() {
        // The action runs before the close animation starts.
        m_OkAct();
        m_PresetAnimWindow.ActiveClose( eResSE.SE_OK );
    }

    /**
     *  キャンセルボタン押下.
     */
    public void Click_Cancel() {
        // Closes without running m_OkAct; the stored action stays until the next Open replaces it.
        m_PresetAnimWindow.ActiveClose( eResSE.SE_CANCEL );
    }

    /**
     *  クローズ押下.
     */
    public void Click_Close() {
        m_PresetAnimWindow.ActiveClose( eResSE.SE_WIN_CLOSE );
    }
}
