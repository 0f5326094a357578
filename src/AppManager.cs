/// <summary>
/// A single scene-surviving component that boots the app and owns the shared services other scripts
/// reach through its static accessors, all of which dereference Instance. Awake loads preferences,
/// language and messages and adds any missing helper components, and sends play back to the Boot
/// scene if it started in another scene. Each Update caches the frame delta, spawns tap and drag
/// effects, moves the fade alpha, and steps a small exec state machine. That machine stays in QUERY
/// until messages finish loading, then polls input and the back key in UPDATE. Scene changes go
/// through LoadLevel and the TransScene coroutine, which fades out, loads asynchronously with
/// activation held back, and then activates the new scene.
/// </summary>
public class AppManager : SingletonMonoBehaviour<AppManager>
{
    public static readonly UnityEngine.Vector2 BASE_SCREEN_SIZE = new UnityEngine.Vector2(765f, 1360f);
    /// <summary>
    /// Exactly half of BASE_SCREEN_SIZE on each axis, which works out to 382.5 by 680.
    /// </summary>
    public static readonly UnityEngine.Vector2 GUI_SCREEN_SIZE = new UnityEngine.Vector2(BASE_SCREEN_SIZE.x / 2, BASE_SCREEN_SIZE.y / 2);

    private const int SYNC_COUNT = 2;
    /// <summary>
    /// Default fade length in seconds for FadeIn, FadeOut, ChangeScene, ReloadScene and BackScene.
    /// </summary>
    private const float FADE_DEF_TIME = 0.3f;

    /// <summary>RoomConnect</summary>
    private PhotonConnectManager pcm;

    /// <summary>
    /// Awake adds these two components only when they are still null, so a value set before Awake
    /// is kept.
    /// </summary>
    private CoroutineManager m_CoroutineManager;
    private AssetBundleSystem m_AssetBundleSystem;

    /// <summary>
    /// シーン単位のBGM切り替え флаг
    /// </summary>
    private bool m_SceneBGMChangeFlag = true;

    // デバッグ用ログ
    private DebugLog m_DebugLog = new DebugLog();

    /// <summary>ゲームモード</summary>
    private eGameMode m_GameMode = eGameMode.CPU;

    public bool SceneBGMChange
    {
        get { return m_SceneBGMChangeFlag; }
        set { m_SceneBGMChangeFlag = value; }
    }
    public string RegistSceneBGM { get; set; }

    /// <summary>
    /// When this is false, ExecAndroidBackFunc never runs a stacked handler and an Escape release
    /// always shows m_BackKeyUnable instead.
    /// </summary>
    public void SetAndroidBackEnable(bool enable)
    {
        m_AndroidBackEnable = enable;
    }

    public int m_ServingBattleMode;

    public int GetServingBattleMode()
    {
        return m_ServingBattleMode;
    }
    public void SetServingBattleMode(int _mode)
    {
        m_ServingBattleMode = _mode;
    }

    /// <summary>
    /// Entries are dropped, not queued, while AppGlobalParam.m_DebugLogEnable is off, so GetLogList
    /// holds only what was added while logging was on.
    /// </summary>
    public void AddLog(LogType _type, string _log)
    {
        if (AppGlobalParam.m_DebugLogEnable)
        {
            m_DebugLog.Add(_type, _log);
        }
    }
    public void ClearLog()
    {
        m_DebugLog.Clear();
    }
    public System.Collections.Generic.List<DebugLogData> GetLogList()
    {
        // Returns the list reference held by m_DebugLog, so callers see later additions through
        // it.
        return m_DebugLog.m_DebugLogList;
    }

    private bool m_ClickEffectEnable = true;

    private float m_FixedDeltaTime = 0.033f;

    /// <summary>
    /// The alpha starts at 1, which means the screen starts covered, so the first FadeIn lerps from
    /// 1 down to 0.
    /// </summary>
    private float m_FadeStart = 1.0f;
    private float m_FadeAlpha = 1.0f;
    /// <summary>
    /// Holds the target of the scene load in flight. LoadLevel ignores a request whose name equals
    /// it, and both TransScene and the NONE exec state clear it to "".
    /// </summary>
    private string m_LoadScene = "Boot";
    /// <summary>
    /// The scene StartGame opens after boot. StartGame resets it to m_StartScene_Def once it has
    /// used it.
    /// </summary>
    private string m_StartScene = "MenuCube";
    private string m_StartScene_Def = "MenuCube";
    /// <summary>
    /// LoadLevel sets this to the scene that was active when the load began, and BackScene returns
    /// to that scene.
    /// </summary>
    private string m_BackScene = "Boot";
    /// <summary>
    /// Starting in QUERY keeps input polling and back-key handling off until QueryStep reports that
    /// messages have loaded.
    /// </summary>
    private eExec m_Exec = eExec.QUERY;
    private AppInput m_Input = new AppInput();
    private AppResource m_Resource = new AppResource();
    private UnityEngine.Vector2 m_DragStartPos = new UnityEngine.Vector2(0, 0);
    private BattleInfoStage m_BattleInfoStage = new BattleInfoStage();

    private const float ONE_GRID_SIZE = 0.32f;
    public float OneGridSize
    {
        get { return ONE_GRID_SIZE; }
    }

    /// <summary>
    /// These are public fields, so Unity serializes them and values set in the Inspector replace
    /// these initializers. Distance is the UI-space movement that arms a drag effect, interval is
    /// the delay in seconds before the effect spawns, and velocity is handed to DragEffect_Script.
    /// </summary>
    public float m_DragEffectCreateDistance = 0.04f;
    public float m_DragEffectCreateInterval = 0.04f;
    public float m_DragEffectVelocity = 2.8f;

