using System;

using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using System.Threading.Tasks;
using NativeUtil;

public class Scene_Boot : SingletonSceneBase<Scene_Boot>
{
    /// <summary>
    /// ダウンロード後のチュートリアルを行うためのフラグ
    /// </summary>
    public static bool s_TutoralAfterDownload = false;

	[SerializeField] private	GameObject			m_Node_Main;		//!< メインノード
	[SerializeField] private	GameObject			m_Node_Message;		//!< エラーメッセージ表示ノード
	[SerializeField] private	Text				m_Text_Message;		//!< エラーメッセージ表示テキスト

    private       eStep                             m_Step;               //!< 処理シーケンス
    private       float                             m_BootTime;           //!< boot画面に入った時刻
    private       SERVER_TASK_BOOT                  m_TaskBoot;           //!< ブートタスク
    private       int                               m_AssetBundleState;   //!< アセットバンドル

    // StateMachineで使うenum
    private enum eStep
    {
        REDIRECT_START = 0,                             //!< 転送サーバー取得処理を開始
        REDIRECT_WAIT,                                  //!< 転送サーバー取得処理を待つ
        ASSETCHECK_START,                               //!< アセットバンドルチェック処理を開始
        ASSETCHECK_WAIT,                                //!< アセットバンドルチェック処理を待つ
        TIME_WAIT,                                      //!< 起動タイミング調整
        GO_TITLE,                                       //!< タイトル画面へ
        END,                                            //!< ブート画面終了
    }

    //-------------------------------------------------------------------------
	protected override void Awake()
	{
        base.Awake();
        
        Scene_LoginTitle.Reset();
        AppManager.Server.Reset();
        AssetBundleSystem.Reset(s_TutoralAfterDownload);
        AppManager.Resource.ResetCache_All();
        ResourcePreload.SetPreloadGlobal_BattleCommonCache( false );
        AppServerUtil.gCASH_CTRL_SRC = 0;
        AppServerUtil.gCASH_CTRL_VER = 0;
        AppServerUtil.gUpdate_CASH_CTRL = 0;

        if( AppManager.CoroutineManager != null )
        {
            AppManager.CoroutineManager.StopAllCoroutine();
        }

        // ファイルログ初期化
        Util.FileLogInit();

#if UNITY_IOS
        // ここでステータスバーを表示する処理を追加
        IOSUtil.SetStatusBarEnabled(true);
#endif

        // エラーメッセージを非表示に
        m_Node_Message.SetActive( false );
	}

    private void PreLoadStart()
    {
        foreach (var key in new string[]
        {
            "Menu_IconCommon",
            "UI_Menu_Story",
            "Team_Unit_00",
            "Team_Unit_01",
            "Teem_Units_Delimiter",
            "UI_Menu_Story",
            "Menu_ShopIndex",
            "Menu_ShopBannerContent",
            "Menu_ShopExchange",
            "Stage_MenuImage",
            // 多分使われるもの
            "UI_battle_call",
            "UI_battle_announcement_new",
            "UI_battle_win_performance_01",
            "UI_battle_play_result_01",
        })
        {
            AppManager.Resource.Global_PrefabAsync( key );
        }
    }
	
