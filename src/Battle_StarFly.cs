/*
 * Flies a star from a unit's head to its team's star counter along a quadratic Bezier curve. Setup
 * fixes the start, end and control points. Update waits for the animator's "loop" state, then
 * moves the star over one second, sets "end", credits the team, and destroys the object after the
 * end animation.
 */
using System;
using UnityEngine;

public class Battle_StarFly : MonoBehaviour
{
    Vector3 m_pos_start;
    Vector3 m_pos_end;
    Vector3 m_pos_power;
    float m_Time;

    Battle_PlayerTeam m_toTeam;

    enum eState
    {
        START,
        LOOP,
        END,
    };
    eState m_State;

    public void Setup(Battle_StageUnit fromUnit , Battle_PlayerTeam toTeam )
    {
        m_toTeam = toTeam;

        m_pos_start = fromUnit.transform.position;
        m_pos_start.y+= fromUnit.GetPosHeadOfs();

        m_pos_end = m_toTeam.GetStarImagePos();

        m_pos_start.z = 0f;
        m_pos_end.z   = 0f;

        // The control point is the midpoint plus half of the start-end vector turned
        // perpendicular, with the turn direction chosen by the sign of start.y. Start (0,2) and
        // end (4,0) give diff (-4,2), so the control point is (1,-1).
        Vector3 diff = m_pos_start - m_pos_end;

        if ( m_pos_start.y > 0f)
        {
            m_pos_power.x = -diff.y;
            m_pos_power.y = diff.x;
        }
        else
        {
            m_pos_power.x = diff.y;
            m_pos_power.y = -diff.x;
        }

        m_pos_power.z = 0f;
        m_pos_power /= 2f;
        m_pos_power += m_pos_start - (diff / 2f);

        transform.localPosition = m_pos_start;
    }


    void Update()
    {
        switch (m_State)
        {
            case eState.START:
                {
                    if ( GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("loop") == true)
                    {
                        m_State = eState.LOOP;
                    }
                }
                break;
            case eState.LOOP:
                {
                    m_Time += AppManager.Instance.DeltaTime;
                    // Progress is seconds over a one-second flight.
                    float prog = m_Time /1f;

                    if( prog > 1f )
                    {
                        //終了
                        prog = 1f;
                        GetComponent<Animator>().SetBool("end", true);
                        // The team is credited once, as the state leaves LOOP.
                        m_toTeam.AddStarCount();
                        m_State = eState.END;
                    }

                    Vector3 pos;
                    // Quadratic Bezier: (1-t)²·start + 2(1-t)t·control + t²·end.
                    pos.x = (1 - prog) * (1 - prog) * m_pos_start.x + 2 * (1 - prog) * prog * m_pos_power.x + prog * prog * m_pos_end.x;
                    pos.y = (1 - prog) * (1 - prog) * m_pos_start.y + 2 * (1 - prog) * prog * m_pos_power.y + prog * prog * m_pos_end.y;
                    pos.z = 0;
                    transform.localPosition = pos;

                }
                break;
            case eState.END:
                {
                    AnimatorStateInfo crtState = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

                    // Destroys the object once the "end" state has played through once.
                    if( crtState.IsName("end") == true && crtState.normalizedTime >= 1f)
                    {
                        UnityEngine.Object.Destroy(this.gameObject);
                    }
                }
                break;
        }
    }
}
