/*
 * Shows a list of rewards one entry at a time. Update drives it each frame through the step
 * machine in SetupContentList. SetupList must run first: it sends the scene's popup node to
 * m_ItemNode, merges energy items into one stamina entry, adds item 500 entries for duplicate
 * units, and picks a layout whose slot count caps how many rewards show. SetupContentCreate fills
 * the next slot, and a new unit first plays a Menu_GachaUnit popup. ClickOk speeds this up, and
 * once every entry is shown, EndClose restores the saved popup node and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class Battle_ResultRewardWindow : Battle_ResultBaseWindow
{
	[SerializeField] private Text m_LogoText = null;
	[SerializeField] private GameObject m_ItemNode = null;
	[SerializeField] private GameObject m_ContentTemplate = null;
	[SerializeField] private GameObject m_TextOver = null;
	[SerializeField] private Image m_TapImage = null;

	private GameObject m_ListNode = null;
	private GameObject m_BackNode = null;

	private float m_DelayWait = 0.0f;
	private bool m_IsTap = false;

	private bool m_RewardEnd = false;
	private int m_RewardStep = 0;
	private int m_RewardCount = 0;
	private int m_RewardMax = 0;

	private List<M_REWARD_APPLY> m_RewardList = null;

	private Menu_GachaUnit m_PopUnit = null;
	private Battle_ResultRewardContent m_LastContent = null;

	public void SetupAll(List<M_REWARD_APPLY> _rewardList, string logoLabel = "mesBattle_Rewards_Title")
	{
		SetupWindow(logoLabel);
		SetupList(_rewardList);
	}

	public void SetupWindow(string logoLabel = "mesBattle_Rewards_Title")
	{
        m_LogoText.text = M_MESSAGE_MULTI_DICT.GetText(logoLabel);
		// SetupList turns the overflow notice back on only when rewards outnumber slots. The
		// template stays hidden, and each clone is activated in SetupContentCreate.
		m_TextOver.SetActive(false);
		m_ContentTemplate.SetActive(false);
	}

	public void SetupList(List<M_REWARD_APPLY> _rewardList)
	{
		// The current popup node is saved so EndClose can restore it; if neither scene exists,
		// m_BackNode stays null.
		if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
		{
			m_BackNode = SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode();
			SingletonSceneBase<Scene_MenuCube>.Instance.SetPopupNode(m_ItemNode);
		}
		else if (SingletonSceneBase<Scene_Battle>.IsInstance())
		{
			m_BackNode = SingletonSceneBase<Scene_Battle>.Instance.GetPopupNode();
			SingletonSceneBase<Scene_Battle>.Instance.SetPopupNode(m_ItemNode);
		}

		// まとめる
		m_RewardList = new List<M_REWARD_APPLY>();
		// Empty input ends at once: m_ListNode stays null, the step machine does nothing, and the
		// first ClickOk reaches EndClose.
		if (_rewardList.Count == 0) {
			m_RewardEnd = true;
			return;
		}
		// One synthetic item 100 entry sums every energy item, while ID 120 sets its remainStop
		// instead. For example, energy rewards of 3 and 5 give one entry with m_ApplyNum 8.
		M_REWARD_APPLY stamina_reward = new M_REWARD_APPLY();
		stamina_reward.m_ApplyType = eApplyType.ITEM;
		stamina_reward.m_ApplyID = 100;	// とりあえずスタミナ固定
		stamina_reward.m_BindData = new M_BIND_DATA();
		stamina_reward.m_BindData.m_M_ITEM = M_ITEM_DICT.Instance.Find(stamina_reward.m_ApplyID);
        // 集計
		foreach (M_REWARD_APPLY rewardObject in _rewardList) {
			if (rewardObject.m_ApplyType == eApplyType.ITEM) {
				if (M_ITEM.IsEnergyPay(rewardObject.m_ApplyID)) {
					// エナジーはスタミナに足す
					stamina_reward.m_ApplyNum += rewardObject.m_ApplyNum;
				} else if (rewardObject.m_ApplyID == 120) {
					stamina_reward.remainStop = rewardObject.m_ApplyNum;
				} 
			}
		}
		// The stamina entry is added first so it shows first. Without energy it is dropped, and
		// any 120 item then stays in the list as itself.
		if (stamina_reward.m_ApplyNum > 0) {
			m_RewardList.Add(stamina_reward);
		}

        // リスト作成
		foreach (M_REWARD_APPLY rewardObject in _rewardList) {
			// スタミナ加算対象は入れない
			if (stamina_reward.m_ApplyNum > 0 && rewardObject.m_ApplyType == eApplyType.ITEM && (M_ITEM.IsEnergyPay(rewardObject.m_ApplyID) || rewardObject.m_ApplyID == 120)) {
				// Energy and 120 items are skipped only when the stamina entry exists; otherwise
				// each one shows on its own.
				continue;
			}
			
			if (rewardObject.IsUnit()) {
				// 新規に初
				if(rewardObject.IsUnit_New()) {
					M_UNIT_PARAM unitParam = rewardObject.GetUnitParam();
					if(unitParam != null) {
						// The analytics event fires when the list is built, not when the unit is
						// displayed.
						Parameter _param0 = new Parameter("id", unitParam.m_UnitID);
						Parameter _param1 = new Parameter("name", unitParam.m_Name_JP);
						FirebaseAnalytics.LogEvent ("character_get", _param0, _param1);
					}
				}

				// A duplicate unit with a conversion amount gets an extra item 500 entry ahead of
				// it. That entry takes its count from GetUnit_OverItemNum and shares the unit's
				// m_Clone and m_BindData.
				if (rewardObject.GetUnit_Overlap() > 0 &&
					rewardObject.GetUnit_OverItemNum() > 0) {
					M_REWARD_APPLY overItem = new M_REWARD_APPLY();
					overItem.m_ApplyType = eApplyType.ITEM;
					overItem.m_ApplyID = 500;
					overItem.m_ApplyNum = rewardObject.GetUnit_OverItemNum();
					overItem.m_Clone = rewardObject.m_Clone;
					overItem.m_BindData = rewardObject.m_BindData;
					m_RewardList.Add(overItem);
				}
			}

			// The unit follows its own item 500 entry, because list order is display order.
			m_RewardList.Add(rewardObject);
		}

        // The layout is the m_ItemNode child whose index equals the reward count, clamped to the
        // last child. With 4 children and 6 rewards, index 3 is used; with 2 rewards, index 2.
        int lineMax = m_RewardList.Count;

		if (m_ItemNode.transform.childCount <= lineMax) {
			lineMax = m_ItemNode.transform.childCount - 1;
		}
		m_ListNode = m_ItemNode.transform.GetChild(lineMax).gameObject;
		m_RewardMax = m_RewardList.Count;

		// Reducing m_RewardMax means entries beyond the layout's slots are never created.
		if (m_ListNode.transform.childCount < m_RewardMax)
		{
			m_TextOver.SetActive(true);
			Animator anim = m_TextOver.GetComponent<Animator>();
			anim.SetBool("in", true);
			m_RewardMax = m_ListNode.transform.childCount;
        }
    }

    /// <summary>
    /// The content for m_RewardList[m_RewardCount] goes into the slot with the same index, and then
    /// the count advances.
    /// </summary>
    private void SetupContentCreate() {
        int count = m_RewardCount;
		M_REWARD_APPLY rewardObject = m_RewardList[count];
		GameObject line = m_ListNode.transform.GetChild(count).gameObject;
		
		GameObject content = Util.CreateInstance(m_ContentTemplate);
        content.SetActive(true);
		content.transform.SetParent(line.transform, false);
		content.transform.localPosition = Vector3.zero;

		m_LastContent = content.GetComponent<Battle_ResultRewardContent>();
		m_LastContent.Setup(rewardObject, 0f, 1, true, true);
		m_LastContent.Tap(m_IsTap);
		m_LastContent.SetTapImage(m_TapImage);

		// The wait is 1.2 s after a new unit and 0.2 s otherwise. It is also raised to 1.2 s when
		// the next entry is a new unit.
		if (rewardObject.IsUnit_New()) {
			m_DelayWait = 1.2f;
		} else {
			m_DelayWait = 0.2f;
		}

		m_RewardStep = 1;
		m_RewardCount++;

		if (m_RewardCount < m_RewardMax) {
			rewardObject = m_RewardList[m_RewardCount];
			if (rewardObject.IsUnit_New()) {
				m_DelayWait = 1.2f;
			}
		} else {
			// ここで終了を入れないと生成が終わるまでリソース解放中になってしまう
			m_RewardEnd = true;
			// Ending here skips step 5 for the last entry; ClickOk checks m_LastContent.IsNext
			// before closing.
			m_DelayWait = 0f;
		}
    }

	private bool SetupContentList()
	{
		if (m_RewardEnd) {
			return false;
		}
		// The steps are: 0 refreshes the menu once; 1 waits, then shows an entry or opens a popup;
		// 2 waits for the popup loop; 3 has no case and waits for ClickOk; 4 waits for the popup
		// to leave, then shows the unit; 5 waits for IsNext.
		switch (m_RewardStep)
		{
			case 0:
				if (SingletonSceneBase<Scene_MenuCube>.IsInstance()) {
					SingletonSceneBase<Scene_MenuCube>.Instance.RefreshAll(true);
				}
				m_RewardStep++;
				break;
			case 1:
                if (m_IsTap) {
                    // After a tap, the delay is forced negative, so the remaining entries appear
                    // one per frame and new units skip the popup.
                    m_DelayWait = -1.0f;
                } else {
				    m_DelayWait -= Time.deltaTime;
                }
				if (m_DelayWait < 0.0f) {
					// The index is in range because reaching m_RewardMax sets m_RewardEnd.
					M_REWARD_APPLY rewardObject = m_RewardList[m_RewardCount];
					if (rewardObject.IsUnit()) {
						if (!m_IsTap &&
							rewardObject.IsUnit_New()) {
							PopupUnit(rewardObject);
							m_RewardStep++;
						} else {
							SetupContentCreate();
							m_DelayWait = 0f;
							// Units move to step 5 so the next entry waits for this content's
							// IsNext; other rewards stay in step 1 with only the delay.
							m_RewardStep = 5;
						}
					} else {
						SetupContentCreate();
					}
				}
				break;
			case 2:
				// A missing popup counts as already looping.
				if (m_PopUnit == null)
				{
					m_RewardStep++;
				}
				else if (m_PopUnit.IsAnimLoop())
				{
					m_RewardStep++;
				}
				break;
			case 4:
				if (m_PopUnit == null)
				{
					SetupContentCreate();
					m_DelayWait = 0f;
					m_RewardStep = 5;
				}
				else if (m_PopUnit.IsAnimOut())
				{
					Destroy(m_PopUnit.gameObject);
					// Clearing the field lets the next frame's null branch create the unit's
					// content.
					m_PopUnit = null;
				}
				break;
			case 5:
				if (m_LastContent == null || m_LastContent.IsNext()) {
					m_RewardStep = 1;
				}
				break;
		}
		return true;
	}

    protected override void Update()
    {
        base.Update();

		// Each frame the window's CanvasGroup alpha is copied to m_ItemNode so the rewards fade
		// with the window.
		m_ItemNode.GetComponent<CanvasGroup>().alpha = GetComponent<CanvasGroup>().alpha;

		// Nothing advances during a fade or before SetupList.
		if (!IsFade() && m_RewardList != null)
		{
			SetupContentList();
		}
	}

	public void ClickOk()
	{
		if (IsFade())
		{
			return;
		}

		// While entries remain, a click only speeds things up; closing requires m_RewardEnd.
		if (!m_RewardEnd)
		{
			if (m_IsTap)
			{
				return;
			}
			switch (m_RewardStep)
			{
				case 1:
				case 5:
					// m_IsTap is never reset, so further clicks are ignored until the end.
					m_IsTap = true;
					Battle_ResultRewardContent[] contents = m_ListNode.GetComponentsInChildren<Battle_ResultRewardContent>();
					for (int i = 0; i < contents.Length; i++)
					{
						contents[i].Tap(true);
					}
					break;
				case 2:
					// A click in step 2 skips the intro animation; a click in step 3 starts the
					// out animation, which step 4 waits for.
					m_PopUnit.SetAnimSkip();
					m_RewardStep++;
					break;
				case 3:
					m_PopUnit.SetAnimOut();
					m_RewardStep++;
					break;
                default:
                    return;
			}
			return;
		}

		// After the end, a click closes only once the last content reports IsNext.
		if (m_LastContent == null || m_LastContent.IsNext()) {
			EndClose();
			return;
		}
	}

	public void EndClose()
	{
		// This also stops the step machine when closing early.
		m_RewardEnd = true;
		if (m_ListNode != null)
		{
			Battle_ResultRewardContent[] contents = m_ListNode.GetComponentsInChildren<Battle_ResultRewardContent>();
			foreach (Battle_ResultRewardContent content in contents)
			{
				content.Out(1);
			}
		}
		if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
		{
			SingletonSceneBase<Scene_MenuCube>.Instance.SetPopupNode(m_BackNode);
		}
		else if (SingletonSceneBase<Scene_Battle>.IsInstance())
		{
			SingletonSceneBase<Scene_Battle>.Instance.SetPopupNode(m_BackNode);
		}

		ClickClose();
		AppManager.Audio.PlaySE(eResSE.SE_WIN_CLOSE);
	}

    public void PopupUnit(M_REWARD_APPLY rewardObject)
	{
		// The popup is parented to AppManager's popup node, not to the scene node set in
		// SetupList.
		m_PopUnit = Menu_GachaUnit.Create(AppManager.GetPopupNode(), rewardObject, true);
	}

    private Vector3 base_pos = new Vector3(1, -1.3f, 0);
    private Vector3 base_size = new Vector3(1.6f, -2, 0);
}
