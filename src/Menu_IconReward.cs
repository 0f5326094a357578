/*
 * Drives the animation shown when one reward icon is revealed, as a per-frame state machine. Setup
 * stores the icon and reward, records the icon's starting scale and draws the reward. StartPush
 * then picks one of three paths from the reward: a flip that turns the icon into its item form, a
 * class-up sequence run through Menu_IconCommon and a class-up window, or ending at once. Update
 * advances the chosen path each frame, and callers poll IsEnd to learn when it has finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_IconReward : MonoBehaviour
{

    private Menu_IconCommon m_IconCommon;

    private GameObject m_AutoClassUpWindow;

    /// <summary>
    /// Only WAIT accepts StartPush; the UNIT_CLASS_UP states run in numeric order, and
    /// UNIT_ITEM_CHANGE goes straight to END.
    /// </summary>
    enum eState
    {
        WAIT,
        UNIT_CLASS_UP_1,
        UNIT_CLASS_UP_2,
        UNIT_CLASS_UP_3,
        UNIT_CLASS_UP_4,

        UNIT_ITEM_CHANGE,


        END,
    }
    private eState m_State;

    private M_REWARD_APPLY m_Reward;

    /// <summary>
    /// Optional; hidden while the class-up window is open and shown again after it closes.
    /// </summary>
    private Image m_TapImage = null;

    public void SetTapImage( Image tapImage )
    {
        m_TapImage = tapImage;
    }

    public M_REWARD_APPLY GetReward()
    {
        return m_Reward;
    }

    public bool IsEnd()
    {
        return m_State == eState.END;
    }

    public void Setup( Menu_IconCommon iconCommon,M_REWARD_APPLY _reward )
    {
        m_State = eState.WAIT;
        m_IconCommon = iconCommon;

        m_Reward = _reward;

        // Kept so the flip can scale from this width and restore it exactly at the end.
        m_FromScl = m_IconCommon.transform.localScale;

        m_IconCommon.Setup_M_REWARD_APPLY(m_Reward, true, false);
    }

    /// <summary>
    /// Acts only once, from WAIT; a later call in any other state is ignored. IsUnit_Over is
    /// checked before the overlap count, so a reward that meets both takes the flip path.
    /// </summary>
    public void StartPush()
    {
        if (m_State == eState.WAIT)
        {
            if (m_Reward.IsUnit_Over())
            {
                m_State = eState.UNIT_ITEM_CHANGE;
                m_ChangeTime = Time.time;
            }
            else if (m_Reward.GetUnit_Overlap() > 0)
            {
                // If Push_GACHA returns false, the class-up sequence is skipped and the reveal
                // ends.
                if( m_IconCommon.Push_GACHA(true, false))
                {
                    m_State = eState.UNIT_CLASS_UP_1;
                }
                else
                {
                    m_State = eState.END;
                }
            }
            else
            {
                m_State = eState.END;
            }
        }
    }

    private float m_ChangeTime;
    private Vector3 m_FromScl;

    void Update()
    {
        switch (m_State)
        {
            case eState.UNIT_CLASS_UP_1:
                if (m_IconCommon.IsEnd_GACHA())
                {
                    m_AutoClassUpWindow = Menu_AutoClassUpWindow.Create();
                    // When Create returns null the tap image is left as it is, and the next state
                    // finds no window and moves on at once.
                    if (m_AutoClassUpWindow != null)
                    {
                        m_AutoClassUpWindow.GetComponent<Menu_AutoClassUpWindow>().Setup( m_IconCommon.m_UnitInfo,true );

                        m_AutoClassUpWindow.GetComponent<Menu_AutoClassUpWindow>().IsUpdateClassUp = true;

                        if (m_TapImage != null)
                        {
                            m_TapImage.enabled = false;
                        }
                    }
                    m_State = eState.UNIT_CLASS_UP_2;
                }
                break;

            case eState.UNIT_CLASS_UP_2:
                // Unity reports a destroyed GameObject as equal to null, so this waits until the
                // class-up window is gone.
                if (m_AutoClassUpWindow == null)
                {
                    if (m_TapImage != null)
                    {
                        m_TapImage.enabled = true;
                    }

                    m_IconCommon.StartClass_GACHA();
                    m_State = eState.UNIT_CLASS_UP_3;
                }
                break;

            case eState.UNIT_CLASS_UP_3:
                if (m_IconCommon.IsStartClass_GACHA())
                {
                    m_IconCommon.ChangeClass_GACHA( false );
                    m_State = eState.UNIT_CLASS_UP_4;
                }
                break;

            case eState.UNIT_CLASS_UP_4:
                if (m_IconCommon.IsEnd_GACHA())
                {
                    m_State = eState.END;
                }
                break;

            case eState.UNIT_ITEM_CHANGE:
                {
                    float TIMER = 0.3f;
                    // t is the fraction of the 0.3 second flip that has passed; for example, 0.15
                    // s after StartPush gives t = 0.5.
                    float t = (Time.time - m_ChangeTime) / TIMER;

                    if (t < 1.0f)
                    {
                        t = Util.easeInOutCubic(t, 0, 1, 1f);

                        Vector3 scl = m_IconCommon.transform.localScale;

                        // The eased value narrows the icon to zero width in the first half and
                        // widens it back in the second; at 0.25 x is half the starting x, and at
                        // 0.75 it is half again. The item image is set on every second-half frame,
                        // so the change appears while the icon is edge-on.
                        if( t < 0.5f)
                        {
                            scl.x = m_FromScl.x * ((0.5f - t) / 0.5f);
                        }
                        else
                        {
                            m_IconCommon.Change_ItemGACHA( true );
                            scl.x = m_FromScl.x * (( t - 0.5f) / 0.5f );
                        }

                        m_IconCommon.transform.localScale = scl;
                    }
                    else
                    {
                        // Past the full duration the item image is set and the original scale
                        // restored exactly, since the last animated frame may stop short of full
                        // width.
                        m_ChangeTime = Time.time;

                        m_IconCommon.Change_ItemGACHA( true );

                        m_IconCommon.transform.localScale = m_FromScl;
                        m_State = eState.END;
                    }
                }
                break;
        }
    }
}
