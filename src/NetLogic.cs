/// <summary>
/// Network logic of the battle: the event codes it uses to keep watchers up to date. They are
/// the battle's event ids (eBattleMultiEventID) under the names the watcher code uses.
/// </summary>
public static class NetLogic
{
	public enum NetEvCode
	{
		WATCHING_USER_DATA = (int)eBattleMultiEventID.CMD_WATCH_USER,       // 観戦者へのプレイヤーデータ
		BATTLE_MODE_DATA = (int)eBattleMultiEventID.CMD_WATCH_BATTLE_MODE,  // 観戦者への戦闘モード
		BATTLE_MODE_REQUEST = (int)eBattleMultiEventID.CMD_BATTLE_MODE,     // 観戦者: 戦闘モードの要求
	}
}
