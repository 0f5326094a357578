using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;


public class Menu_OptionWindow : Menu_PopupWindowBase
{
    [SerializeField]
    private GameObject m_Title;

    [SerializeField]
    private GameObject m_Opt_BGM;       // BGM
    [SerializeField]
    private GameObject m_Opt_BGM_Switch;

    [SerializeField]
    private GameObject m_Opt_SE;        // SE
    [SerializeField]
    private GameObject m_Opt_SE_Switch;

    [SerializeField]
    private GameObject m_Opt_Unit;       // ユニットステータスバンドルインストール
    [SerializeField]
    private GameObject m_Opt_Unit_Switch;

    [SerializeField]
    private GameObject m_Opt_Post;       // エフェクト
    [SerializeField]
    private GameObject m_Opt_Post_Switch;

    [SerializeField]
    private GameObject m_BtnClose;
    [SerializeField]
    private GameObject m_BtnBack;


    [SerializeField]
    private CanvasGroup m_CanvasMain;
    [SerializeField]
    private CanvasGroup m_CanvasLanguage;

    [SerializeField]
    private GameObject m_JapaneseButton;
    [SerializeField]
    private GameObject m_JapaneseText;
    [SerializeField]
    private GameObject m_EnglishButton;
    [SerializeField]
    private GameObject m_EnglishText;

    [SerializeField]
    private CanvasGroup m_CanvasTransfer;
    [SerializeField]
    private GameObject m_BtnTransferChange;
    [SerializeField]
    private GameObject m_BtnTransferData;

    int m_ChangeMode;
    int m_Language;
    int m_LanguageStep;

    CanvasGroup m_CanvasGroup;

    [SerializeField]
    private Scrollbar m_ScrollBar;
    [SerializeField]
    private ScrollRect m_ViewScrollRect;

    private bool m_IsSocialServiceLogin;
    private bool m_IsSocialServiceLinkage;

