/*
 * One plate in the ranking reward list: it shows the ranking range that earns the reward and up to
 * four reward items, and it shrinks its height for unused item slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_RankingRewardContent : MonoBehaviour
{
	private const int m_RewardCount = 4;

	[SerializeField] private Text[]		m_PlateRankingText = new Text[2];
	[SerializeField] private Text 		m_PlateRankingTextCenter;
	[SerializeField] private GameObject[]m_IconItem = new GameObject[4];

	private M_ARENA_RANK_REWARD m_RewardData = null;

	/// <summary>
	/// 更新
	/// </summary>
	public void Setup(int index, M_ARENA_RANK_REWARD rewardData, Menu_RankingRewardWindow.SRanking ranking, int viewRank){
		GetComponent<PresetAnimCanvasGroup>().PlayFadeIn(index);

		m_RewardData = rewardData;

		//ランキング表示
		if(ranking.min == 0)
		{
			// A min of 0 marks the immediate-promotion reward; equal min and max show one ranking
			// centred. Otherwise the plate shows min ~ max, and a max of 0 leaves the range
			// open-ended, for example "101 ~".
			m_PlateRankingTextCenter.text= M_MESSAGE_MULTI_DICT.GetText("mesRanking_Immediate");
			m_PlateRankingText[0].text	 = "";
			m_PlateRankingText[1].text	 = "";
		}
		else if(ranking.max == ranking.min)
		{
			m_PlateRankingTextCenter.text = M_MESSAGE_MULTI_DICT.UI.GetRankingString(ranking.min);
			m_PlateRankingText[0].text = "";
			m_PlateRankingText[1].text = "";
		}
		else
		{
			m_PlateRankingText[0].text = M_MESSAGE_MULTI_DICT.UI.GetRankingString(ranking.min);
			if(ranking.max != 0) m_PlateRankingText[1].text = M_MESSAGE_MULTI_DICT.UI.GetRankingString(ranking.max);
			else m_PlateRankingText[1].text = "";
			m_PlateRankingTextCenter.text  = "~";
		}
		
		//報酬表示
		int num=0;
		// Shows one icon per reward ID, up to four, and reads the count array at the same index,
		// so that array must be at least as long for the shown slots.
		for(int i=0; i<m_RewardCount; ++i)
		{
			if(i<m_RewardData.m_ApplyIDArray.Length)
			{
				++num;
				m_IconItem[i].SetActive(true);
				m_IconItem[i].GetComponent<Image> ().sprite = AppManager.Resource.LoadItemIcon (m_RewardData.m_ApplyIDArray [i]);
				m_IconItem[i].transform.Find("plate_text/Text_num").GetComponent<Text> ().text = "x" + m_RewardData.m_ApplyNumArray [i];
				m_IconItem[i].transform.Find("plate_text/Text_name").GetComponent<Text>().text = M_ITEM_DICT.Instance.Find(m_RewardData.m_ApplyIDArray[i]).GetName();
			}
			else
			{
				m_IconItem[i].SetActive(false);
			}
		}
		
		//大きさ変更
		Vector2 size = GetComponent<RectTransform>().sizeDelta;
		// Each unused slot removes 45 units of height, so two rewards make the plate 90 units
		// shorter.
		GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, size.y - (m_RewardCount - num) * 45);
	}
}
