/*
 * Declares serializable data holders for watching users, battle mode settings and setup users,
 * plus a server task that reports a finished battle. The constructor sets the shared parameters:
 * mode "Result", user, battle type, room, result, star, MVP, log, score, replay version and, when
 * present, replay data. The caller then uses a Request_ method, which adds mode-specific
 * parameters and calls Request(). ResponseJson overwrites this object's public fields from the
 * reply and folds the capsule and chance rewards into m_mainRewardData, so one list holds every
 * reward.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WatchingUserData
{
	public int m_Index;
	public int m_PlayerNo;
	public int m_NetworkPlayerID;
	public int m_StartBattleMode;
	public int m_PlayerKingParamCount;
	public int m_PlayerUnitParamCount;

	public PLAYER_INFO m_playerInfo;
	public List<UNIT_INFO> m_EntryUnitInfoList = new List<UNIT_INFO>();
	public List<UNIT_INFO> m_EntrySubUnitInfoList = new List<UNIT_INFO>();
}

[System.Serializable]
public class BattleModeData
{
	public bool m_TagMatchBattle;
	public int m_TagMatchBattleLevel;
	public float m_TagMatchBattleAILevel;
	public M_TAG_MATCH_DATA m_TagMatchData;

	public CHANCE_DATA m_ChanceData;
}

[System.Serializable]
public class SetupUserData{
	public int		m_ID;
	public PLAYER_INFO	m_playerInfo;
	public UNIT_INFO	m_king_Info;
	public List<UNIT_INFO>	m_main_Info_List = new List<UNIT_INFO>();
	public List<UNIT_INFO>	m_unit_Info_List = new List<UNIT_INFO>();
	public List<UNIT_INFO>	m_sub_Info_List = new List<UNIT_INFO>();
}


//==================================================================================
/**
 * サーバータスク：リザルト送信
 * 
 * @date 2015/09/09
 */
public class SERVER_TASK_BATTLE_RESULT : AppServerTask
{
	/** 周回制限・進行不可フラグ */
	public bool m_RewardLimit = false;
	/** クリアフラグ */
	public bool m_ClearFlag_Chapter = false;
	public bool m_ClearFlag_Episode = false;

	public int	m_ArenaPoint = 0;
	public int	m_rewardCupsule = 0;	// 個別取得するPUナンバー.
	public bool m_rewardCapsuleGet;		// もう取得した.
	/// <summary>
	/// Private and without SerializeField, so FromJsonOverwrite leaves it untouched. Request_Arena,
	/// Request_Friend and Request_Free set it, and ResponseJson reads it.
	/// </summary>
	private T_USER_PROFILE m_CpuProfile;
	
	/** ウォーキングポイント */
	public int		m_BattlePoint = 0;

	/** アドバンスウォーキングポイント */
	public int		m_AddBattlePoint = 0;

	/** 報酬情報(PlayerHavedDataManager直接書きかえ用) */
	public List<M_REWARD_APPLY>	m_mainRewardData = new List<M_REWARD_APPLY>();

	/** アイテム報酬（無制限からのドロップ） */
	public M_REWARD_APPLY	m_rewardCapsuleObj = new M_REWARD_APPLY();

	/** チャンス報酬情報(PlayerHavedDataManager直接書きかえ用)リングの回数分 */
	public List<M_REWARD_APPLY>	m_chanceRewardData = new List<M_REWARD_APPLY>();

	/** フレンド交換用 */
	public FRIEND_INFO m_FRIEND_INFO = new FRIEND_INFO();

	/** フレンド申請可能情報 */
	public List<T_USER_PROFILE> m_CanFriendList = new List<T_USER_PROFILE>(); 

	/** コンストラクタ*/
	public SERVER_TASK_BATTLE_RESULT(int user_id, int battle_type, string roomName, int result, int star, int mvp_unit_id,string json_log, int score , string replayData ) : base("Battle")
	{
		// 必要なパラメーターを設置
		SetParam(AppConfigParam.MODE		, "Result");
		SetParam(AppConfigParam.USER_ID		, user_id.ToString());
		SetParam(AppConfigParam.ID			, battle_type.ToString());
		SetParam(AppConfigParam.BTL_ROOM	, roomName);
		SetParam(AppConfigParam.BTL_RESLUT	, result.ToString());
		SetParam(AppConfigParam.BTL_STAR	, star.ToString());
		SetParam(AppConfigParam.BTL_MVP		, mvp_unit_id.ToString());
		SetParam(AppConfigParam.BTL_LOG		, json_log);
		SetParam(AppConfigParam.BTL_SCORE		, score.ToString());

		// ストーリーバトル勝利時はエピソードクリア
		if(battle_type == 1 &&  result == 1)
		{
			// Set before the request is sent; FromJsonOverwrite in ResponseJson replaces it only
			// if the reply contains an m_ClearFlag_Episode key.
			m_ClearFlag_Episode = true;
		}

		// The replay version is always sent, but the replay data key is added only for a non-null,
		// non-empty string.
		SetParam(AppConfigParam.BTL_REPLAY_VER	, AppGlobalParam.m_ReplayVersion.ToString());
		if( !string.IsNullOrEmpty( replayData ) )
		{
			SetParam(AppConfigParam.BTL_REPLAY_DATA, replayData);
		}

	}
	
