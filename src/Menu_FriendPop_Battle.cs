/*
 * Shows a popup that asks for a battle type, single (mission) or multi (arena), and reports the
 * choice through a callback. Open shows one of two type nodes and restarts the window animation.
 * Each button calls the callback with false or true and then closes the window. Cancel and close
 * only close it, so the callback is not invoked.
 */
using UnityEngine;
using UnityEngine.UI;


/**
 *  フレンド：対戦種類の選択.
 */
public class Menu_FriendPop_Battle : MonoBehaviour
{
    // ----------------------------------------------------
    // protected.

    [SerializeField]
    private PresetAnimWindow m_PresetAnimWindow;

    /// <summary>
    /// Index 0 is the single (mission) node and index 1 is the multi (arena) node; Open shows
    /// exactly one of them.
    /// </summary>
    [SerializeField]
    private GameObject[] m_TypeNode;

    /// <summary>
    /// Receives true for multi and false for single. It is replaced on each Open and never cleared.
    /// </summary>
    private System.Action<bool> m_OkAct;

    // ----------------------------------------------------

    public void Open( System.Action<bool> okAct , bool multi ) {
        m_OkAct = okAct;

        // マルチ（アリーナ）
        if( multi ) {
            m_TypeNode[ 0 ].SetActive( false );
            m_TypeNode[ 1 ].SetActive( true );
        }
        // シングル（ミッション）
        else {
            m_TypeNode[ 0 ].SetActive( true );
            m_TypeNode[ 1 ].SetActive( false );
        }

        this.gameObject.SetActive( true );

        m_PresetAnimWindow.SetRoot( this.gameObject );
        m_PresetAnimWindow.ReStart();
    }

    /**
     *  シングル（ミッション）.
     */
    public void Click_BattleSingle() {
        // The callback runs before the close animation starts, with false meaning single.
        m_OkAct.Invoke( false );
        m_PresetAnimWindow.ActiveClose( eResSE.SE_OK );
    }

    /**
     *  マルチ（アリーナ）.
     */
    public void Click_BattleMulti() {
        m_OkAct.Invoke( true );
        m_PresetAnimWindow.ActiveClose( eResSE.SE_OK );
    }

    /**
     *  キャンセルボタン押下.
     */
    public void Click_Cancel() {
        m_PresetAnimWindow.ActiveClose( eResSE.SE_CANCEL );
    }

    /**
     *  クローズ押下.
     */
    public void Click_Close() {
        m_PresetAnimWindow.ActiveClose( eResSE.SE_WIN_CLOSE );
    }
}
