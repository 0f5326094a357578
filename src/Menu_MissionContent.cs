/*
 * Builds one row of the mission list from a QUEST_DATA and the window that owns it. Setup reads
 * the player's progress and current step, checks that the quest's per-step arrays line up, and
 * picks the reward, message, progress bar and button state for that step. Because the list window
 * reuses these rows while scrolling, Setup resets every field and redraws the whole row each time
 * it is called. The row's buttons send claims and jumps back to Menu_MissionListWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_MissionContent : MonoBehaviour
{
	Menu_MissionListWindow m_MenuMissionWindow ;
	[SerializeField] Image m_WinPlate ;
	[SerializeField] Image m_RaycastTarget ;
	[SerializeField] GameObject[] m_ItemNodes ;
	[SerializeField] Text m_Text_Message ;
	[SerializeField] Text m_Text_Progress ;
	[SerializeField] Image m_Image_Progress ;
	[SerializeField] GameObject m_Node_Stepup ;
	[SerializeField] GameObject m_Node_Get ;
	[SerializeField] GameObject m_Node_Go ;
	[SerializeField] GameObject m_Node_Info ;

	/// <summary>
	/// The quest bound by the most recent Setup call; the button handlers read it.
	/// </summary>
	QUEST_DATA	m_QuestData ;
	/// <summary>
	/// Player progress toward the current step's target, from m_T_BLOCK.
	/// </summary>
	int			m_Value = 0 ;
	/// <summary>
	/// Index of the current step in the quest's per-step arrays.
	/// </summary>
	int			m_Step = 0 ;
	/// <summary>
	/// Set when the step index has run past the last step.
	/// </summary>
	bool		m_Clear = false ;

	/// <summary>
	/// Called again each time the row is reused for another quest, so every field is reset first.
	/// </summary>
	public void Setup( Menu_MissionListWindow menuMission , QUEST_DATA questData )
	{
		m_Value = 0 ;
		m_Step = 0 ;
		m_Clear = false ;
		m_MenuMissionWindow = menuMission ;
		m_QuestData = questData ;
		// With no m_T_BLOCK, progress and step stay at 0, so the first step is shown with no
		// progress.
		if( m_QuestData.m_T_BLOCK != null )
		{
			m_Value = m_QuestData.m_T_BLOCK.m_Value ;
			m_Step = m_QuestData.m_T_BLOCK.m_Step ;
		}

		// The target, reward type, reward ID and reward count arrays are read at the same step
		// index, so they must all have the same length.
		if( m_QuestData.m_M_QUEST.m_TypeNumArray.Length != m_QuestData.m_M_QUEST.m_ApplyTypeArray.Length
		|| m_QuestData.m_M_QUEST.m_TypeNumArray.Length != m_QuestData.m_M_QUEST.m_ApplyIDArray.Length
		|| m_QuestData.m_M_QUEST.m_TypeNumArray.Length != m_QuestData.m_M_QUEST.m_ApplyNumArray.Length )
		{
			m_Text_Message.text = "error " + m_QuestData.m_M_QUEST.m_QuestID.ToString() ;
			m_Text_Progress.text = "----" ;
			Debug.LogError( "error QUEST_ID " + m_QuestData.m_M_QUEST.m_QuestID.ToString() );
			m_ItemNodes[0].SetActive( false ) ;
			m_ItemNodes[1].SetActive( false ) ;

			return ;
		}
		// Example: with three steps and m_Step 3, the quest counts as cleared and step 2 is
		// displayed.
		if( m_QuestData.m_M_QUEST.m_TypeNumArray.Length <= m_Step )
		{
			m_Clear = true ;
			m_Step = m_QuestData.m_M_QUEST.m_TypeNumArray.Length - 1 ;
		}

		eApplyType applyType = m_QuestData.m_M_QUEST.m_ApplyTypeArray[m_Step] ;
		int	applyID = m_QuestData.m_M_QUEST.m_ApplyIDArray[m_Step] ;
		int	applyNum = m_QuestData.m_M_QUEST.m_ApplyNumArray[m_Step] ;

		// A single reward uses item node 0; a GROUP_SET reward uses node 1, which can show two
		// rewards.
		if( applyType != eApplyType.GROUP_SET )
		{
			m_ItemNodes[0].SetActive( true ) ;
			m_ItemNodes[1].SetActive( false ) ;

			SetIcon( m_ItemNodes[0].transform.Find("Menu_IconCommon").GetComponent<Menu_IconCommon>() , m_ItemNodes[0].transform.Find("item_num").GetComponent<Text>() , applyType , applyID , applyNum ) ;
		}
		else
		{
			m_ItemNodes[0].SetActive( false ) ;
			m_ItemNodes[1].SetActive( true ) ;

			// Counts matches, giving 1-based slot names such as "01/Menu_IconCommon" and
			// "item2_num/num01".
			int i = 0 ;
			// The reward list comes from the window's list response, so it must be loaded before
			// rows are set up.
			foreach( var reward in m_MenuMissionWindow.GetRewardList() )
			{
				if( reward.m_GroupID == applyID )
				{
					i++ ;
					// The count is multiplied by the step's amount: a group entry of 5 with
					// applyNum 2 shows "x10".
					SetIcon( m_ItemNodes[1].transform.Find(string.Format("{0:D2}/Menu_IconCommon",i)).GetComponent<Menu_IconCommon>() , m_ItemNodes[1].transform.Find(string.Format("item2_num/num{0:D2}",i)).GetComponent<Text>() , reward.m_ApplyType , reward.m_ApplyID , reward.m_ApplyNum * applyNum ) ;
					// Only two slots exist, so further matching rewards are skipped.
					if( 2 <= i )
					{
						break ;
					}
				}
			}
		}

		string message = m_QuestData.m_M_QUEST.GetMessage() ;

		// プレースホルダー置換
		if (message.IndexOf("{ARENA_RANK}") != -1)
		{
			// The placeholder is replaced with the name of the arena entry whose ID is the step
			// target.
			message = message.Replace("{ARENA_RANK}", M_ARENA_BATTLE_LIST.Instance.FindID(m_QuestData.m_M_QUEST.m_TypeNumArray[m_Step]).GetName());
		}
		else 
		{
		// Otherwise the step target is inserted as format argument {0}.
		message = string.Format( message , m_QuestData.m_M_QUEST.m_TypeNumArray[m_Step] ) ;
		}
		m_Text_Message.text = message ;
		// Example: progress 7 against a target of 10 shows "7/10".
		m_Text_Progress.text = m_Value.ToString() + "/" + m_QuestData.m_M_QUEST.m_TypeNumArray[m_Step].ToString() ;

		// The Go button is enabled only when the quest has a jump destination.
		if( string.IsNullOrEmpty(m_QuestData.m_M_QUEST.m_JumpStr) )
		{
			Util.SetBtnEnable( m_Node_Go , false ) ;
		}
		else
		{
			Util.SetBtnEnable( m_Node_Go , true ) ;
		}

		// Example: 12/10 gives 1.2, which is clamped to 1.0 so the bar fills exactly.
		float rate = (float)m_Value / (float)m_QuestData.m_M_QUEST.m_TypeNumArray[m_Step] ;
		if( rate > 1.0f )
		{
			rate = 1.0f ;
		}
		m_Image_Progress.fillAmount = rate ;

		// Three states: claimable (target reached), in progress, or cleared; each shows a
		// different set of buttons.
		if( !m_Clear )
		{
			// Only a claimable row takes raycasts and uses plate image 1.
			if( m_QuestData.m_M_QUEST.m_TypeNumArray[m_Step] <= m_Value )
			{
				// できるよ
				m_RaycastTarget.raycastTarget = true ;
				m_WinPlate.GetComponent<Image_Change>().ChangeIndex( 1 ) ;
				m_Node_Stepup.SetActive(false) ;
				m_Node_Get.SetActive(true) ;
				m_Node_Go.SetActive(false) ;
			}
			else
			{
				// できないよ
				m_RaycastTarget.raycastTarget = false ;
				m_WinPlate.GetComponent<Image_Change>().ChangeIndex( 0 ) ;
				m_Node_Stepup.SetActive(true) ;
				m_Node_Get.SetActive(false) ;
				m_Node_Go.SetActive(true) ;
			}
		}
		else
		{
			// クリアしたよ
			m_RaycastTarget.raycastTarget = false ;
			m_WinPlate.GetComponent<Image_Change>().ChangeIndex( 0 ) ;
			m_Node_Stepup.SetActive(false) ;
			m_Node_Get.SetActive(false) ;
			m_Node_Go.SetActive(false) ;
		}

		// 終了日制限(ランダム)、永続のタイプ
		if( !string.IsNullOrEmpty( m_QuestData.m_M_QUEST.m_EndDatetime ) )
		{
			// A quest with an end time shows its remaining-time text in child 1 of the info node.
			m_Node_Info.SetActive(true) ;
			m_Node_Info.transform.GetChild(0).gameObject.SetActive( false ) ;
			m_Node_Info.transform.GetChild(1).gameObject.SetActive( true ) ;
			m_Node_Info.transform.GetChild(1).GetComponent<Text>().text = AppDateTime.GetRemainStringPack_FromString( "timeCom_Title_DeadLine" , m_QuestData.m_M_QUEST.m_EndDatetime , "" ) ;
		}
		else if( m_QuestData.m_M_QUEST.m_QuestID < 10000 ) // 永続
		{
			// Without an end time, IDs below 10000 show child 0 of the info node; any other quest
			// hides the node.
			m_Node_Info.SetActive(true) ;
			m_Node_Info.transform.GetChild(0).gameObject.SetActive( true ) ;
			m_Node_Info.transform.GetChild(1).gameObject.SetActive( false ) ;
		}
		else
		{
			m_Node_Info.SetActive(false) ;
		}
	}

	// アイコン設定
	void SetIcon( Menu_IconCommon iconCommon , Text numText , eApplyType applyType , int applyID , int applyNum )
	{
		// The icon is set from the reward type and ID; the text shows the count as "x" plus the
		// number.
		iconCommon.Setup_ApplyType( applyType , applyID ) ;

		numText.text = "x" + applyNum.ToString() ;
	}


	void Awake()
	{
	}

	// 受け取りボタン押し
	public void ClickSetup()
	{
		// The claim request and its pending state are owned by the window; see QuestSetpup.
		m_MenuMissionWindow.QuestSetpup( m_QuestData ) ;
		AppManager.Audio.PlaySE( eResSE.SE_OK ) ;
	}

	// Goボタン押し
	public void Click_GoJump()
	{
		if( !string.IsNullOrEmpty(m_QuestData.m_M_QUEST.m_JumpStr) )
		{
			// Queues the jump in the menu scene, then closes the list with eResSE.SE_NUM and plays
			// the select sound separately.
			Scene_MenuCube.Instance.Queue_GoJump( m_QuestData.m_M_QUEST.m_JumpStr ) ;
			m_MenuMissionWindow.AnimClose( eResSE.SE_NUM ) ;
			AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE ) ;
		}
	}
}
