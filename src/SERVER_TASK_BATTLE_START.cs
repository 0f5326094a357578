using UnityEngine;

//==================================================================================
/**
 * サーバータスク：戦闘開始
 */
public class SERVER_TASK_BATTLE_START : AppServerTask
{
	/** ウォーキングポイント（自分・相手） */
	public int m_BattlePoint = 0;
	public int m_OppBattlePoint = 0;

	/** このバトルのチャンス情報（無ければ m_ChanceType が NONE） */
	public CHANCE_DATA m_CHANCE_DATA = new CHANCE_DATA();

	/** コンストラクタ */
	public SERVER_TASK_BATTLE_START(int user_id, int battle_type, string roomName, int team, string deckJson, string memberJson, int ownerID) : base("Battle")
	{
		SetParam(AppConfigParam.MODE		, "Start");
		SetParam(AppConfigParam.USER_ID		, user_id.ToString());
		SetParam(AppConfigParam.ID			, battle_type.ToString());
		SetParam(AppConfigParam.BTL_ROOM	, roomName);
		SetParam(AppConfigParam.BTL_TEAM	, team.ToString());
		SetParam(AppConfigParam.BTL_DECK	, deckJson);
		// Other players' user ids as a JSON list, like the result task's BTL_FOLLOW.
		SetParam(AppConfigParam.BTL_FOLLOW	, memberJson);
		SetParam(AppConfigParam.BTL_OWNER	, ownerID.ToString());
	}

	/** 開始リクエスト（ストーリーバトル）*/
	public void Request_Story(int chapter, int episode, int selectSlot)
	{
		SetParam(AppConfigParam.BTL_CHAPTER	, chapter.ToString());
		SetParam(AppConfigParam.BTL_EPISODE	, episode.ToString());
		SetParam(AppConfigParam.BTL_SLOT	, selectSlot.ToString());
		Request();
	}

	/** 開始リクエスト（Friend / Tournament / LimitedEvent）: the id goes in the rank parameter, as in the result task */
	public void Request_Friend(int generalID)
	{
		SetParam(AppConfigParam.BTL_RANK	, generalID.ToString());
		Request();
	}
	public void Request_Tournament(int generalID)
	{
		SetParam(AppConfigParam.BTL_RANK	, generalID.ToString());
		Request();
	}
	public void Request_LimitedEvent(int generalID)
	{
		SetParam(AppConfigParam.BTL_RANK	, generalID.ToString());
		Request();
	}

	/** レスポンス解析 */
	public override void ResponseJson(string json)
	{
		JsonUtility.FromJsonOverwrite(json, this);
		m_CHANCE_DATA.JsonToArray();
	}
}
