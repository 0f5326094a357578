/*
 * Fetches the login bonus data from the server and shows the bonus windows one at a time:
 * start-dash windows first, then campaign windows, then login windows, and finally destroys
 * itself. SERVER_TASK_LOGIN asks for the LoginList mode and copies the response into its lists.
 * Update waits for the task and the Scene_MenuCube scene. It then alternates Init states, which
 * create a popup under this object and give it its gift data, with Exec states, which wait for
 * that popup to destroy itself before choosing the next entry or phase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// サーバー情報取得用.
/// </summary>
class SERVER_TASK_LOGIN : AppServerTask
{
    public List<GIFT_DATA> m_LoginBonusList = new List<GIFT_DATA>();
    public List<GIFT_DATA> m_CampaignBonusList = new List<GIFT_DATA>();
    public List<GIFT_DATA> m_StartDashBonusList = new List<GIFT_DATA>();
    public List<string> m_LoginBonusPeriod = new List<string>();
    public List<M_GIFT_REWARD_LIST> m_LoginBonusReward = new List<M_GIFT_REWARD_LIST>();
    public List<M_GIFT_REWARD_LIST> m_CampaignBonusReward = new List<M_GIFT_REWARD_LIST>();
    public List<M_GIFT_REWARD_LIST> m_StartDashBonusReward = new List<M_GIFT_REWARD_LIST>();

    public SERVER_TASK_LOGIN() : base("LoginBonus")
    {
        SetParam(AppConfigParam.MODE, "LoginList");
    }

    //Json変換後の処理.
    public override void ResponseJson(string json)
    {
        //自分でデータを変更できるようになる.
        AppManager.UserData.ResponseJson(json);

        // FromJsonOverwrite fills the public list fields whose names match JSON keys. Fields
        // missing from the response keep their empty lists.
        JsonUtility.FromJsonOverwrite(json, this);
    }
}

public class Menu_LoginBonusContent : MonoBehaviour
{

    private enum eState
    {
        Non,
        Task,
        Init_StartDash,
        Exec_StartDash,
        Init_Campaign,
        Exec_Campaign,
        Init_Login,
        Exec_Login,
    }
    /// <summary>
    /// Each window's End sets this to whether it was skipped, and the next window's start animation
    /// reads it.
    /// </summary>
    public static bool IsStartSkipWindow { get; set; }
    /// <summary>
    /// True while another bonus window follows the current one. The login phase and each window's
    /// End clear it.
    /// </summary>
    public static bool IsNextBonusWindow { get; set; }

    private SERVER_TASK_LOGIN m_Task;
    private eState m_State;
    private Menu_StartDashBonusWindow m_StartDashBonusWindow;
    private Menu_CampaignBonusWindow m_CampaignBonusWindow;
    private Menu_LoginBonusWindow m_LoginBonusWindow;
    private int m_StartDashBonusId;
    private int m_CampaignBonusId;
    private int m_LoginBonusId;
    private Image m_Image;

    //------------------------------------------

    void Awake()
    {
        // ログイン情報取得.
        m_Task = new SERVER_TASK_LOGIN();
        // Update stays in the Task state until this request reports OK.
        m_Task.Request();
        m_State = eState.Task;
    }

    void Start()
    {
        // 表示ウィンドウ.
        m_StartDashBonusId = 0;
        m_CampaignBonusId = 0;
        m_LoginBonusId = 0;
        m_Image = GetComponent<Image>();
    }

    void Update()
    {
        switch (m_State)
        {
            case eState.Task:
                // Waits for both a successful response and the menu scene, which is then refreshed
                // with the new user data.
                if (m_Task.IsStateOK() && SingletonSceneBase<Scene_MenuCube>.IsInstance())
                {
                    SingletonSceneBase<Scene_MenuCube>.Instance.UpdateUserInfo();
                    AppManager.UserData.SendNewsFlag(1);
                    AppManager.UserData.SendNewsFlag(2);
                    AppManager.UserData.SendNewsFlag(28);
                    // Resets the flags shared with the windows before the first window opens.
                    IsStartSkipWindow = false;
                    IsNextBonusWindow = false;

                    if (m_Task.m_StartDashBonusList.Count > 0)
                    {
                        GIFT_DATA data = m_Task.m_StartDashBonusList[0];
                        data.m_M_GIFT.JsonToArray();
                        // The start-dash phase runs only if the first entry's Value fits its slot
                        // array. For example, 7 slots accept Values up to 7; otherwise the
                        // start-dash phase is skipped.
                        if (data.m_T_BLOCK.m_Value - 1 < data.m_M_GIFT.m_ApplyTypeArray.Length)
                        {
                            m_State = eState.Init_StartDash;
                            break;
                        }
                    }

                    if (IsCampaignBonus())
                    {
                        m_State = eState.Init_Campaign;
                    }
                    else
                    {
                        m_State = eState.Init_Login;
                    }
                    
                }
                break;

            case eState.Init_StartDash:
                InitializeStartDash();
                break;

            case eState.Exec_StartDash:
                ExecStartDash();
                break;

            case eState.Init_Campaign:
                InitializeCampaignBonus();
                break;

            case eState.Exec_Campaign:
                ExecCampaignBonus();
                break;

            case eState.Init_Login:
                InitializeLoginBonus();
                break;

            case eState.Exec_Login:
                ExecLoginBonus();
                break;
        }
    }

    
    void InitializeStartDash()
    {
        // 初期化 スタートダッシュボーナス.
        IsNextBonusWindow = true;
        // The popup is parented under this object. IsNextBonusWindow is true because campaign or
        // login windows follow.
        GameObject startDash = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_StartdashBonusWindow");
        startDash.transform.SetParent(transform);
        m_StartDashBonusWindow = startDash.GetComponent<Menu_StartDashBonusWindow>();
        m_StartDashBonusWindow.SetGiftData(m_Task.m_StartDashBonusList[m_StartDashBonusId], m_Task.m_StartDashBonusReward, Menu_LoginBonusCommon.eType.START_DASH);
        m_State = eState.Exec_StartDash;
    }

    void ExecStartDash()
    {
        // The window destroys itself when it is done, after which Unity's null comparison on it is
        // true.
        if (m_StartDashBonusWindow == null)
        {
            m_StartDashBonusId++;
            if (m_StartDashBonusId < m_Task.m_StartDashBonusList.Count)
            {
                m_State = eState.Init_StartDash;
            }
            else
            {
                // After the last start-dash entry, the campaign phase runs only if IsCampaignBonus
                // accepts the current campaign entry.
                if (IsCampaignBonus())
                {
                    m_State = eState.Init_Campaign;
                }
                else
                {
                    m_State = eState.Init_Login;
                }
            }
        }
    }

    void InitializeCampaignBonus()
    {
        // 初期化 キャンペーンログインボーナス.
        IsNextBonusWindow = true;
        GameObject campaignWindow = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_CampaignBonusWindow");
        campaignWindow.transform.SetParent(transform);
        m_CampaignBonusWindow = campaignWindow.GetComponent<Menu_CampaignBonusWindow>();
        m_CampaignBonusWindow.SetGiftData(m_Task.m_CampaignBonusList[m_CampaignBonusId], m_Task.m_CampaignBonusReward, Menu_LoginBonusCommon.eType.CAMPAIGN);
        m_State = eState.Exec_Campaign;
    }

    void ExecCampaignBonus()
    {
        if (m_CampaignBonusWindow == null)
        {
            m_CampaignBonusId++;
            if (m_CampaignBonusId < m_Task.m_CampaignBonusList.Count)
            {
                m_State = eState.Init_Campaign;
            }
            else
            {
                m_State = eState.Init_Login;
            }
        }
    }

    void InitializeLoginBonus()
    {
        //ログインボーナス情報確認.
        if (m_Task.m_LoginBonusList.Count <= 0 || m_Task.m_LoginBonusList[m_LoginBonusId].m_M_GIFT == null)
        {
            Destroy(this.gameObject);
            return;
        }

        // Login windows come last, so no following window is announced.
        IsNextBonusWindow = false;
        // 初期化 ログインボーナス.
        GameObject loginWindow = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_LoginBonusWindow");
        loginWindow.transform.SetParent(transform);
        m_LoginBonusWindow = loginWindow.GetComponent<Menu_LoginBonusWindow>();
        // Only the login window receives the period list.
        m_LoginBonusWindow.SetGiftData(m_Task.m_LoginBonusList[m_LoginBonusId], m_Task.m_LoginBonusReward, Menu_LoginBonusCommon.eType.LOGIN, m_Task.m_LoginBonusPeriod);
        m_State = eState.Exec_Login;
    }

    void ExecLoginBonus()
    {
        if (m_LoginBonusWindow == null)
        {
            m_LoginBonusId++;
            if (m_LoginBonusId < m_Task.m_LoginBonusList.Count)
            {
                m_State = eState.Init_Login;
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    public void SetBackImage(bool isEnable)
    {
        // Each window calls this when its reward phase begins.
        m_Image.enabled = isEnable;
    }

    //------------------------------------------

    public bool IsCampaignBonus()
    {
        // Checks only the entry at m_CampaignBonusId, and fills that entry's arrays through
        // JsonToArray as a side effect.
        if (m_Task.m_CampaignBonusList.Count <= 0)
        {
            // このデータがない.
            return false;
        }

        if (m_Task.m_CampaignBonusList[m_CampaignBonusId].m_M_GIFT == null || m_Task.m_CampaignBonusList[m_CampaignBonusId].m_T_BLOCK == null)
        {
            //スタンプ情報がない.
            return false;
        }

        m_Task.m_CampaignBonusList[m_CampaignBonusId].m_M_GIFT.JsonToArray();
        // Fails once Reference has reached the slot count. For example, 7 slots and Reference 7
        // leave no slot to stamp.
        if (m_Task.m_CampaignBonusList[m_CampaignBonusId].m_M_GIFT.m_ApplyNumArray.Length <= m_Task.m_CampaignBonusList[m_CampaignBonusId].m_T_BLOCK.m_Reference)
        {
            //キャンペーン中.
            return false;
        }

        // A BlockID of zero or below also skips the campaign window.
        if (m_Task.m_CampaignBonusList[m_CampaignBonusId].m_T_BLOCK.m_BlockID <= 0)
        {
            //達成済み.
            return false;
        }

        return true;
    }
}
