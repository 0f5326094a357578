/*
 * Drives a horizontally sliding carousel of event banners that auto-advances, follows drags and
 * snaps on release. Only banners whose IsOpen() is true are counted and indexed, and the open set
 * is re-read at every count. SetDisp and the end of each slide pick a wrapped index and call
 * SetDispIndex, which resets the image node to x = 0 and loads the centre, left and right sprites.
 * Update then runs a small state machine: DISP waits, DRAG follows the pointer, and SLIDE eases
 * toward an edge and hands back to SetDispIndex. Drag_Start, Drag_End and Click are public entry
 * points that check the current state before acting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu_BannerSlide : MonoBehaviour
{
    /// <summary>
    /// Fraction of this distance (30%) is the release threshold in Drag_End that decides whether a
    /// drag counts as a move to a neighbour.
    /// </summary>
    private float m_SlideMove = 6.52f;
    /// <summary>
    /// Horizontal offset of a neighbour image: drags are clamped to ±this, and a finished slide
    /// rests here before the node is reset to 0.
    /// </summary>
    private float m_SlideLimit = 7.52f;
    /// <summary>
    /// Index 0 shows the current banner, 1 the previous one (left) and 2 the next one (right).
    /// </summary>
    [SerializeField] Image[] m_Images;

    [SerializeField] GameObject m_ImgNode;
    [SerializeField] GameObject m_BtnNode;

    const float c_BannerSize = 6.52f;
    eState m_State = eState.NONE;
    List<M_EVENT_BANNER> m_M_EVENT_BANNER_LIST = new List<M_EVENT_BANNER>();

    float m_StartTime;
    float m_SlideTime;
    float m_SlideStart;
    /// <summary>
    /// Open-banner count captured at the last SetDispIndex_Image; Update, Drag_Start and Drag_End
    /// act only when it is above 1.
    /// </summary>
    int m_DispNum;
    int m_CurrentIndex;
    /// <summary>
    /// Direction of the running slide: 1 = next, -1 = previous, 0 = snap back.
    /// </summary>
    int m_Slide;

    enum eState
    {
        NONE = 0,
        DISP = 1,
        DRAG = 2,
        SLIDE = 3,
    }

    int GetDispNum()
    {
        int num = 0;
        foreach (M_EVENT_BANNER banner in m_M_EVENT_BANNER_LIST)
        {
            if (banner.IsOpen())
            {
                num += 1;
            }
        }
        return num;
    }

    /// <summary>
    /// Wraps an index into 0..num-1, e.g. index -1 with num 3 becomes 2, and index 4 with num 3
    /// becomes 1. Returns -1 for num 0 and 0 for num 1 whatever the index.
    /// </summary>
    int GetDispIndex(int index,int num)
    {
        if( num == 0 ) { return -1; }
        else if(num == 1) { return 0; } //要素数が１なら場所移動なし

        while (index < 0)
        {
            index += num;
        }
        while (index >= num)
        {
            index -= num;	
        }
        return index;
    }

    /// <summary>
    /// Index counts open banners only, so closed entries in the list are skipped. Returns null when
    /// fewer than index+1 banners are open.
    /// </summary>
    M_EVENT_BANNER GetDispIndexBanner(int index)
    {
        foreach (M_EVENT_BANNER banner in m_M_EVENT_BANNER_LIST)
        {
            if (banner.IsOpen())
            {
                if (index == 0) { return banner; }
                index--;
            }
        }
        return null;
    }

    //添え字、要素数変化
    void SetDispIndex(int index,int num)
    {
        // Clears the scene's banner flag that Drag_Start sets through SetBanner(true) before the
        // lamps and images are rebuilt.
        SingletonSceneBase<Scene_MenuCube>.Instance.SetBanner(false);
        SetDispIndex_BtnLamp(index, num);
        SetDispIndex_Image(index, num);
    }

    private static float s_move_rate = 10.0f;

    M_EVENT_BANNER m_M_EVENT_BANNER;

    /// <summary>
    /// Callers pass num &gt; 0, so GetDispIndexBanner finds a banner for the centre image.
    /// Resetting x to 0 while the centre sprite switches to the banner a slide just reached makes
    /// the end of a slide look seamless.
    /// </summary>
    void SetDispIndex_Image(int index, int num)
    {
        m_DispNum = num;

        m_M_EVENT_BANNER = GetDispIndexBanner(index);

        Vector3 local_pos = m_ImgNode.transform.localPosition;
        local_pos.x = 0;
        m_ImgNode.transform.localPosition = local_pos;
        m_StartTime = Time.time;
        // Restarts the 5-second auto-advance timer that Update checks in DISP.
        m_State = eState.DISP;
        m_Images[0].sprite = AppManager.Resource.LoadEventBannerImage(m_M_EVENT_BANNER.m_ID, m_M_EVENT_BANNER.m_SubID,2);
        if (m_DispNum > 1)
        {
            M_EVENT_BANNER Banner_L = GetDispIndexBanner( GetDispIndex(index - 1, m_DispNum) );
            M_EVENT_BANNER Banner_R = GetDispIndexBanner( GetDispIndex(index + 1, m_DispNum) );
            m_Images[1].sprite = AppManager.Resource.LoadEventBannerImage(Banner_L.m_ID, Banner_L.m_SubID,2);
            m_Images[2].sprite = AppManager.Resource.LoadEventBannerImage(Banner_R.m_ID, Banner_R.m_SubID,2);
        }
    }

    /// <summary>
    /// Shows one lamp child per open banner, hides the rest, and highlights only the lamp at the
    /// current index.
    /// </summary>
    void SetDispIndex_BtnLamp(int index, int num)
    {
        for (int i = 0; i < m_BtnNode.transform.childCount; i++)
        {
            Transform child = m_BtnNode.transform.GetChild(i);
            if (i < num)
            {
                child.gameObject.SetActive(true);

                if (i == index)
                {
                    child.GetComponent<Image_Change>().ChangeIndex(1);
                }
                else
                {
                    child.GetComponent<Image_Change>().ChangeIndex(0);
                }
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        Vector3 local_pos = m_BtnNode.transform.localPosition;
        // Shifts the lamp row left by 0.25 per extra lamp, e.g. 3 lamps give x = -0.5.
        local_pos.x = -0.25f* (num-1);
        m_BtnNode.transform.localPosition = local_pos;
    }

    public void Setup(List<M_EVENT_BANNER> bannuerList)
    {
        // Stores the caller's list reference, so later IsOpen changes on its banners show up at
        // the next count.
        m_M_EVENT_BANNER_LIST = bannuerList;
    }

    public void SetDisp(bool dispFlag)
    {
        int num = GetDispNum();
        if(num == 0)
        {
            dispFlag = false;
        }
        if ( dispFlag)
        {
            // The open count may have changed since the last display, so the stored index is
            // wrapped into the new range before use.
            m_CurrentIndex = GetDispIndex(m_CurrentIndex, num);
            SetDispIndex(m_CurrentIndex, num);
            gameObject.SetActive(dispFlag);
        }
        else
        {
            gameObject.SetActive(dispFlag);
        }
    }

    void Update()
    {
        switch (m_State)
        {
            case eState.DISP:
                // Auto-advances to the next banner after 5 seconds in DISP, but only when there is
                // more than one banner.
                if ((m_DispNum > 1) && (Time.time - m_StartTime > 5.0f))
                {
                    Slide(1);
                }
                break;
            case eState.DRAG:
                if (AppManager.Input.IsDrag())
                {
                    Vector2 now_pos = AppManager.Input.GetNowPos_UI();
                    Vector2 pivot_pos = m_ImgNode.transform.position;
                    // The pointer x is measured against the node's world x shifted by 16, then
                    // scaled by s_move_rate and clamped to ±m_SlideLimit.
                    pivot_pos.x -= 16.0f;
                    float value = (now_pos.x - pivot_pos.x) * s_move_rate;
                    if (value < -m_SlideLimit)
                    { value = -m_SlideLimit; }
                    else if (value > m_SlideLimit)
                    { value = m_SlideLimit; }

                    Vector3 now_lPos = m_ImgNode.transform.localPosition;
                    // Moves 20% of the remaining gap toward the target each frame, so the banner
                    // trails the finger smoothly instead of jumping.
                    value = now_lPos.x + (value - now_lPos.x)*0.2f;
                    now_lPos.x = value;
                    m_ImgNode.transform.localPosition = now_lPos;

                }
                else
                {
                    // The drag was released without Drag_End having run, so the release handling
                    // happens here.
                    Drag_End();
                }
                break;

            case eState.SLIDE:
                float time = (Time.time - m_StartTime) / m_SlideTime;
                if (time < 1)
                {
                    time = Util.easeOutCubic(time, 0, 1, 1);

                    Vector3 now_lPos = m_ImgNode.transform.localPosition;
                    // Eases from the x where the slide began to the target edge, e.g. start 0 with
                    // m_Slide 1 goes to -7.52.
                    now_lPos.x = m_SlideStart + (SlideToPos(m_Slide) - m_SlideStart) * time;
                    m_ImgNode.transform.localPosition = now_lPos;

                }
                else
                {
                    // The open set is recounted because banners may have closed during the slide;
                    // with none left the carousel hides itself.
                    int num = GetDispNum();
                    if (num == 0)
                    {
                        SingletonSceneBase<Scene_MenuCube>.Instance.SetBanner(false);
                        SetDisp(false);
                        break;
                    }
                    m_CurrentIndex = GetDispIndex( m_CurrentIndex + m_Slide, num);
                    SetDispIndex(m_CurrentIndex, num);
                }
                break;
            case eState.NONE:
                break;
        }
    }

    public void Drag_Start()
    {
        if ((m_DispNum > 1) && (m_State == eState.DISP))
        {
            if (SingletonSceneBase<Scene_MenuCube>.Instance.SetBanner(true))
            {
                // Calls ReleaseMouse on the PresetAnimButton before the state changes to DRAG.
                // Click only acts in DISP, so a drag does not also open the banner link.
                base.GetComponent<PresetAnimButton>().ReleaseMouse();
                m_State = eState.DRAG;
            }
        }
    }

    public void Drag_End()
    {
        // Ignored unless a drag is active, so a second call after Update already ended the drag
        // does nothing.
        if ((m_DispNum > 1) && (m_State == eState.DRAG))
        {
            // Refreshes AppManager.Input before the flick is read. A left flick goes to the next
            // banner and a right flick to the previous one.
            AppManager.Input.Update();
            if (AppManager.Input.IsFlick())
            {
                if (AppManager.Input.GetFlick() == AppInput.eDirection.LEFT)
                {
                    Slide(1);
                }
                else if (AppManager.Input.GetFlick() == AppInput.eDirection.RIGHT)
                {
                    Slide(-1);
                }
            }
            // Without a flick, the release position decides. Beyond ±30% of m_SlideMove (±1.956)
            // the carousel moves in the matching direction; otherwise it snaps back to 0.
            if (m_State != eState.SLIDE)
            {
                float result = m_ImgNode.transform.localPosition.x;
                if (result< -(m_SlideMove*0.3f))
                {
                    Slide(1);
                }
                else if (result > (m_SlideMove*0.3f))
                { 
                    Slide(-1);
                }
                else
                { 
                    Slide(0);
                }
            }
        }
    }

    // スライド方向から移動先の位置を求める
    float SlideToPos(int dir)
    {
        // A positive direction slides the node left to -m_SlideLimit, bringing the right (next)
        // image to the centre. A negative direction does the reverse.
        if (dir == 0) { return 0; }
        else if (dir > 0) { return -m_SlideLimit; }
        else { return m_SlideLimit; }
    }

    // 移動開始
    public void Slide(int dir)
    {
        m_State = eState.SLIDE;

        m_Slide = dir;
        m_StartTime = Time.time;

        m_SlideStart = m_ImgNode.transform.localPosition.x;
        float slide_pos = SlideToPos(m_Slide);
        // Duration is 0.3 s per m_SlideLimit of travel, with a 0.3 s minimum. E.g. start 0 and dir
        // 1 travel 7.52 and take 0.3 s; start +5 and dir 1 travel 12.52 and take about 0.5 s.
        m_SlideTime = (slide_pos - m_SlideStart) / m_SlideLimit;
        m_SlideTime = Mathf.Abs(m_SlideTime) * 0.3f;
        if (m_SlideTime < 0.3f)
        {
            m_SlideTime = 0.3f;
        }
    }

    // タップ
    public void Click()
    {
        // Taps open the banner link only while the carousel is resting, never mid-drag or
        // mid-slide.
        if(m_State==eState.DISP)
        {
            if (m_M_EVENT_BANNER != null)
            {
                SingletonSceneBase<Scene_MenuCube>.Instance.PopBannerLink(m_M_EVENT_BANNER);
            }
        }
    }
}
