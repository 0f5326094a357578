/*
 * Shows one story scenario and then returns to another scene. SetScenarioEpisode stores the type,
 * chapter, episode, half and return scene in static fields and switches to this scene. Awake moves
 * the return scene into the instance, and InitScene requests the scenario, then fills and enables
 * the event window. ExecScene waits for the scenario end and a touch before BackMenu changes
 * scene. InitScene returns false while it is still waiting on the task or the server.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene_Scenario : SingletonSceneBase<Scene_Scenario>
{
    /// <summary>
    /// A value of 0 also makes IsScenarioTW true and picks the scenario_tw bundle; any other value
    /// picks scenario_tb2.
    /// </summary>
    static private int s_TypeID = 0;  // 0:ストーリー，1:TB2   
    static private int s_ChapterID = 0;
    static private int s_EpisodeID = 0;
    /// <summary>
    /// A value of -1 shows every scenario entry; any other value keeps only the entries whose
    /// m_Half equals it.
    /// </summary>
    static private int s_Half = -1;

    static private string s_BackSceneDef = "MenuCube";
    /// <summary>
    /// Pending return scene, consumed and reset in Awake.
    /// </summary>
    static private string s_BackScene = s_BackSceneDef;
    private string m_BackScene = s_BackSceneDef;

    [SerializeField] private UIEventWindow m_EventWindow;

    private SERVER_TASK_SCENARIO m_Task;
    private SERVER_TASK_EPISODETB2_TITLE m_ClearTask;

    public static bool IsScenarioTW(){
        if(s_TypeID != 0){
            return false;
        }
        return true;
    }

    public static string GetBandleName(){
        if(s_TypeID == 0){
            return "scenario_tw";
        }
        return "scenario_tb2";
    }

    public static void SetScenarioSkip(bool skip_flag){
        UIEventWindow.IsEnablePageSkip = skip_flag;
        UIEventWindow.IsEnablePagePrev = skip_flag;
        UIEventWindow.IsEnablePageNext = skip_flag;
    }

    /// <summary>
    /// A null or empty backScene resets the return to MenuCube, so an earlier caller's return scene
    /// is never reused.
    /// </summary>
    public static void SetScenarioEpisode(int typeID, int chapterID, int episodeID,int half = -1, string backScene = null)
    {
        s_TypeID    = typeID;
        s_ChapterID = chapterID;
        s_EpisodeID = episodeID;
        s_Half      = half;

        if (!string.IsNullOrEmpty(backScene)){
            s_BackScene = backScene;
        }
        else {
            s_BackScene = s_BackSceneDef;
        }

        AppManager.Instance.ChangeScene("Scenario",true);
    }

    private bool m_bTouchEnd = true;
    public bool IsTouchEnd 
    {
        get { return m_bTouchEnd; }
        set
        {
            m_bTouchEnd = value;
        }
    }

    public bool IsBGMSerial {
        get; set;
    }

    public string RegistBGMSerial {
        get; set;
    }

    protected override void Awake()
    {
        base.Awake();

        // Copies the pending return scene and then resets the static, so a later entry without a
        // new backScene goes back to MenuCube.
        m_BackScene = s_BackScene;
        s_BackScene = s_BackSceneDef;

        IsBGMSerial = false;
        RegistBGMSerial = null;

        // The window stays disabled until InitScene has scenario data for it.
        m_EventWindow.enabled = false;
    }

    protected override bool InitScene()
    {
        bool result = true;

        if (!base.InitScene()) { return false; }

        // The first pass only creates the task and returns false. When s_ChapterID is 0, no
        // request is sent and the result rests on the task's initial state.
        if (m_Task == null)
        {
            m_Task = new SERVER_TASK_SCENARIO();
            if (s_ChapterID != 0)
            {
                m_Task.ChapterEpsiode(s_TypeID,s_ChapterID, s_EpisodeID);
                if (s_TypeID == 1){
                    m_ClearTask = new SERVER_TASK_EPISODETB2_TITLE(s_ChapterID);  
                    m_ClearTask.Request();
                }
                // Clears the chapter, so re-entering the scene without SetScenarioEpisode sends no
                // new request.
                s_ChapterID = 0;
            }
            return false;
        }
        
        if (!AppManager.Server.IsTaskEnd()){ 
            return false;
        }

        if (result)
        {
            AppManager.Audio.StopBGM();

            // A failed task returns false, so the scene stays in initialisation.
            if (m_Task.IsStateOK())
            {
                //全章通し表示処理
                M_STORY_SCENARIO[] arrScenario = new M_STORY_SCENARIO[0];
                // Example: half 1 with entries whose m_Half is 0, 1 and 1 keeps the last two; an
                // empty result still enables the window without setting a scenario.
                if (s_Half == -1)
                {
                    arrScenario = m_Task.m_StoryScenario;
                }
                else
                {
                    foreach (M_STORY_SCENARIO wkScenario in m_Task.m_StoryScenario)
                    {
                        if (wkScenario.m_Half != s_Half) {
                            continue;
                        }
                        Util.Push<M_STORY_SCENARIO>( ref arrScenario, wkScenario );
                    }
                }
                if (arrScenario.Length > 0)
                {
                    m_EventWindow.SetStoryScenario(arrScenario);
                }

                m_EventWindow.enabled = true;
            }
            else
            {
                return false;
            }
        }

        return result;
    }

    protected override void ExecScene()
    {
        // Leaving needs both the scenario end and a touch in the same frame.
        if (m_EventWindow.IsScenarioEnd())
        {
            if (AppManager.Input.IsTouch())
            {
                AppManager.Audio.PlaySE(eResSE.SE_CLICK);
                BackMenu();
            }
        }
    }

    private bool m_bBackMenu = false;
    public void BackMenu()
    {
        // Only the first call changes scene, so repeated touches don't queue extra scene changes.
        if (!m_bBackMenu)
        {
            m_bBackMenu = true;

            // For a Battle return with IsBGMSerial set, no BGM is registered and SceneBGMChange is
            // turned off before the scene changes.
            if (m_BackScene == "Battle")
            {
                if (IsBGMSerial)
                {
                    RegistBGMSerial = null;
                    AppManager.Instance.SceneBGMChange = false;
                }
                AppManager.Instance.RegistSceneBGM = RegistBGMSerial;
            }

            AppManager.Instance.ChangeScene(m_BackScene,true);
        }
    }

    public bool IsBackMenuBattle()
    {
        return m_BackScene == "Battle";
    }
}
