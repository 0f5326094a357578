/*
 * Matchmaking and timeout settings are held in one M_SYSTEM_SETTING object owned by an eagerly
 * created M_SYSTEM singleton. ResourceJson overwrites that object in place, so fields missing from
 * the JSON keep their defaults. It also makes sure LIMIT_TABLE is non-null and ordered from the
 * highest RetryCount down.
 */
using UnityEngine;

[System.Serializable]
public class PointLimitInfo
{
	public int RetryCount; //マッチング再開割合
	public int PointLimit; //このポイントを超えるまでこのリトライ回数を維持する
}

[System.Serializable]
public class M_SYSTEM_SETTING
{
	public float	m_TimeOut			= 15.0f;	//操作無しで何秒で制限時間か
	public int m_RetryCount = 3;	//マッチングする回数
	public bool		m_DoubleTimeEvent		= true;	//ダブルタイムイベント適用フラグ
	public bool		MATCHING_FREE =  false;	//マッチング自由になるかどうかのフラグ。これをオンにしてもマッチング保護フラグはオフにしない
 
	public bool		MATCHING_PROTECT_USER		= true;	//マッチング保護フラグ
	public int	BEGINNER_SERVING_MODE;	//初心者のマッチングのモード
	public int	BEGINNER_SERVING_COUNT			= 3;	//初心者回数判定
	public int	SERVING_BATTLE_COUNT				= 2;	//バトルを何回したらマッチング自由になるか
	public int	SAME_USER_COUNT			= 3;			//マッチングする時に直近職試したユーザーをリストから除外する
	public float	MATCH_TIMEOUT_BASETIME			= 2.0f;		//マルチプレイ同期ができないうえ、
	public float	MATCH_TIMEOUT_RANDTIME			= 3.0f;		//同期のタイムラグがあるので、乱数をもたせて時間差で
	public int	MATCH_TIMEOUT_MAX_COUNT			= 60;		//相手を探す回数

	public PointLimitInfo[] LIMIT_TABLE;	//ポイントの上限に合わせて使い分けるリトライマッチングの回数,int:index+1が値になる
}

public class M_SYSTEM : DB_TASK_TEMPLATE
{
	public static M_SYSTEM Instance { get { return s_Instance; } }
	/// <summary>
	/// Reads the same object that loading overwrites, so before the load it returns the built-in
	/// defaults.
	/// </summary>
	public static M_SYSTEM_SETTING Setting { get{ return s_Instance.m_Setting; }}

	private static M_SYSTEM	s_Instance = new M_SYSTEM();

	private M_SYSTEM_SETTING m_Setting	= new M_SYSTEM_SETTING();
	
	public M_SYSTEM() : base( "Setting/M_SYSTEM_SETTING") {}
	
	protected override void	ResourceJson( string json)
	{
		JsonUtility.FromJsonOverwrite( json, m_Setting);
        if (m_Setting.LIMIT_TABLE == null)
        {
            // An empty table lets callers loop over LIMIT_TABLE without a null check.
            m_Setting.LIMIT_TABLE = new PointLimitInfo[0] { };
        }
        else
        {
            //リトライ回数が多い順で処理されるよう、ソートしておく
            System.Array.Sort(m_Setting.LIMIT_TABLE, (PointLimitInfo a, PointLimitInfo b) => { return b.RetryCount - a.RetryCount; });
        }
    }
}
