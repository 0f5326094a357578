/*
 * Filter popup for the competition list that edits a bit mask and writes it back on OK.
 * SetupPlayerNumButton clones the member-count button template once per entry, then rebuilds
 * m_GameObjectList from the filter node's children followed by the cloned buttons, labelling each
 * with its player count. Open copies the list window's current FilterFlag into m_FilterFlag,
 * replays the open animation and redraws. The click handlers change only that local copy; Click_Ok
 * alone stores it back and refreshes the list, so closing without OK drops the edits.
 * SetupFilterButton maps list position i to bit i + 1 and also lights the all and none buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//オフィシャル　大会　フィルター
public class Menu_CompetitionsPop_Filter : MonoBehaviour
{
	[SerializeField]
	private PresetAnimWindow m_PresetAnimWindow;

	[SerializeField]
	private Color m_OnTextColor;

	[SerializeField]
	private Color m_OffTextColor;

	//試合メンバー数
	[SerializeField]
	private GameObject m_FilterNode;

	//最大・最小　フィルタボタン
	[SerializeField]
	private GameObject m_Btn_All;
	[SerializeField]
	private GameObject m_Btn_Off;

	//試合メンバー数　フィルタボタン
	[SerializeField]
	private GameObject m_MemberButton;

	[SerializeField]
	private ScrollRect m_ScrollRect;

	List<GameObject>	m_GameObjectList = new List<GameObject>();
	private uint		m_FilterFlag;
	private Menu_GameCompetitions_window m_Competitions;//大会一覧ウィンドウ


	[Serializable]
	public class DemoCallback : UnityEvent<int> { }
	[SerializeField]
	private DemoCallback m_events = new DemoCallback();

	//試合メンバー数　フィルタボタン作成
	public void SetupPlayerNumButton( int[] playerNumArray ){
		// The labelling loop below starts at this parent's child 1 and pairs each later child with
		// playerNumArray in order.
		Transform parent = m_MemberButton.transform.parent;

		for(int i = 0; i < playerNumArray.Length; i++){

			GameObject prefab = Util.CreateInstance(m_MemberButton);
			prefab.SetActive(true);

			EventTrigger trigger = prefab.transform.GetChild(0).gameObject.AddComponent<EventTrigger>();

			// Each clone toggles bit i + 3; index is a fresh local on each pass, so every lambda
			// captures its own value rather than the shared loop variable.
			int index = i + 3;

			EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
			entry.callback.AddListener((x) => Click_Fliter(index));
			trigger.triggers.Add(entry);

			prefab.transform.SetParent(parent);
			// SetParent with one argument keeps the world transform, so the local scale is set
			// back to the template's afterwards.
			prefab.transform.localScale = m_MemberButton.transform.localScale;
		}

		// The list is rebuilt from scratch on each call, filter-node children first, so the
		// player-count buttons take the positions, and thus the bits, that follow them.
		m_GameObjectList.Clear();
		for(int i = 0; i < m_FilterNode.transform.childCount; i++){
			m_GameObjectList.Add(m_FilterNode.transform.GetChild(i).gameObject);
		}

		int numIndex = 0;

		for(int i = 1; i < parent.childCount; i++){
			Transform numChild = parent.transform.GetChild(i);
			Util.GetComponentFirst<Text>(numChild.gameObject).text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesUserGame_Userlimit_u"), playerNumArray[numIndex]);
			
			m_GameObjectList.Add(numChild.gameObject);

			numIndex++;
		}
	}

	//============================================================
	/// <summary>
	/// 開く
	/// </summary>
	//============================================================
	public void Open(Menu_GameCompetitions_window compe)
	{
		m_Competitions = compe;
		// This is a working copy; the list window's flag changes only in Click_Ok.
		m_FilterFlag = m_Competitions.FilterFlag;

		gameObject.SetActive(true);

		m_PresetAnimWindow.SetRoot(gameObject);
		m_PresetAnimWindow.ReStart();

		SetupFilterButton();
		
		//毎回スクロールバーを一番上に戻す
		m_ScrollRect.verticalNormalizedPosition = 1;
	}


	//============================================================
	/// <summary>
	/// 決定ボタンを押した時の処理
	/// </summary>
	//============================================================
	public void Click_Ok()
	{
		m_Competitions.FilterFlag = m_FilterFlag;
		m_Competitions.EventRecommendUpdateList();

		Click_Close();
	}

	//============================================================
	/// <summary>閉じる</summary>
	//============================================================
	public void Click_Close()
	{	
		m_PresetAnimWindow.ActiveClose(eResSE.SE_WIN_CLOSE);
	}

	//============================================================
	/// <summary>フィルタボタンとフィルタフラグと紐づける（すべて）</summary>
	//============================================================
	public void Click_Fliter_All()
	{
		m_FilterFlag = 0;
		// Sets bits 1..m_GameObjectList.Count, matching the buttons, which read bits from 1 upward.
		for(int i = 1; i <= m_GameObjectList.Count; i++){
			m_FilterFlag |= ((uint)1 << i);
		}
		SetupFilterButton();
	}

	//============================================================
	/// <summary>フィルタボタンとフィルタフラグと紐づける（すべてオフ）</summary>
	//============================================================
	public void Click_Fliter_Off()
	{
		m_FilterFlag = 0;
		SetupFilterButton();
	}
	//============================================================
	/// <summary>フィルタボタンとフィルタフラグと紐づける</summary>
	//============================================================
	public void Click_Fliter( int index )
	{
        // Toggles one bit; e.g. index 4 clears a flag of 16 to 0, or sets a flag of 0 to 16.
        uint chkFlag = (uint)(1 << index);
		if((m_FilterFlag & chkFlag) != 0){
			m_FilterFlag &= ~chkFlag;
		}
		else{
			m_FilterFlag |= chkFlag;
		}
		SetupFilterButton();
	}
	
	//============================================================
	/// <summary>フィルタボタンをセットアップ</summary>
	//============================================================
	void SetupFilterButton()
	{
        uint chkFlag = m_FilterFlag;
		// With no entries both flags stay true, so the all and the none buttons are both lit.
		bool chkAllOff = true;
        bool chkAllOn = true;
		int bit = 1;

		for(int i = 0; i < m_GameObjectList.Count; i++){
			GameObject obj = m_GameObjectList[i];
			Image_Change imageChange = Util.GetComponentFirst<Image_Change>(obj);
			// An entry without Image_Change is skipped before bit++, so it uses no bit and the
			// next entry takes that bit.
			if(imageChange == null) continue;
			
			if((chkFlag & (uint)(1 << bit)) == 0){
				imageChange.ChangeIndex(0);
				Util.GetComponentFirst<Text>(obj).color = m_OffTextColor;
                chkAllOn = false;
			}
			else{
				imageChange.ChangeIndex(1);
				Util.GetComponentFirst<Text>(obj).color = m_OnTextColor;
                chkAllOff = false;
			}
			bit++;
		}

        //もし　全部がオンに変化してる
        if (m_Btn_All.GetComponent<Image_Change>() != null)
        {
            if (!chkAllOn)
            {
                m_Btn_All.GetComponent<Image_Change>().ChangeIndex(0);
                m_Btn_All.transform.GetChild(0).GetComponent<Text>().color = m_OffTextColor;
            }
            else
            {
                m_Btn_All.GetComponent<Image_Change>().ChangeIndex(1);
                m_Btn_All.transform.GetChild(0).GetComponent<Text>().color = m_OnTextColor;
            }
        }

        //もし　全部がオフに変化してる
        if (m_Btn_Off.GetComponent<Image_Change>() != null)
        {
            if (!chkAllOff)
            {
                m_Btn_Off.GetComponent<Image_Change>().ChangeIndex(0);
                m_Btn_Off.transform.GetChild(0).GetComponent<Text>().color = m_OffTextColor;
            }
            else
            {
                m_Btn_Off.GetComponent<Image_Change>().ChangeIndex(1);
                m_Btn_Off.transform.GetChild(0).GetComponent<Text>().color = m_OnTextColor;
            }
        }
    }
}
