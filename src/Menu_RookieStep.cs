/*===========================================================================*/
/** ランキングステップ
 */
/*===========================================================================*/
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows progress on one ranking step. It displays either a win count or a point total, sets
/// matching start and end images, and freezes an animator at the progress fraction.
/// </summary>
public class Menu_RookieStep : MonoBehaviour
{
    [SerializeField]
    GameObject m_Image_RankStepStart;

    [SerializeField]
    GameObject m_Image_RankStepEnd;

    [SerializeField]
    GameObject m_Text_NumWin;

    [SerializeField]
    GameObject m_Text_NumPoint;

    [SerializeField] private Image_Change m_Hiso_Change;

    /*---------------------------------------------------------------------------*/
    /** 初期化
     */
    public void Setup( int StepStart, int value, int max )
    {
        int strId = 0;

        // value%2 alternates this image between index 0 and index 1 for even and odd values.
        m_Hiso_Change.ChangeIndex(value%2);

        // StepStart equal to 1 selects the win text and image index 0. Any other value selects the
        // point text and image index 1.
        if ( StepStart == 1 )
        {
            m_Text_NumWin.SetActive( true );
            m_Text_NumPoint.SetActive( false );
            m_Text_NumWin.GetComponent<Text>().text = string.Format( M_MESSAGE_MULTI_DICT.GetText( "mesRanking_State_win" ), value, max );
        }
        else
        {
            strId = 1;
            m_Text_NumWin.SetActive( false );
            m_Text_NumPoint.SetActive( true );
            m_Text_NumPoint.GetComponent<Text>().text = string.Format( M_MESSAGE_MULTI_DICT.GetText( "mesRanking_State_pt" ), value, max );
        }

        m_Image_RankStepStart.GetComponent<Image_Change>().ChangeIndex( strId );
        m_Image_RankStepEnd.GetComponent<Image_Change>().ChangeIndex( strId );


        // ステップ進捗のアニメーション
        {
            Animator _animator;
            AnimatorStateInfo info;
            int hash;

            _animator = GetComponent<Animator>();
            info = _animator.GetCurrentAnimatorStateInfo(0);
            hash = info.shortNameHash;
            // Plays the current state at normalized time value/max, so 3 of 5 lands at 0.6.
            // Update(0) applies that pose at once, and disabling the animator keeps it from
            // advancing.
            _animator.PlayInFixedTime( hash, 0, (float)value / (float)max );
            _animator.Update( 0.0f );
            _animator.enabled = false;
        }
    }
}
