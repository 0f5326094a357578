using UnityEngine;

/// <summary>
/// ガチャ情報取得タスク
/// </summary>
public class SERVER_TASK_GACHA_DETAIL : AppServerTask {

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SERVER_TASK_GACHA_DETAIL() : base( "Gacha" )
	{
	}

	/// <summary>
	/// ガチャ詳細のリクエスト
	/// </summary>
	/// <param name="id"></param>
	public void RequestID( int id )
	{
		// Same "Gacha" endpoint as the list task; MODE chooses detail instead.
		SetParam( AppConfigParam.MODE, "Detail" );
		// The id travels as its decimal string.
		SetParam( AppConfigParam.ID, id.ToString() );
		Request();
	}

	/// <summary>
	/// Jsonを変換
	/// </summary>
	/// <param name="json">Json文字列</param>
	public override void ResponseJson( string json )
	{
	}
}
