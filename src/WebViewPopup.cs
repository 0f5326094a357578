using UnityEngine;
using UnityEngine.UI;
using System;

public class WebViewPopup : Menu_PopupWindowBase
{
    enum eState
    {
        NONE,
        OPEN,
        ERROR,
        CLOSE
    };
    eState m_State;
    [SerializeField] GameObject m_Loading;
    [SerializeField] Text m_Title;
    [SerializeField] Text m_WebUrlText;
    [SerializeField] GameObject m_WebViewGame;
    WebViewObject m_WebViewObject;
    [SerializeField] GameObject m_BackBtn;

    //WebViewが使用できないプラットフォームなら 無効にする
    public static bool IsWebViewDisp()
    {
#if UNITY_EDITOR && !UNITY_EDITOR_WIN 
		return false;
#elif UNITY_WEBGL && !UNITY_EDITOR
        return false;
#else
		return true;
#endif
    }

    //表示用プレファブ生成
    public static WebViewPopup CreateWebViewPopup(GameObject parent ,string url,string title = null)
    {
        //プレファブから生成
        WebViewPopup ret = CreatePrefab(parent, "WebViewPopup").GetComponent<WebViewPopup>();

        ret.Setup(url,title);

        return ret;
    }

    //webview display scale取得
    public static Vector2 GetScaler() {
        Vector2 sc = new Vector2(Screen.width / AppManager.BASE_SCREEN_SIZE.x, Screen.height / AppManager.BASE_SCREEN_SIZE.y);

		//通常解像度で計算する
        float scale = sc.x < sc.y ? sc.x : sc.y;
        sc.x = scale;
        sc.y = scale;

        return sc;
	}

    //初期化
    public void Setup(string url,string title)
    {
        //黒にする
        SetBackColor(Color.black);

        if (String.IsNullOrEmpty(title))
        {
            title = M_MESSAGE_MULTI_DICT.GetText("win00000");
        }

        if (String.IsNullOrEmpty(url))
        {
            url = M_MESSAGE_MULTI_DICT.FindUrl("webView_News");
        }

        m_Title.text = title;

        /* WebviewObj位置決定用コード */
        url = AppNameRule.GetURL_Path(url);
        m_WebUrlText.text = url;

        /* 拡大率計算 */
        Vector2 sc=GetScaler();

        /* ノードから座標を取得 */
        RectTransform rt = m_WebViewGame.GetComponent<RectTransform>();
        Rect get_all_rect = new Rect(rt.position.x*100*sc.x, rt.position.y*100*sc.y, rt.rect.width*100*sc.x, rt.rect.height*100*sc.y);

		int mx = (int)(Screen.width-get_all_rect.width) / 2;
		int my = (int)(Screen.height-get_all_rect.height) / 2;


        //取得したRectからマージンを取得
        int mg_x = (int)get_all_rect.x;
        int mg_y = (int)get_all_rect.y;

        int l_marge = mx - mg_x;
        int r_marge = mx + mg_x;
        int t_marge = my - mg_y;
        int b_marge = my + mg_y;

        m_WebUrlText.text += "\n";
        m_WebUrlText.text += "L=" + l_marge + ",T=" + t_marge + ",R=" + r_marge + ",B=" + b_marge;


        SetTaskWait(false);

		if (IsWebViewDisp()){

			/* WebView作成 */
			m_WebViewObject = m_WebViewGame.AddComponent<WebViewObject>();
			m_WebViewObject.Init(CallbackMessage, true,null,CallbackOnError, CallbackOnLoad, false);

			/* ページロード */
			Debug.Log("tb=" + my + "lr=" + mx);
			m_WebViewObject.LoadURL(url);
			m_WebViewObject.SetMargins(l_marge, t_marge, r_marge, b_marge);
			m_WebViewObject.SetVisibility(false);

			m_WebUrlText.enabled = false;

			//タッチを防ぐ
			SetForceBlock(true);
		}else{
			m_WebUrlText.text += "\n";
			m_WebUrlText.text += "\n";
			m_WebUrlText.text += "この環境ではWebViewが使用できません";
			m_WebUrlText.enabled=true;
		}


		//戻るボタンが押せるか
		m_BackBtn.GetComponent<Image>().raycastTarget = false;

		//ボタンの色合いを反映させる
		if (m_BackBtn.GetComponent<Image>().raycastTarget)
		{
			m_BackBtn.GetComponent<Image>().color = Color.white;
		}
		else
		{
			m_BackBtn.GetComponent<Image>().color = Color.gray;
		}

		//ボタンを表示させる
		m_BackBtn.SetActive(m_BackBtn.GetComponent<Image>().raycastTarget);
    }