    private eLanguage m_Language;
    enum eQueryStep
    {
        BOOT_START, END
    };
    private eQueryStep m_QueryStep;

    private bool m_DebugMode = false;
    private bool m_UnitDebugMode = false;
    private bool m_AutoPlayMode = false;
    private bool m_SingleAutoPlay = false;
    private bool m_AndroidBackEnable;

    public bool isDebugMode
    {
        get { return m_DebugMode; }
        set { m_DebugMode = value; }
    }

    public bool isUnitDebugMode
    {
        get { return m_UnitDebugMode; }
        set { m_UnitDebugMode = value; }
    }
    public bool isAutoPlayMode
    {
        get { return m_AutoPlayMode; }
        set { m_AutoPlayMode = value; }
    }
    public bool isSingleAutoPlay
    {
        get { return m_SingleAutoPlay; }
        set { m_SingleAutoPlay = value; }
    }

    public bool isDebugModeOrAdmin
    {
        get { return isDebugMode; }
    }


    /// <summary>
    /// True only when the singleton exists, the exec state has reached UPDATE, and no fade is
    /// running.
    /// </summary>
    public static bool IsSetup()
    {
        return Instance != null && Instance.IsQuery();
    }

    public eLanguage Language
    {
        get { return m_Language; }
        set { m_Language = value; }
    }

    /// <summary>
    /// Replaces every "_XX" with an underscore and the lowercased enum name. For example, a member
    /// named EN turns "msg_XX.txt" into "msg_en.txt", and a name without "_XX" comes back
    /// unchanged.
    /// </summary>
    public string GetLanguageFileReplace(eLanguage language, string fileName)
    {
        return fileName.Replace("_XX", "_" + language.ToString().ToLower());
    }
    /// <summary>
    /// True when the name contains "_XX", meaning it needs GetLanguageFile to resolve it.
    /// </summary>
    public bool IsLanguageFile(string fileName)
    {
        return fileName.IndexOf("_XX") == -1 ? false : true;
    }
    public string GetLanguageFile(string fileName)
    {
        return GetLanguageFileReplace(m_Language, fileName);
    }
    /// <summary>
    /// Unlike file names, the enum name is not lowercased here, so "title" with a member named EN
    /// becomes "title_EN".
    /// </summary>
    public string GetLanguageFieldName(eLanguage language, string fieldName)
    {
        return fieldName + "_" + language.ToString();
    }

    /// <summary>
    /// Looks up a field named like "title_EN" by reflection on the object's runtime type and casts
    /// its value. That field must be a public string instance field, or the lookup or the cast
    /// fails.
    /// </summary>
    public string GetLanguageName<T>(T classPtr, string fieldName)
    {
        fieldName = GetLanguageFieldName(m_Language, fieldName);
        return (string)classPtr.GetType().GetField(fieldName).GetValue(classPtr);
    }

    // スクリーンのサイズ取得
    public UnityEngine.Vector2 GetScreenSize()
    {
        // These are the device pixel dimensions, not the fixed BASE_SCREEN_SIZE or GUI_SCREEN_SIZE
        // values.
        return new UnityEngine.Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
    }

    public bool ClickEffectEnable
    {
        get { return m_ClickEffectEnable; }
        set { m_ClickEffectEnable = value; }
    }

    // バトル情報
    public BattleInfoStage GetBattleInfoStage()
    {
        return m_BattleInfoStage;
    }

    public float DragEffectCreateDistance
    {
        get { return m_DragEffectCreateDistance; }
        set { m_DragEffectCreateDistance = value; }
    }

    public string GetDateString()
    {
        return AppDateTime.GetNowToString();
    }

    public float DeltaTime
    {
        get { return m_DeltaTime; }
        set { m_DeltaTime = value; }
    }

    public float FixedDeltaTime
    {
        get { return m_FixedDeltaTime; }
        set { m_FixedDeltaTime = value; }
    }

    public float DragEffectCreateInterval
    {
        get { return m_DragEffectCreateInterval; }
        set { m_DragEffectCreateInterval = value; }
    }

    public float DragEffectVelocity
    {
        get { return m_DragEffectVelocity; }
        set { m_DragEffectVelocity = value; }
    }

    /// <summary>
    /// None of these static accessors checks Instance for null, so callers must run after the
    /// singleton exists. GetPopupNode is the only accessor here that guards against a missing
    /// instance.
    /// </summary>
    public static GameData GameData { get { return Instance.m_GameData; } }
    public static T_USER_DATA UserData { get { return Instance.m_GameData.GetUserData(); } }
    public static AppServerUtil Server { get { return Instance.m_Server; } }
    public static AppSocialServices SocialServices { get { return Instance.m_SocialServices; } }

    public static AppInput Input { get { return Instance.m_Input; } }
    public static AppAudio Audio { get { return Instance.m_Audio; } }
    public static AppResource Resource { get { return Instance.m_Resource; } }
    public static CoroutineManager CoroutineManager { get { return Instance.m_CoroutineManager; } }

    public static AssetBundleSystem AssetBundleSystem { get { return Instance.m_AssetBundleSystem; } }
    /// <summary>
    /// Becomes true once Awake has added the AssetBundleSystem component.
    /// </summary>
    public static bool IsAssetBundle()
    {
        return Instance.m_AssetBundleSystem != null;
    }


    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_PopupNode;
    public static UnityEngine.GameObject GetPopupNode()
    {
        if (Instance == null) return null;
        return Instance.m_PopupNode;
    }

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_HelpWindow;
    public static UnityEngine.GameObject GetHelpWindow()
    {
        return Instance.m_HelpWindow;
    }

