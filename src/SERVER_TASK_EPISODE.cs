/*
 * Requests one story episode's battle data by sending mode "Episode" with a chapter and episode to
 * the "Story" endpoint. The reply fills the master and user battle records and the clear rewards.
 * Both battle records then run JsonToArray before anyone reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SERVER_TASK_EPISODE : AppServerTask
{
	public M_STORY_BATTLE			m_M_STORY_BATTLE;
	public T_STORY_BATTLE			m_T_STORY_BATTLE;
	public List<M_REWARD_APPLY>		m_ClearReward;

	public	SERVER_TASK_EPISODE( int chapter, int episode ) : base( "Story" )
	{
		SetParam( AppConfigParam.MODE, "Episode" );
		SetParam( AppConfigParam.BTL_CHAPTER, chapter.ToString() );
		SetParam( AppConfigParam.BTL_EPISODE, episode.ToString() );
	}

	//--------------------------------
	override public void ResponseJson( string json )
	{
		JsonUtility.FromJsonOverwrite( json, this );

		// These calls run right after the overwrite, on the objects the reply has just filled.
		m_M_STORY_BATTLE.JsonToArray();

		m_T_STORY_BATTLE.JsonToArray();
	}
}
