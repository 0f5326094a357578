/*
 * Edits a bit-flag filter for the timeline in a popup. Open takes the current flags. Each child of
 * m_FilterNode owns one bit, selected by its child index, and the All, Off and per-button handlers
 * change the working mask. Every change redraws the buttons through SetupFilterButton. Only
 * Click_Ok sends the mask to m_GroupTimeLine; closing any other way discards the edits.
 */
using UnityEngine;
using UnityEngine.UI;


/**
 *  フィルター.
 */
public class Menu_FriendPop_Filter : MonoBehaviour
{
    // ----------------------------------------------------
    // protected.

    [SerializeField]
    private Menu_FriendGroup_TimeLine m_GroupTimeLine;

    [SerializeField]
    private PresetAnimWindow m_PresetAnimWindow;
    
    [SerializeField]
    private Color m_OnTextColor;

    [SerializeField]
    private Color m_OffTextColor;

    [SerializeField]
    private GameObject m_FilterNode;

    [SerializeField]
    private GameObject m_Btn_All;

    [SerializeField]
    private GameObject m_Btn_Off;

    /// <summary>
    /// Bit i matches child i of m_FilterNode, so one uint has room for up to 32 filter buttons.
    /// </summary>
    private uint m_FilterFlag;

    // ----------------------------------------------------

    /**
     *  開く.
     */
    public void Open( uint filterFlag ) {
        m_FilterFlag = filterFlag;

        this.gameObject.SetActive( true );

        m_PresetAnimWindow.SetRoot( this.gameObject );
        m_PresetAnimWindow.ReStart();

        SetupFilterButton();
    }

    /**
     *  OKボタン押下.
     */
    public void Click_Ok() {
        m_GroupTimeLine.Send_Filter( m_FilterFlag );
        Click_Close();
    }

    /**
     *  クローズ押下.
     */
    public void Click_Close() {
        m_PresetAnimWindow.ActiveClose( eResSE.SE_WIN_CLOSE );
    }

    /**
     *  フィルターのall押下.
     */
    public void Click_Fliter_All() {
        m_FilterFlag = 0;

        // 全てフラグオン.
        for( int i=0 ; i<m_FilterNode.transform.childCount ; i++ ) {
            // Sets one bit for each child. With 3 children the mask becomes 1 | 2 | 4 = 7.
            m_FilterFlag |= 0x00000001u << i;
        }

        SetupFilterButton();
    }

    /**
     *  フィルターのoff押下.
     */
    public void Click_Fliter_Off() {
        m_FilterFlag = 0;
        SetupFilterButton();
    }

    /**
     *  フィルターのフラグの切り替え.
     */
    public void Click_Fliter( int index ) {
        // index is a child index. For example, index 2 gives the flag 4, and pressing twice clears
        // the bit again.
        uint flag = 0x00000001u << index;

        if( ( m_FilterFlag & flag ) != 0 ) {
            m_FilterFlag &= ~flag;
        }
        else {
            m_FilterFlag |= flag;
        }

        SetupFilterButton();
    }

    /**
     *  フィルターボタン設定.
     */
    private void SetupFilterButton() {
        uint flag = m_FilterFlag;

        bool allOff = true;
        bool allOn = true;

        // 表示更新.
        for( int i=0 ; i<m_FilterNode.transform.childCount ; i++ ) {
            Transform btn = m_FilterNode.transform.GetChild( i );

            // A cleared bit shows image 0 with the off color; a set bit shows image 1 with the on
            // color. The loop also records whether every bit was off or every bit was on.
            if( ( flag & ( 0x00000001u << i ) ) == 0 ) {
                btn.GetComponent<Image_Change>().ChangeIndex( 0 );
                btn.GetChild( 0 ).GetComponent<Text>().color = m_OffTextColor;

                allOn = false;
            }
            else {
                btn.GetComponent<Image_Change>().ChangeIndex( 1 );
                btn.GetChild( 0 ).GetComponent<Text>().color = m_OnTextColor;

                allOff = false;
            }
        }

        // 全て押下.
        if( m_Btn_All.GetComponent<Image_Change>() != null ) {
            if( allOn == false ) {
                m_Btn_All.GetComponent<Image_Change>().ChangeIndex( 0 );
                m_Btn_All.transform.GetChild( 0 ).GetComponent<Text>().color = m_OffTextColor;
            }
            else {
                m_Btn_All.GetComponent<Image_Change>().ChangeIndex( 1 );
                m_Btn_All.transform.GetChild( 0 ).GetComponent<Text>().color = m_OnTextColor;
            }
        }

        // 解除押下.
        if( m_Btn_Off.GetComponent<Image_Change>() != null ) {
            // The Off button is highlighted only when no child bit is set.
            if( allOff == false ) {
                m_Btn_Off.GetComponent<Image_Change>().ChangeIndex( 0 );
                m_Btn_Off.transform.GetChild( 0 ).GetComponent<Text>().color = m_OffTextColor;
            }
            else {
                m_Btn_Off.GetComponent<Image_Change>().ChangeIndex( 1 );
                m_Btn_Off.transform.GetChild( 0 ).GetComponent<Text>().color = m_OnTextColor;
            }
        }  
    }
}
