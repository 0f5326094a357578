/*
 * Builds a friend touch request by setting the Touch mode on the Friend task. ResponseJson copies
 * the response fields onto this object, then adds each matching item reward's count to
 * m_HighTouchBonusNum and updates the user's held item.
 */
using System.Collections.Generic;
using UnityEngine;


internal class SERVER_TASK_FRIEND_TOUCH : AppServerTask
{
    public int m_HighTouchNum;
    public int m_HighTouchBonusNum;
    public List<M_REWARD_APPLY> m_RewardBindList = new List<M_REWARD_APPLY>();

    public SERVER_TASK_FRIEND_TOUCH()
        : base("Friend")
    {
        SetParam(AppConfigParam.MODE, "Touch");
    }

    public override void ResponseJson(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
        // Item履歴の更新を取りこぼさない為に、ここで_Itemについては更新しておく
        foreach (var data in m_RewardBindList)
        {
			// Only item rewards whose bound item carries the same ID as the reward are counted.
			if (data.m_ApplyType == eApplyType.ITEM && data.m_BindData != null)
            {
                if(data.m_BindData.m_T_ITEM !=null )
                {
					if(data.m_ApplyID == data.m_BindData.m_T_ITEM.m_ItemID)
					{
						m_HighTouchBonusNum += data.m_ApplyNum;
						AppManager.UserData.SwapHaveItem( data.m_BindData.m_T_ITEM );
					}
                }
            }
        }
    }

}
