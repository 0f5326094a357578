/*
 * Shows a chat stamp bubble that pops open, holds, then squashes shut and destroys itself. A state
 * machine runs OPEN, WAIT and CLOSE, each timed from m_StartTime against m_TimeSchedule: 0.1 s to
 * grow, 3 s to hold, and 0.1 s to shrink. Awake and SetStamp zero the scale so nothing shows
 * before opening.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Battle_StampChat : MonoBehaviour
{
    private enum eState
    {
        OPEN,
        WAIT,
        CLOSE,
    }

    private eState m_State;
    /// <summary>
    /// Indexed by (int)eState, so the order must match the enum.
    /// </summary>
    private float[] m_TimeSchedule = new float[] { 0.1f, 3.0f, 0.1f };
    private float m_StartTime;

    [SerializeField]
    private GameObject m_Icon;

    [SerializeField]
    private GameObject m_Frame;

    public void SetStamp(int stamp_no)
    {
        transform.localScale = Vector3.zero;

        m_Icon.GetComponent<Sprites_Anim>().SetSprites(AppManager.Resource.LoadStampAnims(stamp_no));
    }
    
    // ユニットと一体化しているスタンプはポジション調整
    public void SetPosIndex(int _side,int _lr)
    {
        // Side 0 places the stamp low; any other side places it high, rotates the frame to -100°
        // and switches its image index to 1. _lr 0 means left and anything else right.
        if (_side == 0)
        {
            float set_x = _lr == 0 ? -2.4f : 2.4f;
            transform.localPosition = new Vector3(set_x, -3.8f, 0.0f);
        }
        else
        {
            float set_x = _lr == 0 ? -2.4f : 2.4f;
            transform.localPosition = new Vector3(set_x, 4.8f, 0.0f);

            // VS位置ならさらに調整が必要
            Vector3 set_localEuler = m_Frame.transform.localEulerAngles;
            set_localEuler.z = -100.0f;
            m_Frame.transform.localEulerAngles = set_localEuler;

            m_Frame.GetComponent<Image_Change>().ChangeIndex(1);
        }
        


    }

    public void SetFrameEnable(bool enable)
    {
        m_Frame.SetActive(enable);
    }

    void Awake()
    {
        transform.localScale = Vector3.zero;
    }

    void Start()
    {
        ChangeState(eState.OPEN);
    }

    void ChangeState(eState state)
    {
        m_State = state;
        // Restarts the clock that times the new state.
        m_StartTime = Time.time;
    }

    void Update()
    {
        switch (m_State)
        {
            case eState.OPEN:
                {
                    Vector3 scale = transform.localScale;

                    float time = Time.time - m_StartTime;

                    if (time < m_TimeSchedule[ (int)m_State ])
                    { 
                        scale.x = Mathf.Lerp(0.0f, 1.0f, time / m_TimeSchedule[(int)m_State]);
                        scale.y = scale.x;
                    }
                    else
                    {
                        scale.x = 1.0f;
                        scale.y = 1.0f;

                        ChangeState(eState.WAIT);
                    }

                    transform.localScale = scale;

                }
                break;
            case eState.WAIT:
                {
                    if(Time.time - m_StartTime >= m_TimeSchedule[(int)m_State])
                    {
                        ChangeState(eState.CLOSE);
                    }
                }
                break;
            case eState.CLOSE:
                {
                    Vector3 scale = transform.localScale;

                    float time = Time.time - m_StartTime;

                    if (time < m_TimeSchedule[(int)m_State])
                    {
                        // Closing shrinks only y, squashing the bubble vertically.
                        scale.y = Mathf.Lerp(1.0f, 0.0f, time/m_TimeSchedule[(int)m_State] );

                        transform.localScale = scale;
                    }
                    else
                    {
                        // Once the close time has passed, the whole object is destroyed.
                        UnityEngine.Object.Destroy(gameObject );
                    }

                }
                break;
            default: { } break;
        }
    }
}
