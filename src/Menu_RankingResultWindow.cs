/*
 * Season result window for the arena ranking. Setup stores the result, shows the rank icon,
 * ranking and points, and chooses the animator's start state. Update then moves through phases: it
 * waits for the animator's "end" flag (a tap meanwhile sets "tap"), lays out and reveals the
 * reward items, and forces the remaining item animations to finish if the intro was tapped.
 * Finally it waits for a tap to close. On close, the parent is destroyed when there is no ranking
 * reward; otherwise a rank performance window is built under the same parent and this window
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Menu_RankingResultWindow : MonoBehaviour {
	[SerializeField] private Animator   m_Animator = null;
	[SerializeField] private Image		m_Icon = null;
	[SerializeField] private Text		m_Ranking = null;
	[SerializeField] private Text		m_Point = null;
	[SerializeField] private GameObject	m_RewardPlate = null;	//報酬プレート
	[SerializeField] private GameObject[] m_ItemReward = new GameObject[8];
	[SerializeField] private GameObject m_EfectKira = null;	//キラエフェクト
	[SerializeField] private GameObject	m_TextNoReward = null;	//報酬なしのメッセージ表示
	private const int cItemRewardNum = 8;
	[SerializeField] private GameObject m_TextImmediateWinNum = null;   //即時反映時の勝ち数
	[SerializeField] private GameObject m_TextImmediatePoint = null;    //即時反映時の称号ポイント

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake(){
		// Registers this window with the app's Android back handling; OnDestroy removes the same
		// entry, so the two stay paired.
		if (SingletonMonoBehaviour<AppManager>.IsInstance()){
			SingletonMonoBehaviour<AppManager>.Instance.PushAndroidBackFunc(new AndroidBackFunc(this.gameObject));
		}
	}

	void OnDestroy(){
		if (SingletonMonoBehaviour<AppManager>.IsInstance()){
			SingletonMonoBehaviour<AppManager>.Instance.PopAndroidBackFunc(this.gameObject);
		}
	}
		
	void Start () {
	}

	/// <summary>
	/// 更新
	/// </summary>
	private T_ARENA_RANK 				m_T_ARENA_RANK;
	private List<M_REWARD_APPLY> 		m_RewardList;
	private int							m_RankingRewardFlag;
	private Transform					m_Parent;
	private bool						m_IsParentDestroy;
	/// <summary>
	/// m_end marks that the rewards have been laid out, m_tap that a skip is pending for item
	/// animations, and m_finish that the closing tap has been handled, so closing runs once.
	/// </summary>
	private bool						m_end = false;
	private bool						m_tap = false;
	private bool						m_finish = false;
	
    void Update () {
		if(m_end == false)
		{
			if(m_Animator.GetBool("end") == true)
			{
				m_end = true;

				//報酬アイテム
				int num = m_RewardList.Count;
				SetItemRewardPosition(num);

				float time = 0.0f;
				float add = 0.1f;
				// Each item's reveal is delayed 0.1 s more than the previous one (0, 0.1, 0.2 …)
				// unless the intro was skipped by a tap, in which case all start at 0. The reward
				// list must not have more entries than m_ItemReward.
				for(int i=0;i<num;++i)
				{
					m_ItemReward[i].SetActive(true);
					m_ItemReward[i].GetComponent<Battle_ResultRewardContent>().Setup(m_RewardList[i], time, 1, true);
					m_ItemReward[i].transform.Find("num").gameObject.SetActive(true);
					if(m_Animator.GetBool("tap") == false) time += add;
				}

				//タップで飛ばせるように
				if(m_Animator.GetBool("tap") == true) m_tap = true;
			}
			else
			{
				// Tapping before the intro ends sets the animator's tap flag, which the reveal
				// step above then reads to zero the item delays.
				if(AppManager.Input.IsStart() == true)
				{
					m_Animator.SetBool("tap", true);
				}
			}
			return;
		}
		else if(m_tap == true)
		{
			// Every item that has faded in gets its own tap flag. The count is rebuilt each frame,
			// and the skip phase ends once it equals the number of rewards.
			int num = 0;
			for(int i=0;i<m_ItemReward.Length;++i)
			{
				if(m_ItemReward[i].GetComponent<Battle_ResultRewardContent>().CheckAlphaIn() == true)
				{
					m_ItemReward[i].GetComponent<Animator>().SetBool("tap", true);
					++num;
				}
			}
			
			if(m_RewardList.Count == num)
			{
				m_tap = false;
			}
		}
		else
		{
			//タップ飛ばし
			if(m_finish == false)
			if(AppManager.Input.IsStart() == true)
			{
				m_finish = true;
				// With no ranking reward, the whole parent closes. Otherwise the rank performance
				// window takes over under the same parent with the stored data, and this window is
				// hidden at once and destroyed.
				if(m_RankingRewardFlag == (int)T_ARENA_RANK.eRankingRewardFlag.NO)
				{
					Destroy(m_Parent.gameObject);
				}
				else
				{
					Transform window = AppManager.Resource.Scene_Prefab("UI_Arena_Rank_performance").transform;
					window.GetComponent<UI_ArenaRankPerformance>().Setup(m_T_ARENA_RANK, m_RankingRewardFlag, m_RewardList, m_IsParentDestroy, (T_ARENA_RANK.eRankingRewardFlag)m_RankingRewardFlag);
					window.SetParent(m_Parent, false);
					this.gameObject.SetActive(false);
					Destroy(this.gameObject);
				}
			}
		}
	}

	public void Setup(T_ARENA_RANK t_arena_rank, List<M_REWARD_APPLY> rewardList, int rankingRewardFlag, int promotedValue, Transform parent, bool isParentDestroy){
		//報酬アイテム展開
		for(int i=0; i<m_ItemReward.Length; ++i){
   			m_ItemReward[i].SetActive(false);
		}

		//情報格納
		int rank   		= t_arena_rank.m_LastSeasonRank;
		// Displayed rank, ranking and points come from last season unless the flag below marks an
		// immediate promotion.
		int ranking 	= t_arena_rank.m_LastSeasonRanking;
		int point		= t_arena_rank.m_LastSeasonPoint;
		m_T_ARENA_RANK	= t_arena_rank;
		m_RewardList   	= rewardList;
		m_RankingRewardFlag = rankingRewardFlag;
		m_Parent        = parent;
		m_IsParentDestroy = isParentDestroy;

		//継続
		bool immediate = (m_RankingRewardFlag == 4);
		if(immediate == true) rank = t_arena_rank.m_RankID;
		
		//タイトル切り替え表示
		m_Icon.sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, rank);

		//ランキング表示
		if(immediate == true)
		{
			m_TextNoReward.SetActive(false);
		}
		else if(point == 0)
		{
			// Zero last-season points is shown as outside the ranking, together with the no-reward
			// message; the sparkle effect that follows is on only for nonzero points with a
			// ranking of 50 or better.
			m_Ranking.text = M_MESSAGE_MULTI_DICT.GetText("mesSeason_Ranking_outside");
			m_TextNoReward.SetActive(true);
		}
		else
		{
			m_Ranking.text = M_MESSAGE_MULTI_DICT.UI.GetRankingString(ranking);
			m_TextNoReward.SetActive(false);
		}

		//称号ポイント表示
		m_Point.text = point.ToString();

		//キラエフェクト表示
		m_EfectKira.SetActive((point == 0 || ranking > 50) ? false : true);

		// The animator's start state selects the intro. It is 2 with the win-count message for an
		// immediate promotion to rank ID 2, 1 with the point message for any other immediate
		// promotion, and 0 for a normal season result. promotedValue fills the message.
		if(immediate == true)
		{
			if(t_arena_rank.m_RankID == 2)
			{
				//勝ち数
				m_Animator.SetInteger("start", 2);
				m_TextImmediateWinNum.GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesRanking_win_Clear"), promotedValue);
			}
			else
			{
				//称号ポイント
				m_Animator.SetInteger("start", 1);
				m_TextImmediatePoint.GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesRanking_pt_Clear"), promotedValue);
			}
		}
		else
		{
			m_Animator.SetInteger("start", 0);
		}


		// Refreshes the menu's user info only when the menu scene instance exists.
		if (SingletonSceneBase<Scene_MenuCube>.IsInstance()){
			SingletonSceneBase<Scene_MenuCube>.Instance.UpdateUserInfo();
		}
	}
	
	/// <summary>
	/// 報酬の表示位置を個数に応じて変える
	/// </summary>
	private void SetItemRewardPosition(int count)
	{
		// Starts from the prefab positions of all eight slots (m_ItemReward needs at least eight)
		// and overrides x per count, plus in some layouts one item's y of -1 for a second row.
		// Counts without a case, such as 4 or 8, keep the prefab positions; for 3, x is about
		// -1.6, 0 and 1.6. Slots from count upward are then hidden.
		Vector3[] vPos = new Vector3[cItemRewardNum];
		for(int i=0; i<cItemRewardNum; ++i)
		{
			vPos[i] = m_ItemReward[i].transform.localPosition;
		}
		
		//座標データ
		switch (count)
		{
		case 1:
			vPos[0].x =  0.0f;
			break;
		case 2:
			vPos[0].x = -0.8000001f;
			vPos[1].x =  0.79999995f;
			break;
		case 3:
			vPos[0].x = -1.6000001f;
			vPos[1].x =  0.0f;
			vPos[2].x =  1.5999999f;
			break;
		case 5:
			vPos[0].x = -1.6000001f;
			vPos[1].x =	 0.0f;
			vPos[2].x =  1.5999999f;
			vPos[3].x = -0.8000001f;
			vPos[4].x =  0.79999995f;
			vPos[3].y = -1f;
			break;
		case 6:
			vPos[0].x = -1.6000001f;
			vPos[1].x =  0.0f;
			vPos[2].x =  1.5999999f;
			vPos[3].x = -1.6000001f;
			vPos[4].x =  0.0f;
			vPos[5].x =  1.5999999f;
			vPos[3].y = -1f;
			break;
		case 7:
			vPos[4].x = -1.6000001f;
			vPos[5].x =  0.0f;
			vPos[6].x =  1.5999999f;
			vPos[4].y = -1f;
			break;
		case 8:
			break;
		}
		
		//座標変更
		for(int i=0; i<cItemRewardNum; ++i)
		{
			m_ItemReward[i].transform.localPosition = vPos[i];
		}
		
		//要素数以外を非表示
		for(int i=0; i<cItemRewardNum; ++i)
		{
			if(i < count) continue;
			m_ItemReward[i].SetActive(false);
		}
	}
}
