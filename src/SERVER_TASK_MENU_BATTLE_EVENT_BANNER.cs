/*
 * Fetches event banners through the "EventBanner" task. JsonUtility.FromJsonOverwrite fills the
 * public lists with the response, and Menu_Battle reads them for the banner carousel, the special
 * icon and the badge state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SERVER_TASK_MENU_BATTLE_EVENT_BANNER : AppServerTask
{
    public List<M_EVENT_BANNER_PLUS> m_M_EVENT_BANNER_PLUS = new List<M_EVENT_BANNER_PLUS>();

    public List<M_EVENT_BANNER> m_M_EVENT_BANNER_LIST = new List<M_EVENT_BANNER>();
    public M_EVENT_BANNER m_M_EVENT_BANNER = new M_EVENT_BANNER();

    public SERVER_TASK_MENU_BATTLE_EVENT_BANNER() : base("EventBanner")
    {

    }

    public void RequestCheck()
    {
        Request();
    }

    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
    }
};
