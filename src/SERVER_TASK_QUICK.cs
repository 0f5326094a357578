/*
 * Requests a quick battle from the "Battle" endpoint with mode "Quick", a type, a fixed ID, and a
 * chapter and episode. The reply fills the main reward list and is also handed whole to the user
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

class SERVER_TASK_QUICK : AppServerTask
{
	public List<M_REWARD_APPLY>	m_mainRewardData = new List<M_REWARD_APPLY>();
	public Battle_ResultRewardWindow m_ResultRewardWindow;

	public SERVER_TASK_QUICK(int chapter, int episode, int type) : base("Battle")
	{
		// The ID is always 2, whatever the arguments.
		int ID = 2;
		SetParam(AppConfigParam.MODE, "Quick");
		SetParam(AppConfigParam.TYPE, type.ToString());
		SetParam(AppConfigParam.ID, ID.ToString());
		SetParam(AppConfigParam.BTL_CHAPTER, chapter.ToString());
		SetParam(AppConfigParam.BTL_EPISODE, episode.ToString());
	}

	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);
		// The same reply is read twice: into this task's fields and by AppManager.UserData.
		AppManager.UserData.ResponseJson(json);
	}
}
