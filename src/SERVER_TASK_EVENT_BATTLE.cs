/*
 * Requests the "EventBattle" server data in startup mode. The constructor fixes the mode
 * parameter. ResponseJson overwrites the public fields by name from the reply, then has the event
 * master convert its parsed data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SERVER_TASK_EVENT_BATTLE : AppServerTask
{
	/// <summary>
	/// These are kept as the strings received in the JSON.
	/// </summary>
	public string					m_StartTime;
	public string					m_EndTime;
	public M_EVENT_BATTLE			m_M_EventBattle			= new M_EVENT_BATTLE();
	public T_EVENT_BATTLE			m_T_EventBattle			= new T_EVENT_BATTLE();
	public List< M_REWARD_APPLY >	m_RewardList			= new List< M_REWARD_APPLY >();

	//-------------------------------------------------------------------------
	// 初期化
	//-------------------------------------------------------------------------
	public SERVER_TASK_EVENT_BATTLE() : base( "EventBattle" )
	{
		// The mode is set at construction, so every request from this task uses GetStartUpData.
		SetParam( AppConfigParam.MODE, Mode.GetStartUpData.ToString() );
	}

	//-------------------------------------------------------------------------
	// モード割り当て
	//-------------------------------------------------------------------------
	public enum Mode
	{
		GetStartUpData,					// エントリイベント情報の取得
	};

	public void GetStartUpData()
	{
	}

	//-------------------------------------------------------------------------
	// JSONパース後処理
	//-------------------------------------------------------------------------
	public override void ResponseJson( string json )
	{
		// JSONデータ取り込み
		JsonUtility.FromJsonOverwrite( json, this );

		// Runs after the overwrite so it works on the freshly parsed event master.
		m_M_EventBattle.JsonToArray();
	}
}
