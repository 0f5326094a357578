/*
 * Builds the gacha banner list and runs its paged detail view. Awake shows the first canvas group
 * and hides the rest, then starts a list request once the app and asset bundles are ready. Update
 * polls that request, takes over its list, builds the banners and removes the mask. Banner clicks,
 * arrow clicks and flicks set m_Index and store a pending entry in m_TaskDetail, and the next
 * Update turns it into a popup inside a lazily created Menu_GachaDetailList. When m_ScrollMove is
 * non-zero, later frames slide the old popup out and the new one in over 0.3 seconds before the
 * mask is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// ================================================================================================================================ //

/** ガチャメニュー */
public class Menu_Gacha : Menu_CubeBase
{
	/** ガチャデータリスト */
	public List<GACHA_DETAIL> m_GachaDetailList = new List<GACHA_DETAIL>();

	// ------------------------------------------------

	private SERVER_TASK_GACHA_LIST m_TaskList;
	/// <summary>
	/// Pending entry to open, set through TaskDetailRequest by Click_Arrow or Click_Banner; the
	/// next Update with no list request outstanding consumes it and clears it back to null.
	/// </summary>
	private GACHA_DETAIL           m_TaskDetail;

	// 制御するキャンバス
	[SerializeField] private CanvasGroup[] m_CanvasGroup;

	/// <summary>
	/// Created on demand in Update under the scene's popup node. It is destroyed by Update once it
	/// is inactive and no canvas change runs, or by DeleteUpdateGacha or Click_Banner.
	/// </summary>
	private Menu_GachaDetailList m_DetailList;

	[SerializeField] private ScrollRect m_ScroallRect;
	/// <summary>
	/// Active while a list request, a detail open or a slide is in progress; CheckFlick ignores
	/// input while it is active.
	/// </summary>
	[SerializeField] private GameObject m_MaskBlock;

	[SerializeField] private Image m_Image_BG;

	/// <summary>
	/// Slide distance in local units for each step of m_ScrollMove, so one page shifts a popup by
	/// 5.4.
	/// </summary>
	private const float c_MoveHeight = 5.4f;
	/// <summary>
	/// Position in m_GachaDetailList of the gacha whose detail is shown; Click_Arrow wraps it, and
	/// Click_Banner leaves it at -1 when no ID matches.
	/// </summary>
	int               m_Index        = 0;

	// 開始時間制御
	StartTimeMonitoring m_StartTimeMonitoring = new StartTimeMonitoring();

	/// <summary>
	/// Set once UpdateGachaBatch has run on the first idle frame with the gacha tab selected, so
	/// that check does not repeat every frame.
	/// </summary>
	bool m_GachaTab = false;

	// ガチャ情報詳細表示
	private Menu_GachaPopupWindow m_GachaDetail;
	/// <summary>
	/// Previous popup during a slide; it is faded out and destroyed when the slide ends.
	/// </summary>
	private Menu_GachaPopupWindow m_GachaDetail_kill;
	/// <summary>
	/// Slide direction taken from Click_Arrow's dir; zero means no slide is running.
	/// </summary>
	private int                   m_ScrollMove;
	/// <summary>
	/// Time.time when the current slide started; -1 tells the next slide frame to record the start.
	/// </summary>
	private float                 m_ScrollTime;


	/// <summary>
	/// While masked the arrows are hidden; when unmasked they are shown according to m_Index and
	/// the list count.
	/// </summary>
	void SetMaskBlock(bool enable)
	{
		m_MaskBlock.SetActive(enable);
		if (m_DetailList != null)
		{
			m_DetailList.SetArrowDisp(enable, m_Index, m_GachaDetailList.Count);
		}
	}

	bool IsMaskBlock()
	{
		return m_MaskBlock.GetActive();
	}

	private void LoadRequest()
	{
		// With bundles not yet complete no request is made and m_TaskList stays null, so Update
		// skips the list branch.
		if (AssetBundleSystem.IsComplete())
		{
			m_TaskList = new SERVER_TASK_GACHA_LIST();
			m_TaskList.RequestGacha();

		}
	}

