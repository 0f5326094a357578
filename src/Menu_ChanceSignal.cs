/*
 * Flashes a chance indicator according to a point value: the inspector test value m_TestPer when
 * it is positive, otherwise the matching chance points from user data. Below m_PointStart nothing
 * plays. At or above it, each time the animator's "end" flag is set, the code either plays the
 * next flash of the current burst or counts down a delay and then starts a new burst whose extra
 * flashes, following delay and animation speed scale with the point ratio. SetEnable switches both
 * this component and the animator; turning it off resets the test value, delay and burst count,
 * and OnDisable zeroes the flash image's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_ChanceSignal : MonoBehaviour
{
    [SerializeField]
    private int m_TestPer = -1;

    [SerializeField]
    private Animator m_Anim;

    [SerializeField]
    private float m_TimeDelayStart = 4; // ←自由に調整してOKデバッグ用なので公開したままにしてる			

    //モック
    int m_PointStart = 500;
    int m_PointMax = 1000;

    [SerializeField]
    private float m_TimeDelayMin = 0.5f; // ←自由に調整してOKデバッグ用なので公開したままにしてる

    [SerializeField]
    private float m_TimeDelayRange = 10; // ←自由に調整してOKデバッグ用なので公開したままにしてる

    float m_SpeedRange = 0.5f; // ←自由に調整してOKデバッグ用なので公開したままにしてる

    int m_MaxCount = 5; // ←自由に調整してOKデバッグ用なので公開したままにしてる

    float m_Time;
    int m_Count;

    void ColorReset()
    {
        Transform obj = m_Anim.transform.Find("flash");
        if (obj != null)
        {
            //点滅停止
            Color c = obj.GetComponent<Image>().color;
            c.a = 0;
            obj.GetComponent<Image>().color = c;
        }
    }
    void OnDisable()
    {
        ColorReset();
    }

    void OnEnable()
    {
    }

    public void SetEnablePer(int per)
    {
        SetEnable(true);
        m_TestPer = per;
    }

    public void SetEnable(bool enable)
    {
        if (this.enabled != enable)
        {
            this.enabled = enable;

            if (enable == false)
            {
                // Turning off restores the start delay and clears the test value, so the next
                // enable goes back to reading user-data points after a fresh delay.
                m_TestPer = -1;
                m_Time = m_TimeDelayStart;
                m_Count = 0;
            }
        }
        if (m_Anim.enabled != enable)
        {
            m_Anim.enabled = enable;
        }
    }

    //初期化
    private void Awake()
    {
        m_Time = m_TimeDelayStart;
    }

    void Update()
    {
        //検証
        int setPoint = m_TestPer;
        if (setPoint <= 0)
        {
            setPoint = AppManager.UserData.m_T_MATCHING.m_ChancePoint;
        }

        //チャンスポイントで点滅具合を調整
        if (setPoint >= m_PointStart)
        {
            // Work is done only while the animator reports "end", so a new flash never begins
            // while one is still playing.
            if (m_Anim.GetBool("end"))
            {
                if (m_Count <= 0)
                {
                    m_Time -= Time.deltaTime;
                    if (m_Time < 0.0f)
                    {
                        // per is the fraction of the way from m_PointStart to m_PointMax, capped
                        // at 1; e.g. 750 points gives 0.5, so 2 extra flashes, a next delay of 0.5
                        // + 10 × 0.5 = 5.5 seconds and an animator speed of 1.25.
                        float per = (float)(setPoint - m_PointStart) / (m_PointMax - m_PointStart);
                        if (per > 1.0f)
                        {
                            per = 1.0f;
                        }
                        m_Count = Mathf.RoundToInt((m_MaxCount - 1) * per);
                        m_Time = m_TimeDelayMin + m_TimeDelayRange * (1.0f - per);
                        m_Anim.speed = 1 + m_SpeedRange * per;

                        PlayFlash(setPoint);
                    }
                }
                else
                {
                    m_Count--;
                    PlayFlash(setPoint);
                }
            }
            return;
        }
    }

    void PlayFlash(int point)
    {
        // 1000 or more points picks animator type 1 and fewer picks type 0; this literal is
        // separate from m_PointMax.
        if (1000 <= point)
        {
            m_Anim.SetInteger("type", 1);
        }
        else
        {
            m_Anim.SetInteger("type", 0);
        }
        m_Anim.SetBool("flash", true);
    }
}
