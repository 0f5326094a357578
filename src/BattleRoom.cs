/*
 * Holds the values one battle needs (type, room name, rule, stage, formation, arena rank and
 * points, retry count and seed) and derives a room version and a rule copy from them.
 */
using UnityEngine;

//戦闘で必要な情報を現す
public class BattleRoom
{
	//*** DEFINE ***** ********  ***** *******
	//ROOM_VERSION_server
	private const int ROOM_VERSION_server = 10000;

	//*** PARAM ***** ********  ***** *******
	//必ず54を入れるべし
	public int m_RoomVersion = 54;
	//戦闘種類を入れる
	public eBattleType m_BattleType;
	//部屋の名前
	public string m_RoomName = "";
	//参加したバトルルールのID
	public int m_BattleRuleID;
	//参加した出撃ポイントの番号
	public int m_GameStage = 1;
	//選択したカードの編成ID
	public int m_GeneralID;
	//自ランク（攻撃側の場合プレイヤーのみ）
	public int m_ArenaRank;
	//自ポイント（攻撃側の場合プレイヤーのみ）
	public int m_ArenaPoint;
	//ランダム性用の共通数値
	public int m_RetryCount;
	//ランダマイザ用のシード値
	public int m_Seed;

	//*** FUNCTION ***** ********  ***** *******
	public int GetRoomVersion()
	{
		// Sums three parts: the field, AppConfig.cRoomVersionOfs and the server constant; with the
		// default 54 and an offset of 0 this gives 10054.
		return (m_RoomVersion + AppConfig.cRoomVersionOfs + ROOM_VERSION_server);
	}
	public BattleRoom Clone()
	{
		// MemberwiseClone copies every field; all are value types or strings, so the copy shares
		// no mutable state.
		return MemberwiseClone() as BattleRoom;
	}
	//戦闘情報を取得
	public M_BATTLE_RULE GetRule()
	{
		// Looks up the rule by m_BattleRuleID and returns its Clone.
		return M_BATTLE_RULE_LIST.Instance.FindID(m_BattleRuleID).Clone();
	}
}