	private void Awake()
	{
		SetMaskBlock(true);

		// Slot 0 is the banner list, shown and clickable; every other slot starts hidden and
		// blocks no raycasts. Update later replaces slot 1 with the detail list's own CanvasGroup.
		for (int i = 0; i < m_CanvasGroup.Length; i++)
		{
			if (m_CanvasGroup[i] == null ) continue;
			if (i == 0)
			{
				m_CanvasGroup[i].gameObject.SetActive(true);
				m_CanvasGroup[i].alpha = 1;
				m_CanvasGroup[i].blocksRaycasts = true;
			}
			else
			{
				m_CanvasGroup[i].gameObject.SetActive(false);
				m_CanvasGroup[i].alpha = 0;
				m_CanvasGroup[i].blocksRaycasts = false;
			}
		}
		if (AppManager.IsSetup())
		{
			this.LoadRequest();
		}

	}


	/* override */

	public override void CurrentExec()
	{
		if (m_StartTimeMonitoring.Check())
		{
			MakeGachaBanner();
		}

	}

	private void Update()
	{
		// While no canvas change runs, a detail list that has been deactivated is destroyed along
		// with the popup reference, so the next open builds a fresh one.
		if (!GetComponent<CanvasGroupChange>().IsExec())
		{
			if (m_DetailList != null && !m_DetailList.gameObject.activeSelf)
			{
				Destroy(m_DetailList.gameObject);
				m_DetailList = null;
				m_GachaDetail = null;
			}
		}
		
		// Each frame handles exactly one of three states in order: a list request in flight, a
		// pending detail, or idle (slide animation or badge check).
		if (m_TaskList != null)
		{
			if (m_TaskList.IsStateOK() == true)
			{
				// Takes the request's list reference itself rather than a copy of its items.
				m_GachaDetailList = m_TaskList.m_GachaDetailList;

				MakeGachaBanner();

				m_TaskList = null;

				SetMaskBlock(false);
			}
		}
		else if (m_TaskDetail != null)
		{
			if (m_DetailList == null)
			{
				// 詳細ウィンドウ作成
				m_DetailList = Menu_GachaDetailList.Create(SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode(), m_Index, m_GachaDetailList.Count);
				m_DetailList.Setup(this);
				m_DetailList.gameObject.SetActive(false);
				// Slot 1 now points at the detail list so later canvas changes fade between the
				// banners and this panel.
				m_CanvasGroup[1] = m_DetailList.GetComponent<CanvasGroup>();
			}
			m_DetailList.SetPageIndex(m_Index);

			// 遷移の適正化
			if (m_CanvasGroup[1].gameObject.GetActive() == false)
			{

				// The change is only started when the detail panel is hidden, so paging inside an
				// open panel does not replay it.
				GetComponent<CanvasGroupChange>().ChangeStart(m_CanvasGroup[0], m_CanvasGroup[1]);
			}

			// With no earlier popup there is nothing to slide and the mask is cleared now.
			// Otherwise the old popup is kept for the slide and the mask stays until the slide
			// ends.
			if (m_GachaDetail == null)
			{
				SetMaskBlock(false);
			}
			else
			{
				m_GachaDetail_kill = m_GachaDetail;
			}

			m_GachaDetail = Menu_GachaPopupWindow.Create(m_DetailList.m_Node_Detail, this, m_TaskDetail);

			// Initial offset, e.g. m_ScrollMove 1 gives y 5.4. The slide frames then set the
			// position on x, and with no slide it sits at the origin.
			m_GachaDetail.transform.localPosition = new Vector3(0, m_ScrollMove * Menu_Gacha.c_MoveHeight, 0);

			if( m_GachaDetail_kill != null )
			{
				// The new popup is drawn behind the old one and starts transparent, so the old one
				// stays visible until the slide fades it.
				m_GachaDetail.transform.SetAsFirstSibling();
				m_GachaDetail.GetComponent<CanvasGroup>().alpha = 0;
			}

			// -1 so the first idle frame of the slide records its start time.
			m_ScrollTime = -1;
			// 詳細要求終了
			m_TaskDetail = null;
		}
		else
		{
			if( m_ScrollMove != 0 )
			{
				if( m_ScrollTime < 0 )
				{
					m_ScrollTime = Time.time;
				}
				// Linear progress over 0.3 seconds, e.g. 0.15 s elapsed gives 0.5, later eased
				// through Util.easeInOutQuad.
				float interp = ( Time.time - m_ScrollTime) / 0.3f;
				if (interp >= 1)
				{
					m_GachaDetail.transform.localPosition = Vector3.zero;
					if (m_GachaDetail_kill != null)
					{
						Destroy(m_GachaDetail_kill.gameObject);
						m_GachaDetail_kill = null;
					}
					m_GachaDetail.GetComponent<CanvasGroup>().alpha = 1;
					SetMaskBlock(false);

					m_ScrollMove = 0;

				}
				else
				{
					// With eased value e, the old popup sits at x = dir·5.4·e and the new one at
					// dir·5.4·(e−1). For dir 1 and e 0.5 that is 2.7 and −2.7, and at the end 5.4
					// and 0.
					Vector3 vec = new Vector3(m_ScrollMove * Menu_Gacha.c_MoveHeight, 0, 0);
					interp = Util.easeInOutQuad(interp, 0, 1, 1);
					vec.x *= interp;
					if (m_GachaDetail_kill != null)
					{
						m_GachaDetail_kill.transform.localPosition = vec;
						m_GachaDetail_kill.GetComponent<CanvasGroup>().alpha = 1-interp;

					}
					vec.x -= m_ScrollMove * Menu_Gacha.c_MoveHeight;
					m_GachaDetail.transform.localPosition = vec;
					m_GachaDetail.GetComponent<CanvasGroup>().alpha = interp;

				}
			}
			else
			{
				// Runs the badge refresh once, on the first frame the scene step is running with
				// the gacha tab selected.
				if( SingletonSceneBase<Scene_MenuCube>.Instance.IsStepExec())
				{
					if (m_GachaTab == false)
					{
						if (SingletonSceneBase<Scene_MenuCube>.Instance.IsMenuTab(Scene_MenuCube.eMenu.GACHA))
						{
							UpdateGachaBatch();
							m_GachaTab = true;
						}

					}
				}
				
			}

		}
	}

