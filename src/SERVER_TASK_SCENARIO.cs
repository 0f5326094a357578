/*
 * Requests a story scenario for a chosen type, chapter and episode. It then overwrites
 * m_StoryScenario and this task's other public fields from the JSON reply, and passes the same
 * JSON on to the user data.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SERVER_TASK_SCENARIO : AppServerTask
{
    public M_STORY_SCENARIO[] m_StoryScenario;

    public SERVER_TASK_SCENARIO() : base("Story")
    {

    }

    public void ChapterEpsiode(int type,int chapter, int episode )
    {
        SetParam(AppConfigParam.MODE, "Scenario");
        SetParam(AppConfigParam.TYPE, type.ToString());
        SetParam(AppConfigParam.BTL_CHAPTER, chapter.ToString());
        SetParam(AppConfigParam.BTL_EPISODE, episode.ToString());
        Request();
    }

    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
        AppManager.UserData.ResponseJson(json);
    }

}
