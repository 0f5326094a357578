/*
 * Friend search request on the "Friend" endpoint in Find mode. RequestFind sends the search term,
 * and the response is read into m_FindList by field name.
 */
using System.Collections.Generic;
using UnityEngine;

class SERVER_TASK_FRIEND_FIND : AppServerTask
{
	/////////////////////////////////////////////////////////////////
	// public static.
	/////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////
	// public.
	/////////////////////////////////////////////////////////////////
	
	public List<FRIEND_DATA> m_FindList = new List<FRIEND_DATA>();

	/////////////////////////////////////////////////////////////////
	// メソッド.
	/////////////////////////////////////////////////////////////////
	public SERVER_TASK_FRIEND_FIND() : base("Friend")
	{
		SetParam(AppConfigParam.MODE, "Find");
	}

	public void RequestFind(string findStr)
	{
		// UTF8→Base64
		SetParam(AppConfigParam.ID, Base64Url.StrEncode(findStr));
		Request();
	}

	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);
	}
	
	
}