	/// <summary>
	/// Orders entries by m_Sort descending, then by m_GachaID descending. For sorts 5 and 3, ret is
	/// 3−5 = −2, so the entry with 5 comes first.
	/// </summary>
	int SortExec(GACHA_DETAIL a, GACHA_DETAIL b)
	{
		int ret = 0;

		if (ret == 0)
		{
			ret = (b.m_GachaData.m_M_GACHA.m_Sort - a.m_GachaData.m_M_GACHA.m_Sort);
		}

		if (ret == 0)
		{
			ret = (b.m_GachaData.m_M_GACHA.m_GachaID - a.m_GachaData.m_M_GACHA.m_GachaID);
		}

		return ret;
	}

	/// <summary>
	/// Acts only when the data belongs to the entry at m_Index, which must be a valid position. It
	/// stores the data, lets every banner refresh itself (each filters by ID) and recomputes the
	/// badge.
	/// </summary>
	public void CheckUpdateGacha(GACHA_DATA gachaData)
	{
		if( gachaData != null )
		{
			if (m_GachaDetailList[m_Index].m_GachaData.m_M_GACHA.m_GachaID == gachaData.m_M_GACHA.m_GachaID )
			{
				m_GachaDetailList[m_Index].m_GachaData = gachaData;
				foreach (RectTransform obj in m_ScroallRect.content )
				{
					Menu_GachaContent content = obj.GetComponent<Menu_GachaContent>();
					if( content != null  )
					{
						content.CheckUpdateGacha(m_GachaDetailList[m_Index]);
					}
				}
				UpdateGachaBatch();
			}
		}
	}

