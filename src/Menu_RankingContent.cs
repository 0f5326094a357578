/*
 * One row of the arena ranking list. Setup fills it from a RANK_DATA: a highlighted plate for the
 * logged-in user, and the rank number with a medal icon and a larger font for ranks 1 to 3. It
 * also shows an up, down or unchanged marker against the previous ranking, plus the name, emblem
 * and points, taking rank and points from last season when asked. Tapping the row opens that
 * player's profile, and a drag on the row is handed to the scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Menu_RankingContent : MonoBehaviour
{
	[SerializeField] private Image_Change	m_WinPlateImageChange;

	[SerializeField] private GameObject		m_Icon_Rank;
	[SerializeField] private GameObject		m_Text_Rank;
	[SerializeField] private Font			m_TopFont;
	[SerializeField] private GameObject		m_Icon_PreSub;
	[SerializeField] private Text			m_Text_PreSub;
	[SerializeField] private Text			m_Text_PlayerName;
	[SerializeField] private Text 			m_Text_WinPoint;
	[SerializeField] private GameObject 	m_Emblem;
	
	private RANK_DATA	m_RankData;


	/// <summary>
	/// Scroll view given by Setup; ClickDrag redirects drags to it.
	/// </summary>
	private GameObject 	m_ScrollView;


	/// <summary>
	/// 更新
	/// </summary>
	public void Setup(int index, RANK_DATA rankData, GameObject scrollView, bool isLastSeason){
		GetComponent<PresetAnimCanvasGroup>().PlayFadeIn(index);
		m_RankData = rankData;
		m_ScrollView = scrollView;

		m_WinPlateImageChange.ChangeIndex((m_RankData.m_T_USER_PROFILE.m_UserID == AppManager.UserData.m_T_USER_PROFILE.m_UserID) ? 1 : 0);

		int rank = m_RankData.m_T_ARENA_RANK.m_Ranking;
		if(isLastSeason)
		{
			rank = m_RankData.m_T_ARENA_RANK.m_LastSeasonRanking;
		}

		m_Text_Rank.GetComponent<Text>().text = "" + rank;//順位
		// Ranks below 100000 are moved to x = 0; larger numbers keep the prefab's x position.
		if (rank < 100000){
			m_Text_Rank.transform.localPosition = new Vector2(0, m_Text_Rank.transform.localPosition.y);
		}

		// The medal image index is rank minus one, so rank 1 shows image 0. These rows also get
		// text 70 units tall in the top font.
		if (1 <= rank && rank <= 3){
			m_Icon_Rank.SetActive(true);
			m_Icon_Rank.GetComponent<Image_Change>().ChangeIndex(rank - 1);
			
			Vector2 vec = m_Text_Rank.GetComponent<RectTransform>().sizeDelta;
			vec.y = 70.0f;
			m_Text_Rank.GetComponent<RectTransform>().sizeDelta = vec;
			m_Text_Rank.GetComponent<Text>().resizeTextMaxSize = 70;
			m_Text_Rank.GetComponent<Text>().font = m_TopFont;
		}else{
			m_Icon_Rank.SetActive(false);
		}
		
		//前回ランキング比較
		if (m_RankData.m_T_ARENA_RANK.m_PreRanking > 0)
		{
			// A negative difference means the ranking number dropped, so the player moved up:
			// ranking 5 after 8 gives -3, icon 0 and the text "3". A positive difference uses icon
			// 1, and zero keeps icon 2 with the number hidden.
			int preSub = m_RankData.m_T_ARENA_RANK.m_Ranking - m_RankData.m_T_ARENA_RANK.m_PreRanking;
			
			int iconIndex = 2;//default ---

			if (preSub < 0){
				iconIndex = 0;
				m_Text_PreSub.text = "" + (-preSub);
			}else if (preSub > 0){
				iconIndex = 1;
				m_Text_PreSub.text = "" + (preSub);
			}else{
				m_Text_PreSub.gameObject.SetActive(false);
			}
			
			
			m_Icon_PreSub.SetActive(true);
			m_Icon_PreSub.GetComponent<Image_Change>().ChangeIndex(iconIndex);
		}else{
			m_Icon_PreSub.SetActive(false);
		}
		
		m_Text_PlayerName.text = m_RankData.m_T_USER_PROFILE.m_DisplayName;//プレイヤー名

		m_Emblem.GetComponent<Menu_EmblemContent>().Setup(m_RankData.m_T_USER_PROFILE);

		if (!isLastSeason)
		{
			m_Text_WinPoint.text = "" + m_RankData.m_T_ARENA_RANK.m_Point;//勝ち数ポイント
		}
		else
		{
			m_Text_WinPoint.text = "" + m_RankData.m_T_ARENA_RANK.m_LastSeasonPoint;//勝ち数ポイント
		}
	}

	/* ----------------------------------------------------------------------------------------- */
	/* ------------------------------------ コールバック関数 ----------------------------------- */
	/* ----------------------------------------------------------------------------------------- */

	public void ClickProfile(){
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		Scene_MenuCube scene = SingletonSceneBase<Scene_MenuCube>.Instance;
		scene.PopProfileUserId(m_RankData.m_T_USER_PROFILE.m_UserID);
    }

	/// <summary>
	/// Redirects the pointer's drag target to the scroll view and sends it begin-drag, so a drag
	/// that starts on a row button still scrolls the list.
	/// </summary>
	public void ClickDrag(BaseEventData data){
		PointerEventData eventData = data as PointerEventData;
		eventData.pointerDrag = m_ScrollView;
		ExecuteEvents.Execute(eventData.pointerDrag, eventData, ExecuteEvents.beginDragHandler);
	}
}
