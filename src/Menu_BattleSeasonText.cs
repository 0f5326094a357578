/*
 * Shows the time left until the arena season reward. Start sends one request for the reward
 * datetime. Update polls the task, copies the datetime once the task is OK, and drops the task.
 * UpdateTime then rewrites the text at most once per whole second of Time.time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_BattleSeasonText : MonoBehaviour
{
    // シーズンリワード
    [SerializeField] Text m_SeasonText;
    string m_RewardDatetime = "";

    SERVER_TASK_SEASON_TEXT m_Task;
    int m_TimeIndex = 0;

    // Start is called before the first frame update
    void Start()
    {
        m_SeasonText.text = "";
        StartTask();
    }

    // Update is called once per frame
    void Update()
    {
        //通信
        if (m_Task!=null && m_Task.IsStateOK())
        {

            m_RewardDatetime = m_Task.m_RewardDatetime;

            m_Task = null;
        }
        UpdateTime();
    }

    void UpdateTime()
    {
        // Until a datetime has been received, the field keeps its initial empty value and the text
        // is not touched.
        if(m_RewardDatetime=="")
        {
            return;
        }

        int nowIndex = (int)Time.time;

        // Runs once per whole second; with m_TimeIndex starting at 0, the first second shows
        // nothing.
        if( nowIndex == m_TimeIndex)
        {
            return;
        }
        m_TimeIndex = nowIndex;

        // Ranks 1 and 2 show "---" in place of the remaining days.
        if (AppManager.UserData.m_T_ARENA_RANK.m_RankID <= 2)
        { 
            m_SeasonText.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("timeCom_Remain_Days"), "---");
        }
        else
        {
            m_SeasonText.text = AppDateTime.GetRemainStringL_FromString(m_RewardDatetime);
        }
    }

    void StartTask()
    {
        if (m_Task == null)
        {
            m_Task = new SERVER_TASK_SEASON_TEXT();
            m_Task.RequestData();
        }
    }
}
