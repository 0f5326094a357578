/*
 * Requests the season ranking result at Start and, once the request reports OK, opens the result
 * window under itself if there is a ranking reward to show. The received arena rank is written
 * into the user data, and the reward flag is reset to NO in both the task and the user data.
 * Android back handling is registered on Awake and removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_RankingResultWindowBase : MonoBehaviour
{
	private SERVER_TASK_RANK_RESULT_LIST	m_Task = null;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake(){
		if (SingletonMonoBehaviour<AppManager>.IsInstance()){
			SingletonMonoBehaviour<AppManager>.Instance.PushAndroidBackFunc(new AndroidBackFunc(this.gameObject));
		}
	}

	void OnDestroy(){
		if (SingletonMonoBehaviour<AppManager>.IsInstance()){
			SingletonMonoBehaviour<AppManager>.Instance.PopAndroidBackFunc(this.gameObject);
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start(){
		StartTask();
	}


	private void StartContent(){
		//ランク報酬コンテンツ
		if (m_Task.m_RankingRewardFlag != (int)T_ARENA_RANK.eRankingRewardFlag.NO)
		{
			AppManager.UserData.m_T_ARENA_RANK = m_Task.m_T_ARENA_RANK;

			GameObject obj = AppManager.Resource.Scene_Prefab("Menu_Rankingresult_window");
			// Passing this transform as the parent lets the result window destroy this object on
			// its no-reward close path.
			obj.GetComponent<Menu_RankingResultWindow> ().Setup(m_Task.m_T_ARENA_RANK, m_Task.m_RewardList, m_Task.m_RankingRewardFlag, m_Task.m_PromotedValue, this.transform, true);
			obj.transform.SetParent(this.transform, false);
			AppManager.UserData.m_T_ARENA_RANK.m_RankingRewardFlag = m_Task.m_RankingRewardFlag = (int)T_ARENA_RANK.eRankingRewardFlag.NO;
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update(){
		if (m_Task != null){
			if (m_Task.IsStateOK()){
				StartContent();
				m_Task = null;
			}
		}
    }

	/// <summary>
	/// タスク開始
	/// </summary>
	private void StartTask(){
		if (m_Task == null){
			m_Task = new SERVER_TASK_RANK_RESULT_LIST();
			m_Task.RequestData();
		}
	}
}