    // 開始処理
    void Start()
    {
        UnityEngine.UI.Image img = m_Title.GetComponent<Image>();
        img.raycastTarget = false;

        m_CanvasMain.gameObject.SetActive(false);
        m_CanvasLanguage.gameObject.SetActive(false);
        m_CanvasTransfer.gameObject.SetActive(false);

        m_ScrollBar.GetComponent<Menu_Scrollbar>().SetBlockPosition(1.0f);
        m_ScrollBar.value = 1.0f;

        // オプション
        bool on;
        on = !AppManager.Audio.IsMute(eVolGroup.VOL_BGM);
        UpdateOnOff(m_Opt_BGM, on, 1);
        on = !AppManager.Audio.IsMute(eVolGroup.VOL_SE);
        UpdateOnOff(m_Opt_SE, on, 2);
        on = AppPlayerPrefs.Data.m_Option_UnitBandle;
        UpdateOnOff(m_Opt_Unit, on, 98);
        on = AppPlayerPrefs.Data.m_Option_PostEffect;
        UpdateOnOff(m_Opt_Post, on, 99);
        m_Language = AppManager.GameData.GetUserData().m_T_USER_PROFILE.m_Language;
        SetLanguageButton();

        m_CanvasGroup = m_CanvasMain;

        // データ引継ぎ
        UpdateTransferData();

        var options = transform.Find("Window/group_option/Scroll View/Viewport/Content/option_btn_03");
        options.gameObject.SetActive(false);

        UpdateGoogleSignOutBtn();
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause) {
            UpdateTransferData();
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus) {
            UpdateTransferData();
        }
    }

    void UpdateTransferData()
    {
        if (Social.localUser.authenticated) {
            BtnTransferSetting(m_BtnTransferData, false);
        }
        else {
            BtnTransferSetting(m_BtnTransferChange, false);
        }
    }

    void UpdateGoogleSignOutBtn()
    {
        var content = transform.Find("Window/group_option/Scroll View/Viewport/Content/option_btn_97");
        var text = AppManager.SocialServices.LoggedIn()
            ? M_MESSAGE_MULTI_DICT.GetText("mesOption_100_15")
            : M_MESSAGE_MULTI_DICT.GetText("mesOption_100_16");
        content.Find("btn/text").GetComponent<Text>().text = text;
    }

    void BtnTransferSetting(GameObject btn, bool enable)
    {
        Color color = enable ? Color.white : Color.gray;
        btn.GetComponent<Image>().raycastTarget = enable;
        btn.GetComponent<EventTrigger>().enabled = enable;
        btn.GetComponent<Image>().color = color;
        btn.transform.Find("text").GetComponent<Text>().color = color;
    }

    // 更新処理
    void Update()
    {
        if(m_ScrollBar.GetComponent<Menu_Scrollbar>().IsBlockPosition() == true && IsOpenEnd() == true)
        {
            // チュートリアル表示
            Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eOption001);

            // 移動完了したので戻るテーブル登録
            m_ScrollBar.GetComponent<Menu_Scrollbar>().ClrBlockPosition();

            // グループ表示
            m_CanvasMain.gameObject.SetActive(true);
            m_ViewScrollRect.verticalNormalizedPosition = 1.0f;
        }

        // スイッチ
        UpdateSwitch(m_Opt_BGM, m_Opt_BGM_Switch, 1, !AppManager.Audio.IsMute(eVolGroup.VOL_BGM));
        UpdateSwitch(m_Opt_SE, m_Opt_SE_Switch, 2, !AppManager.Audio.IsMute(eVolGroup.VOL_SE));
        UpdateSwitch(m_Opt_Unit, m_Opt_Unit_Switch, 98, AppPlayerPrefs.Data.m_Option_UnitBandle);
        UpdateSwitch(m_Opt_Post, m_Opt_Post_Switch, 99, AppPlayerPrefs.Data.m_Option_PostEffect);

        // 言語変更
        if (m_LanguageStep > 0 && m_LanguageStep == 1 && AppManager.Server.IsTaskEnd())
        {
            if (Scene_MenuCube.IsInstance() == true)
            {
                Scene_MenuCube.Instance.ReloadOption();
            }
            AppManager.Instance.ReloadScene();
            m_LanguageStep++;
        }

        if (m_IsSocialServiceLogin && AppManager.SocialServices.IsLoggedProcessEnd()) {
            if (AppManager.SocialServices.LoggedIn()) {
                m_IsSocialServiceLinkage = true;
                AppManager.UserData.Linkage();
            }
            else {
                AppManager.Instance.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesCom_Account_ConnectionFailed"));
            }
            m_IsSocialServiceLogin = false;
        }
        if (m_IsSocialServiceLinkage && AppManager.UserData.IsLastTask_StateOK()) {
            AppManager.Instance.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesCom_Account_ConnectionSuccess"));
            m_IsSocialServiceLinkage = false;
            BtnTransferSetting(m_BtnTransferData, false);
            BtnTransferSetting(m_BtnTransferChange, true);
            UpdateGoogleSignOutBtn();
        }
    }

    const float cBGM_SE_Switch_PosX = 140.0f;
    const float cBGM_SE_Switch_Speed = 1500.0f;
    void UpdateSwitch(
        GameObject optObject,
        GameObject switchObject,
        int opt_no,
        bool enable)
    {
        Vector3 pos = switchObject.GetComponent<RectTransform>().localPosition;
        if (enable == true)
        {
            if (pos.x > -cBGM_SE_Switch_PosX)
            {
                pos.x -= Time.deltaTime * cBGM_SE_Switch_Speed;
                if (pos.x <= -cBGM_SE_Switch_PosX)
                {
                    UpdateOnOff(optObject, true, opt_no);
                    pos.x = -cBGM_SE_Switch_PosX;
                }
                switchObject.GetComponent<RectTransform>().localPosition = pos;
            }
        }
        else
        {
            if (pos.x < cBGM_SE_Switch_PosX)
            {
                pos.x += Time.deltaTime * cBGM_SE_Switch_Speed;
                if (pos.x >= cBGM_SE_Switch_PosX)
                {
                    UpdateOnOff(optObject, false, opt_no);
                    pos.x = cBGM_SE_Switch_PosX;
                }
                switchObject.GetComponent<RectTransform>().localPosition = pos;
            }
        }
    }

    void UpdateOnOff(
        GameObject onoffObject,
        bool on,
        int opt_no)
    {
        string str = "";
        switch ( opt_no )
        {
        default:
            str = M_MESSAGE_MULTI_DICT.GetText(on == true ? "mesOption_100_00_on" : "mesOption_100_00_off");
            break;

        case 2:
            str = M_MESSAGE_MULTI_DICT.GetText(on == true ? "mesOption_100_01_on" : "mesOption_100_01_off");
            break;

        case 98:
            str = M_MESSAGE_MULTI_DICT.GetText(on == true ? "mesOption_100_13_on" : "mesOption_100_13_off");
            break;

        case 99:
            str = M_MESSAGE_MULTI_DICT.GetText(on == true ? "mesOption_100_14_on" : "mesOption_100_14_off");
            break;
        }

        onoffObject.transform.Find("switch_root/raycast_area/btn").GetComponent<Image_Change>().ChangeIndex((on == true) ? (0) : (1));
        onoffObject.transform.Find("switch_root/raycast_area/btn/text").GetComponent<Text>().text = str;
        onoffObject.transform.Find("switch_root/raycast_area/btn/text").GetComponent<Text>().color = (on == true) ? new Color(1.0f, 1.0f, 1.0f) : new Color(0.75f, 0.75f, 0.75f);
    }

    void GroupChange(CanvasGroup changeCanvas)
    {
        if(m_CanvasGroup != changeCanvas)
        {
            GetComponent<CanvasGroupChange>().ChangeStart(m_CanvasGroup, changeCanvas);
            m_CanvasGroup = changeCanvas;
        }
    }

    public void ClickBackOrClose()
    {
#if UNITY_ANDROID
        // Androidは一個階層上がる
        if(m_CanvasGroup != m_CanvasMain)
        {
            ClickBack();
        }
        else
        {
            ClickClose();
        }
#else
        // 外部だと常にクローズ
        ClickClose();
#endif
    }

    // 戻ります
    public void ClickBack()
    {
        AppManager.Audio.PlaySE(eResSE.SE_CLICK);
        GroupChange(m_CanvasMain);
    }

    // キャンセル系戻るボタン音
    public void ClickCancelBack()
    {
        AppManager.Audio.PlaySE(eResSE.SE_CANCEL);
        GroupChange(m_CanvasMain);
    }

    // ボタン押下
    public void ClickBtn_Option(int index)
    {
        switch(index)
        {
        case 0:
            PopupWebView(null, null);
            break;
        case 97: {
            if (AppManager.SocialServices.LoggedIn()) {
                AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText("mesOption_100_15_notice"),
                () => {
                    AppManager.SocialServices.SignOut();
                    AppManager.Instance.ReStart();
                });
            }
            else {
                AppManager.SocialServices.Login(true, (bool success) => {
                    UpdateGoogleSignOutBtn();
                });
            }
            break;
        }

        case 98:
            AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText("mesOption_100_13_notice"),
                () =>
            {
                AppPlayerPrefs.Data.m_Option_UnitBandle = !AppPlayerPrefs.Data.m_Option_UnitBandle;
                AppPlayerPrefs.SaveData();
                AppManager.Instance.ReStart();
            });
            break;

        case 99:
            AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText("mesOption_100_14_notice"),
                () =>
            {
                AppPlayerPrefs.Data.m_Option_PostEffect = !AppPlayerPrefs.Data.m_Option_PostEffect;
                AppPlayerPrefs.SaveData();
                Scene_MenuCube.Instance.SetPostEffect(AppPlayerPrefs.Data.m_Option_PostEffect);
            });
            break;

        case 100:
            // SNS Twitter
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            Util.OpenWeb(M_MESSAGE_MULTI_DICT.FindUrl("urlView_Twitter"));
            break;

        case 101:
            // SNS Youtube
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            Util.OpenWeb(M_MESSAGE_MULTI_DICT.FindUrl("urlView_Youtube"));
            break;

        case 102:
            // SNS GameWith
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            Util.OpenWeb(M_MESSAGE_MULTI_DICT.FindUrl("urlView_GameWith"));
            break;

        case 1:
            {
                // BGM
                AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
                bool mute = AppManager.Audio.IsMute(eVolGroup.VOL_BGM);
                AppPlayerPrefs.Data.m_Option_MuteBGM = !mute;
                AppPlayerPrefs.SaveData();
                AppManager.Audio.SetMute(eVolGroup.VOL_BGM, AppPlayerPrefs.Data.m_Option_MuteBGM);
                AppManager.Audio.SetMute(eVolGroup.VOL_JINGLE, AppPlayerPrefs.Data.m_Option_MuteBGM);
            }
            break;

        case 2:
            {
                // SE
                bool mute = AppManager.Audio.IsMute(eVolGroup.VOL_SE);
                AppPlayerPrefs.Data.m_Option_MuteSE = !mute;
                AppPlayerPrefs.SaveData();
                AppManager.Audio.SetMute(eVolGroup.VOL_SE, AppPlayerPrefs.Data.m_Option_MuteSE);
                if (AppPlayerPrefs.Data.m_Option_MuteSE == false)
                {
                    AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
                }
            }
            break;

        case 3:
            // 言語選択
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            m_Language = AppManager.GameData.GetUserData().m_T_USER_PROFILE.m_Language;
            SetLanguageButton();
            GroupChange(m_CanvasLanguage);
            break;

        case 4:
            // データ引継ぎ
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            GroupChange(m_CanvasTransfer);
            break;

        case 5:
            // ヘルプ
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Help"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_03"));
            break;

        case 6:
            // お問い合わせメール
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            if(WebViewPopup.IsWebViewDisp() == true)
            {
                string url = AppConfig.cServerHost + M_MESSAGE_MULTI_DICT.GetText("webView_Support");
                PopupWebView(url, M_MESSAGE_MULTI_DICT.GetText("mesOption_100_04"));
            }
            else
            {
                Util.OpenMail("");
            }
            break;

        case 7:
            // クレジット
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Credits"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_05"));
            break;

        case 8:
            // ライセンス
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_License"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_10"));
            break;

        case 9:
            // 利用規約
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Terms"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_06"));
            break;

        case 10:
            // プライバシーポリシー
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Privacypolicy"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_07"));
            break;

        case 12:
            // 特商法
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Aosct"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_11"));
            break;

        case 13:
            // 料金表示
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            PopupWebView(M_MESSAGE_MULTI_DICT.FindUrl("webView_Tb_Accounts"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_12"));
            break;

        case 11:
            // デバッグページ
            break;
        }
    }

    // Web起動を行う
    void PopupWebView(string url, string title)
    {
        if (Scene_MenuCube.IsInstance() == true)
        {
            Scene_MenuCube.Instance.PopupWebView(url, title);
        }
        else if(Scene_LoginTitle.IsInstance() == true )
        {
            Scene_LoginTitle logintitle = Scene_LoginTitle.Instance;
            logintitle.PopupWebViewCore(null, url, title);
        }
    }

    // 
    // 言語変更
    //
    public void ClickBtn_Language(int index)
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
        m_Language = index;
        SetLanguageButton();
    }

    void SetLanguageButton()
    {
        if(m_Language == 0)
        {
            m_JapaneseButton.GetComponent<Image_Change>().ChangeIndex(0);
            m_EnglishButton.GetComponent<Image_Change>().ChangeIndex(1);
            m_JapaneseText.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            m_EnglishText.GetComponent<Text>().color = new Color(0.75f, 0.75f, 0.75f);
        }
        else
        {
            m_JapaneseButton.GetComponent<Image_Change>().ChangeIndex(1);
            m_EnglishButton.GetComponent<Image_Change>().ChangeIndex(0);
            m_JapaneseText.GetComponent<Text>().color = new Color(0.75f, 0.75f, 0.75f);
            m_EnglishText.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
        }
    }

    public void ClickBtn_LanguageOk()
    {
        AppManager.Audio.PlaySE(eResSE.SE_OK);

        if (AppManager.GameData.GetUserData().SendLanguage(m_Language) == true)
        {
            MaskBlock(true);
            m_LanguageStep = 1;
        }
        else
        {
            GroupChange(m_CanvasMain);
        }
    }

    public void ClickBtn_TransferChange()
    {
        Scene_MenuCube.Instance.PopupCreate("Menu_TransferPopup");
    }

    public void ClickBtn_TransferData()
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
        AppManager.SocialServices.Login(true, null);
        m_IsSocialServiceLogin = true;
    }

    public void ClickDebugSetting()
    {
    }
}
