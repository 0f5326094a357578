/*
 * Drives a scenario-browsing menu scene through a step machine advanced once per ExecScene call.
 * BOOT jumps straight to WINDOW, which clears the popup node, and WAIT then opens the
 * Menu_EpisodeTB2Window popup and keeps a reference to it. A tab click stores the type in a static
 * field and returns to WINDOW so the popup is rebuilt. The ASSET_LOAD_START step downloads asset
 * bundles, shows progress through the message label and loading meter, and moves to DATA_LOAD_WAIT
 * on success or back to ASSET_LOAD_START on failure.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class Scene_ScenarioCheck : SingletonSceneBase<Scene_ScenarioCheck>
{
    [SerializeField] private MessageLabel m_MessageLabel;

    [SerializeField] private GameObject m_LoadMeter;
    /// <summary>
    /// When this is empty, the meter shows only the percent; otherwise it is a format taking the
    /// loaded amount and the total.
    /// </summary>
    private string m_LoadingSizeFromat = "";
    [SerializeField] private GameObject m_VideoPlayer;

    /// <summary>
    /// Static, so the chosen tab survives reloading this scene; Click_TabType compares against it.
    /// </summary>
    static private int s_Type = 1;
    [SerializeField] private GameObject m_TabNode;

    private enum eStep
    {
        BOOT = 0,
        ASSET_LOAD_START,
        ASSET_LOAD_END,

        DATA_LOAD_WAIT,

        WINDOW,
        WAIT,

        END,
    }
	
    private eStep m_Step = eStep.BOOT;

    static public void SetType(int type)
    {
        s_Type = type;
    }

    /// <summary>
    /// Total size, multiplied by progress to give the loaded amount in the meter text.
    /// </summary>
    private float m_LoadingSize = 0f;

    /// <summary>
    /// Example: progress 0.456 truncates to 45 and shows "45 % "; with a format of "{0}/{1}" and a
    /// size of 200, it appends 91.2/200.
    /// </summary>
    private void SetLoadingMeter(float progress)
    {
        // The meter is activated lazily on the first progress report and hidden again by
        // EndLoadingMeter.
        if (!m_LoadMeter.GetActive()){
            m_LoadMeter.SetActive(true);
        }

        m_LoadMeter.transform.Find("LoadingBar").GetComponent<Image>().fillAmount = progress;
		int perNum = (int)((progress) * 100);
        string msg = perNum.ToString() + " % " ;
        if (!string.IsNullOrEmpty(m_LoadingSizeFromat))
        {
            msg += string.Format(m_LoadingSizeFromat, progress * m_LoadingSize, m_LoadingSize);
        }
        m_LoadMeter.transform.Find("LoadingText").GetComponent<Text>().text = msg;
    }

    private void EndLoadingMeter(){
        m_LoadMeter.SetActive(false);
    }

    protected override void Awake()
    {
        base.Awake();
        m_VideoPlayer.SetActive(false);
        m_LoadMeter.SetActive(false);

        Util.FileLogInit();
    }

    protected override bool InitScene()
    {
        if (!base.InitScene()) { return false; }

        // Initialisation waits until the server has no task running.
        if (!AppManager.Server.IsTaskEnd()){ 
            return false;
        }

        return true;
    }

    GameObject m_WindowTB2 = null;

    protected override void ExecScene()
    {
        switch (m_Step)
        {
            case eStep.BOOT:
                WaitFontTimer.Reset();
                m_Step = eStep.WINDOW;
            break;

            case eStep.ASSET_LOAD_START:
                if (!AppManager.IsAssetBundle()){
                    m_Step = eStep.DATA_LOAD_WAIT;
                }
                else {
                    // Moves to ASSET_LOAD_END before the asynchronous call, so later frames don't
                    // start the download again while it runs.
                    m_Step = eStep.ASSET_LOAD_END;

                    AssetBundleSystem.CheckAndDownloadAllAssetBundleVersion(
                        (ok) =>
                        {
                            Debug.Log(ok);
                            m_Step = eStep.DATA_LOAD_WAIT;
                            EndLoadingMeter();
                        },
                        (ng) =>{
                            Debug.Log(ng);
                            // A failure returns to ASSET_LOAD_START, so the next frame restarts
                            // the version check and download.
                            m_Step = eStep.ASSET_LOAD_START;
                        },
                        (progressText) =>
                        {
                            // ロードのテキスト進行状況
                            m_MessageLabel.SetText(progressText);
                        },
                        (progressBar) =>
                        {
                            // ロードのバー進行状況
                            SetLoadingMeter(progressBar);
                        });
                }
            break;

            case eStep.DATA_LOAD_WAIT:
                // The message label is hidden once server tasks finish, and the step moves on to
                // the popup.
                if (AppManager.Server.IsTaskEnd())
                {
                    m_MessageLabel.gameObject.SetActive(false);
                    m_Step = eStep.WINDOW;
                }
            break;

            case eStep.WINDOW:
                // Clears the popup node before reopening, so a tab change doesn't leave the old
                // window behind.
                Util.GameObjectChildDestroy(m_PopupNode);
                m_Step = eStep.WAIT;
            break;

            case eStep.WAIT:
                // After the popup is destroyed, Unity's overloaded == treats the reference as
                // null, so a new window is opened.
                if (m_WindowTB2 == null){
                    m_WindowTB2 = PopupWindow("Menu_EpisodeTB2Window",m_PopupNode);
                }
            break;

            case eStep.ASSET_LOAD_END:

            break;
        }

    }

    public void Click_TabType(int type)
    {
        // Clicking the current tab does nothing, so the popup isn't rebuilt needlessly.
        if (s_Type != type)
        {
            s_Type = type;
            m_Step = eStep.WINDOW;
        }
    }

    public void Click_BackScene()
    {
        AppManager.Instance.ChangeScene("MenuCube", true);
    }

    private void PlayMovie(string moviePlay)
    {
        // Starts playback only while the player object is inactive, so repeated calls during
        // playback are ignored.
        if (!m_VideoPlayer.GetActive())
        {
            StartCoroutine(VideoPlayStart());
        }
    }

    private IEnumerator VideoPlayStart()
    {
        m_VideoPlayer.SetActive(true);
        {
            RawImage image = m_VideoPlayer.GetComponent<RawImage>();
            // The RawImage stays hidden through preparation and is shown one frame after Play is
            // called.
            image.enabled = false;

            VideoPlayer player = m_VideoPlayer.GetComponent<VideoPlayer>();
            player.url = AppServerUtil.resourceBase + "movie/demo_test.mp4";
            player.Prepare();
            // Yields one frame at a time until the VideoPlayer reports it is prepared.
            while (!player.isPrepared)
            {
                yield return null;
            }
   
            player.Play();

            yield return null;

            image.enabled = true;
        }
   
    }
}
