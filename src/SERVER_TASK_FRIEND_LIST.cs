/*
 * Requests the friend lists in List mode. The response fills the friend, applying and pending
 * lists and the block record by field name.
 */
using System.Collections.Generic;
using UnityEngine;




class SERVER_TASK_FRIEND_LIST : AppServerTask
{
	/////////////////////////////////////////////////////////////////
	// public static.
	/////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////
	// public.
	/////////////////////////////////////////////////////////////////
	
	public List<FRIEND_DATA> m_FriendList = new List<FRIEND_DATA>();
	public List<FRIEND_DATA> m_ApplyingList = new List<FRIEND_DATA>();
	public	List<FRIEND_DATA>	m_PendingList = new List<FRIEND_DATA>();

	public T_BLOCK m_T_DONATION_BLOCK= new T_BLOCK();

	/////////////////////////////////////////////////////////////////
	// SerializeField.
	/////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////
	// メソッド.
	/////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////
	public SERVER_TASK_FRIEND_LIST() : base("Friend")
	{
		SetParam(AppConfigParam.MODE, "List");
	}
	
	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);

		// Every entry in all three lists gets CalcUnixTime right after the JSON is read in; an
		// empty list just skips its loop.
		foreach (FRIEND_DATA data in m_FriendList)
		{
			data.CalcUnixTime();
		}

		foreach (FRIEND_DATA data in m_ApplyingList)
		{
			data.CalcUnixTime();
		}

		foreach (FRIEND_DATA data in m_PendingList)
		{
			data.CalcUnixTime();
		}
	}
}
