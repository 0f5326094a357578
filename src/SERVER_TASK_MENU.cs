/*
 * Sends "LoginBonus" server requests in two modes: "TimeList" fetches the time-bonus list and
 * "TimeBonus" claims one. Each response is first handed to the shared user data, then deserialized
 * into this object's two lists. If the cube menu scene is live, the first bonus entry is pushed
 * into its UFO object. After a claim, a local notification may also be scheduled for the next
 * bonus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SERVER_TASK_MENU : AppServerTask
{
    public List<GIFT_DATA> m_TimeBonusList = new List<GIFT_DATA>();
    public List<M_REWARD_APPLY> m_RewardList = new List<M_REWARD_APPLY>();
    
    public SERVER_TASK_MENU() : base("LoginBonus")
    {
    }
    

    public void RequestTimeBonusList()
    {
        SetParam(AppConfigParam.MODE, "TimeList");
        Request();
    }

    public void RequestTimeBonusGet()
    {
        SetParam(AppConfigParam.MODE, "TimeBonus");
        Request();
    }
    

    public override void ResponseJson(string json)
    {
        AppManager.UserData.ResponseJson(json);

        // Both lists are replaced before FromJsonOverwrite, which only writes fields present in
        // the JSON, so a response without them leaves them empty instead of keeping the previous
        // response's entries.
        m_TimeBonusList = new List<GIFT_DATA>();
        m_RewardList = new List<M_REWARD_APPLY>();
        
        //チェノとボーナスリスト
        JsonUtility.FromJsonOverwrite(json, this);
        
        if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
        {
            //ボーナス設定
            if (m_TimeBonusList.Count > 0)
            {
                SingletonSceneBase<Scene_MenuCube>.Instance.GetHisoUFO().SetTimeBonus(m_TimeBonusList[0]);

                // ボーナスを受け取った
                if (GetParam()[AppConfigParam.MODE] == "TimeBonus")
                {
                    // 次のボーナスまでの時間
                    int hour = 0;
                    // The span is the delay used for the notification, and hour is an out value
                    // from the UFO object; a notification is scheduled only when hour comes back
                    // as zero or less.
                    TimeSpan span = SingletonSceneBase<Scene_MenuCube>.Instance.GetHisoUFO().GetChestOrTimeSpan(out hour);
                    // 次受け取れる時間を通知する
                    if (hour <= 0)
                    {
                        LocalNotification.SendNotificationSimple(span, "おまけカプセル", M_MESSAGE_MULTI_DICT.GetText("mesPush_Omake_01"), 1);
                    }
                }
            }
        }
    }
}
