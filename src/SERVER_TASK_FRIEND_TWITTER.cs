/*
 * Friend request in Twitter mode. The response overwrites m_Status and m_FindList, and
 * Menu_FriendGroup_Find sends it again while m_Status is PROCESSING.
 */
using System.Collections.Generic;
using UnityEngine;

class SERVER_TASK_FRIEND_TWITTER : AppServerTask
{
	public enum eTWITTER_F4F_UPDATE : int
	{
		INIT = 0,
		PROCESSING,
		DONE,
		ERROR,
	}
	public eTWITTER_F4F_UPDATE m_Status;

	public bool IsUpdateRequest;
	public List<FRIEND_DATA> m_FindList = new List<FRIEND_DATA>();

	public SERVER_TASK_FRIEND_TWITTER() : base("Friend")
 {
		SetParam(AppConfigParam.MODE, "Twitter");
	}

	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);
	}
}