	public void DeleteUpdateGacha(GACHA_DATA gachaData)
	{
		if (gachaData != null)
		{
			if (m_GachaDetailList[m_Index].m_GachaData.m_M_GACHA.m_GachaID == gachaData.m_M_GACHA.m_GachaID)
			{
				m_GachaDetailList[m_Index].m_GachaData = gachaData;

				// The banner list is shown at once and the detail list destroyed, with no canvas
				// change. The matching banner then plays its delete animation, whose callback
				// rebuilds all banners.
				m_CanvasGroup[0].gameObject.SetActive(true);
				m_CanvasGroup[0].alpha = 1;
				m_CanvasGroup[0].blocksRaycasts = true;

				Destroy(m_DetailList.gameObject);
				m_DetailList = null;
				m_GachaDetail = null;

				foreach (RectTransform obj in m_ScroallRect.content)
				{
					Menu_GachaContent content = obj.GetComponent<Menu_GachaContent>();

					if (content != null)
					{
						if (content.IsCheckGacha(m_GachaDetailList[m_Index]) )
						{
							content.DeleteUpdateGacha(m_GachaDetailList[m_Index],()=>{ MakeGachaBanner(); });
							break;
						}

					}
				}
			}
		}
	}
	/** ガチャバナーを作る */
	private void MakeGachaBanner()
	{
		// 要素消去
		Util.GameObjectChildDestroy(m_ScroallRect.content.gameObject);

		// ガチャ数が２以上か
		m_StartTimeMonitoring.Reset();
		// Counts the displayable gachas. Hidden ones feed their start times to
		// m_StartTimeMonitoring, so CurrentExec rebuilds the banners when its Check succeeds.
		int count = 0;
		foreach (GACHA_DETAIL gacha in m_GachaDetailList)
		{
			if (gacha.IsDisp() == false)
			{
				m_StartTimeMonitoring.Collection(gacha.m_GachaData.m_M_GACHA.m_StartDatetime);
			}
			else {
				count++;
			}
		}
		int sprite_size = 1;
		// Two or fewer shown banners use the large size 2, more use size 1; e.g. three shown
		// gachas give size 1.
		if (count <= 2 ) sprite_size = 2;

		Vector2 sizeDelta = m_ScroallRect.content.GetComponent<RectTransform>().sizeDelta;
		// Heights are tracked in RectTransform units divided by 100, starting from a 0.2 top
		// margin.
		sizeDelta.y = 20f * 0.01f;

		foreach (GACHA_DETAIL gacha in m_GachaDetailList)
		{
			if (gacha.IsDisp() == true)
			{

				if (gacha.IsDisp() == true)
				{
					GameObject obj = AppManager.Resource.Scene_Prefab("Menu_GachaContent");
					Util.SetParentAndLayer(obj, m_ScroallRect.content.gameObject);
					obj.GetComponent<Menu_GachaContent>().Setup(this, gacha, sprite_size);

					// Each banner is placed at the running height, which then grows by its
					// height/100 plus a 0.1 gap. For a 768-high banner the first sits at −0.2 and
					// the next at −7.98.
					obj.transform.localPosition = new Vector3(0, -sizeDelta.y, 0);
					sizeDelta.y += obj.GetComponent<RectTransform>().sizeDelta.y / 100f ;
					sizeDelta.y += 0.1f;
				}
			}
		}

		//基準となる枠のサイズ -  縦スライダーの表示数によって位置を調整
		Vector2 baseSliderArea = m_ScroallRect.GetComponent<RectTransform>().sizeDelta;
		// When the content is shorter than the viewport, every banner moves down by half the gap
		// to center the column. A 1000-high viewport (10) and 7.98 of content shift each banner by
		// 1.01.
		if ( ( baseSliderArea.y / 100f ) > sizeDelta.y  )
		{
			float shiftY = ( baseSliderArea.y / 100f ) - sizeDelta.y;
			foreach (RectTransform obj in m_ScroallRect.content)
			{
				Vector3 pos = obj.localPosition;
				pos.y -= shiftY/2f;
				obj.localPosition = pos;
			}
		}

		m_ScroallRect.content.GetComponent<RectTransform>().sizeDelta = sizeDelta;

		m_ScroallRect.verticalNormalizedPosition = 1;
		m_ScroallRect.enabled = false;
		m_ScroallRect.enabled = true;

		UpdateGachaBatch();
	}

	private void UpdateGachaBatch()
	{
		// The shop badge shows only when some displayable gacha is new and the tutorial flag is
		// exactly 0 or 100.
		bool new_ = false;
		foreach (GACHA_DETAIL gacha in m_GachaDetailList)
		{
			if (gacha.IsDisp() && gacha.IsNew())
			{
				new_ = true;
				break;
			}
		}

		int tutorialFlag = AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;


		bool enable = tutorialFlag != 100 && tutorialFlag != 0;
		SingletonSceneBase<Scene_MenuCube>.Instance.TagFind_SetActive("BATCH_SHOP_GACHA", !enable && new_);
	}

