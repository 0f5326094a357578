using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ処理.
/// </summary>
internal class SERVER_TASK_GACHA : AppServerTask
{
	/// <summary>
	/// ガチャ情報.
	/// </summary>
	public GACHA_DATA m_GachaData;

	/// <summary>
	/// ガチャの提供ラインナップリスト情報　（どの確率で何が当たったのか).
	///   （リプレイ時と初回で共通でもらっている情報）.
	/// </summary>
	public List<M_REWARD_APPLY> m_RewardList = new List<M_REWARD_APPLY>();

	/// <summary>
	/// ガチャの提供ラインナップリスト情報　（どの確率で何が当たったのか).
	///   （リプレイ時と初回で共通でもらっている情報←ボーナスガチャ）.
	/// </summary>
	public List<M_REWARD_APPLY> m_BonusList = new List<M_REWARD_APPLY>();

	/// <summary>
	/// ガチャの提供ラインナップリスト情報　（どの確率で何が当たったのか).
	///   （リプレイ時と初回で共通でもらっている情報←ピックアップ）.
	/// </summary>
	public List<M_REWARD_APPLY> m_PickupList = new List<M_REWARD_APPLY>();

  //スタンプ情報
  public List<M_REWARD_APPLY> m_StampList = new List<M_REWARD_APPLY>();

	/// <summary>
	/// ガチャの残りストック（シルバーガチャのみ使用）.
	///   （ガチャクリア後は0になる）.
	/// </summary>
	public int m_StopRemain;

  /// <summary>
  /// 初期化.
  /// </summary>
  public SERVER_TASK_GACHA() :
		base("Gacha")
	{
		// The mode is fixed to "Buy" for every request from this task.
		SetParam(AppConfigParam.MODE, "Buy");
	}

	/// <summary>
	/// 通信要求.
	/// </summary>
	public void RequestBuy(int id, int type )
	{
		SetParam(AppConfigParam.ID, id.ToString());
		SetParam(AppConfigParam.TYPE, type.ToString());

		this.Request();
	}



	/// <summary>
	/// 応答.
	/// </summary>
	/// <param name="json">JSON形式の文字列.</param>
	public override void ResponseJson(string json)
	{
		AppManager.GameData.GetUserData().ResponseJson(json);
		// The fields are filled by name from the response, so renaming public fields breaks the
		// mapping. Lists missing from the JSON keep their previous contents.
		JsonUtility.FromJsonOverwrite(json, this);
		if (m_GachaData != null)
		{
			// This runs only after the overwrite, because m_GachaData comes from that JSON.
			m_GachaData.m_M_GACHA.JsonToArray();
		}


	}
}