    public string GetSceneName()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_EffectLayer;
    [UnityEngine.SerializeField]
    private UnityEngine.CanvasGroup m_LoadingGroup;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_LoadingInfo;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_ClickMask;
    /// <summary>
    /// Counts nested PushClickMask calls, and the mask stays active while the count is above zero.
    /// </summary>
    private int m_ClickMaskPush = 0;
    [UnityEngine.SerializeField]
    private AppTaskLoading m_TaskLoading;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_LoadingMater;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image m_LoadingBar;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_fps;


    [UnityEngine.SerializeField]
    private AppBackKeyUnable m_BackKeyUnable;


    [UnityEngine.SerializeField]
    private AppServerUtil m_Server;
    private AppSocialServices m_SocialServices;
    [UnityEngine.SerializeField]
    private GameData m_GameData;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_Text_Loading;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_Text_Message;
    [UnityEngine.SerializeField]
    private MessageTips m_MessageTips;

    private float m_DeltaTime;
    private eFade m_Fading;
    private float m_FadeNowTime;
    private float m_FadeMaxTime;

    private const string m_BootScene = "Boot";

    [UnityEngine.SerializeField]
    private AppAudio m_Audio;

    public void SetTaskLoading(bool enable)
    {
        m_TaskLoading.SetLoading(enable);
    }
    public void SetWifiLow(bool enable)
    {
        m_TaskLoading.SetWifiLow(enable);
    }

