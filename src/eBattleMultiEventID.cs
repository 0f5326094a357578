/// <summary>
/// バトル中のマルチイベントID。PhotonConnectManager hands codes up to 50 to the battle scene
/// (Scene_Battle.OnEventDataReceived); the sync engine's own codes are above 50.
/// </summary>
public enum eBattleMultiEventID
{
	/// <summary>
	/// These values are sent as event codes, so every peer must use the same numbers. Keep new
	/// codes at 50 or below so they reach the battle scene.
	/// </summary>
	CMD_MASTER_CLIENT = 10,                     //!< ルームマスター
	CMD_USE_DATA = 11,                          //!< ユーザー情報
	CMD_SETUP_FINISH_DATA = 12,                 //!< データ作成完了
	CMD_CLIENT_START = 13,                      //!< 出撃準備完了
	CMD_START_SEQUENCE_STEP = 14,               //!< 起動シーケンスの段階
	CMD_START_BATTLE_MODE = 15,                 //!< バトル開始要請
	CMD_BATTLE_MODE = 16,                       //!< 対戦モード要求
	CMD_WATCH_BATTLE_MODE = 17,                 //!< 観戦者への対戦モード
	CMD_STAMP = 18,                             //!< スタンプ
	CMD_CLIENT_END = 19,                        //!< 終了
	CMD_SERVER_END = 20,                        //!< 終了(マスター)
	CMD_REQUEST_ALL_CMD = 21,                   //!< 全コマンド要求
	CMD_SEND_ALL_CMD = 22,                      //!< 全コマンド送信

	/// <summary>
	/// Codes 23 to 29 are not used here.
	/// </summary>
	CMD_REJOIN_REQUEST = 30,                    //!< 再接続: ユニットデータ要求
	CMD_EVENT_RECEIVED_REJOIN_REQUESTED = 31,
	CMD_SEND_UNIT_DETAIL = 32,                  //!< 再接続: ユニットデータ
	CMD_SEND_SKILL_DETAIL = 33,                 //!< 再接続: スキルデータ
	CMD_SEND_REJOIN_DATA = 34,                  //!< 再接続: 進行状況
	CMD_REJOIN_COMPLETE = 35,                   //!< 再接続完了
	CMD_REJOIN_USE_DATA = 36,

	/// <summary>
	/// Codes 43 and 44 are not used here.
	/// </summary>
	REQUEST_OBSERVER_USE_DATA = 40,             //!< 観戦者: 全プレイヤー情報要求
	REQUEST_OBSERVER_START = 41,                //!< 観戦開始
	CMD_WATCH_USER = 42,                        //!< 観戦者へのプレイヤー情報
	REQUEST_WATCHING_USERID = 45,               //!< 観戦対象のユーザーID
}
