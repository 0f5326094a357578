/*
 * Shows the gacha stamp-card result: a card of up to ten reward slots, with the newly earned stamp
 * animated, then one or two reward icons popping in. Create instantiates the prefab and runs
 * Setup. Setup works on a cloned copy of the block step and reference, rolls it back by one stamp
 * so the card is drawn as it was before this draw, and hands that slot to the card view. Update
 * then runs a state machine: it waits for the window animator, plays the slot's get animation,
 * pops the rewards, and waits for taps sent through SetTap until the exit animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills one card view whose child 0 is the title and whose children 1 to 10 are slots.
/// </summary>
public class Menu_GachaStampCard : MonoBehaviour
{
    public void Setup(GACHA_DATA gachaData, M_GACHA_STAMP stamp_card, int num)
    {
        var obj_title = transform.GetChild(0).gameObject;
        // "now" is the card's position within the repeating cycle; for example, step 4 with 3
        // cards gives 1.
        var now = gachaData.m_T_BLOCK.m_Step % num;
        obj_title.GetComponent<Text>().text = $"{stamp_card.m_No + 1:D}/{num:D}枚目";
        var type_num = stamp_card.m_ApplyTypeArray.Length;
        // All ten slot children are walked, and slots past the card's reward count are hidden.
        for (var i = 0; i < 10; ++i)
        {
            var obj_card = transform.GetChild(1 + i).gameObject;
            if (i < type_num)
            {
                obj_card.SetActive(true);
                var idx = i % stamp_card.m_ApplyTypeArray.Length;
                var iconCommon = obj_card.transform.Find("node_item/login_item_icon/Menu_IconCommon").GetComponent<Menu_IconCommon>();
                iconCommon.Setup_ApplyType(stamp_card.m_ApplyTypeArray[idx], stamp_card.m_ApplyIDArray[idx]);
                obj_card.transform.Find("node_item/win_plate/item_num").GetComponent<Text>().text = "x" + stamp_card.m_ApplyNumArray[idx];
                var animator = obj_card.GetComponent<Animator>();
                // A slot counts as stamped when its card comes before the current one, or is the
                // current one and its index is below m_Reference; stamped slots get colour off and
                // animator start 2.
                if ((gachaData != null && stamp_card.m_No == now && i < gachaData.m_T_BLOCK.m_Reference)
                    || stamp_card.m_No < now)
                {
                    iconCommon.SetColor_OnOff(false);
                    animator.SetInteger("start", 2);
                }
                else
                {
                    iconCommon.SetColor_OnOff(true);
                    animator.SetInteger("start", 0);
                }
                animator.SetBool("check", true);
                // Advancing the animator at once applies the chosen start state this frame instead
                // of showing the default pose first.
                animator.Update(Time.deltaTime);
            }
            else
            {
                obj_card.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts the stamping animation (start 1) on zero-based slot no; Update(0) evaluates the
    /// transition immediately, and the caller polls the returned animator for "end".
    /// </summary>
    public Animator SetGetAnim(int no)
    {
        var obj_card = transform.GetChild(1 + no).gameObject;
        var animator = obj_card.GetComponent<Animator>();
        animator.SetInteger("start", 1);
        animator.SetBool("check", true);
        animator.Update(0);
        return animator;
    }
}

public class Menu_GachaStampResult : MonoBehaviour
{
    /// <summary>
    /// m_StampCard[0] shows the card receiving the new stamp; m_StampCard[1] is filled only when
    /// that stamp completed a card, and it shows the next card.
    /// </summary>
    [SerializeField] private Menu_GachaStampCard[] m_StampCard;
    [SerializeField] private GameObject m_ItemNode;
    [SerializeField] private GameObject m_RewardNode;
    [SerializeField] private Animator m_Animator;
    private List<M_GACHA_STAMP> m_GachaStampList;
    private List<Menu_IconReward> m_RewardStampList;
    /// <summary>
    /// Seconds to wait before the first reward pops; later reused as the start timestamp of the
    /// reward slide.
    /// </summary>
    private float m_WaitTime = 1;
    /// <summary>
    /// Value sent to the animator's "select"; 1 means a second card page is shown before exiting.
    /// </summary>
    private int m_Select;

    public static Menu_GachaStampResult Create(GameObject rootObject, GACHA_DATA gachaData, List<M_GACHA_STAMP> stampList, List<M_REWARD_APPLY> stampReward)
    {
        var root = AppManager.Resource.Global_Prefab("Menu_GachaStampResult");
        Util.SetParentAndLayer(root, rootObject);
        root.transform.localPosition = Vector3.zero;
        var ret = root.GetComponent<Menu_GachaStampResult>();
        ret.Setup(gachaData, stampList, stampReward);
        return ret;
    }

    private void Setup(GACHA_DATA gachaData, List<M_GACHA_STAMP> stampList, List<M_REWARD_APPLY> stampReward)
    {
        // The clone lets the step and reference be rolled back below without changing the caller's
        // data.
        gachaData = gachaData.Clone();
        m_RewardStampList = new List<Menu_IconReward>();
        M_REWARD_APPLY reward;
        reward = stampReward[0];
        var icon_common = Menu_IconCommon.Create(m_RewardNode);
        var iconReward = icon_common.gameObject.AddComponent<Menu_IconReward>();
        iconReward.Setup(icon_common, reward);
        m_RewardStampList.Add(iconReward);
        // A duplicate unit that converts to items gets a second, hidden icon holding the item
        // count, with the unit's clone and bind data passed along.
        if (reward.IsUnit() && reward.GetUnit_Overlap() > 0 && reward.GetUnit_OverItemNum() > 0)
        {
            M_REWARD_APPLY item = new M_REWARD_APPLY();
            item.m_ApplyType = eApplyType.ITEM;
            item.m_ApplyID = 500;
            item.m_ApplyNum = reward.GetUnit_OverItemNum();
            item.m_Clone = reward.m_Clone;
            item.m_BindData = reward.m_BindData;
            icon_common = Menu_IconCommon.Create(m_RewardNode);
            iconReward = icon_common.gameObject.AddComponent<Menu_IconReward>();
            iconReward.Setup(icon_common, item);
            iconReward.gameObject.SetActive(false);
            m_RewardStampList.Add(iconReward);
        }
        var idx = gachaData.m_T_BLOCK.m_Step % stampList.Count;
        var stamp_card = stampList[idx];
        // Reference 0 means the last stamp filled the previous card. The new card goes on the
        // second view, then the step moves back one and the reference jumps to the last slot,
        // sized from the first card's length. Example: with five slots, step 4 and reference 0
        // become step 3 and reference 4.
        if (gachaData.m_T_BLOCK.m_Reference == 0)
        {
            m_Select = 1;
            m_StampCard[1].Setup(gachaData, stamp_card, stampList.Count);
            gachaData.m_T_BLOCK.m_Step--;
            gachaData.m_T_BLOCK.m_Reference = stampList[0].m_ApplyTypeArray.Length - 1;
        }
        else
        {
            m_Select = 0;
            // Otherwise the just-earned stamp sits one slot before the reference; for example,
            // reference 3 becomes 2.
            gachaData.m_T_BLOCK.m_Reference--;
        }
        idx = gachaData.m_T_BLOCK.m_Step % stampList.Count;
        stamp_card = stampList[idx];
        // After the rollback this is the slot index of the stamp just earned, and its reward is
        // named in m_ItemNode.
        var next_no = gachaData.m_T_BLOCK.m_Reference % stamp_card.m_ApplyTypeArray.Length;
        var apply_type = stamp_card.m_ApplyTypeArray[next_no];
        var apply_id = stamp_card.m_ApplyIDArray[next_no];
        var apply_num = stamp_card.m_ApplyNumArray[next_no];
        // Items show name and count, units show only the name, and other types hide both texts.
        switch (apply_type)
        {
            case eApplyType.ITEM:
                {
                    M_ITEM item = M_ITEM_DICT.Instance.Find(apply_id);
                    m_ItemNode.transform.Find("text_name").GetComponent<Text>().text = item.GetName();
                    m_ItemNode.transform.Find("text_num").GetComponent<Text>().text = "x" + apply_num;
                }
                break;
            case eApplyType.UNIT:
                {
                    M_UNIT_PARAM unit_param = M_UNIT_PARAM_DICT.Instance.Find(apply_id);
                    m_ItemNode.transform.Find("text_name").GetComponent<Text>().text = unit_param.GetName();
                    m_ItemNode.transform.Find("text_num").gameObject.SetActive(false);
                }
                break;
            default:
                {
                    m_ItemNode.transform.Find("text_name").gameObject.SetActive(false);
                    m_ItemNode.transform.Find("text_num").gameObject.SetActive(false);
                }
                break;
        }
        m_StampCard[0].Setup(gachaData, stamp_card, stampList.Count);
        // Card 0 was set up with the rolled-back reference, so this slot stays unstamped until the
        // get animation runs on it.
        m_GetNo = gachaData.m_T_BLOCK.m_Reference;
    }

    /// <summary>
    /// Update moves through these in order; TAP_OK returns once to TAP_WAIT when m_Select is 1.
    /// </summary>
    enum eState
    {
        IN_WAIT,
        GET_WAIT,
        TIME_WAIT,
        POP_REWARD,
        MOVE_REWARD,
        TAP_WAIT,
        TAP_OK,
        OUT,
        END,
    }
    eState m_State;
    Menu_IconReward m_LastIconReward;
    int m_RewardStep = 0;
    int m_GetNo = 0;
    Animator m_GetAnim;

    void Update()
    {
        switch (m_State)
        {
            case eState.IN_WAIT:
                if (IsAnimEnd() == false)
                {
                    break;
                }
                // Stamping waits until the window intro reports "end".
                m_GetAnim = m_StampCard[0].SetGetAnim(m_GetNo);
                m_State = eState.GET_WAIT;
                break;
            case eState.GET_WAIT:
                if(m_GetAnim.GetBool("end") == false)
                {
                    break;
                }
                m_Animator.SetBool("check", true);
                m_State = eState.TIME_WAIT;
                break;
            case eState.TIME_WAIT:
                // Counts down from the initial one second.
                m_WaitTime -= Time.deltaTime;
                if (m_WaitTime > 0)
                {
                    break;
                }
                m_State = eState.POP_REWARD;
                // m_RewardStep indexes the next icon to pop and finishes equal to the number of
                // icons shown.
                m_LastIconReward = m_RewardStampList[m_RewardStep];
                ++m_RewardStep;
                m_LastIconReward.StartPush();
                break;

            case eState.POP_REWARD:
                if (m_LastIconReward.IsEnd() == false)
                {
                    break;
                }
                if (m_RewardStep < m_RewardStampList.Count)
                {
                    // With a second reward, the hidden overflow icon is shown and the first is
                    // pushed aside; m_WaitTime now holds the slide's start time.
                    m_WaitTime = Time.time;
                    m_State = eState.MOVE_REWARD;
                    m_RewardStampList[m_RewardStep].gameObject.SetActive(true);
                    ++m_RewardStep;
                    break;
                }
                // Once every reward has popped, the tap catcher is enabled and input is awaited.
                Util.FindObject(gameObject, "node_stamp/ScreenTap").gameObject.SetActive(true);
                m_State = eState.TAP_WAIT;
                break;
            case eState.MOVE_REWARD:
                {
                    float time = 0.2f;
                    // The slide lasts 0.2 s with cubic easing; at 0.1 s the raw ratio is 0.5. The
                    // first icon moves down and the others move up, by at most 0.85 units.
                    float ratio = (Time.time - m_WaitTime) / time;
                    if (ratio < 1)
                    {
                        ratio = Util.easeInOutCubic(ratio, 0, 1, 1);
                    }
                    else
                    {
                        ratio = 1;
                        // At the end of the slide the second icon pops; POP_REWARD then finds no
                        // more rewards, because m_RewardStep already equals the count.
                        m_RewardStampList[1].StartPush();
                        m_LastIconReward = m_RewardStampList[1];
                        m_State = eState.POP_REWARD;
                    }
                    Vector3 offset = new Vector3(0, 0.85f * ratio, 0);
                    for (int i = 0; i < m_RewardStep; ++i)
                    {
                        if (i == 0)
                        {
                            m_RewardStampList[i].transform.localPosition = -offset;
                        }
                        else
                        {
                            m_RewardStampList[i].transform.localPosition = offset;
                        }
                    }
                }
                break;
            case eState.TAP_OK:
                // Clearing "end" makes OUT wait for the exit animation to set it again.
                m_Animator.SetBool("end", false);
                m_Animator.SetInteger("select", m_Select);
                if (m_Select == 0)
                {
                    m_Animator.SetBool("tap", true);
                    m_State = eState.OUT;
                    break;
                }
                // With a completed card, the first tap only switches to the next card page; select
                // drops to 0 so the next tap exits.
                m_Select = 0;
                m_Animator.SetBool("check", true);
                m_State = eState.TAP_WAIT;
                break;
            case eState.OUT:
                if (m_Animator.GetBool("end"))
                {
                    m_State = eState.END;
                }
                break;
        }
    }

    /// <summary>
    /// Accepts a tap only while waiting; returns true when this tap starts the exit, and false for
    /// a page switch or an ignored tap.
    /// </summary>
    public bool SetTap()
    {
        if (m_State == eState.TAP_WAIT)
        {
            m_State = eState.TAP_OK;
            if (m_Select == 0)
            {
                return true;
            }
        }
        return false;
    }
    public bool IsAnimEnd()
    {
        return m_Animator.GetBool("end");
    }

    public void SetAnimSkip()
    {
    }

    public void SetAnimOut()
    {
    }

    public bool IsAnimLoop()
    {
        return m_State == eState.TAP_WAIT;
    }

    public bool IsAnimOut()
    {
        return m_State == eState.END;
    }
}