    public bool IsClickMask()
    {
        return m_ClickMask.GetActive();
    }
    /// <summary>
    /// Only the change from 0 to 1 activates the mask. For example, two pushes and one pop leave it
    /// shown, and the second pop hides it.
    /// </summary>
    public void PushClickMask()
    {
        if (m_ClickMaskPush == 0)
        {
            m_ClickMask.SetActive(true);
        }
        m_ClickMaskPush++;
    }
    /// <summary>
    /// A pop at a count of zero is ignored, so extra pops cannot drive the count negative.
    /// </summary>
    public void PopClickMask()
    {
        if (m_ClickMaskPush > 0)
        {
            m_ClickMaskPush--;
            if (m_ClickMaskPush == 0)
            {
                m_ClickMask.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Hides the mask and forgets every outstanding push at once, whoever made them.
    /// </summary>
    public void ClrClickMask()
    {
        m_ClickMaskPush = 0;
        m_ClickMask.SetActive(false);
    }

    public System.DateTime m_MatchingStartTime;


    private float m_DragEffectCreateTime;
    private bool m_DragEffectCreateRequest;

    public int m_LastMatchUserId;
	public int m_ReunionRetryCount;

	/// <summary>
	/// Any copy that is not the registered Instance destroys its object and itself and stops, so
	/// the first manager's state survives when another scene brings its own copy.
	/// </summary>
	void Awake()
    {
        if (this != Instance)
        {
            UnityEngine.Object.Destroy(gameObject);
            UnityEngine.Object.Destroy(this);
            return;
        }

        m_MessageTips.gameObject.SetActive(false);

        // With multi-touch off, only a single touch is reported to the input code.
        UnityEngine.Input.multiTouchEnabled = false;

        // Keeping this object across scene loads is what lets the TransScene coroutine, which runs
        // on this component, finish after the old scene unloads.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        // Preferences must be loaded before Language is read from them, and Language must be set
        // before the message tables load.
        AppPlayerPrefs.LoadData();
        Language = (eLanguage)AppPlayerPrefs.Data.m_Language;

        m_Resource.LoadResAtlas();

        // Starts the message load that QueryStep polls through Load_End before the exec state can
        // leave QUERY.
        M_MESSAGE_MULTI_DICT.System.Load_Resource();

        m_BackKeyUnable.Setup();

        pcm = gameObject.GetComponent<PhotonConnectManager>();
        if (m_CoroutineManager == null) m_CoroutineManager = gameObject.AddComponent<CoroutineManager>();
        if (m_SocialServices == null) m_SocialServices = gameObject.AddComponent<AppSocialServices>();
        if (m_AssetBundleSystem == null) m_AssetBundleSystem = gameObject.AddComponent<AssetBundleSystem>();

        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        // Caps the frame rate at 30 fps. That matches the default m_FixedDeltaTime of 0.033
        // seconds.
        UnityEngine.Application.targetFrameRate = 30;

        UnityEngine.Debug.Log("Screen.width=" + UnityEngine.Screen.width);
        UnityEngine.Debug.Log("Screen.height=" + UnityEngine.Screen.height);

        m_GameData.Init();
        m_EffectLayer.gameObject.SetActive(true);
        m_LoadingGroup.gameObject.SetActive(false);
        // Every branch of the switch below sets m_StartScene back to m_StartScene_Def, so starting
        // from any other scene still leads to the default screen after the reload.
        if (GetSceneName() != m_BootScene)
        {
            // ブートシーン以外から開始された場合は強制シーン遷移

            // 開始シーン名を記憶しておく
            m_StartScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

            switch (m_StartScene)
            {
                case m_BootScene:
                    // Bootシーンが開始シーンだった場合はスキップ（再起動かエラーリカバリ）
                    m_StartScene = m_StartScene_Def;
                    break;

                case "LoginTitle":
                    // ログインシーンが開始シーンだった場合
                    // 自動でログインに進むのもおかしいのでデフォルトに戻す
                    m_StartScene = m_StartScene_Def;
                    break;

                default:
                    // その他のシーンが開始シーンだった場合（デバッグビルドでテスト）
                    m_StartScene = m_StartScene_Def;        // 常にデフォルト画面へ

                    break;
            }

            // Returns before m_LoadScene is cleared, so it keeps its initial "Boot" value on this
            // path.
            UnityEngine.SceneManagement.SceneManager.LoadScene(m_BootScene);
            return;
        }
        // Clearing the field means the first LoadLevel request to any scene is not mistaken for a
        // repeat.
        m_LoadScene = "";
    }

    /// <summary>
    /// ブートシーンの開始画面ではなくタイトルから開始するか?
    /// </summary>
    public bool IsAutoStartGame()
    {
        return m_StartScene != m_StartScene_Def;
    }

    /// <summary>
    /// ChangeScene starts the transition first. Resetting the exec and query steps then makes
    /// IsSetup false and stops input polling until the messages are confirmed loaded again.
    /// </summary>
    public void ReStart()
    {
        ChangeScene(m_BootScene, true);
        m_Exec = eExec.QUERY;
        m_QueryStep = eQueryStep.BOOT_START;
    }

    public eGameMode GetGameMode()
    {
        return m_GameMode;
    }
    public void SetGameMode(eGameMode _mode)
    {
        m_GameMode = _mode;
    }


    /// <summary>
    /// The start scene is reset right after the load is requested, so a second StartGame call goes
    /// to the default scene.
    /// </summary>
    public void StartGame()
    {
        ChangeScene(m_StartScene, true);
        // 開始シーンをクリア
        m_StartScene = m_StartScene_Def;
    }

    /// <summary>
    /// Tracks one sound name and how many plays of it are currently counted as active.
    /// </summary>
    public class SoundPlayBuffData
    {
        public string m_Name;   // チャンネル名
        public int m_Count;     // 重複カウント
    };

    public System.Collections.Generic.List<SoundPlayBuffData> m_SoundPlayBuff = new System.Collections.Generic.List<SoundPlayBuffData>();

    /// <summary>
    /// Returns true when the caller may play the sound. Only the first play of a name creates an
    /// entry and writes a log line. For example, with m_SEMaxCount set to 3, the first call creates
    /// a count of 1, the next three raise it to 4, and a fifth call returns false until SoundEnd
    /// lowers the count.
    /// </summary>
    public bool SoundStart(string _name)
    {
        for (int i = 0; i < m_SoundPlayBuff.Count; ++i)
        {
            SoundPlayBuffData work = m_SoundPlayBuff[i];
            if (work.m_Name == _name)
            {
                if ((work.m_Count < (AppGlobalParam.m_SEMaxCount + 1)))
                {
                    work.m_Count++;
                    return true;
                }
                return false;
            }
        }

        {
            SoundPlayBuffData work = new SoundPlayBuffData();
            work.m_Name = _name;
            work.m_Count = 1;
            m_SoundPlayBuff.Add(work);
        }

        // デバッグログに記載
        AddLog(LogType.SE, _name);
        return true;
    }

    /// <summary>
    /// Decrements the first entry with this name and removes it at zero. An unknown name does
    /// nothing, so each call should pair with a SoundStart that returned true.
    /// </summary>
    public void SoundEnd(string _name)
    {
        SoundPlayBuffData check = null;
        for (int i = 0; i < m_SoundPlayBuff.Count; ++i)
        {
            SoundPlayBuffData work = m_SoundPlayBuff[i];
            if (work.m_Name == _name)
            {
                work.m_Count--;
                check = work;
                break;
            }
        }
        if (check != null)
        {
            if (check.m_Count == 0)
            {
                m_SoundPlayBuff.Remove(check);
            }
        }
    }

    /// <summary>
    /// Forces the effect on for one call and then restores the previous setting, so a disabled
    /// state survives the call.
    /// </summary>
    public void ClickEffectOneShot(UnityEngine.Vector2 pos)
    {
        bool ClickEffectEnable = false;
        ClickEffectEnable = this.ClickEffectEnable;
        this.ClickEffectEnable = true;

        ClickEffect(pos);

        this.ClickEffectEnable = ClickEffectEnable;
    }

    /// <summary>
    /// The position is used as a local position under m_EffectLayer, so it must be in that layer's
    /// space, as ClickEffectUpdate supplies through GetPos_UI.
    /// </summary>
    public void ClickEffect(UnityEngine.Vector2 pos)
    {
        if (ClickEffectEnable == true)
        {
            UnityEngine.GameObject work;
            UnityEngine.ParticleSystem particle;

            work = Resource.ResEffect("res_tap_ripple01a");
            work.transform.SetParent(m_EffectLayer.transform);
            work.transform.localPosition = new UnityEngine.Vector3(pos.x, pos.y, 0);

            work.AddComponent<Effect_Script>().m_SpeedControl = true;

            particle = work.GetComponentInChildren<UnityEngine.ParticleSystem>();
            particle.Play();
        }
    }

    /// <summary>
    /// Rotates the spawned effect about Z by degree, and its script then moves it along direction
    /// at m_DragEffectVelocity.
    /// </summary>
    public void DragEffect(UnityEngine.Vector2 pos, UnityEngine.Vector2 direction, float degree)
    {
        if (ClickEffectEnable == true)
        {
            UnityEngine.GameObject work;
            UnityEngine.ParticleSystem particle;

            work = Resource.ResEffect("res_tap_ripple01b");
            work.transform.SetParent(m_EffectLayer.transform);
            work.transform.localPosition = new UnityEngine.Vector3(pos.x, pos.y, 0);
            work.transform.Rotate(new UnityEngine.Vector3(0.0f, 0.0f, 1.0f), degree);
            DragEffect_Script dese = work.AddComponent<DragEffect_Script>();
            dese.SpeedControl = true;
            dese.Direction = direction;
            dese.Velocity = m_DragEffectVelocity;

            particle = work.GetComponentInChildren<UnityEngine.ParticleSystem>();
            particle.Play();
        }
    }


    // マスターデータの要求を行う
    public void MasterDataRequest()
    {
        // キャラクタープロフィールを先にクリア
        M_UNIT_PROFILE_DICT.Instance.Clear();

        M_MASTER_BOOT boots = new M_MASTER_BOOT();
        boots.Request();
    }

    // リソースの要求を行う
    public void ResourceDataRequest()
    {
        // Only starts the loads; nothing in this method waits for them to finish.
        M_SYSTEM.Instance.Async_Resource();
        M_UNIT_ANIM_DICT.Instance.Async_Resource();
        M_CHANCE_CHAR_DICT.Instance.Async_Resource();
        M_SKILL_DATA_DICT.Instance.Async_Resource();
        M_STORY_BATTLE_STAGE_DICT.Instance.Async_Resource();
        M_TAG_MATCH_DATA_DICT.Instance.Async_Resource();
        M_EVENT_SARA_DICT.Instance.Async_Resource();
        M_TUTORIAL_BATTLE_STAGE_DICT.Instance.Async_Resource();
        M_BATTLE_USER_INFO_DICT.Instance.Async_Resource();
    }
    
    /// <summary>
    /// Returns false on the frame that sees Load_End become true and returns true on the next call.
    /// Update therefore switches to UPDATE one frame after loading finishes.
    /// </summary>
    bool QueryStep()
    {
        switch (m_QueryStep)
        {
            case eQueryStep.BOOT_START:
                if (M_MESSAGE_MULTI_DICT.System.Load_End())
                {
                    m_QueryStep = eQueryStep.END;
                }
                break;

            default:
                return true;
        }

        return false;
    }


    public void AlwaysUpdate()
    {

    }

    public void SyncUpdate()
    {
        // 処理なし
    }

    /// <summary>
    /// QUERY waits on QueryStep, UPDATE polls input and the back key, and NONE waits until the
    /// active scene matches m_LoadScene.
    /// </summary>
    enum eExec
    {
        NONE,
        QUERY,
        UPDATE,
    }

    enum eFade
    {
        NONE,
        IN,
        OUT,
    }

    public enum eScene
    {
        Boot,
        LoginTitle,
        MenuCube,
        Battle,
        Matching,
        Scenario,
    }

    /// <summary>
    /// The label is a message key handed to the MessageLabel on m_Text_Message. The waitFont
    /// variant uses SetLabelWaitFont instead of SetLabel.
    /// </summary>
    public void Load_Message(string label, bool waitFont = false)
    {
        if (waitFont == false)
        {
            m_Text_Message.GetComponent<MessageLabel>().SetLabel(label);
        }
        else
        {
            m_Text_Message.GetComponent<MessageLabel>().SetLabelWaitFont(label);
        }
    }

    public void Tips_PushMessage()
    {
        m_MessageTips.PushMessage();
    }

    public void Tips_PopMessage()
    {
        m_MessageTips.PopMessage();
    }

    /// <summary>
    /// Finds only a direct child with this exact name, which PopupMessage assigns to every popup it
    /// creates.
    /// </summary>
    public bool IsPopupMessage()
    {
        return m_PopupNode.transform.Find("Menu_MessagePopup") == null ? false : true;
    }

    /// <summary>
    /// RESET and QUIT bind the matching server task as the popup callback. Any other mode leaves
    /// the callback null.
    /// </summary>
    public UnityEngine.GameObject ErrorMessage(Menu_MessagePopup.eMode mode, string message, eRecoveryMode recoveryMode = eRecoveryMode.NONE)
    {
        System.Action action = null;
        switch (recoveryMode)
        {
            case eRecoveryMode.RESET: action = m_Server.TaskForceReset;  break;
            case eRecoveryMode.QUIT:  action = m_Server.TaskForceQuit;   break;
        }

        UnityEngine.GameObject work = PopupMessage(mode, message, action);

        // 戻るボタンで一低出来ないようにする
        work.GetComponent<Menu_MessagePopup>().SetAndroidBackEnable(false);

        return work;
    }

    /// <summary>
    /// The clone is renamed from Unity's "(Clone)" name so that IsPopupMessage can find it, and it
    /// is centred under m_PopupNode.
    /// </summary>
    public UnityEngine.GameObject PopupMessage(Menu_MessagePopup.eMode mode, string message, System.Action callback = null)
    {
        UnityEngine.GameObject work;

        work = Resource.Global_Prefab("Menu_MessagePopup");
        work.name = "Menu_MessagePopup";
        Util.SetParentAndLayer(work, m_PopupNode);
        work.transform.localPosition = UnityEngine.Vector3.zero;

        Menu_MessagePopup message_popup = work.GetComponent<Menu_MessagePopup>();
        message_popup.SetFunc(callback, true);
        message_popup.AddMessage(message);
        message_popup.SetMode(mode);
        message_popup.SetTaskWait(false);

        return work;
    }

    public PhotonConnectManager GetConnectManager()
    {
        return pcm;
    }


    public bool IsPhotonConnectJoinedRoom()
    {
        return pcm.IsJoinedRoom();
    }

    /// <summary>
    /// A request in the direction already running is ignored, so repeated FadeOut calls do not
    /// restart the fade. A reversal starts from the current alpha. For example, at alpha 0.4 during
    /// a fade-in, FadeOut(0.3) goes from 0.4 to 1 over 0.3 seconds.
    /// </summary>
    private void FadeSet(eFade fade, float time)
    {
        if (m_Fading != fade)
        {
            m_FadeStart = m_FadeAlpha;
            m_Fading = fade;
            m_FadeNowTime = 0.0f;
            m_FadeMaxTime = time;
        }
    }

    public void SetLoadingInfo(bool enable)
    {
        m_LoadingInfo.SetActive(enable);
    }

    /// <summary>
    /// Also pops the tips message if TransScene pushed one for this transition.
    /// </summary>
    public void FadeIn(float time = FADE_DEF_TIME)
    {
        FadeSet(eFade.IN, time);

        // UIテキストによる工程の表示
        if (m_LoadTispDisp)
        {
            m_LoadTispDisp = false;
            Tips_PopMessage();
        }
    }

    public void FadeOut(float time = FADE_DEF_TIME)
    {
        FadeSet(eFade.OUT, time);
    }

    public bool IsFade()
    {
        return m_Fading != eFade.NONE;
    }

    public float GetFadeAlpha()
    {
        return m_FadeAlpha;
    }

    public bool IsLoadingGroup()
    {
        return m_LoadingGroup.gameObject.GetActive();
    }


    /// <summary>
    /// Subscribes to the dynamic link event and clears the app icon badge when the app starts.
    /// </summary>
    void Start()
    {
        Firebase.DynamicLinks.DynamicLinks.DynamicLinkReceived += OnDynamicLink;

        Notification.ApplicationIconBadgeNumber(0);
    }

    // 毎Updateにて実行する事
    void Update()
    {
        // Cached once per frame, because the fade and the drag-effect timer read it through
        // DeltaTime.
        m_DeltaTime = UnityEngine.Time.deltaTime;

        WaitFontTimer.Update();

        // クリックエフェクト処理
        ClickEffectUpdate();

        // フェード処理
        switch (m_Fading)
        {
            case eFade.IN:
                // The lerp uses the elapsed time before adding this frame's delta, so the first
                // frame shows the start alpha. For example, from 1 over 0.3 seconds at about 0.033
                // seconds per frame, the alpha steps 1, 0.89 and so on, and after about ten frames
                // it snaps to 0. A zero duration snaps at once.
                if (m_FadeNowTime < m_FadeMaxTime)
                {
                    m_FadeAlpha = UnityEngine.Mathf.Lerp(m_FadeStart, 0.0f, m_FadeNowTime / m_FadeMaxTime);
                    m_FadeNowTime += DeltaTime;
                }
                else
                {
                    m_FadeAlpha = 0.0f;
                    // The loading overlay is hidden only when a fade-in completes, not when a
                    // fade-out completes.
                    m_LoadingGroup.gameObject.SetActive(false);
                    m_Fading = eFade.NONE;
                }
                break;

            case eFade.OUT:
                if (m_FadeNowTime < m_FadeMaxTime)
                {
                    m_FadeAlpha = UnityEngine.Mathf.Lerp(m_FadeStart, 1.0f, m_FadeNowTime / m_FadeMaxTime);
                    m_FadeNowTime += DeltaTime;
                }
                else
                {
                    m_FadeAlpha = 1.0f;
                    m_Fading = eFade.NONE;
                }
                break;
        }

        // The overlay is shown and tinted only while some cover remains and the global fade flag
        // is on. The percentage text is hidden during a fade-in.
        if (m_FadeAlpha > 0.0f && AppGlobalParam.m_FadeExec == true)
        {
            if (m_LoadingGroup.gameObject.GetActive() == false)
            {
                m_LoadingGroup.gameObject.SetActive(true);
                m_Text_Loading.gameObject.SetActive(true);
            }
            m_LoadingGroup.alpha = m_FadeAlpha;
            if (m_Fading == eFade.IN)
            {
                m_Text_Loading.gameObject.SetActive(false);
            }
        }

        // 更新中か
        switch (m_Exec)
        {
            case eExec.QUERY:
                if (QueryStep() == true)
                {
                    m_Exec = eExec.UPDATE;
                }
                break;

            case eExec.UPDATE:
                // Input is updated only in this state, so ClickEffectUpdate, which runs earlier in
                // the frame, reads the state from the previous Update and sees no new presses
                // while in QUERY.
                m_Input.Update();
                ExecAndroidBackFunc();
                break;

            case eExec.NONE:
                // Leaves NONE only once the active scene name equals the awaited m_LoadScene.
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == m_LoadScene)
                {
                    m_LoadScene = "";
                    m_Exec = eExec.QUERY;
                }
                break;
        }
    }

    /// <summary>
    /// Clears the icon badge whenever the app regains focus.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Notification.ApplicationIconBadgeNumber(0);
        }
    }

