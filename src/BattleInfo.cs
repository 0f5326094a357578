/*
 * Per-battle statistics are collected into a serializable tree: a BattleInfoStage holds the room,
 * battle type, timings, sync errors and a list of BattleInfoPlayer entries, each of which holds
 * BattleInfoUnit records of per-unit counts and times. BattleInfoQuest keeps counters for chat
 * stamps and feature presses beside the stage. Stage Init clears the lists and counters before a
 * battle, and ToJson turns the whole tree into one JSON string through Unity's JsonUtility, which
 * walks the nested [Serializable] classes and their public lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region 戦闘情報 ユニット
/**
 * 戦闘情報 ユニット
 */
[System.Serializable]
public class BattleInfoUnit
{
    /// <summary>
    /// IDs default to -1 so an unset unit or an unknown last attacker can be told apart from ID 0.
    /// </summary>
    public int m_ID = -1;
    public int m_UniqNo = -1;
    public int m_LastAttackPlayerID = -1;
    public int m_LastAttackUnitUniqNo = -1;

    public List<float> m_TapTime = new List<float>();       //素早くタップした時間
    public float        m_AliveTime = 0;                    //生存時間
    public float        m_DamagePoint = 0;                  //与えたダメージ量
    public float        m_DamageCount = 0;                  //与えたダメージの回数
    public float        m_MoveLength = 0;                   //移動距離
    public float        m_MoveTime = 0;                     //移動していた時間
    public float        m_DeadTime = 0;                     //死亡時間
}
#endregion


#region 戦闘情報 プレイヤー
/**
 * 戦闘情報 プレイヤー
 */
[System.Serializable]
public class BattleInfoPlayer
{
    public int m_UserID = -1;
    public int m_PlayeNo = -1;
    public int m_HealerGuardFirstAttack = -1;

    public float m_DeadKingTime = 0;

    public List<BattleInfoUnit> m_Unit = new List<BattleInfoUnit>();

}
#endregion

#region
[System.Serializable]
public class BattleInfoQuest
{
    // チャット
    public int m_PushChatStamp;
    // 機能押下履歴
    public int[] m_PushFeature = new int[8];

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        m_PushChatStamp = 0;
        // A fresh zeroed array replaces the old one; its size of 8 means every FeatureType cast to
        // int in PushFeature must fall in 0 to 7.
        m_PushFeature = new int[8];
    }

    /// <summary>
    /// スタンプを押した
    /// </summary>
    public void PushChatStamp()
    {
        m_PushChatStamp += 1;
    }

    /// <summary>
    /// 各種機能押下履歴をセット
    /// </summary>
    public void PushFeature(FeatureType featureType)
    {
        m_PushFeature[(int)featureType] += 1;
    }
}
#endregion

#region 戦闘情報 ステージ
/**
 * 戦闘情報 ステージ
 */
[System.Serializable]
public class BattleInfoStage
{
	public string m_RoomName;
	public string m_GameStartTime;

	public eBattleType m_BattleType;
    public int m_MyPlayerNo = -1;
    public float m_MatchingWaitTime = 0;
    public float m_BattleTime = 0;

	public List<BattleInfoPlayer> m_Player = new List<BattleInfoPlayer>();
	public List<float> m_SyncError = new List<float>();
	public bool m_SyncDisconnect = false;

    //クエストとして保存する必要がある情報群
    public BattleInfoQuest m_Quest = new BattleInfoQuest();
    public int m_WinnerUserID = -1;
    public bool m_EndFlg = false;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
	{
		m_RoomName = "none";
        m_BattleType = eBattleType.PRACTICE;
		m_BattleTime = 0;
		m_Player.Clear();
		m_SyncError.Clear();
		m_SyncDisconnect = false;
		// The start time is stamped during reset from AppManager's date string, so calling Init
		// again restarts it.
		m_GameStartTime = SingletonMonoBehaviour<AppManager>.Instance.GetDateString();
        m_WinnerUserID = -1;
        m_EndFlg = false;
        m_Quest.Init();
    }

    public string ToJson()
    {
    	string json =  JsonUtility.ToJson(this);
    	Debug.Log(json);
		return json;
    }
}
#endregion

public class StageUnitBase
{
    int type;
}