	//-------------------------------------------------------------------------
	protected override bool InitScene()
	{
        if ( !SingletonMonoBehaviour<AppManager>.Instance.IsQuery() )
        {
            return false;
        }
        
        if ( !AppManager.Server.IsTaskEnd() )
        {
            return false;
        }

        // エラー
        AppManager.Server.SetPopupOff( true );
        AppManager.Server.SetTaskLoadMark( false );

        // BGM
        AppManager.Audio.StopBGM();
        AppManager.Audio.StopJingle();

        // Android戻る無効
        SingletonMonoBehaviour<AppManager>.Instance.SetAndroidBackEnable( false );

        // ユーザーアクセス状態初期化
        AppManager.UserData.m_Access = eAccess.USER;

        SingletonMonoBehaviour<AppManager>.Instance.Tips_PopMessage();

        if (s_TutoralAfterDownload)
        {
            // ダウンロード後のチュートリアルの場合は、一瞬でタイトルに行く
            m_Node_Main.SetActive(false);
            PreLoadStart();
            m_FadeSkipFlag = true;
            m_Step = eStep.GO_TITLE;
        }
        else
        {
            m_BootTime = Time.time;

            // ブート画面
            if (SingletonMonoBehaviour<AppManager>.Instance.CheckDebugMode())
            {
                // サーバー偽装
                m_Step = eStep.END;
            }
            else
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    //ネットに繋がらないエラー
                    AppManager.Server.PushPopupError(AppConfigError.MakeErrorCode("N", 1));
                }
            }
        }

        return true;   
	}
    
    //-------------------------------------------------------------------------
	protected override  void ExecScene()
	{
        switch (m_Step)
        {
            // チェック
            case eStep.REDIRECT_START:
                if (!AppManager.Server.IsPopupError())
                {
                    m_TaskBoot = new SERVER_TASK_BOOT();
                    m_TaskBoot.Request();
                    m_Step = eStep.REDIRECT_WAIT;
                }
                else
                {
                    m_AssetBundleState = -1;
                    m_Step = eStep.ASSETCHECK_WAIT;
                }
                PreLoadStart();
                break;

            // サーバー初期化待ち
            case eStep.REDIRECT_WAIT:
                if (m_TaskBoot.IsStateOK())
                {
                    CmsRedirect(m_TaskBoot.m_RedirectData);
                    if (AppConfig.cServerType != eServerType.STAGING &&
                        AppConfig.cServerType != eServerType.CBT &&
                        AppConfig.cServerType != eServerType.PROD &&
                        AppConfig.cServerType != eServerType.PTW)
                    {
                        Debug.Log("ServerType is " + AppConfig.cServerType.ToString() + ". Firebase Analytics logging was disabled.");
                        FirebaseAnalytics.SetAnalyticsCollectionEnabled(false);
                    }

                    m_Step = eStep.ASSETCHECK_START;
                }
                else if (AppManager.Server.IsPopupError())
                {
                    m_AssetBundleState = -1;
                    m_Step = eStep.ASSETCHECK_WAIT;
                }
                break;
            case eStep.ASSETCHECK_START:
                // マスターデータのダウンロードを予約
                SingletonMonoBehaviour<AppManager>.Instance.MasterDataRequest();
                AssetBundleSystem.CheckAllAssetBundleVersion(
                    (string ok) =>
                    {
                        m_AssetBundleState = 1;
                    },
                    (string ng) =>
                    {
                        Debug.Log(ng);
                        m_AssetBundleState = -1;
                    },
                    (string progressText) =>
                    {
                    }
                );
                m_Step = eStep.ASSETCHECK_WAIT;
                break;
            case eStep.ASSETCHECK_WAIT:
                if (!SingletonMonoBehaviour<AppManager>.Instance.IsFade() && m_AssetBundleState != 0)
                {

                    if (m_AssetBundleState < 0)
                    {
                        //アセットバンドルを取得出来ない
                        AppManager.Server.PushPopupError(AppConfigError.MakeErrorCode("L", 1));
                    }

                    m_Step = eStep.TIME_WAIT;
                }
                break;
            // 時間調整
            case eStep.TIME_WAIT:
                if (Time.time - m_BootTime >= 5.0f)
                {
                    m_Step = eStep.GO_TITLE;
                }
                else if ((Time.time - m_BootTime >= 2.0f) && (!AssetBundleSystem.IsBusy()) && AppManager.Server.IsTaskEnd())
                {
                    m_Step = eStep.GO_TITLE;
                }
                break;

            // タイトルに遷移
            case eStep.GO_TITLE:
                AppManager.Server.SetTaskLoadMark(true);
#if UNITY_ANDROID
                // とりあえずここで、playerlogにアプリのバージョンの表示
                Debug.Log("Version : " + UnityEngine.Application.version);
#endif // UNITY_ANDROID
                SingletonMonoBehaviour<AppManager>.Instance.ChangeScene("LoginTitle", s_TutoralAfterDownload);
                m_Step = eStep.END;
                break;

            case eStep.END:
                // なし
                break;
        }
    }

    private void CmsRedirect(CMS_REDIRECT redirectData)
    {
        eServerType prevServerType = AppConfig.cServerType;

        // サーバーの違いによる影響が出るため、レスポンスがあるかを先に判定する
        if (redirectData.m_ID != 0)
        {
            // APIサーバーを転送
            if (!string.IsNullOrEmpty(redirectData.m_RedirectAPI))
            {
                Debug.Log("Redirect API Server to:" + redirectData.m_RedirectAPI);
                AppConfig.OverwriteServerHost = redirectData.m_RedirectAPI;
                string tmpAPI = redirectData.m_RedirectAPI.ToUpper();
                foreach (string serverType in Enum.GetNames(typeof(eServerType)))
                {
                    if (serverType.Contains(tmpAPI) || tmpAPI.Contains(serverType))
                    {
                        Enum.TryParse<eServerType>(serverType, out AppConfig.cServerType);
                    }
                }
            }

            // リソースサーバーを転送
            if (!string.IsNullOrEmpty(redirectData.m_RedirectResrouce))
            {
                Debug.Log("Redirect Resrouce Server to:" + redirectData.m_RedirectResrouce);
                AppConfig.OverwriteResource = redirectData.m_RedirectResrouce;
                AssetBundleSystem.GetInstance().ResetServerSetting();
            }

            // CASH_CTRLを無効化
            AppServerUtil.gCASH_CTRL_VER = 0;

            // pushトークン情報をもとに通知情報の削除
            _ = Task.Run(() => FirebaseNotificationReceiver.Unsubscribe(prevServerType));

            // pushトークン情報を改めて再購読及び再送信
            _ = Task.Run(FirebaseNotificationReceiver.Subscribe);
        }
    }
}