	// 詳細内容取得
	private GACHA_DETAIL TaskDetailRequest(int index)
	{
		// Reads the entry at m_Index. If it is new, it clears the flag, sends a detail request for
		// its gacha ID and refreshes the badge; the entry is returned in both cases for Update to
		// open.
		GACHA_DETAIL gachaDetail = m_GachaDetailList[m_Index];

		if (gachaDetail.IsNew())
		{
			gachaDetail.offNew();
			SERVER_TASK_GACHA_DETAIL serveRequest = new SERVER_TASK_GACHA_DETAIL();
			serveRequest.RequestID(gachaDetail.m_GachaData.m_M_GACHA.m_GachaID);
			UpdateGachaBatch();
		}


		return gachaDetail;
	}

	// バナーガチャ詳細画面の矢印クリック
	public void Click_Arrow(int dir) {

		// Ignored while a detail is pending. The index moves opposite to dir and wraps: dir 1 at
		// index 0 goes to Count−1, and dir −1 at Count−1 goes to 0.
		if (m_TaskDetail == null)
		{
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			m_ScrollMove = dir;
			m_Index -= m_ScrollMove;
			if (m_Index < 0)
			{
				m_Index = m_GachaDetailList.Count - 1;
			}
			else if (m_GachaDetailList.Count <= m_Index)
			{
				m_Index = 0;
			}
			SetMaskBlock(true);
			m_TaskDetail = TaskDetailRequest(m_Index);
		}
	}

	// 詳細画面下のフリック判定
	public void CheckFlick()
	{
		if (IsMaskBlock() == false)
		{
			if (m_DetailList != null && m_DetailList.m_Node_Arrow.GetActive() == true)
			{
				// Input is refreshed before the flick is read.
				AppManager.Input.Update();

				switch (AppManager.Input.GetFlick())
				{
					case AppInput.eDirection.LEFT:
						{
							// A left flick needs child 1, shown unless at the last index, and
							// moves the index up by one. A right flick needs child 0, shown unless
							// at index 0, and moves it down by one.
							if (m_DetailList.m_Node_Arrow.transform.GetChild(1).gameObject.GetActive() == true)
							{
								Click_Arrow(-1);
							}
						}
						break;

					case AppInput.eDirection.RIGHT:
						{
							if (m_DetailList.m_Node_Arrow.transform.GetChild(0).gameObject.GetActive() == true)
							{
								Click_Arrow(1);
							}
						}
						break;
				}
			}
		}
	}

	// バナーガチャ詳細画面の戻るクリック
	public void Click_DetailReturn()
	{
		AppManager.Audio.PlaySE(eResSE.SE_CLICK);

		// Fades from the detail list back to the banners; Update destroys the list once it is
		// inactive.
		GetComponent<CanvasGroupChange>().ChangeStart(m_DetailList.GetComponent<CanvasGroup>(), m_CanvasGroup[0]);
	}
	
	// ガチャバナークリック - 詳細表示
	public void Click_Banner(GACHA_DETAIL gachaDetail)
	{
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

		int gachaID = gachaDetail.m_GachaData.m_M_GACHA.m_GachaID;
		m_Index = m_GachaDetailList.FindIndex(x => x.m_GachaData.m_M_GACHA.m_GachaID == gachaID);

		// When the popup for this same gacha already exists, only the hidden panel is shown again
		// and no new request is made.
		if (m_CanvasGroup[1] != null
			&& m_GachaDetail != null && m_GachaDetail.GetGachaData().m_M_GACHA.m_GachaID == gachaID)
		{
			if (m_CanvasGroup[1].gameObject.GetActive() == false)
			{
				GetComponent<CanvasGroupChange>().ChangeStart(m_CanvasGroup[0], m_CanvasGroup[1]);
			}
			return;
		}

		if (m_Index != -1)
		{
			// Without a CanvasGroup in slot 1, the whole detail list is discarded. Otherwise only
			// the old popup goes, so Update builds the new one without a slide, as m_ScrollMove is
			// zero.
			if (m_DetailList != null && m_CanvasGroup[1] == null)
			{
				Destroy(m_DetailList.gameObject);
				m_DetailList = null;
				m_GachaDetail = null;

			}
			else if (m_GachaDetail != null)
			{
				Destroy(m_GachaDetail.gameObject);
				m_GachaDetail = null;
			}
			SetMaskBlock(true);
			m_TaskDetail = TaskDetailRequest(m_Index);
		}
	}
}
