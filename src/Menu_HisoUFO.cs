/*
 * Moves a UFO node between an off-screen position and a given target, and in its time-bonus form
 * shows either a countdown or chest hands based on gift data. SetMoveIN and SetMoveOut set a start
 * position, target and duration, and Update eases the local position through CalcMove in the IN
 * and OUT states back to WAIT. An IN request made while leaving is held in m_InFlag and started
 * once the exit finishes. A finished exit with no request hides the object. While the bonus node
 * is active the display is refreshed at most once per whole second of Time.time.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Menu_HisoUFO : MonoBehaviour
{

    [SerializeField]
    Image m_RaycastTarget;
    [SerializeField]
    GameObject m_NodeBonus;
    [SerializeField]
    GameObject m_NodeChest;
    [SerializeField]
    GameObject m_NodeTime;
    [SerializeField]
    Text m_Text_RemainTime;

    /// <summary>
    /// Off-screen local position, used both as the starting place and as the exit target.
    /// </summary>
    Vector3 m_Out_Pos = new Vector3(7f, 0f, 0f);
    Vector3 m_Base_Pos = Vector3.zero;
    Vector3 m_Move_Pos = Vector3.zero;

    Vector3 m_Move_PosIn = Vector3.zero;
    enum eState
    {
        WAIT,
        IN,
        OUT,
    }

    eState m_State;
    float m_Move_Time;
    float m_StartTime;
    bool m_InFlag;

    bool m_TimeUFO;
    GIFT_DATA m_GiftData;

    public void SetTimeBonus(GIFT_DATA giftData)
    {
        m_GiftData = giftData;
        if (m_TimeUFO)
        {
            UpdateTimeUFO();
        }
    }

    /// <summary>
    /// Elapsed time since the block's update time is split into chests of m_RequirementWork hours
    /// each. For example, 150 minutes with a requirement of 1 gives 150 / 60 = 2 chests and returns
    /// the elapsed span. Thirty minutes gives 0 chests and returns the 30 minutes still left.
    /// </summary>
    public TimeSpan GetChestOrTimeSpan(out int chest)
    {
        TimeSpan time = AppDateTime.GetTimeSpan_FromString(m_GiftData.m_T_BLOCK.m_UpdateDatetime);
        chest = (int)time.TotalMinutes / (m_GiftData.m_M_GIFT.m_RequirementWork * 60);
        if (chest > 0)
        {
            // 宝箱が有る場合は帰りの時間
        }
        else
        {
            chest = 0;
            // 宝箱がない場合は受け取るまでの時間
            time = new TimeSpan(0, m_GiftData.m_M_GIFT.m_RequirementWork * 60, 0).Subtract(time);
        }

        return time;
    }


    void Awake()
    {
        // Starts hidden at the off-screen position, so the first SetMoveIN slides in from there.
        transform.localPosition = m_Out_Pos;
        gameObject.SetActive(false);
        m_NodeChest.SetActive(false);
        m_NodeTime.SetActive(false);
    }

    void Update()
    {
        switch (m_State)
        {
            case eState.IN:
                if (CalcMove())
                {
                    m_State = eState.WAIT;
                }
                break;
            case eState.OUT:
                if (CalcMove())
                {
                    if (m_InFlag)
                    {
                        SetupMoveIN();
                    }
                    else
                    {
                        m_State = eState.WAIT;
                        gameObject.SetActive(false);
                    }
                }
                break;
        }

        if (m_NodeBonus.GetActive())
        {
            UpdateTimeUFO();
        }
    }

    /// <summary>
    /// Last whole second shown; SetupMoveIN resets it to 0 so the refresh right after entry is not
    /// skipped.
    /// </summary>
    int m_TimeIndex;
    void UpdateTimeUFO()
    {
        if (m_GiftData != null)
        {
            int second = (int)Time.time;
            if (m_TimeIndex == second)
            {
                return;
            }
            m_TimeIndex = second;

            int chest;
            TimeSpan remain = GetChestOrTimeSpan(out chest);

            // With a chest the UFO becomes clickable for ClickChest, and the countdown node is
            // swapped for the chest node.
            if (chest > 0)
            {
                if (m_RaycastTarget.raycastTarget == false)
                {
                    m_RaycastTarget.raycastTarget = true;
                }

                if (m_NodeChest.GetActive() == false)
                {
                    m_NodeChest.SetActive(true);
                    m_NodeTime.SetActive(false);
                }

                // Two hand objects under the chest node are shown one per chest, so one chest
                // shows only hand_Chest_01 and two or more show both.
                for (int i = 0; i < 2; ++i)
                {
                    string nodeName = string.Format("hand_Chest_{0:D2}", i + 1);
                    GameObject nodeHand = Util.FindDeep(m_NodeChest, nodeName);
                    nodeHand.SetActive(i < chest);
                }
            }
            else
            {
                if (m_RaycastTarget.raycastTarget)
                {
                    m_RaycastTarget.raycastTarget = false;
                }

                if (m_NodeTime.GetActive() == false)
                {
                    m_NodeChest.SetActive(false);
                    m_NodeTime.SetActive(true);
                }
                m_Text_RemainTime.text = AppDateTime.GetBeforStringS(remain);
            }
        }
    }

    public void SetMoveIN(bool timeUfo, Vector3 targetPos)
    {
        m_TimeUFO = timeUfo;
        m_InFlag = true;
        gameObject.SetActive(true);
        m_Move_PosIn = targetPos;
        // While leaving, the flag alone queues the entry; Update starts it when the exit finishes.
        if (m_State == eState.OUT)
        {
            m_InFlag = true;
        }
        else
        {
            SetupMoveIN();
        }
    }

    void SetupMoveIN()
    {
        m_InFlag = false;
        m_State = eState.IN;
        m_NodeBonus.SetActive(m_TimeUFO);
        m_RaycastTarget.raycastTarget = false;
        if (m_TimeUFO)
        {
            m_TimeIndex = 0;
            UpdateTimeUFO();
        }

        m_StartTime = Time.time;
        m_Base_Pos = transform.localPosition;
        m_Move_Pos = m_Move_PosIn;
        // Duration is the distance divided by 5, so entry covers about 5 units per second before
        // easing, while exit uses 10.
        m_Move_Time = Util.CalcVec2Length(m_Base_Pos, m_Move_PosIn) / 5f;
    }

    public void SetMoveOut()
    {
        // Ignored while already leaving or when hidden, so repeated calls don't restart the exit.
        if (m_State != eState.OUT &&  gameObject.GetActive())
        {
            m_InFlag = false;
            m_State = eState.OUT;
            m_StartTime = Time.time;
            m_Base_Pos = transform.localPosition;
            m_Move_Pos = m_Out_Pos;
            m_Move_Time = Util.CalcVec2Length(m_Base_Pos, m_Move_Pos) / 10f;
        }
    }

    public bool IsOut()
    {
        return !gameObject.GetActive();
    }
    bool CalcMove()
    {
        // t is the elapsed fraction of m_Move_Time. Below 1 it is eased and used to interpolate
        // from the start to the target. At 1 or above the node snaps to the target and true ends
        // the move.
        float t = (Time.time - m_StartTime) / m_Move_Time;
        if (t < 1.0f)
        {
            t = Util.easeInOutQuad(t, 0f, 1f, 1f);
            transform.localPosition = m_Base_Pos + (m_Move_Pos - m_Base_Pos) * t;
            return false;
        }
        else
        {
            transform.localPosition = m_Move_Pos;
            return true;
        }
    }

    public void ClickChest()
    {
        // Forwards the chest tap only when the menu scene instance exists.
        if (Scene_MenuCube.IsInstance())
        {
            Scene_MenuCube.Instance.ClickHisoChest();
        }
    }
}
