/*
 * Sends a SetAge request as a Shop server task with the given date string, and overwrites this
 * object's fields from the JSON reply.
 */
using UnityEngine;

internal class SERVER_TASK_SET_AGE : AppServerTask
{
	public SERVER_TASK_SET_AGE() : base("Shop")
	{
	}

	public void RequestData(string date)
	{
		SetParam(AppConfigParam.MODE, "SetAge");
		this.SetParam(AppConfigParam.DATE, date);
		Request();
	}

	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);
	}
}
