/*
 * Builds a Battle server request for CPU players and, when the response arrives, fills m_NPCData
 * from its JSON.
 */
using UnityEngine;

//==================================================================================
/**
 * サーバータスク：AIユーザー（CPUプレイヤーのプロフィールとユニット）取得
 */
public class SERVER_TASK_AI_USER : AppServerTask
{
	/** CPUプレイヤー分（要求した人数） */
	public T_NPC_DATA[] m_NPCData;

	/** コンストラクタ: versus is false for a tag match */
	public SERVER_TASK_AI_USER(int num, bool versus) : base("Battle")
	{
		SetParam(AppConfigParam.MODE	, "AiUser");
		// How many CPU players to ask for.
		SetParam(AppConfigParam.NUM		, num.ToString());
		// "1" for versus, "0" for tag match.
		SetParam(AppConfigParam.TYPE	, versus ? "1" : "0");
	}

	/** レスポンス解析 */
	public override void ResponseJson(string json)
	{
		// Public fields matching JSON keys are overwritten; absent keys keep earlier values.
		JsonUtility.FromJsonOverwrite(json, this);
	}
}
