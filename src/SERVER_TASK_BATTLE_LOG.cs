//==================================================================================
/**
 * サーバータスク：バトルログ送信（結果を送らずに終わったバトル）
 */
public class SERVER_TASK_BATTLE_LOG : AppServerTask
{
	/** コンストラクタ */
	public SERVER_TASK_BATTLE_LOG(string json_log) : base("Battle")
	{
		SetParam(AppConfigParam.MODE	, "Log");
		// The log text is sent as given, without being parsed here.
		SetParam(AppConfigParam.BTL_LOG	, json_log);
	}
}
