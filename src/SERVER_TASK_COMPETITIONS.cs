/*
 * Builds requests for the Competitions server endpoint and holds their replies. Each Setup method
 * writes a Mode name under MODE and packs its arguments into shared parameters such as ID, TYPE
 * and NUM, whose meaning changes with the mode; Request is then called on the object. ResponseJson
 * copies matching JSON fields into the public members, so one object serves as both request and
 * result.
 */
using System.Collections.Generic;
using UnityEngine;


public class SERVER_TASK_COMPETITIONS : AppServerTask
{
    /// <summary>
    /// The information window treats any positive value as a failure code and resets it to 0 after
    /// showing a message.
    /// </summary>
    public int m_ReturnState = 0;

    /// <summary>
    /// These start empty, so members missing from a reply stay empty rather than null.
    /// </summary>
    public COMPETITIONS_DATA        m_CompetitionsData      = new COMPETITIONS_DATA();
    public List<COMPE_PARTICIPANT>  m_CompeParticipantData  = new List<COMPE_PARTICIPANT>();
    public List<COMPETITIONS_DATA>  m_CompetitionsList      = new List<COMPETITIONS_DATA>();
    public List<M_REWARD_APPLY>     m_RewardList            = new List<M_REWARD_APPLY>();

    /// <summary>
    /// Each member is sent as its name through ToString, so renaming one changes the value the
    /// server receives.
    /// </summary>
    public enum Mode
    {
        Create,                 // 大会開催
        UserParticipation,      // 大会参加しているか
        GetReward,              // 報酬リストを取得
        GetCompeData,           // 大会情報の取得
        GetParticipationList,   // 大会に参加中のユーザ一覧
        GetRecommendCompeDataList,  // 大会情報の取得
        Participation,          // 大会参加
        Secession,              // 大会脱退
        LastRanking,            // 大会終了順位
    }

	public SERVER_TASK_COMPETITIONS() : base("Competitions")
    {
	}

    /// <summary>
    /// 開催
    /// </summary>
    public void SetupCreate( int start, int during, int num, int min, int total, bool limit, bool passward)
    {
        SetParam(AppConfigParam.MODE, SERVER_TASK_COMPETITIONS.Mode.Create.ToString());

        SetParam(AppConfigParam.CMP_START_TIME, start.ToString());
        SetParam(AppConfigParam.CMP_DURING, during.ToString());

        SetParam(AppConfigParam.CMP_PLAYER_NUM, num.ToString());
        SetParam(AppConfigParam.CMP_TOTAL, total.ToString());

        // The limit and passward flags go out as "1" or "0" in the ID and TYPE slots, and min goes
        // in NUM.
        SetParam(AppConfigParam.ID, limit ? "1" : "0");     // 挑戦制限あり
        SetParam(AppConfigParam.TYPE, passward ? "1" : "0");    // パスワードあり

        SetParam(AppConfigParam.NUM, min.ToString());
    }

    /// <summary>
    /// ユーザが参加している大会情報を取得
    /// </summary>
    public void SetupGetParticipation(int userID, int getUserList)
    {
        SetParam(AppConfigParam.MODE, SERVER_TASK_COMPETITIONS.Mode.UserParticipation.ToString());
        SetParam(AppConfigParam.ID, userID.ToString());
        // getUserList is sent as given under TYPE; the information window passes 1 and then reads
        // m_CompeParticipantData.
        SetParam(AppConfigParam.TYPE, getUserList.ToString());
    }

    /// <summary>
    /// 報酬リスト取得
    /// </summary>
    public void SetupGetReward(int competitionID)
    {
        SetParam(AppConfigParam.MODE, SERVER_TASK_COMPETITIONS.Mode.GetReward.ToString() );
        SetParam(AppConfigParam.ID  , competitionID.ToString() );
    }

    /// <summary>
    /// 大会情報の取得
    /// </summary>
    /// <param name="competitionsID"></param>
    public void SetupGetCompetitions(int competitionsID)
    {
        SetParam(AppConfigParam.MODE, SERVER_TASK_COMPETITIONS.Mode.GetCompeData.ToString());
        SetParam(AppConfigParam.ID, competitionsID.ToString());
    }

    public void SetupGetRecommendCompetitionsList( uint filter)
    {
        SetParam(AppConfigParam.MODE, SERVER_TASK_COMPETITIONS.Mode.GetRecommendCompeDataList.ToString());
        SetParam(AppConfigParam.ID, filter.ToString());
    }

    /// <summary>
    /// 大会に参加中のユーザ一覧を取得
    /// </summary>
    /// <param name="competitionsID"></param>
    public void SetupGetParticipationList(int competitionsID)
    {
        SetParam(AppConfigParam.MODE, SERVER_TASK_COMPETITIONS.Mode.GetParticipationList.ToString());
        SetParam(AppConfigParam.ID, competitionsID.ToString());
    }

    /// <summary>
    /// 参加
    /// </summary>
    public void SetupParticipation(int competitionsID, int password)
    {
        SetParam(AppConfigParam.MODE, SERVER_TASK_COMPETITIONS.Mode.Participation.ToString());
        SetParam(AppConfigParam.ID, competitionsID.ToString());
        // The password travels as a number under TYPE; the information window sends 0 unless
        // InputPassword was set.
        SetParam(AppConfigParam.TYPE, password.ToString());
    }

    /// <summary>
    /// 脱退
    /// </summary>
    public void SetupSecession()
    {
        SetParam(AppConfigParam.MODE, SERVER_TASK_COMPETITIONS.Mode.Secession.ToString());
    }

    /// <summary>
    /// 終了した大会ID
    /// </summary>
    public void SetupLastRanking( int competitionsID )
    {
        SetParam(AppConfigParam.MODE, SERVER_TASK_COMPETITIONS.Mode.LastRanking.ToString());
        SetParam(AppConfigParam.ID, competitionsID.ToString());
    }

    public override void ResponseJson(string json)
	{
		// Members named in the JSON are overwritten by name, and members missing from it keep
		// their current values.
		JsonUtility.FromJsonOverwrite(json, this);
	}
}
