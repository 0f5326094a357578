/*===========================================================================*/
/** スクロールバークラス
 * @file	Menu_Scrollbar.cs
 */
/*===========================================================================*/
using UnityEngine;
using UnityEngine.UI;


/*===========================================================================*/
/** スクロールバークラス
 */
public class Menu_Scrollbar : MonoBehaviour
{
    /// <summary>
    /// The handle is moved by hand along the scrollbar's height in ChangeValueScrollBar, not by the
    /// Scrollbar component.
    /// </summary>
    [SerializeField]
    GameObject m_HandleImage;

    /// <summary>
    /// A negative m_BlockPos means no lock, and a value of 0 or more pins the scrollbar's value.
    /// m_pushElasticity keeps the ScrollRect elasticity saved when a lock starts, with -1 meaning
    /// nothing has been saved yet.
    /// </summary>
    float m_BlockPos = -1.0f;
    float m_pushElasticity = -1.0f;

    /*---------------------------------------------------------------------------*/
    void Start()
    {
        ChangeValueScrollBar();
    }



    /*---------------------------------------------------------------------------*/
    public void SetBlockPosition( float block_pos )
    {
        // The ScrollRect is looked up on the parent, and elasticity is only saved or restored when
        // one is found there.
        ScrollRect ScrollView = transform.parent.GetComponent<ScrollRect>();
        // When locking, the position is stored and elasticity is set to 0 before
        // ChangeValueScrollBar, so the value is pinned at once. When unlocking,
        // ChangeValueScrollBar still sees the old lock and pins one last time, and only then is
        // the lock cleared and the saved elasticity restored.
        if ( block_pos >= 0.0f )
        {
            m_BlockPos = block_pos;
            if ( ScrollView != null )
            {
                m_pushElasticity = ScrollView.elasticity;
                ScrollView.elasticity = 0.0f;
            }
        }
        ChangeValueScrollBar();
        if ( block_pos < 0.0f )
        {
            m_BlockPos = block_pos;
            if ( ScrollView != null && m_pushElasticity >= 0 )
            {
                ScrollView.elasticity = m_pushElasticity;
            }
        }
    }


    /*---------------------------------------------------------------------------*/
    public void ClrBlockPosition()
    {
        SetBlockPosition( -1.0f );
    }

    /*---------------------------------------------------------------------------*/
    public bool IsBlockPosition()
    {
        // True while a lock position of 0 or more is stored.
        return ( m_BlockPos < 0.0f ) ? false : true;
    }

    /*---------------------------------------------------------------------------*/
    public void ChangeValueScrollBar()
    {
        if ( m_BlockPos >= 0.0f )
        {
            GetComponent<Scrollbar>().value = m_BlockPos;
        }
        if ( m_HandleImage != null )
        {
            Vector3 pos = m_HandleImage.transform.localPosition;
            float addPos = transform.GetComponent<RectTransform>().rect.height;
            float offset = addPos / 2.0f ;
            // The handle is centered on the bar's height. Example: with height 200 the offset is
            // 100, so value 0 puts the handle at y -100, value 0.5 at y 0 and value 1 at y 100.
            pos.y = -offset + ( GetComponent<Scrollbar>().value * addPos );
            m_HandleImage.transform.localPosition = pos;
        }
    }
}