	/** 完了時リクエスト（ストーリーバトル）*/
	public void Request_Story(int chapter, int episode, int selectSlot)
	{
		SetParam(AppConfigParam.BTL_CHAPTER	, chapter.ToString());
		SetParam(AppConfigParam.BTL_EPISODE	, episode.ToString());
		SetParam(AppConfigParam.BTL_SLOT	, selectSlot.ToString());

		Request();
	}

	/** 完了時リクエスト（ハントバトル）*/
	public void Request_Hunt(int chapter, int seq, int quick_num = 0)
	{
		SetParam(AppConfigParam.BTL_CHAPTER	, chapter.ToString());
		SetParam(AppConfigParam.BTL_EPISODE	, seq.ToString());
		// quick_num travels under the rank key and is sent as "0" when the caller omits it.
		SetParam(AppConfigParam.BTL_RANK	, quick_num.ToString());
		Request();
	}

	/** 完了時リクエスト（Arena）*/
	public void Request_Arena(int rank, int oppId, string json_user_id , T_USER_PROFILE cpuProfile)
	{
		SetParam(AppConfigParam.BTL_RANK, rank.ToString());
		// A negative oppId leaves the opponent key out of the request entirely.
		if(oppId >= 0)
		{
			SetParam(AppConfigParam.BTL_OPPID, oppId.ToString());
		}
		// A null or empty string skips the follow key rather than sending an empty value.
		if(!string.IsNullOrEmpty(json_user_id))
		{
			
			SetParam(AppConfigParam.BTL_FOLLOW , json_user_id);
		}


		m_CpuProfile = cpuProfile;

		Request();
	}
	/** 完了時リクエスト（Friend）*/
	public void Request_Friend(int auto_id, int oppId, string json_user_id, T_USER_PROFILE cpuProfile)
	{
		SetParam(AppConfigParam.BTL_RANK , auto_id.ToString());
		if(oppId >= 0)
		{
			SetParam(AppConfigParam.BTL_OPPID , oppId.ToString());
		}
		if(!string.IsNullOrEmpty(json_user_id))
		{
			
			SetParam(AppConfigParam.BTL_FOLLOW , json_user_id);
		}

		m_CpuProfile = cpuProfile;

		Request();
	}
	/** 完了時リクエスト（Free）*/
	public void Request_Free(int rank, int oppId, string json_user_id, T_USER_PROFILE cpuProfile)
	{
		SetParam(AppConfigParam.BTL_RANK , rank.ToString());
		if(oppId >= 0)
		{
			SetParam(AppConfigParam.BTL_OPPID , oppId.ToString());
		}
		if(!string.IsNullOrEmpty(json_user_id))
		{
			
			SetParam(AppConfigParam.BTL_FOLLOW , json_user_id);
		}

		m_CpuProfile = cpuProfile;

		Request();
	}
	/** 完了時リクエスト（Tournament）*/
	public void Request_Tournament(int generalID)
	{
		// The general ID is sent under the rank key; Request_LimitedEvent does the same.
		SetParam(AppConfigParam.BTL_RANK	, generalID.ToString());
		Request();
	}

	/** 完了時リクエスト（LimitedEvent）*/
	public void Request_LimitedEvent(int generalID)
	{
		SetParam(AppConfigParam.BTL_RANK	, generalID.ToString());
		Request();
	}

	/** レスポンス解析 */
	public override void ResponseJson(string json)
	{
		// Only fields named in the JSON are replaced; absent keys keep their current values,
		// including m_ClearFlag_Episode and the private m_CpuProfile.
		JsonUtility.FromJsonOverwrite(json, this);
		
		// カプセル報酬を追加.
		if (m_rewardCapsuleObj != null && m_rewardCapsuleObj.m_ApplyType != 0)
		{
			// Keeps the Add from throwing if the overwrite left the list null.
			if(m_mainRewardData == null) m_mainRewardData = new List<M_REWARD_APPLY>();
			m_mainRewardData.Add(m_rewardCapsuleObj);
		}
		
		// チャンス報酬を追加.
		if (m_chanceRewardData.Count > 0)
		{
			// Chance rewards go after the capsule, so the order is server rewards, capsule, chance
			// rewards. For example, 2 main rewards, a capsule and 3 chance rewards give 6 entries.
			m_mainRewardData.AddRange(m_chanceRewardData);
		}


		// The friend list is only guaranteed non-null when a CPU profile was supplied by one of
		// the three request methods.
		if( m_CpuProfile != null )
		{
			if( m_CanFriendList == null)
			{
				m_CanFriendList = new List<T_USER_PROFILE>();
			}
		}

	}
}
