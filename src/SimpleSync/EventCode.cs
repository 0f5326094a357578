namespace SimpleSync
{
    /// <summary>
    /// Event codes the battle raises while players set up and finish. They are the battle's
    /// event ids (eBattleMultiEventID) under the names the set-up code uses, so they reach the
    /// battle scene's event handler (codes up to 50 go there, see PhotonConnectManager).
    /// </summary>
    public enum EventCode
    {
        COMMAND_SETUP_USER_DATA_REQUEST = (int)eBattleMultiEventID.REQUEST_OBSERVER_USE_DATA,   // 観戦者: 全プレイヤーのセットアップデータ要求
        COMMAND_SETUP_USER_DATA = (int)eBattleMultiEventID.CMD_USE_DATA,                         // セットアップデータ
        REJOIN_CHANGE_SCENE_FINISH = (int)eBattleMultiEventID.CMD_SETUP_FINISH_DATA,             // 再接続: シーン切り替え終了(プレイヤー番号)
        PLAYER_CHANGE_SCENE_FINISH = (int)eBattleMultiEventID.CMD_SETUP_FINISH_DATA,             // シーン切り替え終了(プレイヤー番号)
        COMMAND_SETUP_END = (int)eBattleMultiEventID.CMD_SERVER_END,                             // 観戦者: 切り替え終了、データの再送要求
        COMMAND_START_SEQUENCE_RESULT = (int)eBattleMultiEventID.CMD_START_SEQUENCE_STEP,        // 起動シーケンスの段階
        COMMAND_BATTLE_MODE_RESULT = (int)eBattleMultiEventID.CMD_START_BATTLE_MODE,             // 戦闘モード
        PLAYER_SETUP_FINISH = (int)eBattleMultiEventID.CMD_CLIENT_START,                         // 戦闘セットアップ終了(プレイヤー番号)
    }

    /// <summary>
    /// Requests of a watcher or a rejoining player for the units, skills and status of the
    /// running battle; the master client answers them (see Scene_Battle.OnEventDataReceived).
    /// </summary>
    public enum NetworkEventCode
    {
        UNIT_SKILL_DATA_REQUEST = (int)eBattleMultiEventID.CMD_EVENT_RECEIVED_REJOIN_REQUESTED,  // 観戦者
        REJOIN_REQUEST = (int)eBattleMultiEventID.CMD_REJOIN_REQUEST,                            // 再接続(プレイヤー番号)
    }
}
