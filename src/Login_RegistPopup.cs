/*
 * Drives the first-launch login popup, where the player starts a new game (two agreement pages,
 * then a nickname) or enters a transfer ID and password, with an optional introducer code check.
 * Each screen is one CanvasGroup; button handlers switch between them through CanvasGroupChange. A
 * request sets m_Exec and MaskBlock(true), and Update polls until it finishes. It then shows the
 * result group and stores in m_ResultAct what ClickMessage_Reslut will run. Setup or
 * SetupIntroducer must be called before Start, because Start shows whichever group m_StartGroup
 * names. A finished registration goes on to the introducer check when a code was entered, and
 * otherwise starts the game.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Login登録ポップアップ.
/// </summary>
public class Login_RegistPopup : Menu_PopupWindowBase
{
    //======================================================================
    // ローカルクラス・列挙型.
    //======================================================================
    enum eExec
    {
        NONE,
        TRANSFER,  // 引き継ぎ問い合わせ中.
        REGIST,    // ユーザー情報セットアップ中.
        INTRODUCER,// 紹介者ID確認中.
    };
    enum eGroup
    {
        SELECT,
        INPUT,         // 引継ぎID&パスワード入力.
        RESLUIT,       // 引継ぎ結果.
        Agreement_01,  // デフォ利用規約01(プレーして).
        Agreement_02,  // デフォ利用規約02(プレーして).
        REGIST,        // ユーザー情報登録.
        INTRODUCER,    // 紹介者入力.

        NUM,
    };


    /// <summary>
    /// Indexed by eGroup; a null entry is skipped by Start, so its screen is never shown or hidden.
    /// </summary>
    [SerializeField]
    CanvasGroup[] m_CanvasGroup = new CanvasGroup[(int)eGroup.NUM];

    [SerializeField]
    Text  m_Input_ID;
    [SerializeField]
    Text  m_Input_Pass;

    [SerializeField]
    GameObject m_Button_InheritingOK;
    [SerializeField]
    MessageLabel m_Message;


    // 新規登録用.
    [SerializeField]
    InputField  m_Input_NikeName;
    [SerializeField]
    GameObject m_Button_NikeNameOK; 


    // 紹介者入力.
    [SerializeField]
    InputField m_Input_Introducer;
    [SerializeField]
    GameObject m_Button_IntroducerOK;

    // 紹介者処理通知.
    System.Action m_Action_Introducer;



    // 呼び出し元.
    Scene_LoginTitle m_SceneLogin;

    /// <summary>
    /// Group currently shown; CanvasGroupChange passes it as the outgoing group, so Start must have
    /// set it before the first switch.
    /// </summary>
    CanvasGroup m_CanvasGroup_Now;
    eGroup m_StartGroup;

    /// <summary>
    /// Which request Update is polling; NONE means nothing is pending and only the button tint
    /// refresh runs.
    /// </summary>
    eExec m_Exec;
    bool  m_ResultOK;

    /// <summary>
    /// Exists only while an introducer lookup is pending, and is set back to null once its result
    /// has been read.
    /// </summary>
    INTRODUCER_TASK m_Task;
    /// <summary>
    /// Runs when the result message is tapped; each request branch in Update replaces it before it
    /// shows the RESLUIT group.
    /// </summary>
    System.Action m_ResultAct;
    //======================================================================
    // 関数.
    //======================================================================
    override protected bool AndroidBack()
    {
        return (false);
    }

    void CanvasGroupChange(eGroup group)
    {
        // Keep the outgoing group before overwriting, so the transition component gets both the
        // old and the new group.
        var groupEnd = m_CanvasGroup_Now;
        m_CanvasGroup_Now = m_CanvasGroup[(int)group];
        GetComponent<CanvasGroupChange>().ChangeStart(groupEnd, m_CanvasGroup_Now);
    }

    /// <summary>
    /// Setup.
    /// </summary>
    public void Setup(Scene_LoginTitle sceneLogin)
    {
        m_SceneLogin = sceneLogin;

        m_StartGroup = eGroup.SELECT;

        // Start runs after this and overwrites the field with the stored invite ID.
        m_Input_Introducer.text = "";
    }

    /// <summary>
    /// Setup.
    /// </summary>
    public void SetupIntroducer(System.Action introducerAct)
    {
        // Opens straight on the introducer screen. m_SceneLogin is not set on this path, which is
        // why StartGame checks it for null.
        m_StartGroup = eGroup.INTRODUCER;
        m_Action_Introducer = introducerAct;
    }

    /// <summary>
    /// 開始.
    /// </summary>
    void Start()
    {
        if (m_Input_NikeName != null)
        {
            m_Input_NikeName.text = "";
            m_Input_NikeName.transform.Find("Placeholder").GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText("mesStart_NameEntry");
        }
        // Only the m_StartGroup entry is shown, fully opaque and clickable; every other group is
        // deactivated, transparent and ignores raycasts.
        for (int i = 0; i < m_CanvasGroup.Length; ++i)
        {
            if (m_CanvasGroup[i] != null)
            {
                if (i == (int)m_StartGroup)
                {
                    m_CanvasGroup_Now = m_CanvasGroup[i];

                    m_CanvasGroup_Now.gameObject.SetActive(true);
                    m_CanvasGroup_Now.alpha = 1.0f;
                    m_CanvasGroup_Now.blocksRaycasts = true;
                }
                else
                {
                    m_CanvasGroup[i].gameObject.SetActive(false);
                    m_CanvasGroup[i].alpha = 0.0f;
                    m_CanvasGroup[i].blocksRaycasts = false;
                }
            }

        }

        m_Input_Introducer.text = AppPlayerPrefs.InviteId;
    }

    /// <summary>
    /// 更新.
    /// </summary>
    void Update()
    {
        switch (m_Exec)
        {
            case eExec.TRANSFER:
                // Waits for the transfer request from ClickTransfer_Check. A non-zero user ID
                // afterwards counts as success.
                if (AppManager.UserData.IsLastTask_End())
                {
                    m_Exec = eExec.NONE;
                    MaskBlock(false);


                    if (AppManager.UserData.m_UserID != 0)
                    {
                        m_ResultOK = true;
                        // Persist the transferred IDs at once so that ReLogin and later launches
                        // use the new account.
                        AppPlayerPrefs.UserID = AppManager.UserData.m_UserID;
                        AppPlayerPrefs.ConnectionID = AppManager.UserData.m_ConnectionID;
                        AppPlayerPrefs.SaveData();

                        m_Message.SetLabel("mesStart_TransferResult");
                    }
                    else
                    {
                        m_ResultOK = false;

                        m_Message.SetLabel("mesStart_TransferNG");
                    }
                    
                    CanvasGroupChange(eGroup.RESLUIT);
                    // On success the result tap logs in again and closes the popup; on failure it
                    // returns to the input screen so the player can retry.
                    m_ResultAct = () =>
                    {
                        if (m_ResultOK)
                        {
                            m_SceneLogin.ReLogin();
                            ClickClose();
                        }
                        else
                        {
                            AppManager.Audio.PlaySE(eResSE.SE_OK);
                            CanvasGroupChange(eGroup.INPUT);
                        }
                    };

                }
                break;

            case eExec.REGIST:
                // The mask stays on here because the introducer check or StartGame follows at
                // once.
                if (m_SceneLogin.IsStepRegistEnd())
                {
                    m_ResultOK = true;
                    m_Exec = eExec.NONE;
                    MaskBlock(true);

                    // Example: with "ABC" in the introducer field, ClickIntroducer_Check sends the
                    // lookup and m_Exec becomes INTRODUCER; with an empty field the game starts
                    // straight away.
                    if (!string.IsNullOrEmpty(m_Input_Introducer.text))
                    {
                        ClickIntroducer_Check();
                    }
                    else
                    {
                        StartGame();
                    }
                }
                break;


            case eExec.INTRODUCER:
                if (m_Task.IsStateOK())
                {
                    m_Exec = eExec.NONE;

                    // A user ID above zero means the code matched a player; that code is kept in
                    // UserData and the message shows it with the player's display name.
                    if (m_Task.m_IntroducerUSER.m_UserID > 0)
                    {
                        m_ResultOK = true;
                        AppManager.UserData.m_IntroducerUserCode = m_Task.m_IntroducerUserCode;
                        m_Message.SetText(string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_InvitorID_02_02"), m_Task.m_IntroducerUserCode, m_Task.m_IntroducerUSER.m_DisplayName));
                    }
                    else
                    {
                        m_ResultOK = false;

                        m_Message.SetText(string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_InvitorID_02_01"), m_Input_Introducer.text));
                    }
                    MaskBlock(false);

                    CanvasGroupChange(eGroup.RESLUIT);
                    // The game starts on the result tap whether the code matched or not, so a
                    // wrong code does not block entry.
                    m_ResultAct = () =>
                    {
                        StartGame();
                    };

                    m_Task = null;
                }
                break;
        }

        // タイトルボタンアニメ.
        if (m_Button_InheritingOK != null)
        {
            // Refreshed every frame: each OK button is greyed out and its press animation disabled
            // while any of its required fields is empty.
            ButtonOnOff(m_Button_InheritingOK, (!string.IsNullOrEmpty(m_Input_ID.text)) && (!string.IsNullOrEmpty(m_Input_Pass.text)));
        }
        if (m_Button_NikeNameOK != null && m_Input_NikeName != null)
        {
            ButtonOnOff(m_Button_NikeNameOK, (!string.IsNullOrEmpty(m_Input_NikeName.text)));
        }
        if (m_Button_IntroducerOK != null)
        {
            ButtonOnOff(m_Button_IntroducerOK, (!string.IsNullOrEmpty(m_Input_Introducer.text)));
        }
    }

    void ButtonOnOff(GameObject button, bool flag)
    {
        if (flag)
        {
            // Full white for an active button, half grey (0.5) for an inactive one.
            button.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
            button.GetComponent<PresetAnimButton>().enabled = true;
        }
        else
        {
            button.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
            button.GetComponent<PresetAnimButton>().enabled = false;
        }
    }

    // 引継ぎ情報入力キャンセル.
    public void CancelButton()
    {
        AppManager.Audio.PlaySE(eResSE.SE_CANCEL);
        CanvasGroupChange(eGroup.SELECT);
    }

    // 新規ゲーム(利用規約へ).
    public void ClickNewGame()
    {
        AppManager.Audio.PlaySE(eResSE.SE_OK);
        CanvasGroupChange(eGroup.Agreement_01);
    }

    // デフォ利用規約.
    public void ClickAgreement(int no)
    {
        AppManager.Audio.PlaySE(eResSE.SE_OK);
        switch (no)
        {
            // Page 0 leads to the second agreement page and page 1 to name entry; any other value
            // only plays the sound.
            case 0:CanvasGroupChange(eGroup.Agreement_02);break;
            case 1:CanvasGroupChange(eGroup.REGIST);break;
        }
    }

    // 名前登録.
    public void ClickRegist()
    {
        // An empty nickname is ignored, which matches the greyed-out button.
        if (!string.IsNullOrEmpty(m_Input_NikeName.text))
        {
            AppManager.Audio.PlaySE(eResSE.SE_OK);
            m_SceneLogin.Regist(this, m_Input_NikeName.text);
            m_Exec = eExec.REGIST;
            MaskBlock(true);
        }
    }

    // 名前登録キャンセル.
    public void CancelRegist()
    {
        if (m_Input_NikeName != null)
        {
            m_Input_NikeName.text = "";
            // Unlike Start, this placeholder text is fixed here and not read from the message
            // dictionary.
            m_Input_NikeName.transform.Find("Placeholder").GetComponent<Text>().text = "名前を入力してください";
        }
        m_Exec = eExec.NONE;
        MaskBlock(false);
    }

    // 利用規約・プラポリ.
    public void OpenWebView(int no)
    {
        switch (no)
        {
            // 0 opens the terms of use and 1 the privacy policy, each with its own title text;
            // other values do nothing.
            case 0:m_SceneLogin.PopupWebViewCore(m_SceneLogin.GetPopupNode(), M_MESSAGE_MULTI_DICT.FindUrl("webView_Terms"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_06")); break;
            case 1:m_SceneLogin.PopupWebViewCore(m_SceneLogin.GetPopupNode(), M_MESSAGE_MULTI_DICT.FindUrl("webView_Privacypolicy"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_07")); break;
        }
    }

    // 引継ぎ情報入力へ.
    public void ClickTransfer()
    {
        AppManager.Audio.PlaySE(eResSE.SE_OK);
        CanvasGroupChange(eGroup.INPUT);
    }

    /// <summary>
    /// 引き継ぎ情報による確認処理.
    /// </summary>
    public void ClickTransfer_Check()
    {
        // Starts the transfer only when both ID and password are filled in; Update handles the
        // response.
        if ((!string.IsNullOrEmpty(m_Input_ID.text)) && (!string.IsNullOrEmpty(m_Input_Pass.text)))
        {
            AppManager.Audio.PlaySE(eResSE.SE_OK);
            m_Exec = eExec.TRANSFER;
            AppManager.UserData.Transfer(m_Input_ID.text, m_Input_Pass.text);
            MaskBlock(true);
        }
    }

    // メッセージ.
    public void ClickMessage_Reslut()
    {
        // Set only when Update reaches a result, so this expects the RESLUIT group to have been
        // opened by Update first.
        m_ResultAct();
    }


    /// <summary>
    /// 紹介者コードの内容に反応してユーザー名を出す.
    /// </summary>
    public void ClickIntroducer_Check()
    {
        if (!string.IsNullOrEmpty(m_Input_Introducer.text))
        {
            // A new task is made for each check, and Update polls its state until IsStateOK
            // returns true.
            m_Task = new INTRODUCER_TASK(m_Input_Introducer.text);
            m_Task.Request();
            m_Exec = eExec.INTRODUCER;
            MaskBlock(true);
        }
    }

    /// <summary>
    /// ゲームスタート.
    /// </summary>
    private void StartGame()
    {
        // Null when the popup was opened through SetupIntroducer, so only the close runs then.
        if (m_SceneLogin != null)
        {
            m_SceneLogin.ReLogin();
        }
        ClickClose();
        AppManager.Audio.PlaySE(eResSE.SE_OK);
    }
}
