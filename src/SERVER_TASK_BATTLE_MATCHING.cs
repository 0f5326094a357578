/*
 * Asks the Battle server to match a battle for a user, battle type, room and id, then reads back
 * this battle's chance data and the matched CPU player.
 */
using UnityEngine;

//==================================================================================
/**
 * サーバータスク：戦闘マッチング（ルームオーナーが戦闘前に問い合わせる）
 */
public class SERVER_TASK_BATTLE_MATCHING : AppServerTask
{
	/** このバトルのチャンス情報 */
	public CHANCE_DATA m_CHANCE_DATA = new CHANCE_DATA();

	/** マッチングで決まったAIユーザー */
	public T_NPC_DATA m_NPCData;

	/** コンストラクタ */
	public SERVER_TASK_BATTLE_MATCHING(int user_id, int battle_type, string roomName, int generalID) : base("Battle")
	{
		SetParam(AppConfigParam.MODE		, "Matching");
		SetParam(AppConfigParam.USER_ID		, user_id.ToString());
		// The battle type is sent under the generic ID parameter.
		SetParam(AppConfigParam.ID			, battle_type.ToString());
		SetParam(AppConfigParam.BTL_ROOM	, roomName);
		// generalID goes in the rank parameter.
		SetParam(AppConfigParam.BTL_RANK	, generalID.ToString());
	}

	/** レスポンス解析 */
	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);
		// Runs after the overwrite so it works on the chance fields just read from this response.
		m_CHANCE_DATA.JsonToArray();
	}
}
