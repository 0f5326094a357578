/*
 * Drives a tutorial guide overlay shown during battle. A single animator is told which
 * presentation to show through an integer "type" and a "start" flag, while the swipe, touch and
 * tap helper objects are moved to given world points. Message text comes from the message
 * dictionary, is formatted with one value and split on '@' into pages. The HISO_MESSAGE text slot
 * then pages forward on throttled clicks until IsHISO_MESSAGE_Click reports that the last page was
 * passed. MessageSet must run before any paging.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//! チュートリアル演出イベント.
public class Event_Battle_Guide : MonoBehaviour
{
    //! 演出タイプ.
    public enum eAnimType
    {
        /// <summary>
        /// Each member's integer value is sent to the animator as "type" and also indexes
        /// m_Text_List, so reordering or inserting members changes both the chosen animation and
        /// the chosen text slot.
        /// </summary>
        MASK_MESSAGE,             //!< メッセージのみ+マスク有.
        WIND_MESSAGE,             //!< メッセージのみ+マスク無.
        SWIPE_MESSAGE,            //!< スワイプ+メッセージ.
        TOUCH_MESSAGE,            //!< タップ+メッセージ.
        HISO_MESSAGE,             //!< 汎用居祖孔子.
        HISO_MESSAGE_COST,        //!< 汎用居祖孔子.
        TAP,                      //!< タップ.
        DRAG,                     //!< スワイプ.
        HISO_MESSAGE_ICON,        //!< 汎用居祖孔子.
        HISO_MESSAGE_RANGE_AND_ICON,              //!< 汎用居祖孔子
        HISO_MESSAGE_FEATURE,       //!< 汎用居祖孔子.
    }

    //! アニメーター
    [SerializeField] private Animator m_Animator;
    //! アニメーター
    [SerializeField] private Animator m_HandAnimator;
    //! テキスト
    [SerializeField] private Text[] m_Text_List;
    //! スワイプ
    [SerializeField] private GameObject m_Swipe;
    //! タッチ
    [SerializeField] private GameObject m_Touch;
    //! タップSE用タッチ
    [SerializeField] private GameObject m_IconTap;
    //! スキップ.
    private UnityAction m_ClickSkipFunc;

    /// <summary>
    /// Pages of the current message after splitting on '@'. It is null until MessageSet first runs,
    /// so HISO_MESSAGE_Click needs MessageSet to have run before it.
    /// </summary>
    private string[] m_PageText;
    /// <summary>
    /// Index of the page on screen. It is 0 after MessageSet and equals the page count once every
    /// page has been passed.
    /// </summary>
    private int m_PageCount;

    //! タップ用の変数.
    private bool m_HISO_MESSAGE_Click;
    /// <summary>
    /// Time.time of the last page change; together with the wait below it sets when the next click
    /// may count.
    /// </summary>
    private float m_HISO_MESSAGE_Time;
    private float m_HISO_MESSAGE_Wait;

    //! タップ処理の制限(タップしようとしたけど、高速でタップしようとしているか判定し制限する).
    public bool IsHISO_MESSAGE_Click() { return m_HISO_MESSAGE_Click; }
    /// <summary>
    /// Re-arms paging by clearing the finished flag and restarting the wait from the current time.
    /// Every caller here passes 0.5 seconds.
    /// </summary>
    private void initHISO_MESSAGE_Click(float wait)
    {
        m_HISO_MESSAGE_Click = false;
        m_HISO_MESSAGE_Time = Time.time;
        m_HISO_MESSAGE_Wait = wait;
    }

    //! 生成.
    public static Event_Battle_Guide Create(GameObject rootObject)
    {
        GameObject obj = AppManager.Resource.Global_Prefab("prefab_Battle_Guide");
        Util.SetParentAndLayer(obj, rootObject);
        obj.transform.localPosition = Vector3.zero;

        // Exactly one of the two groups ends up active, chosen by the config flag. Both paths must
        // exist in the prefab, because Find returns null and .gameObject would then throw.
        GameObject group_1 = obj.transform.Find("text_guide/Window/Player_Deck_guide/Correlation03/group_1").gameObject;
        GameObject group_2 = obj.transform.Find("text_guide/Window/Player_Deck_guide/Correlation03/group_2").gameObject;
        bool feartureTime = AppConfig.IsFeatureType_TOWER_AddTime();
        group_1.SetActive(!feartureTime);
        group_2.SetActive(feartureTime);

        return obj.GetComponent<Event_Battle_Guide>();
    }

    //! メッセージ指定で演出開始.
    public void Play(eAnimType type, string label, int value = 0)
    {
        MessageSet(type, label, value);
        Play(type);
    }

    //! 演出開始.
    public void Play(eAnimType type)
    {
        // Every start re-arms click throttling, so clicks within 0.5 s of a presentation starting
        // are ignored.
        initHISO_MESSAGE_Click(0.5f);
        m_Animator.SetInteger("type", (int)type);
        m_Animator.SetBool("start", true);
        if (eAnimType.TAP == type)
        {
            m_IconTap.SetActive(true);
        }
    }

    //! 終了する.
    public void Close()
    {
        m_Animator.SetBool("close", true);
        m_IconTap.SetActive(false);
    }

    //! 終了判定.
    public bool IsClose()
    {
        return m_Animator.GetBool("close");
    }

    //! 終わったかどうか.
    public bool IsEnd()
    {
        // Nothing in this class sets "end"; the result is whatever the animator parameter holds at
        // the time.
        return m_Animator.GetBool("end");
    }

    //! 手のアニメーション開始.
    public void PlaySwipAnim(int _no)
    {
        // The hand pattern is set before Play so the drag presentation starts with it already
        // chosen.
        m_HandAnimator.SetInteger("pattern", _no);
        Play(eAnimType.DRAG);
    }

    public void PlayTap(Vector2 world_point, Vector2 scale)
    {
        // Order matters here: SetTouchPoint resets the scale to 1,1, so the requested scale must
        // be applied after it.
        SetTouchPoint(world_point);
        SetTouchScale(scale);
        Play(eAnimType.TAP);
    }

    //! スワイプ座標指定.
    public void SetSwipePoint(Vector2 world_point)
    {
        Vector3 pos = m_Swipe.transform.position;
        pos.x = world_point.x;
        pos.y = world_point.y;
        m_Swipe.transform.position = pos;
    }

    //! タッチ座標指定.
    public void SetTouchPoint(Vector2 world_point)
    {
        Vector3 pos = m_Swipe.transform.position;
        pos.x = world_point.x;
        pos.y = world_point.y;
        m_Touch.transform.position = pos;
        // Each repositioning resets the touch object to unit scale. A caller that needs another
        // scale has to set it afterwards.
        SetTouchScale(new Vector2(1.0f, 1.0f));
    }
    //! タッチスケール指定.
    public void SetTouchScale(Vector2 scale)
    {
        Vector3 pos;
        pos.x = scale.x;
        pos.y = scale.y;
        // z stays 1 so only the x and y scale change.
        pos.z = 1.0f;
        m_Touch.transform.localScale = pos;
    }

    //! ドラッグ演出
    public void PlaySwipe(string label, Vector2 world_point)
    {
        SetSwipePoint(world_point);
        Play(eAnimType.SWIPE_MESSAGE, label, 0);
    }

    //! タッチ演出.
    public void PlayTouch(string label, Vector2 world_point)
    {
        SetTouchPoint(world_point);
        Play(eAnimType.TOUCH_MESSAGE, label, 0);
    }

    //! 汎用窓演出使用
    public void PlayHisoWindow(string label, Vector2 world_point)
    {
        SetTouchPoint(world_point);
        Play(eAnimType.HISO_MESSAGE, label, 0);
        // MessageSet has already played SE_SELECT_SIMPLE, so this presentation plays two sounds in
        // a row.
        AppManager.Audio.PlaySE(eResSE.SE_TUTORIAL_WINDOW);
    }

    //! 汎用窓演出使用
    public void PlayHisoWindowTap(string label, Vector2 world_point)
    {
        SetTouchPoint(world_point);
        Play(eAnimType.TAP);
        AppManager.Audio.PlaySE(eResSE.SE_WIN_OPEN);
    }

    //! 汎用窓.
    public void PlayHisoWindowCost(string label, Vector2 world_point)
    {
        SetTouchPoint(world_point);
        Play(eAnimType.HISO_MESSAGE_COST, label, 0);
        AppManager.Audio.PlaySE(eResSE.SE_WIN_OPEN);
    }

    //! 汎用窓+アイコン演出使用
    public void PlayHisoWindowIcon(string label, Vector2 world_point)
    {
        SetTouchPoint(world_point);
        Play(eAnimType.HISO_MESSAGE_ICON, label, 0);
        AppManager.Audio.PlaySE(eResSE.SE_WIN_OPEN);
    }

    //! 汎用窓+アイコン演出使用
    public void PlayHisoWindowRangeAndIcon(string label, Vector2 world_point)
    {
        SetTouchPoint(world_point);
        Play(eAnimType.HISO_MESSAGE_RANGE_AND_ICON, label, 0);
        AppManager.Audio.PlaySE(eResSE.SE_WIN_OPEN);
    }

    //! 汎用窓演出使用
    public void PlayHisoWindowFeature(string label, Vector2 world_point)
    {
        SetTouchPoint(world_point);
        Play(eAnimType.HISO_MESSAGE_FEATURE, label, 0);
        AppManager.Audio.PlaySE(eResSE.SE_WIN_OPEN);
    }

    /**
    * MessageCSVのラベルをフォーマットしてダイアログにセットする
    * @label ラベル
    * @value フォーマットの置き換え値
    */
    public void MessageSet(eAnimType type, string label, int value = 0)
    {
        // The dictionary text is formatted with value as {0} and then split into pages. For
        // example, "Deal {0}@Next" with 5 gives the pages "Deal 5" and "Next".
        string mesChange = string.Format(M_MESSAGE_MULTI_DICT.GetText(label), value);
        m_PageText = mesChange.Split('@');
        m_PageCount = 0;
        // The first page goes into the text slot indexed by type, so m_Text_List must have an
        // entry for that enum value.
        m_Text_List[(int)type].text = m_PageText[m_PageCount];

        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
    }

    /**
    * MessageCSVのラベルでダイアログ（探す先が違う → DialogInfo しない形の処理）の中身を差し替える
    * @label ラベル
    * @value フォーマットの置き換え値
    */
    public void MessageChange(string label, int value = 0)
    {
        initHISO_MESSAGE_Click(0.5f);
        MessageSet(eAnimType.HISO_MESSAGE, label, value);
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
    }

    public void HISO_MESSAGE_Click()
    {
        // Clicks are ignored after the last page has been passed, and also within the wait since
        // the last page change.
        if (m_HISO_MESSAGE_Click) return;
        if ((Time.time - m_HISO_MESSAGE_Time) < m_HISO_MESSAGE_Wait) return;
        // Paging trace for three pages "A@B@C": the first click shows B, the second shows C, and
        // the third makes the count 3, which equals Length and sets the finished flag.
        m_PageCount++;
        if (m_PageCount < m_PageText.Length)
        {
            m_Text_List[(int)eAnimType.HISO_MESSAGE].text = m_PageText[m_PageCount];
            initHISO_MESSAGE_Click(0.5f);
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
        }
        else
        {
            m_HISO_MESSAGE_Click = true;
        }
    }

    //! ボタンが押されたらのコールバック登録処理
    public void SetClickSkipFunc(UnityAction clickSkipFunc)
    {
        // A new registration replaces the previous callback; only one is kept.
        m_ClickSkipFunc = clickSkipFunc;
    }

    //! スキップボタンが押されたとき
    public void Click_Skip()
    {
        m_ClickSkipFunc();
    }
}