    //戻るボタンアップデート
    void updateBackBtn()
    {
        //WEBviewが装備されていて
        if (m_WebViewObject != null)
        {
            //状態が違えば
            if (m_BackBtn.GetComponent<Image>().raycastTarget != m_WebViewObject.CanGoBack())
            {
				//押下可不可を更新する
                m_BackBtn.GetComponent<Image>().raycastTarget = m_WebViewObject.CanGoBack();

				//ボタンの色合いを反映させる
				if (m_BackBtn.GetComponent<Image>().raycastTarget)
				{
					m_BackBtn.GetComponent<Image>().color = Color.white;
				}
				else
				{
					m_BackBtn.GetComponent<Image>().color = Color.gray;
				}

				//ボタンを表示させる
				m_BackBtn.SetActive(m_BackBtn.GetComponent<Image>().raycastTarget);
            }
        }
        
    }

    //URLを持ったリンクボタンを全てタグ使用に変更する
    void SetupJavaScript()
    {
        m_WebViewObject.EvaluateJS(
                "document.querySelector('[name=viewport]').setAttribute('content', 'width=device-width, initial-scale=1, user-scalable=no');" +
                " window.addEventListener('click', function(event) {" +
                " var link = event.target;" +
                " while (link && link.localName != 'a') {" +
                "   link = link.parentNode;" +
                " }" +
                " if (link) {" +
                "   if( link.hasAttribute( 'terraw' ) ){" +
                "     event.preventDefault();" +
                "     window.location.href =  'unity:' + link.getAttribute('terraw');" +
                "   } else if( link.href.indexOf('http') === 0 ) {" +
                "       var license_url = ['https://www.corp.example/','https://app.game.example/'];" +
                "       var count = 0;" +
                "       for( count = 0 ; count < license_url.length ; count++) {" +
                "           if( link.href.indexOf(license_url[count]) === 0 ){ break; }" +
				"       }" +
                "       if( count == license_url.length ){" +
                "           event.preventDefault();" +
                "           window.location.href = 'unity:Web.'+escape(link.href);" +
                "       }" +
                "   }" +
                " }" +
                "}, false);"
                );
    }

    //ウィンドウがオープン
    void CallbackOnLoad(string url)
    {
        if (m_State == eState.NONE)
        {
            //タッチをできるようにする
            SetForceBlock(false);

            //ロード表示を消す
            m_Loading.SetActive(false);

            m_State = eState.OPEN;
        }

        //javascriptをセットアップ
        SetupJavaScript();
    }

    //ウィンドウがエラーで終了
    void CallbackOnError(string url)
    {
        if (m_State == eState.NONE)
        {
            m_WebUrlText.text += "OPNE ERROR\n";
            m_WebUrlText.text += "\n";
            m_WebUrlText.text += url;

            m_WebUrlText.enabled = true;

            //タッチをできるようにする
            SetForceBlock(false);

            m_State = eState.ERROR;
        }
    }

    //ウィンドウの戻る
    public void ClickBack()
    {
        if ((m_WebViewObject != null) && m_WebViewObject.CanGoBack())
        {
            m_WebViewObject.GoBack();
        }
    }

    public void ClickWebClose()
    {

        if (m_State != eState.CLOSE)
        {
            m_State = eState.CLOSE;

            //表示を一度止める
            if (m_WebViewObject != null)
            {
                m_WebViewObject.SetVisibility(false);
            }

            ClickClose();
        }
    }

    //コールバック
    void CallbackMessage(string message)
    {
        //スキームを最初に分割して
        string[] CmdStr = message.Split('.');

        if (CmdStr[0] == "Menu")
        {
            if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
            {
                //表示中のポップアップを全部閉じて
                SingletonSceneBase<Scene_MenuCube>.Instance.PopupNode_CloseAll();

                if (CmdStr.Length >= 2)
                {
                    //タブ移動試行
                    SingletonSceneBase<Scene_MenuCube>.Instance.Queue_Push("Tab:" + CmdStr[1]);
                }

                if (CmdStr.Length >= 3)
                {
                    //ポップ移動試行
                    SingletonSceneBase<Scene_MenuCube>.Instance.Queue_Push("Pop:" + CmdStr[2]);
                }
            }
        }
		else if (CmdStr[0] == "Web")
		{
			//URL全体を開くように
			Util.OpenWeb(Uri.UnescapeDataString(message.Substring( CmdStr[0].Length + 1 )));
        }
        else if (CmdStr[0] == "SendMail")
        {
          Util.OpenMail(Uri.UnescapeDataString(message.Substring(CmdStr[0].Length + 1)));
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    float m_SafeTimer = 3.0f;

    // Update is called once per frame
    void Update()
    {
        if(IsForceBlock())
        {
            m_SafeTimer -= Time.deltaTime;
            if(m_SafeTimer <= 0.0f)
            {
                SetForceBlock(false);
            }
            return;
        }

        switch (m_State)
        {
        case eState.OPEN:
            if (m_WebViewObject != null )
            {
                if( !m_WebViewObject.GetVisibility()) {
                //開き終わったら表示する
                    if( IsOpenEnd()){
                        m_WebViewObject.SetVisibility(true);
                        //ロードビューを消す
                        m_Loading.SetActive(false);
                    }
                }else{
                    updateBackBtn();
                }
            }
            break;
        }
    }
}
