/*
 * Shows a popup that, once confirmed, sends a friend touch request to the server and then either
 * plays a coin animation with a result message or closes. Awake picks the friend or no-friend
 * layout from the user's friend count. Click_OK creates the single pending task, and Update polls
 * it each frame until it reports OK. Update then applies the result once and drops the task, so a
 * later click can send again. After the window is hidden for the animation, Click_Close does
 * nothing and Click_Tap destroys the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_HighTouchWindow : Menu_PopupWindowBase
{
    [SerializeField]
    GameObject m_Node_Friend;
    [SerializeField]
    GameObject m_Node_NoFriend;

    [SerializeField]
    GameObject m_Coin_Production;
    [SerializeField]
    MessageLabel m_Message;

    [SerializeField]
    MessageLabel m_BtnMessage;
	
    [SerializeField]
    AudioClip m_HighTouchSE;
	
    [SerializeField]
    GameObject[] m_Effects;

    SERVER_TASK_FRIEND_TOUCH m_Task = null;

    protected override void Awake()
    {
        // Alphaだけ初期化前の値を保存しておいて後で代入
        Color alphaColor = GetComponent<UnityEngine.UI.Image>().color;
        base.Awake();
        GetComponent<UnityEngine.UI.Image>().color = alphaColor;
        if(AppManager.UserData.m_FRIEND_INFO.m_NumFrined > 0)
        {
            m_Node_NoFriend.SetActive(false);
            m_Node_Friend.SetActive(true);
        }
        else
        {
            m_Node_NoFriend.SetActive(true);
            m_Node_Friend.SetActive(false);

            // With no friends only the no-friend layout shows, and the button label is switched to
            // an OK text.
            m_BtnMessage.SetLabel("btnCom_Ok");
        }
        m_Coin_Production.SetActive(false);

    }
    

    // updateで呼び出し元に対してmessageを反映させる
    void Update()
    {
        if ( m_Task != null && m_Task.IsStateOK() )
        {
            AppManager.UserData.SetNewsFlag(TNews.eTYPE.REWARD, false);

            // The coin animation runs when the friend layout was shown or the server reported at
            // least one touch; otherwise the window just closes.
            if (m_Node_Friend.GetActive() || m_Task.m_HighTouchNum > 0)
            {
                m_Window.SetActive(false);
                m_Coin_Production.SetActive(true);
                AppManager.Audio.PlaySE(m_HighTouchSE);

                Animator anim = m_Coin_Production.GetComponentInChildren<Animator>();
                anim.SetBool("friend", true);

                if (m_Task.m_HighTouchNum > 0)
                {
                    // Any positive count shows at least the first effect object, and a count above
                    // 40 turns on every entry in m_Effects.
                    int dispCount = 1;
                    if (m_Task.m_HighTouchNum > 40)
                    {
                        dispCount = m_Effects.Length;
                    }
                    else if (m_Task.m_HighTouchNum > 40)
                    {
                        dispCount = 2;
                    }

                    for (int i = 0; i < dispCount; ++i)
                    {
                        m_Effects[i].SetActive(true);
                    }
                }

                m_Message.enabled = false;
                // The format text is filled with the touch count and the bonus total that the task
                // summed while reading its response.
                m_Message.SetText(string.Format(M_MESSAGE_MULTI_DICT.UI.FindText("mesFriend_Com_HiTouch_03"), m_Task.m_HighTouchNum, m_Task.m_HighTouchBonusNum));

                Scene_MenuCube.Instance.UpdateMenuBatch();

            }
            else
            {
                AnimClose();
            }
            // Clearing the task stops this block from running again on the next frame and lets
            // Click_OK send a new request.
            m_Task = null;
        }
    }

    public void Click_OK()
    {
        // Repeat clicks are ignored while a request is still pending.
        if (m_Task == null)
        {
            m_Task = new SERVER_TASK_FRIEND_TOUCH();
            m_Task.Request();
        }
    }

    public void Click_Close()
    {
        if (m_Window.GetActive())
        {
            ClickClose();
        }
    }

    public void Click_Tap()
    {
        Destroy(this.gameObject);
    }

}
