/*
 * Popup listing the rewards for the player's current arena rank. Setup shows the rank icon and
 * message and requests the promotion reward list. Update fills the reward slots once both the open
 * animation and the request have finished, and it does this only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_PromotionRewardWindow : Menu_PopupWindowBase
{
	[SerializeField] private GameObject m_RankIcon;
	[SerializeField] private GameObject m_TextMessage;
	[SerializeField] private GameObject[] m_ItemReward;
//SERVER_TASK

    private SERVER_TASK_PROMOTION_REWARD_LIST	m_Task = null;


	/// <summary>
	/// 初期化
	/// </summary>
    void Start()
    {
		// All reward slots start hidden; StartContent then reveals one slot per reward of the
		// matching entry.
		for (int i = 0; i < m_ItemReward.Length; i++){
			m_ItemReward[i].SetActive(false);
		}
    }

	public void Setup()
	{
		int rankId = AppManager.UserData.m_T_ARENA_RANK.m_RankID;
		m_RankIcon.GetComponent<Image>().sprite = AppManager.Resource.GetResAtlasSpr(eAtlas.ARENA_RANK, rankId);
		// Rank ID 1 uses a different message key from every other rank.
		m_TextMessage.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText((rankId == 1) ? "mesRankingPresent_Info2" : "mesRankingPresent_Info3");
		StartTask();
	}


	private void StartContent(){
		// Only entries with m_RankPos 0 are shown, and reward i goes into slot i, so m_ItemReward
		// must be at least as long as that entry's reward ID array. The icon and help text are set
		// only when the reward's type value is 10, while the count text is set for every shown
		// slot.
		foreach(M_ARENA_RANK_REWARD data in m_Task.m_M_ARENA_RANK_REWARD_LIST)
		{
			if (data.m_RankPos == 0)
			{
				int i = 0;
				foreach(int id in data.m_ApplyIDArray){
					m_ItemReward[i].SetActive(true);
					if (data.m_ApplyTypeArray[i] == 10)
					{
						m_ItemReward[i].transform.Find("icon").GetComponent<Image>().sprite = AppManager.Resource.LoadItemIcon(data.m_ApplyIDArray[i]);
						m_ItemReward[i].transform.Find("icon").GetComponent<PresetHelpWindow>().SetItemMessage(data.m_ApplyIDArray[i]);
					}
					m_ItemReward[i].transform.Find("item_num").GetComponent<Text>().text = "x" + data.m_ApplyNumArray[i];
					i++;
				}
			}
		}
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update(){
		if (m_Task != null){
			if (IsOpenEnd() && m_Task.IsStateOK()){
				StartContent();
				m_Task = null;
			}
		}
    }


	private void StartTask(){
		if (m_Task == null){
			m_Task = new SERVER_TASK_PROMOTION_REWARD_LIST();
			m_Task.RequestData(AppManager.UserData.m_T_ARENA_RANK.m_RankID);
		}
	}

}
