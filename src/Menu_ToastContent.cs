/*
 * Shows a queue of notice messages one at a time in a toast that slides down from the top of the
 * screen. Create spawns the prefab, places it at the top fit position and calls Setup. Setup shows
 * the first message, sets the menu scene's friend-notice flag, and refreshes either the open
 * friend window or the menu. Update runs a small state machine: a 0.3-second slide and fade in, a
 * 5-second hold that ends through Click_Close, and a 0.2-second fade out that destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


[System.Serializable]
public class Menu_ToastData
{
    public int      m_Command;
    public string   m_Message;

    public string   m_Datetime; // 表示時間を指定できる

    // 時間指定があり 指定内なら true
    public bool IsCheckTime()
    {
        // Only a non-empty m_Datetime is checked; with none set, the result is false.
        if( string.IsNullOrEmpty( m_Datetime ) == false )
        {
            return AppDateTime.CheckInTime_FromString( null, m_Datetime);
        }
        return false;
    }
}

public class Menu_ToastContent : MonoBehaviour
{
    [SerializeField]
    CanvasGroup     m_CanvasGroup;

    [SerializeField]
    Text            m_Text_Message;

    [SerializeField]
    Image           m_Btn_Go;

    [SerializeField]
    Image           m_Btn_Close;

    /// <summary>
    /// Must contain at least one entry, since Setup reads index 0 directly.
    /// </summary>
    List<Menu_ToastData>   m_ToastList;

    /// <summary>
    /// Index of the next message to show; it equals the list count once the last message is
    /// displayed.
    /// </summary>
    int             m_ToastIndex = 0;

    /// <summary>
    /// Holds the Time.time at which the current phase or message began; the initial 10 is replaced
    /// by SetToastData in Setup.
    /// </summary>
    float           m_Timer = 10.0f;

    /// <summary>
    /// Start offset for the slide-in; the panel moves from this y down to 0.
    /// </summary>
    private float   m_PosStartY = 100;

    eState          m_State = eState.IN;
    
    enum eState
    {
        IN,
        LOOP,
        OUT,
        END,
    }

    static public Menu_ToastContent Create( GameObject rootObject, List<Menu_ToastData> toastList)
    {
        Menu_ToastContent obj = AppManager.Resource.Global_Prefab("Menu_ToastContent").GetComponent<Menu_ToastContent>();

        Util.SetParentAndLayer( obj.gameObject, rootObject);

        obj.transform.localPosition = ScreenFit.GetFitPos( ScreenFit.eFitType.TOP );

        obj.Setup( toastList );

        return obj;
    }

    // フレンド画面かどうか
    bool IsFriendWindow()
    {
        // フレンドウィンドウ開いていれば
        if (SingletonSceneBase<Scene_MenuCube>.IsInstance() &&
            Util.GetComponentFirst<Menu_FriendWindow>(SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode()) != null)
        {
            return true;
        }

        return false;
    }
    void Setup( List<Menu_ToastData> toastList )
    {
        m_ToastList = toastList;

        m_CanvasGroup.transform.localPosition = new Vector3( 0, m_PosStartY );

        m_CanvasGroup.alpha = 0.0f;

        // フレンドメニュー画面ならページが自動でリロードされるので必要がない
        Scene_MenuCube.ToastFriend = true;
        if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
        {
            Menu_FriendWindow WindowObject = Util.GetComponentFirst<Menu_FriendWindow>(SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode());
            if (WindowObject)
            {
                Scene_MenuCube.ToastFriend = false;
                WindowObject.SetToastFriendBatch(true);
                WindowObject.GetComponentGroup_TimeLine().TaskReflash();
            }
            else
            {
                SingletonSceneBase<Scene_MenuCube>.Instance.UpdateMenuBatch();
            }
        }

        // set start toast
        SetToastData( m_ToastList[ m_ToastIndex ] );
        m_ToastIndex++;

        // The go button stays off during the slide-in; LOOP enables it only if no friend window is
        // open.
        Util.SetBtnEnable(m_Btn_Go.gameObject, false);
    }

    void SetToastData(Menu_ToastData toastData)
    {
        m_Timer = Time.time;
        m_Text_Message.text = toastData.m_Message;
    }

    void Update()
    {
        switch(m_State)
        {
            case eState.IN:
                {
                    // Progress over 0.3 seconds: at 0.15 s the alpha is 0.5, and the eased value
                    // of that progress sets the vertical offset.
                    float add = ( Time.time - m_Timer ) / 0.3f;

                    if( add < 1.0f )
                    {
                        m_CanvasGroup.alpha = add;
                        add = Util.easeOutCubic(add, 0.0f, 1.0f, 1.0f);

                        m_CanvasGroup.transform.localPosition = new Vector3( 0, m_PosStartY * (1 - add) );
                    }
                    else
                    {
                        m_State = eState.LOOP;

                        m_CanvasGroup.alpha = 1.0f;

                        m_CanvasGroup.transform.localPosition = Vector3.zero;

                        Util.SetBtnEnable(m_Btn_Go.gameObject, !IsFriendWindow());

                        m_Timer = Time.time;
                    }
                }
                break;
            case eState.LOOP:
                {
                    // 5秒放置で閉じる
                    if (Time.time - m_Timer >= 5.0f)
                    {
                        // Click_Close either shows the next message, which resets m_Timer and so
                        // restarts this hold, or starts the fade out.
                        Click_Close();
                    }
                }
                break;

            case eState.OUT:
                {
                    // Fades out over 0.2 seconds without moving, then destroys the object.
                    float add = ( Time.time - m_Timer ) / 0.2f;

                    if( add < 1.0f )
                    {
                        m_CanvasGroup.alpha = 1 - add;
                    }
                    else
                    {
                        m_CanvasGroup.alpha = 0.0f;
                        m_State = eState.END;
                        Destroy( this.gameObject );
                    }
                }
                break;
        }
    }

    void SetOut()
    {
        // Raycasts are cut first, so neither button can fire again during the fade.
        m_Btn_Go.raycastTarget = false;
        m_Btn_Close.raycastTarget = false;
        m_State = eState.OUT;
        m_Timer = Time.time;
    }

    public void Click_Jump()
    {
        // Does nothing outside the menu scene. Otherwise the friend window is opened only if it is
        // not already open, and the toast fades out without showing any remaining messages.
        if (SingletonSceneBase<Scene_MenuCube>.IsInstance()) {
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            if (Util.GetComponentFirst<Menu_FriendWindow>(SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode()) == null)
            {
                SingletonSceneBase<Scene_MenuCube>.Instance.PopupNode_CloseAll();
                SingletonSceneBase<Scene_MenuCube>.Instance.PopFriendWindow();
            }
            SetOut();
        }
    }

    public void Click_Close()
    {
        // 最後の要素でないなら次を表示する
        if (m_ToastIndex < m_ToastList.Count )
        {
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            SetToastData( m_ToastList[ m_ToastIndex ] );
            m_ToastIndex++;

            Util.SetBtnEnable(m_Btn_Go.gameObject, !IsFriendWindow());
        }
        else
        {
            AppManager.Audio.PlaySE(eResSE.SE_CANCEL);
            // Only the last message leads to OUT, with the cancel sound; earlier ones keep the
            // toast in LOOP.
            SetOut( );
        }
    }
}
