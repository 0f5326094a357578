using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ情報リストタスク
/// </summary>
public class SERVER_TASK_GACHA_LIST : AppServerTask
{
	/// <summary>
	/// リスト情報
	/// </summary>
	public List<GACHA_DETAIL> m_GachaDetailList = new List<GACHA_DETAIL>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SERVER_TASK_GACHA_LIST() : base( "Gacha" )
	{
		//何もしない
	}

	/// <summary>
	/// ガチャリストのリクエスト
	/// </summary>
	public void RequestGacha()
	{
		// Selects the list operation on the shared "Gacha" endpoint; must be set before Request()
		// sends.
		SetParam( AppConfigParam.MODE, "List" );
		Request();
	}

	/// <summary>
	/// Jsonを変換
	/// </summary>
	/// <param name="json">Json文字列</param>
	public override void ResponseJson( string json )
	{
		// Overwrites this task's fields, so m_GachaDetailList is replaced by the response list.
		JsonUtility.FromJsonOverwrite( json, this );

		// Each detail needs JsonToArray after parsing.
		foreach( GACHA_DETAIL detail in m_GachaDetailList )
		{
			detail.JsonToArray();
		}
	}
}
