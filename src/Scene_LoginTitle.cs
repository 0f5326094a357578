/*
 * Runs the login title screen as a step machine that ExecScene advances once per call, starting
 * from the step that InitScene picks. The normal path goes through the boot logo, social login,
 * sign-up or login, loading game data, waiting for a tap, an optional asset bundle download, and
 * finally handing off to the game. m_Step is the shared state. It is changed by ExecScene, by
 * popup and download callbacks, and by the public entry points Regist, ReLogin, TapStart and
 * Click_Icon. The static s_BootCount separates the first boot from later returns to this scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Firebase.Analytics;
using SocialConnector;

//#############################################################################
// Scene_LoginTitle
//#############################################################################
public class Scene_LoginTitle : SingletonSceneBase<Scene_LoginTitle>
{
	/// <summary>
	/// Static, so it survives reloads of this scene until Reset clears it. It is incremented only
	/// in START_GAME, so zero means the game has not been entered yet. While it is zero, BOOT waits
	/// in BOOT_WAIT, Awake leaves the user code label alone, TapStart always goes through the
	/// bundle check, and START_GAME runs OncePreload.
	/// </summary>
	public static int s_BootCount = 0;
	//-----------------------------------------------------------------------------
	// inspector設定
	//-----------------------------------------------------------------------------
	// 音楽
	[SerializeField]
	private AudioClip	m_BgmClip;
	[SerializeField]
	private AudioClip	m_SeClip;
	[SerializeField]
	private AudioClip	m_BootClip;
	// CanvasGroup
	[SerializeField]
	private CanvasGroupChange	m_CanvasGroupChange	= null;
	/// <summary>
	/// Awake sets this to list entry 0. After that, only CanvasGroupChange replaces it.
	/// </summary>
	private CanvasGroup			m_CanvasGroupNow	= null;
	/// <summary>
	/// Indexed by eGroup through a cast in CanvasGroupChange, so inspector order must match: entry
	/// 0 is LOAD and entry 1 is BTN.
	/// </summary>
	[SerializeField]
	private CanvasGroup[]		m_CanvasGroupList	= null; // 0:Load Other1:Btn
	// 画面上のボタン
	[SerializeField]
	private GameObject		[]	m_Btn_Nodes			= null; // 0:ゲームスタートボタン 1:データ取得 2:設定
	[SerializeField]
	private GameObject			m_Def_Nodes			= null; // 制作情報
	// 設定画面
	[SerializeField]
	private GameObject			m_Btn_TwitterLink;
	[SerializeField]
	private GameObject			m_Btn_DownloadLink;
	[SerializeField]
	private GameObject			m_SettingBG;
	[SerializeField]
	private GameObject			m_SNSWindow;



	/// <summary>
	/// While m_BlackConnect is true, ExecScene copies the active state and alpha of canvas group
	/// entry 0 onto this block every frame. A zero open check pins it visible at alpha 1.
	/// </summary>
	[SerializeField]
	private CanvasGroup			m_CanvasGroupBG_Block	= null;

	[SerializeField]
	private Title_LogoAnim		m_LogoAnim				= null;
	/// <summary>
	/// On the tutorial-after-download path, InitScene switches this to index 1 and deactivates all
	/// its children.
	/// </summary>
	[SerializeField]
	private Image_Change		m_BgChange				= null; // 0_時間帯別の画像表示/1_白一色の画像表示
	/// <summary>
	/// InitScene switches this to index 1 when the network is unreachable or an error popup is
	/// already up.
	/// </summary>
	[SerializeField]
	private Sprite_Change		m_CharaChange			= null; // 0_ブートタイトル用/1_アセットロード通信エラー用
	[SerializeField]
	private Title_LoadBackGround	m_AssetLoadBG		= null;
	[SerializeField]
	private MessageLabel		m_MessageLabel			= null;
	[SerializeField]
	private GameObject			m_LoadMeter				= null;
	[SerializeField]
	private GameObject			m_Node_Info				= null;

	//-----------------------------------------------------
	// 内部処理用
	//-----------------------------------------------------
	private enum eGroup
	{
		/// <summary>
		/// Values are indices into m_CanvasGroupList. NUM is only a count and is never passed to
		/// CanvasGroupChange here.
		/// </summary>
		LOAD,
		BTN,
		NUM,
	}
	/// <summary>
	/// NET_WAIT, USER_NEW_WAIT, USER_REGIST_END and END have no case in ExecScene. They hold the
	/// machine until a popup callback or a public method assigns m_Step. CHECK_NG_WORD is entered
	/// only through Regist.
	/// </summary>
	private enum eStep
	{
		NET_CHECK,
		NET_WAIT,
		BOOT,
		BOOT_WAIT,
		SOCIAL_WAIT,
		USER_SINGUP_START,
		CHECK_NG_WORD,
		USER_SINGUP_WAIT,
		USER_NEW_START,
		USER_NEW_WAIT,
		USER_REGIST_START,
		USER_REGIST_END,
		USER_LOGIN_START,
		USER_LOGIN_END,
		USER_LOAD_START,
		USER_LOAD_END,
		TAP_WAIT,
		DOWNLOAD_START,
		ASSET_LOAD_READY,
		ASSET_LOAD_START,
		ASSET_LOAD_WAIT,
		ASSET_LOAD_END,
		START_GAME,
		END,
	}
	/// <summary>
	/// InitScene overwrites this in each of its branches, so this value only stands until then.
	/// </summary>
	private eStep m_Step				= eStep.NET_CHECK;
	/// <summary>
	/// Set only after CHECK_NG_WORD accepts a name. It sends the next USER_SINGUP_WAIT pass to
	/// USER_REGIST_START instead of routing by user ID.
	/// </summary>
	private bool m_Regist				= false;
	/// <summary>
	/// Latch so that ResourceDataRequest is sent at most once per scene instance, however many
	/// steps call the check.
	/// </summary>
	private bool m_IsResourceDataRequest = false;

	//タッチを押すとゲームを遊ぶアセットだけロードします
	private bool m_AssetBundleOnly		= false;
	//streamアセットをバックグラウンドでロードするなら
	private bool m_AssetBundleStream	= false;
	//ネットエラー時に表示するエラーメッセージです
	private string m_ErrorMessage = "";

	//ローディングサイズ用
	private float m_LoadingSize			= 0f;
	/// <summary>
	/// Two-slot format chosen by SetLoadingSize to match the unit of m_LoadingSize. While it is
	/// empty, SetLoadingMeter shows only a two-decimal percentage.
	/// </summary>
	private string m_LoadingSizeFromat	= "";

    //NGワードで弾かれた時に戻ってくる
    private Login_RegistPopup m_RegistPopup = null;

	/// <summary>
	/// While this is true, ExecScene resyncs the background block each frame. OPEN_SetupTitle
	/// clears it on a zero open check and sets it otherwise.
	/// </summary>
	private bool m_BlackConnect			= true;
	/// <summary>
	/// Holds the last open-check result. Starting at -1 makes the first OPEN_CheckTitle run
	/// OPEN_SetupTitle, unless the check itself returns -1.
	/// </summary>
	private int m_LimitedCheck			= -1;

	//#########################################################################
	// 関数
	//#########################################################################
	//-------------------------------------------------------------------------
	public static void Reset()
	{
		// Makes the next load of this scene take the first-boot paths again.
		s_BootCount = 0;
	}
	//-------------------------------------------------------------------------
	// ローディングサイズ
	//-------------------------------------------------------------------------
	private string SetLoadingSize(long loadSize)
	{
		// Picks the unit from byte thresholds and also stores the value and a matching meter
		// format. For example, 3,145,728 gives "3.0 MB", and 2,048 gives "2.0 KB". Exactly 1,024
		// is not greater than 1024, so it falls to the last branch as "1.000 KB", and 500 gives
		// "0.488 KB".
		string retStr = "";
		if(loadSize > (1024*1024))
		{
			m_LoadingSize			= (float)(((float)(loadSize))/1048576.0f);
			m_LoadingSizeFromat		= "({0:0.0}/{1:0.0} MB)";
			retStr = string.Format("{0:0.0} MB", m_LoadingSize);
		}
		else if(loadSize > 1024)
		{
			m_LoadingSize			= (float)(((float)(loadSize))/1024.0f);
			m_LoadingSizeFromat		= "({0:0.0}/{1:0.0} KB)";
			retStr = string.Format("{0:0.0} KB", m_LoadingSize);
		}
		else
		{
			m_LoadingSize			= (float)(((float)(loadSize))/1024.0f);
			m_LoadingSizeFromat		= "({0:0.000}/{1:0.000} KB)";
			retStr = string.Format("{0:0.000} KB", m_LoadingSize);
		}
		return retStr;
	}
	//-------------------------------------------------------------------------
	private void ConfirmLoadingSize(string messageLabel, long loadSize, eStep nextStep)
	{
		// The text entry behind messageLabel must have a {0} slot, which receives the size string.
		// m_Step moves to nextStep only when the popup is tapped, so callers park in
		// ASSET_LOAD_WAIT first to stop the popup reopening every frame.
		string mes = SetLoadingSize(loadSize);

		AppManager.Instance.PopupMessage(
			Menu_MessagePopup.eMode.OK_TAP,
			string.Format(
				M_MESSAGE_MULTI_DICT.GetText(messageLabel), 
				mes
			),
			(System.Action)(() => {
				m_Step = nextStep;
			}
		));
	}
	//-------------------------------------------------------------------------
	// ロードメーター関連
	//-------------------------------------------------------------------------
	private void SetLoadingMeter(float progress)
	{
		// The meter is activated on first use. progress is used directly as the fill amount, so it
		// runs 0 to 1. For example, 0.5 with m_LoadingSize 3.0 and the MB format shows "50 %
		// (1.5/3.0 MB)". Without a format it shows "50.00%".
		if(!m_LoadMeter.GetActive())
		{
			m_LoadMeter.SetActive(true);
		}
		// Children are looked up by the names LoadingBar and LoadingText on every call, so the
		// meter prefab must keep those names.
		m_LoadMeter.transform.Find("LoadingBar").GetComponent<Image>().fillAmount = progress;

		string loadText = string.Empty;
		if(!string.IsNullOrEmpty(m_LoadingSizeFromat))
		{
			loadText = ((int)(progress*100)).ToString()+" % ";
			loadText += string.Format(m_LoadingSizeFromat, progress*m_LoadingSize, m_LoadingSize);
		}
		else
		{
			loadText = string.Format("{0:F2}%", progress*100);
		}
		m_LoadMeter.transform.Find("LoadingText").GetComponent<Text>().text	= loadText;
	}
	//-------------------------------------------------------------------------
	private void EndLoadingMeter()
	{
		// Only hides the meter; the next SetLoadingMeter call shows it again.
		m_LoadMeter.SetActive(false);
	}
	//-------------------------------------------------------------------------
	// プリロード
	//-------------------------------------------------------------------------
	private void OncePreload()
	{
		// ユニットアイコンをプレロード
		var unitParamDict	= M_UNIT_PARAM_DICT.Instance.GetDictionary();
		// Queues async loads into the global cache for the icon sprite of every unit whose dispose
		// type is TITLE. The D6 format pads the ID, so unit 42 asks for "unit_000042_icon". A null
		// dictionary skips the preload.
		if(unitParamDict != null)
		{
			foreach(var param in unitParamDict)
			{
				M_UNIT_PARAM	unitParam	= param.Value;
				if(unitParam.m_DisposeType == M_UNIT_PARAM.eDisposeType.TITLE)
				{
					AssetBundleSystem.LoadAsync_Single<Sprite>(
						AssetBundleSystem.eCacheType.Global, "unit", 
						string.Format("unit_{0:D6}_icon", unitParam.m_UnitID)
					);
				}
			}
		}
	}
	//-------------------------------------------------------------------------
	// 戻る無効
	//-------------------------------------------------------------------------
	protected override bool AndroidBack()
	{
		// Every back press opens a yes/no popup with QUIT recovery, and the method returns true in
		// every case.
		AppManager.Instance.ErrorMessage(
			Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.System.FindText("mnt00002"),
			eRecoveryMode.QUIT
		);
		return true;
	}
	//-------------------------------------------------------------------------
	// 初期化
	//-------------------------------------------------------------------------
	protected override void Awake()
	{
		// Base setup runs before any field here is used.
		base.Awake();

		// カンバスグループを初期化
		m_CanvasGroupNow	= m_CanvasGroupList[0];
		// Shows entry 0 fully and hides every other group without a transition, so later
		// cross-fades start from a known state. The list must not be empty.
		for(int i = 0;i < m_CanvasGroupList.Length;i++)
		{
			if(m_CanvasGroupList[i] == m_CanvasGroupNow)
			{
				m_CanvasGroupList[i].gameObject.SetActive(true);
				m_CanvasGroupList[i].alpha			= 1.0f;
				m_CanvasGroupList[i].blocksRaycasts	= true;
			}
			else
			{
				m_CanvasGroupList[i].gameObject.SetActive(false);
				m_CanvasGroupList[i].alpha			= 0.0f;
				m_CanvasGroupList[i].blocksRaycasts	= false;
			}
		}
		// Back stays disabled through boot. It is re-enabled when USER_LOAD_END reaches TAP_WAIT,
		// and again in START_GAME.
		AppManager.Instance.SetAndroidBackEnable(false);

		// Syncs the block with group 0 right away, before ExecScene first runs.
		UpdateCanvasGroupBG_Block();
		m_LoadMeter.SetActive(false);

		m_LogoAnim.Setup();

		// Prefs must be loaded before the saved language is read on the next line.
		AppPlayerPrefs.LoadData();
		AppManager.Instance.Language	= (eLanguage)AppPlayerPrefs.Data.m_Language;

		m_Node_Info.transform.Find("version").GetComponent<Text>().text	= 
		   string.Format("Version:{0}({1})", VersionSystem.GetVersion(), VersionSystem.GetBuildVersion());
		// On first boot DispUserCode(false) leaves the label untouched. The ID appears only after
		// sign-up saves a nonzero user ID.
		if(s_BootCount == 0)
		{
			DispUserCode(false);
		}
		else
		{
			DispUserCode(true);
		}
		m_Node_Info.transform.Find("gameTime").gameObject.SetActive(false);

		m_AssetLoadBG.gameObject.SetActive(false);
	}
	//-------------------------------------------------------------------------
	// 更新
	//-------------------------------------------------------------------------
	private void FixedUpdate()
	{
	}
	//-------------------------------------------------------------------------
	// ユーザーコードを表示
	//-------------------------------------------------------------------------
	private void DispUserCode(bool enable)
	{
		// With enable false nothing is written, so any existing text stays. The node must have a
		// child named userCode.
		Text userCodeText = (Text)m_Node_Info.transform.Find("userCode").GetComponent<Text>();

		if (enable)
		{
			userCodeText.text = string.Format("ID:{0}", AppManager.GameData.GetUserData().m_UserCode);
		}
	}
	//-------------------------------------------------------------------------
	// 表示切り替え。
	//-------------------------------------------------------------------------
	private void CanvasGroupChange(eGroup group)
	{
		// Does nothing when the requested group is already current. Otherwise it starts the
		// transition, and START_GAME waits on IsExec until that transition finishes.
		CanvasGroup	oldGroup = m_CanvasGroupNow;
		m_CanvasGroupNow = m_CanvasGroupList[(int)group];
		if(m_CanvasGroupNow != oldGroup)
		{
			m_CanvasGroupChange.ChangeStart(oldGroup, m_CanvasGroupNow);
		}
	}
	//-------------------------------------------------------------------------
	// ボタン用ブロック
	//-------------------------------------------------------------------------
	private void UpdateCanvasGroupBG_Block()
	{
		// Reads list entry 0, which is eGroup.LOAD. Alpha is copied only while the block is
		// active.
		CanvasGroup	btnGroup = m_CanvasGroupList[0];
		m_CanvasGroupBG_Block.gameObject.SetActive(btnGroup.gameObject.GetActive());
		if(m_CanvasGroupBG_Block.gameObject.GetActive())
		{
			m_CanvasGroupBG_Block.alpha = btnGroup.alpha;
		}
	}
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	public void Click_DebugInfo()
	{
	}
	//-------------------------------------------------------------------------
	// 初期化シーン
	//-------------------------------------------------------------------------
	protected override bool InitScene()
	{
		// Returns false while the query or a server task is pending, so nothing is decided yet. It
		// returns true once a starting step is chosen. The cache-update check wins first, then the
		// tutorial download flag, then the normal boot.
		if(!AppManager.Instance.IsQuery())
		{
			return false;
		}

		if(!AppManager.Server.IsTaskEnd())
		{
			// サーバータスク待ち
			return false;
		}

		if(CheckUpdateCashCtrl())
		{
			// NET_WAIT has no case in ExecScene, so the machine does nothing further from here.
			m_Step = eStep.NET_WAIT;
		}
		else if(Scene_Boot.s_TutoralAfterDownload)
		{
			// The flag is cleared so that later loads take the normal path. The logo, background
			// children and credit nodes are hidden.
			Scene_Boot.s_TutoralAfterDownload = false;
			m_BgChange.ChangeIndex(1);
			foreach(Transform n in m_BgChange.transform)
			{
				n.gameObject.SetActive(false);
			}
			m_LogoAnim.gameObject.SetActive(false);
			m_Def_Nodes.SetActive(false);

			long loadSize = AssetBundleSystem.GetNotExistsAssetBundleSize();
			if(loadSize > 0)
			{
				AppManager.Audio.PlayBGM(m_BgmClip);
				AppManager.Instance.SetAndroidBackEnable(false);

				// Called only to set the meter value and format; the returned string is unused.
				// The download then starts without the confirmation popup.
				SetLoadingSize(loadSize);
				LoadAssetBundle();
				m_Step = eStep.ASSET_LOAD_START;
			}
			else
			{
				// With nothing to download, the groups and background are hidden and the game
				// starts without a fade.
				m_CanvasGroupNow.gameObject.SetActive(false);
				m_BgChange.gameObject.SetActive(false);

				m_FadeSkipFlag = true;
				m_Step = eStep.START_GAME;
			}
		}
		else
		{
			m_MessageLabel.SetTextWaitFont(M_MESSAGE_MULTI_DICT.System.FindText("sys00001"));

			//Error画面表示中は処理を行わない
			if(!AppManager.Server.IsPopupError() && Application.internetReachability != NetworkReachability.NotReachable)
			{
				m_Step = eStep.BOOT;
			}
			else
			{
				AppManager.Server.PushPopupError(AppConfigError.MakeErrorCode("N", 2));
				m_LogoAnim.gameObject.SetActive(false);
				m_CharaChange.ChangeIndex(1);

				m_Step = eStep.NET_CHECK;
				m_ErrorMessage = M_MESSAGE_MULTI_DICT.GetText("mesRetry_ConnectionFailed");
				m_ErrorMessage += AppManager.Server.GetPopupErrorCode();
			}
		}

		//#Server
		AppManager.Server.SetPopupOff(false);

		return true;
	}
	//-------------------------------------------------------------------------
	// 実行シーン
	//-------------------------------------------------------------------------
	protected override void ExecScene()
	{
		// Runs the current step once per call.
		if(m_BlackConnect)
		{
			UpdateCanvasGroupBG_Block();
		}

		switch(m_Step)
		{
		case eStep.NET_CHECK:
			// Waits for any fade to finish. It moves to NET_WAIT before opening the popup, so only
			// one popup appears. OK reloads the Boot scene.
			if(AppManager.Instance.IsFade())
			{
				break;
			}
			WaitFontTimer.Reset();
			m_Step = eStep.NET_WAIT;
			AppManager.Instance.PopupMessage(
				Menu_MessagePopup.eMode.OK_TAP, m_ErrorMessage, 
				(System.Action)(() => {
					ReStart();
				}
			));
			break;
		//-----------------
		// ブート表示
		//-----------------
		case eStep.BOOT:
			// The boot sound is delayed by the BootSePlay coroutine.
			m_LogoAnim.StartAnim();
			AppManager.Audio.PlayBGM(m_BgmClip);
			StartCoroutine(BootSePlay());

			// On later visits the boot animation has already finished, so the step goes straight
			// to loading game data.
			if(s_BootCount == 0)
			{
				m_Step = eStep.BOOT_WAIT;
			}
			else
			{
				// 2回目以降はブートアニメーションまで終わっているので終了判定を待たない
				m_Step = eStep.USER_LOAD_START;
			}
			break;
		case eStep.BOOT_WAIT:
			// Once UI texts are ready, the title buttons are refreshed each frame. The step leaves
			// only when the logo object becomes inactive.
			if(M_MESSAGE_MULTI_DICT.UI.IsStateOK())
			{
				// ボタン表示判定
				OPEN_CheckTitle();
			}

			if(!m_LogoAnim.gameObject.GetActive())
			{
				// Sends the resource request only if the "setting" bundle is already present.
				CheckAndResourceDataRequest();
				AppManager.SocialServices.Login();

				m_Step = eStep.SOCIAL_WAIT;
			}
			break;
		case eStep.SOCIAL_WAIT:
			// Waits for both social login processing and server tasks to end.
			if(AppManager.SocialServices.IsLoggedProcessEnd() && AppManager.Server.IsTaskEnd())
			{
				m_Step = eStep.USER_SINGUP_START;
			}
			break;
		//-----------------
		// ユーザー登録
		//-----------------
		case eStep.USER_SINGUP_START:
		{
			// Clears m_Regist so the following USER_SINGUP_WAIT routes by user ID alone.
			AppManager.UserData.SingUp();
			m_Regist	= false;
			m_Step		= eStep.USER_SINGUP_WAIT;
			break;
		}
		case eStep.CHECK_NG_WORD:
		{
			// Stays here until the last task reports OK. A NONE code accepts the name and returns
			// to USER_SINGUP_WAIT, which then saves the ID and moves to registration.
			if(AppManager.UserData.IsLastTask_StateOK())
			{
				if(AppManager.UserData.m_NGWordCode == (int)System_String_Info.eCode.NONE)
				{
					m_Regist	= true;
					m_Step		= eStep.USER_SINGUP_WAIT;
				}
				else
				{
					var message = M_MESSAGE_MULTI_DICT.GetText("mesWindow_NGword_01");
					AppManager.Instance.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, message, eRecoveryMode.NONE);
					// Returns to USER_NEW_WAIT so that Regist will accept another name, and
					// cancels the stored popup's pending registration.
					m_Step = eStep.USER_NEW_WAIT;

					//ポップアップ見えるのにキャンセルできないので入れています。
					if(m_RegistPopup != null)
					{
						m_RegistPopup.CancelRegist();
					}
				}
			}
			break;
		}
		case eStep.USER_SINGUP_WAIT:
		{
			if(AppManager.UserData.IsLastTask_End())
			{
				// A nonzero ID is saved to prefs together with the connection ID and shown on
				// screen. Routing then goes to registration if m_Regist is set, to login for a
				// nonzero ID, or to the new-user popup.
				if(AppManager.UserData.m_UserID != 0)
				{
					AppPlayerPrefs.UserID		= AppManager.UserData.m_UserID;
					AppPlayerPrefs.ConnectionID	= AppManager.UserData.m_ConnectionID;
					AppPlayerPrefs.SaveData();

					DispUserCode(true);
				}

				if(m_Regist)
				{
					m_Regist	= false;
					m_Step		= eStep.USER_REGIST_START;
				}
				else if(AppManager.UserData.m_UserID != 0)
				{
					m_Step		= eStep.USER_LOGIN_START;
				}
				else
				{
					m_Step		= eStep.USER_NEW_START;
				}
			}
			break;
		}
		case eStep.USER_NEW_START:
			// Waits for the logo, clears the label, and opens the registration popup with this
			// scene. It then parks in USER_NEW_WAIT until Regist is called.
			if(m_LogoAnim.gameObject.GetActive())
			{
				// ブートアニメーション終了待ち
				break;
			}

			m_MessageLabel.SetTextWaitFont(null);
			m_MessageLabel.SetText("");
			{ // 登録ポップアップ
				var popup = PopupWindow("Login_RegistPopup", m_PopupNode);
				popup.GetComponent<Login_RegistPopup>().Setup(this);
			}
			m_Step = eStep.USER_NEW_WAIT;
			break;
		case eStep.USER_REGIST_START:
			{
				// Logs the sign-up event, then parks in USER_REGIST_END, which IsStepRegistEnd
				// reports. No case leaves that step; ReLogin sets USER_LOGIN_START.
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSignUp);
				m_Step	= eStep.USER_REGIST_END;
			}
			break;
		//-------------------------------------------
		// ユーザーログイン
		//-------------------------------------------
		case eStep.USER_LOGIN_START:
			AppManager.UserData.Login();
			WaitFontTimer.Reset();
			m_MessageLabel.SetLabelWaitFont("sys00002");
			m_Step = eStep.USER_LOGIN_END;

	    	// Analytics user ID is the numeric user ID as a string.
	    	FirebaseAnalytics.SetUserId(AppManager.UserData.m_UserID.ToString());
			break;
		case eStep.USER_LOGIN_END:
			// A failed login falls back to the registration popup instead of retrying.
			if(AppManager.UserData.IsLastTask_End())
			{
				if(AppManager.UserData.IsLastTask_StateOK())
				{
					AppManager.Server.SetLoginFlag(true);

					m_Step = eStep.USER_LOAD_START;
				}
				else
				{
					m_Step = eStep.USER_NEW_START;
				}
			}
			break;
		//-------------------------------------------
		case eStep.USER_LOAD_START:
			// ゲームデータロードを開始
			AppManager.GameData.Load_Start();
			WaitFontTimer.Reset();
			m_MessageLabel.SetLabelWaitFont("sys00003");
			m_Step = eStep.USER_LOAD_END;
			break;
		case eStep.USER_LOAD_END:
			// All three conditions must hold. Debug_DeckUnitCheck runs last, so only after loading
			// ends; on failure it moves the step to NET_WAIT itself.
			if(!m_LogoAnim.gameObject.GetActive() && AppManager.GameData.Load_End() && Debug_DeckUnitCheck())
			{
				{
					// アイコンを取得する
					TwitterAPI	tweet = AppManager.Instance.GetComponent<TwitterAPI>();
					tweet.Init();
					tweet.GetTwitterIcon();
				}

				m_Step = eStep.TAP_WAIT;
				AppManager.Instance.SetAndroidBackEnable(true);

				// Bundle invalidation runs before the stream decision below and before the buttons
				// are set up.
				CheckAssetBundle();

				OPEN_CheckTitle();
				CanvasGroupChange(eGroup.BTN);

				// Stream mode is off when every bundle is complete. With bundles missing it is
				// chosen by IsAssetStreamBundleCheck, but only when the tutorial flag is nonzero;
				// otherwise the earlier value is kept.
				if(AssetBundleSystem.IsComplete())
				{
					m_AssetBundleStream = false;
				}
				else if(AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag != 0)
				{
					m_AssetBundleStream = AssetBundleSystem.IsAssetStreamBundleCheck();
				}
			}
			break;
		//-------------------------------------------
		// ユーザーがタップ待機中
		//-------------------------------------------
		case eStep.TAP_WAIT:
			// Rechecked every frame so the buttons switch as soon as the open-check result
			// changes.
			OPEN_CheckTitle();
			break;
		//-------------------------------------------
		// ダウンロード開始
		//-------------------------------------------
		case eStep.DOWNLOAD_START:
			// After any fade, LoadAssetBundle moves the machine to ASSET_LOAD_READY.
			if(AppManager.Instance.IsFade())
			{
				break;
			}
			LoadAssetBundle();
			break;
		//-------------------------------------------
		// アセットバンドルロード待ち
		//-------------------------------------------
		case eStep.ASSET_LOAD_READY:
			// Without bundle mode the game starts directly. When bundles are missing, a foreground
			// or background confirmation popup appears, worded by m_AssetBundleStream, and the
			// step waits in ASSET_LOAD_WAIT until OK sets ASSET_LOAD_START. With nothing missing
			// the game starts.
			if(!AppManager.IsAssetBundle())
			{
				m_Step = eStep.START_GAME;
				break;
			}
			else
			{
				long loadSize = AssetBundleSystem.GetNotExistsAssetBundleSize();
				if(loadSize > 0)
				{
					if (!m_AssetBundleStream)
					{
						m_Step = eStep.ASSET_LOAD_WAIT;

						//UIでダイアログを出します
						ConfirmLoadingSize("mesStart_DataDownload", loadSize, eStep.ASSET_LOAD_START);
					}
					else
					{
						m_Step = eStep.ASSET_LOAD_WAIT;

						//UIでダイアログを出します
						ConfirmLoadingSize("mesStart_DataDownload_Background", loadSize, eStep.ASSET_LOAD_START);
					}
				}
				else
				{ // ロード項目なしならスクリーンに進む
					m_Step = eStep.START_GAME;
				}
			}
			break;
		case eStep.ASSET_LOAD_START:
			//アセットバンドルロード開始
			m_Step = eStep.ASSET_LOAD_WAIT;

			//バックグラウンドゲームのロードなら背景を出します。
			m_AssetLoadBG.Start_First(m_AssetBundleStream);
			if (!m_AssetBundleStream)
			{
				// Tips are pushed only for the full download. Text progress goes to the label and
				// fractional progress to the meter.
				AppManager.Instance.Tips_PushMessage();
				AssetBundleSystem.DownloadAllAssetBundleVersion(
					true,
					(progress_ok) => {
						Debug.Log(progress_ok);
						m_Step = eStep.ASSET_LOAD_END;
					},
					(progress_ng) => {
						//主にタイムアウトなどで帰ってきます
						m_ErrorMessage = M_MESSAGE_MULTI_DICT.GetText("mesRetry_ConnectionFailed");
						m_ErrorMessage += AppConfigError.MakeErrorCode("L", 2);
					
						AppManager.Instance.PopupMessage(
							Menu_MessagePopup.eMode.OK_TAP, m_ErrorMessage,
							(System.Action)(() => {
								ReStart();
							}
						));
					},
					(progressText) => {
						m_MessageLabel.SetText(progressText);
					},
					(progressBar) => {
						SetLoadingMeter(progressBar);
					}
				);
			}
			else
			{
				// Stream path. It uses the same success, failure and progress handling as the full
				// download.
				AssetBundleSystem.AssetStreamBundleVersion(
					(progress_ok) => {
						Debug.Log(progress_ok);
						m_Step = eStep.ASSET_LOAD_END;
					},
					(progress_ng) => {
						//主にタイムアウトなどで帰ってきます
						m_ErrorMessage = M_MESSAGE_MULTI_DICT.GetText("mesRetry_ConnectionFailed");
						m_ErrorMessage += AppConfigError.MakeErrorCode("L", 2);

						AppManager.Instance.PopupMessage(
							Menu_MessagePopup.eMode.OK_TAP, m_ErrorMessage,
							(System.Action)(() => {
								ReStart();
							}
						));
					},
					(progressText) => {
						m_MessageLabel.SetText(progressText);
					},
					(progressBar) => {
						SetLoadingMeter(progressBar);
					}
				);
			}
			break;
		//-------------------------------------------
		case eStep.ASSET_LOAD_WAIT:
			// Retries the resource request every frame, so it fires as soon as the "setting"
			// bundle arrives during the download.
			CheckAndResourceDataRequest();
			break;
		case eStep.ASSET_LOAD_END:
			// Hides the meter, pops tips, and makes a last resource-request attempt before
			// starting the game.
			EndLoadingMeter();
			AppManager.Instance.Tips_PopMessage();
			CheckAndResourceDataRequest();

			m_Step = eStep.START_GAME;
			break;
		//-------------------------------------------
		// 終了
		//-------------------------------------------
		case eStep.START_GAME:
			// Waits for any canvas transition to finish. A reload-only run, started by icon 20,
			// returns to TAP_WAIT with the buttons instead of entering the game.
			if(!m_CanvasGroupChange.IsExec())
			{
				AppManager.Instance.SetAndroidBackEnable(true);

				if(m_AssetBundleOnly)
				{
					m_AssetBundleOnly = false;
					m_Step	= eStep.TAP_WAIT;
					OPEN_CheckTitle();
					m_AssetLoadBG.Stop();
					CanvasGroupChange(eGroup.BTN);
					break;
				}

				// The preload runs on first boot only. The count is incremented before StartGame,
				// so a later visit to this scene takes the shortened paths.
				if(s_BootCount == 0)
				{
					OncePreload();
				}
				s_BootCount++;

	            Scene_MenuCube.SetBootMenu(Scene_MenuCube.eMenu.BATTLE);

				AppManager.Instance.StartGame();
				m_Step = eStep.END;
			}
			break;
		}
	}
	//-------------------------------------------------------------------------
	// 遅延サウンド
	//-------------------------------------------------------------------------
	IEnumerator BootSePlay()
	{
		// Plays the boot sound 0.5 seconds after BOOT. A null clip is skipped.
		yield return new WaitForSeconds(0.5f);
		if(m_BootClip != null)
		{
			AppManager.Audio.PlaySE(m_BootClip);
		}
	}
	//-------------------------------------------------------------------------
	// 登録
	//-------------------------------------------------------------------------
	public void Regist(Login_RegistPopup registPopup, string registName)
	{
		// Ignored outside USER_NEW_WAIT, so a second submit while a name check is pending is
		// dropped. The popup is kept so CHECK_NG_WORD can cancel it if the name is rejected.
		if(m_Step == eStep.USER_NEW_WAIT)
		{
			AppManager.UserData.Regist(registName);
			m_Step = eStep.CHECK_NG_WORD;

			m_RegistPopup = registPopup;
		}
	}
	//-------------------------------------------------------------------------
	// リソースデータリクエスト
	//-------------------------------------------------------------------------
	public void CheckAndResourceDataRequest()
	{
		// Sends the request at most once. It waits until the "setting" bundle exists, so repeated
		// calls before that do nothing.
		if(!m_IsResourceDataRequest)
		{
			//アプリ起動時にアセットバンドルがダウンロード済みなら、リソースデータをリクエスト
			if(AssetBundleSystem.IsExistsAssetBundle("setting"))
			{
				m_IsResourceDataRequest = true;
				//リソースデータリクエスト
				AppManager.Instance.ResourceDataRequest();
			}
		}
	}
	//-------------------------------------------------------------------------
	// 終了判定
	//-------------------------------------------------------------------------
	public bool IsStepRegistEnd()
	{
		// True only while parked after the sign-up event.
		return(m_Step == eStep.USER_REGIST_END);
	}
	//-------------------------------------------------------------------------
	// リログイン
	//-------------------------------------------------------------------------
	public void ReLogin()
	{
		// Sets the login step regardless of the current step.
		m_Step = eStep.USER_LOGIN_START;
	}
	//-------------------------------------------------------------------------
	// リスタート
	//-------------------------------------------------------------------------
	public void ReStart()
	{
		// Leaves this scene for the Boot scene; every retry and error path here ends in this call.
		AppManager.Instance.ChangeScene("Boot", true);
	}
	//-------------------------------------------------------------------------
	// タップ
	//-------------------------------------------------------------------------
	public void TapStart()
	{
		// Acts only in TAP_WAIT while the start button is active. On first boot it always goes
		// through ASSET_LOAD_READY, which starts the game itself if nothing is missing. Later
		// boots do so only when missing bundle size is above zero.
		if (m_Step == eStep.TAP_WAIT)
		{
			if (!m_Btn_Nodes[0].activeSelf)
			{
				return;
			}

			AppManager.Instance.SetAndroidBackEnable(false);
			AppManager.Audio.PlaySE(m_SeClip);

			if(s_BootCount == 0 || AssetBundleSystem.GetNotExistsAssetBundleSize() > 0)
			{
				LoadAssetBundle();
			}
			else
			{
				m_Step = eStep.START_GAME;
			}
		}
	}
	//-------------------------------------------------------------------------
	// アセットバンドル追加チェック
	//-------------------------------------------------------------------------
	private void CheckAssetBundle()
	{
		// When the text entry exists and the current time is outside the window it holds, the
		// scenario bundle is marked invalid. Exactly one of the unit_low and unit_high bundles is
		// marked, chosen by the option.
		if(M_MESSAGE_MULTI_DICT.IsText("mesAssetBundle_TB2"))
		{
			if(!AppDateTime.CheckInTime_FromString(M_MESSAGE_MULTI_DICT.GetText("mesAssetBundle_TB2")))
			{
				//DLしていた場合は削除。
				AssetBundleSystem.SetNotExistFile_Invalid("scenario_tb2");
			}
		}

		if(AppPlayerPrefs.Data.m_Option_UnitBandle)
		{
			AssetBundleSystem.SetNotExistFile_Invalid("unit_low");
		}
		else
		{
			AssetBundleSystem.SetNotExistFile_Invalid("unit_high");
		}
	}
	//-------------------------------------------------------------------------
	// アセットバンドルロード開始
	//-------------------------------------------------------------------------
	private void LoadAssetBundle()
	{
		// Clears the label and switches to the LOAD group. The size check and download happen in
		// ASSET_LOAD_READY.
		m_MessageLabel.SetTextWaitFont(null);
		m_MessageLabel.SetText("");
		CanvasGroupChange(eGroup.LOAD);
		m_Step = eStep.ASSET_LOAD_READY;
	}
	//-------------------------------------------------------------------------
	// クローズドベータ用フォーラム
	//-------------------------------------------------------------------------
	public void CBT_Forum_Questionnaire()
	{
		// Opens the address stored under this text key.
		Util.OpenWeb(M_MESSAGE_MULTI_DICT.FindForum("cbtForum_Questionnaire"));
	}
	//-------------------------------------------------------------------------
	// クローズドベータ用フォーラム
	//-------------------------------------------------------------------------
	public void CBT_Forum_Failure()
	{
		Util.OpenWeb(M_MESSAGE_MULTI_DICT.FindForum("cbtForum_Failure"));
	}
	//-------------------------------------------------------------------------
	// キャッシュデータのクリア
	//-------------------------------------------------------------------------
	public void Click_CacheClear()
	{
		// Only a yes answer clears all cached data and then reloads the Boot scene.
		AppManager.Instance.PopupMessage(
			Menu_MessagePopup.eMode.YES_NO, 
			M_MESSAGE_MULTI_DICT.FindForum("mesCom_Cacheclear_pop"),
			(System.Action)(() => {
				AssetBundleSystemUtility.CacheDataClear_All();
				ReStart();
			}
		));
	}
	//-------------------------------------------------------------------------
	// アイコンを押した時の処理
	//-------------------------------------------------------------------------
	public void Click_Icon(int icon)
	{
		// Codes are set in the inspector. Every listed code plays the select sound; the default
		// case opens a web view popup without one.
		switch(icon)
		{
		// ツイッター
		case 1:
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			Util.OpenWeb(M_MESSAGE_MULTI_DICT.FindUrl("urlView_Twitter"));

			break;
		// YouTube
		case 2:
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			Util.OpenWeb(M_MESSAGE_MULTI_DICT.FindUrl("urlView_Youtube"));
			break;
		// GameWith
		case 3:
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			Util.OpenWeb(M_MESSAGE_MULTI_DICT.FindUrl("urlView_GameWith"));
			break;
		// Twitterページ開く
		case 10:
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			// Opens a profile page by appending the stored Twitter value to a fixed address.
			Util.OpenWeb("https://twitter.com/" + AppManager.UserData.m_T_USER_SNS.m_URL_Twitter);
			break;
		// Twitter設定
		case 11:
			// Opens the SNS settings window for Twitter. With no stored value, an extra message
			// popup is shown.
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			m_SettingBG.SetActive(true);
			m_SNSWindow.SetActive(true);

			m_SNSWindow.GetComponent<PresetAnimWindow>().ReStart();
			m_SNSWindow.GetComponent<Menu_Profile_User_SNS_Setting>().Setup(Menu_Profile_User_SNS_Setting.eType.Twitter);

			if (string.IsNullOrEmpty(AppManager.UserData.m_T_USER_SNS.m_URL_Twitter))
			{
				AppManager.Instance.PopupMessage(
					Menu_MessagePopup.eMode.OK_TAP,
					M_MESSAGE_MULTI_DICT.GetText("mesTutorial_OneShot_PreDownload"),
					null
				);
			}

			break;
		// アセットバンドルリロード
		case 20:
			// Sets reload-only so START_GAME returns to TAP_WAIT, and forces the full, non-stream
			// download.
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			AppManager.Instance.SetAndroidBackEnable(false);
			m_AssetBundleOnly = true;
			m_AssetBundleStream = false;
			LoadAssetBundle();
			break;
		// 共有
		case 30:
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

			StartCoroutine(Click_Share_Coroutine());

			break;
		case 40:
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			PopupWebViewCore(null, M_MESSAGE_MULTI_DICT.FindUrl("webView_Credits"), M_MESSAGE_MULTI_DICT.GetText("mesOption_100_05"));
			break;
		default:
			PopupWebViewCore(m_PopupNode);
			break;
		}
	}
	//-----------------------------------------------
	// SNS設定関連
	//-----------------------------------------------
	public void ClickSNSSettingClose()
	{
		// Closes with the window-close sound through the window's animation.
		m_SNSWindow.GetComponent<PresetAnimWindow>().ActiveClose(eResSE.SE_WIN_CLOSE);
	}
	//-------------------------------------------------------------------------
	private void SetupButtonPreOpen()
	{
		// The Twitter link is enabled only when a non-empty value is stored. The download button
		// is enabled only while missing files remain.
		SetupButtonSNS(m_Btn_TwitterLink, AppManager.UserData.m_T_USER_SNS.m_URL_Twitter != null && AppManager.UserData.m_T_USER_SNS.m_URL_Twitter.Length > 0);
		
		//必須テクスチャなどのDLが終わっていたらボタンを無効にする。
		Util.SetBtnEnable(m_Btn_DownloadLink, (AssetBundleSystem.GetNotExistFileNum() > 0));
	}
	//-------------------------------------------------------------------------
	private void SetupButtonSNS(GameObject btn, bool enable)
	{
		// Disabled buttons turn gray and stop receiving raycasts. The button needs an Image and a
		// child named text.
		Color	color = enable ? Color.white : Color.gray;
		btn.GetComponent<Image>().raycastTarget = enable;
		btn.GetComponent<Image>().color	= color;
		btn.transform.Find("text").GetComponent<Text>().color = color;
	}
	//-------------------------------------------------------------------------
	// 共有
	//-------------------------------------------------------------------------
	IEnumerator Click_Share_Coroutine()
	{
		string socialText	= "mesPreceding_share";
		string url			= "投稿時のURL(ラベル名：SocialShare_URL) #テラウォーズ";

		// When UpdateDynamicLink returns true, the coroutine waits for the user task to end before
		// reading the link.
		if(AppManager.UserData.UpdateDynamicLink())
		{
			yield return new WaitWhile(() => 
			{
				return !AppManager.UserData.IsLastTask_End();
			});
		}

		// If the text key is not in the dictionary, the key string itself is shared as the text.
		if (M_MESSAGE_MULTI_DICT.IsText("mesPreceding_share"))
		{
			socialText = M_MESSAGE_MULTI_DICT.UI.FindText("mesPreceding_share");
		}

		//urlはダイナミックリンク
		url		= AppManager.UserData.m_DynamicLink;
		
		//共有の表示
		SocialConnector.SocialConnector.Share(socialText, url);
		yield return null;
	}
	//-------------------------------------------------------------------------
	// Open判定とボタンの変更
	//-------------------------------------------------------------------------
	private void OPEN_CheckTitle()
	{
		// OPEN_SetupTitle runs only when the result changes. The pre-open buttons are refreshed on
		// every call while the result is zero.
		int limited_check = AppDateTime.OPEN_LimitedTimeCheck();
		if(m_LimitedCheck != limited_check)
		{
			m_LimitedCheck	= limited_check;
			OPEN_SetupTitle(m_LimitedCheck);
		}
		if(m_LimitedCheck == 0)
		{
			SetupButtonPreOpen();
		}
	}
	//-------------------------------------------------------------------------
	// Open判定とボタンの変更セットアップ
	//-------------------------------------------------------------------------
	void OPEN_SetupTitle(int cbt_limited_time)
	{
		// Zero hides the start button and pins the block visible; any other value shows the start
		// button and resumes block syncing. Button 1 is always set opposite to button 0.
		if(cbt_limited_time == 0)
		{
			// 開店OK
			m_Btn_Nodes[0].SetActive(false);
			m_BlackConnect = false;
			m_CanvasGroupBG_Block.alpha = 1.0f;
			m_CanvasGroupBG_Block.gameObject.SetActive(true);
		}
		else
		{
			// 開店準備
			m_BlackConnect = true;
			m_Btn_Nodes[0].SetActive(true);
		}
		m_Btn_Nodes[1].SetActive(!m_Btn_Nodes[0].activeSelf);
	}
	//-------------------------------------------------------------------------
	// デバッグ:デッキにいるユニットが
	// ユーザーユニットに含まれていないならエラー
	//-------------------------------------------------------------------------
	bool Debug_DeckUnitCheck()
	{
		// Checks 8 slots in each deck against the unit dictionary and appends one log line for
		// each unknown ID. On any miss it parks in NET_WAIT and shows the log, and OK reloads the
		// Boot scene.
		bool	result	= true;
		string	log		= "@デッキにしらないユニットが入ってます。\n管理画面で解決してください";
		for(int deckIndex = 0;deckIndex < AppManager.UserData.GetDeckSlotNum();deckIndex++)
		{
			for(int i = 0;i < 8;i++)
			{
				int unitID = AppManager.UserData.GetDeckSlotUnitID(deckIndex, i);
				if(!M_UNIT_PARAM_DICT.Instance.IsID(unitID))
				{
					result = false;
					log += "\nデッキ[" + deckIndex + "] No["+i+"] Unit["+unitID+"]";
				}
			}
		}
		if(!result)
		{
			m_Step = eStep.NET_WAIT;
			AppManager.Instance.PopupMessage(
				Menu_MessagePopup.eMode.OK_TAP, log,
				(System.Action)(() => {
					ReStart();
				}
			));
		}
		return result;
	}
}
