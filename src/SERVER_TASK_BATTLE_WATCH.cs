/*
 * Sends a spectating result to the server. The constructor fills in mode "Watch", user, battle
 * type, room and result. ResponseJson copies matching JSON fields, including m_mainRewardData,
 * onto this object with no reward merging.
 */
using UnityEngine;
using System.Collections.Generic;

//==================================================================================
/**
 * サーバータスク：観戦結果送信
 * 
 * @date 2015/09/09
 */
public class SERVER_TASK_BATTLE_WATCH : AppServerTask
{
	/** 報酬情報(PlayerHavedDataManager直接書きかえ用) */
	public List<M_REWARD_APPLY>	m_mainRewardData = new List<M_REWARD_APPLY>();

	/** コンストラクタ*/
	public SERVER_TASK_BATTLE_WATCH(int user_id, int battle_type, string roomName, int result) : base("Battle")
	{
		// 必要なパラメーターを設置
		SetParam(AppConfigParam.MODE		, "Watch");
		SetParam(AppConfigParam.USER_ID		, user_id.ToString());
		SetParam(AppConfigParam.ID			, battle_type.ToString());
		SetParam(AppConfigParam.BTL_ROOM	, roomName);
		SetParam(AppConfigParam.BTL_RESLUT	, result.ToString());
	}

	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json,this);
	}
}