    /// <summary>
    /// Clears the badge on resume, meaning when the pause flag is false.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            Notification.ApplicationIconBadgeNumber(0);
        }
    }

    /// <summary>ダイナミックリンクを受け取った処理</summary>
    private void OnDynamicLink(object sender, System.EventArgs args)
    {
        // Parses the link's query string into AppGlobalParam, where GetDynamicLinksParam later
        // reads it. A null Key from that lookup is taken to mean the parameter was absent.
        var dynamicLinkEventArgs = args as Firebase.DynamicLinks.ReceivedDynamicLinkEventArgs;
        UnityEngine.Debug.LogFormat("Received dynamic link {0}", dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);

        AppGlobalParam.m_DynamicLinksParam = System.Web.HttpUtility.ParseQueryString(dynamicLinkEventArgs.ReceivedDynamicLink.Url.Query).AsEnumerable();

        // 招待IDがあれば受け入れ
        var param_invite = AppGlobalParam.GetDynamicLinksParam("invite");
        if (param_invite.Key != null)
        {
            UnityEngine.Debug.Log("Invite id:" + param_invite.Value);
            AppPlayerPrefs.InviteId = param_invite.Value;
            AppPlayerPrefs.SaveData();
        }

        // 大会ページのダイナミックリンクがあれば受け入れ
        var param_tournament = AppGlobalParam.GetDynamicLinksParam("tournament");
        if (param_tournament.Key != null)
        {
            UnityEngine.Debug.Log("tournamentID id:" + param_tournament.Value);

            // The tournament value is parsed as an int before it is saved to the preferences.
            AppPlayerPrefs.TournamentID = int.Parse(param_tournament.Value);
            AppPlayerPrefs.SaveData();
        }
    }

    /// <summary>
    /// Returns true on every call while the device is rooted or USB debugging is on. The error
    /// popup, which quits on confirmation, is shown only once per instance because
    /// m_IsCheckDebugMode latches.
    /// </summary>
    public bool CheckDebugMode()
    {
        if (Util.IsRootDevice() || Util.IsUSBDebbuging())
        {
            // RootチェックorUSBデバッグチェックに引っかかる場合は進行しない
            if (!m_IsCheckDebugMode)
            {
                string msg = M_MESSAGE_MULTI_DICT.GetText("mesCom_RootedUSBdebug");
                AppManager.Instance.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, msg, eRecoveryMode.QUIT);
                m_IsCheckDebugMode = true;
            }
            return true;
        }
        return false;
    }
    private bool m_IsCheckDebugMode = false;

    /// <summary>
    /// Speed multipliers with a neutral default of 1.
    /// </summary>
    public float m_MoveSpeedAdjust = 1.0f;
    public float m_ThrowSpeedAdjust = 1.0f;
    public float m_AttackSpeedAdjust = 1.0f;

    /// <summary>
    /// Reports readiness rather than querying: it is true once the exec state has reached UPDATE
    /// and no fade is running.
    /// </summary>
    public bool IsQuery()
    {
        return m_Exec == eExec.UPDATE && IsFade() == false;
    }

    public void ChangeScene(string scene, bool loadingInfo = true)
    {
        LoadLevel(scene, FADE_DEF_TIME, loadingInfo);
    }

    /// <summary>
    /// Works even though the target is the active scene, because LoadLevel compares against
    /// m_LoadScene, which is "" once a load finishes.
    /// </summary>
    public void ReloadScene()
    {
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        LoadLevel(scene, FADE_DEF_TIME, true);
    }

    /// <summary>
    /// Goes to the scene that was active when the last LoadLevel started, so two BackScene calls
    /// bounce between two scenes.
    /// </summary>
    public void BackScene()
    {
        string scene = m_BackScene;
        LoadLevel(scene, FADE_DEF_TIME, true);
    }

    /// <summary>
    /// Back handlers belong to the scene being left, so the stack is cleared here. A second request
    /// for the scene already loading is ignored and starts no second coroutine.
    /// </summary>
    public void LoadLevel(string scene, float interval, bool loadingInfo = true)
    {
        if (m_LoadScene != scene)
        {
            m_BackScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            ClearAndroidBackFunc();
            SetLoadingInfo(loadingInfo);
            m_LoadScene = scene;
            WaitFontTimer.Reset();
            StartCoroutine(TransScene(scene, interval));
        }
    }

    /// <summary>
    /// A tap spawns a ripple and anchors the drag. While dragging, movement from the anchor of at
    /// least m_DragEffectCreateDistance arms a countdown of m_DragEffectCreateInterval seconds, and
    /// when it expires a drag effect spawns at the anchor. For example, from (0,0) to (0.03,0.04)
    /// is a distance of 0.05, which is at least 0.04, so the countdown arms.
    /// </summary>
    private void ClickEffectUpdate()
    {
        if (m_Input.IsStart())
        {
            ClickEffect(m_Input.GetPos_UI());

            m_DragStartPos = m_Input.GetPos_UI();
            m_DragEffectCreateRequest = false;
        }
        else if (m_Input.IsDrag())
        {
            if (m_DragEffectCreateRequest == false && m_DragEffectCreateDistance <= UnityEngine.Vector2.Distance(m_DragStartPos, m_Input.GetPos_UI()))
            {
                m_DragEffectCreateRequest = true;
                m_DragEffectCreateTime = m_DragEffectCreateInterval;
            }

            if (m_DragEffectCreateRequest)
            {
                m_DragEffectCreateTime -= DeltaTime;
                if (m_DragEffectCreateTime <= 0.0f)
                {
                    UnityEngine.Vector2 direction = m_Input.GetPos_UI() - m_DragStartPos;
                    direction.Normalize();

                    // The angle is measured from the positive X axis. Subtracting 90 turns the
                    // upward-facing effect toward the drag, so a drag to the right gives -90,
                    // which rotates it clockwise to point right.
                    float deg = UnityEngine.Mathf.Atan2(m_Input.GetPos_UI().y - m_DragStartPos.y, m_Input.GetPos_UI().x - m_DragStartPos.x) * UnityEngine.Mathf.Rad2Deg;
                    deg -= 90.0f;  // 今はタップ軌跡演出は上方向に回転しているので、90度の補正を行います
                    DragEffect(m_DragStartPos, direction, deg);

                    m_DragEffectCreateTime = 0;
                    m_DragEffectCreateRequest = false;
                }
            }

            // The anchor follows the pointer every frame, so distance and direction reflect only
            // the latest frame's movement.
            m_DragStartPos = m_Input.GetPos_UI();
        }
    }

    /// <summary>
    /// A stack of back-key handlers, with the most recent push at the end of the list.
    /// </summary>
    private System.Collections.Generic.List<AndroidBackFunc> m_StackFunc = new System.Collections.Generic.List<AndroidBackFunc>();

    public void PushAndroidBackFunc(AndroidBackFunc androidFunc)
    {
        m_StackFunc.Add(androidFunc);
    }

    /// <summary>
    /// Removes every entry whose CheckGameObject returns true for obj, not just the top one.
    /// </summary>
    public void PopAndroidBackFunc(UnityEngine.GameObject obj)
    {
        if (m_StackFunc.Count > 0)
        {
            m_StackFunc.RemoveAll(data => data.CheckGameObject(obj));
        }
    }

    public void ClearAndroidBackFunc()
    {
        m_StackFunc.Clear();
    }

    /// <summary>
    /// Acts on the Escape key release. Only the last handler runs, and only when back handling is
    /// enabled, the stack is not empty and the server task has finished. If no handler reports
    /// success, m_BackKeyUnable is shown.
    /// </summary>
    public void ExecAndroidBackFunc()
    {
        if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Escape))
        {
            bool exec = false;
            if (m_AndroidBackEnable && m_StackFunc.Count > 0 && Server.IsTaskEnd())
            {
                // Purges entries that match null before choosing the top handler, and the stack
                // may be empty afterwards.
                PopAndroidBackFunc(null);
                if (m_StackFunc.Count > 0) exec = m_StackFunc[m_StackFunc.Count - 1].ExecFunc();
            }

            // AndroidBackイベントがノーイベントの時の投稿（主に画面最初のホーム画面）
            if (exec == false)
            {
                m_BackKeyUnable.SetDisp();
            }
        }
    }

    /// <summary>トランジション</summary>
    private System.Collections.IEnumerator TransScene(string scene, float interval)
    {
        // For these battle types and for replay loading, the message waits for its font. Other
        // battles show the preparation message instead. Both battle paths queue the tips message
        // shown after the fade-out.
        if (scene == "Battle")
        {
            if (GameData.GetBattleRoom().m_BattleType == eBattleType.CPU ||
                GameData.GetBattleRoom().m_BattleType == eBattleType.STORY ||
                GameData.GetBattleRoom().m_BattleType == eBattleType.TUTORIAL ||
                AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY)
            {
                m_LoadTispDisp = true;
                Load_Message("sys00000", true);
            }
            else
            {
                m_LoadTispDisp = true;
                Load_Message("mesCom_Preparation");
            }
        }
        else
        {
            Load_Message("sys00000", true);
        }

        StartLoadingMeter();
        FadeOut(interval);

        // リソースのキャッシュクリア
        m_Resource.ResetCache_Scene();

        //-----
        yield return 0;

        // With activation off, the load stops short of switching scenes, so the old scene stays
        // visible until the fade has covered it.
        UnityEngine.AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);
        async.allowSceneActivation = false;

        // Waits for the fade-out to finish before pushing tips and reporting progress.
        while (IsFade() == true)
        {
            yield return 0;
        }

        yield return 0;
        //-----

        // シーン遷移時のUIテキストによる工程の表示
        if (m_LoadTispDisp)
        {
            Tips_PushMessage();
        }

        yield return 0;

        // Unity holds progress at 0.9 while activation is disabled, so this loop ends there and
        // the meter then jumps to 100 %.
        while (async.progress < 0.9f)
        {
            SetLoadingMeter(async.progress);
            yield return 0;
        }

        SetLoadingMeter(1.0f);

        yield return 0;

        System.GC.Collect();

        yield return 0;

        async.allowSceneActivation = true;
        // Cleared just as activation is allowed, so a later request for the same scene name is
        // accepted.
        m_LoadScene = "";

        yield return 0;
    }

    private bool m_LoadTispDisp;

    public bool IsBatchMode()
    {
        return false;
    }

    public bool IsAutoPlay()
    {
        return false;
    }

    public bool IsWindowOff()
    {
        return false;
    }

    public string GetCommandLineArgs(string _key)
    {
        return "";
    }

    public void StartLoadingMeter()
    {
        SetLoadingMeter(0.0f);
        m_LoadingMater.SetActive(true);
    }

    /// <summary>
    /// Truncates to a whole percent, so 0.456 fills the bar to 0.456 but reads "45 %".
    /// </summary>
    public void SetLoadingMeter(float progress)
    {
        m_LoadingBar.fillAmount = progress;
        int ratio_int = (int)(progress * 100);
        m_Text_Loading.text = ratio_int.ToString() + " %";
    }

    public void EndLoadingMeter()
    {
        m_LoadingMater.SetActive(false);
    }

    /// <summary>
    /// FPS表示切り替え
    /// </summary>
    public void Click_FPS()
    {
        // Toggles the FPS display against its own active flag, ignoring whether its parents are
        // active.
        m_fps.SetActive(!m_fps.activeSelf);
    }


    // --------------------------------------------------------------------------------
    // -- DEBUG

    private string m_LogFileName;   // local log ファイル名

    /// <summary>デバッグログファイル名を記憶する</summary>
    public void SetLogFileName(string _name)
    {
        m_LogFileName = _name;
    }

    /// <summary>デバッグログファイル名を参照する</summary>
    public string GetLogFileName()
    {
        return m_LogFileName;
    }

    /// <summary>
    /// バトル情報をJSON文字列で取得する
    /// </summary>
    public string SaveBattleInfo()
    {
        // Serializes the same BattleInfoStage instance that GetBattleInfoStage hands out, so it
        // includes any changes made through that reference.
        return m_BattleInfoStage.ToJson();
    }
}
