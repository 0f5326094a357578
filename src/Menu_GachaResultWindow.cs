/*
 * Plays the full gacha draw presentation, from the buy request to the result screen. Setup stores
 * the end callback, the gacha detail and the draw type, then StartTask sends the buy request,
 * blocks input and fades out. Update then runs a state machine: it hides the other menu nodes,
 * waits for the server reply, and swaps demo prefabs in sequence (intro, capsules, then one unit
 * per reward, then the result screen). Tap and button handlers such as ClickTap, ClickSkip,
 * ClickEnd and ClickAgein move m_State forward. SetupTask turns the server reward list into result
 * icons and animator settings. END restores the menu, hands the gacha data back through the
 * callback and destroys this window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using Firebase.Crashlytics;
using Firebase.Analytics;

/// <summary>
/// Setup must be called once after the window is created, because Update does nothing while m_State
/// is NONE.
/// </summary>
public class Menu_GachaResultWindow : MonoBehaviour
{
    /// <summary>
    /// Update checks these steps every frame. In the three WAIT_TAP states Update does nothing, and
    /// only ClickTap moves the flow on. ANIM_01_SE fades the SE volume out, and SKIP waits for the
    /// fade-out that ClickSkip starts.
    /// </summary>
    private enum eState
    {
        NONE,
        FADE_OUT,
        TASK_WAIT,
        FADE_IN,
        ANIM_01_START,
        ANIM_01_WAIT_TAP,
        ANIM_01_END,
        ANIM_01_SE,
        ANIM_03_START,
        ANIM_03_WAIT_CAP,
        ANIM_03_WAIT_TIME,
        ANIM_03_WAIT_ANIM,
        UNIT_START,
        UNIT_WAIT_LOOP,
        UNIT_WAIT_TAP,
        UNIT_OUT,
        SKIP,
        RESULT,
        STAMP_START,
        STAMP_WAIT_LOOP,
        STAMP_WAIT_TAP,
        STAMP_OUT,
        BTN_WAIT,
        END,
    }

    /// <summary>
    /// Called once in the END state with the gacha data and the task's m_StopRemain, just before
    /// this object destroys itself.
    /// </summary>
    private System.Action<GACHA_DATA, int> m_EndAct;
    private GACHA_DETAIL m_GachaDetail;
    /// <summary>
    /// Index of the draw type. It selects entries in m_ConsumeNumArray and m_ApplyTypeArray, and it
    /// is passed to RequestBuy and GetGachaNum.
    /// </summary>
    private int m_Type;
    [SerializeField]
    private GameObject m_Node_Demo;
    [SerializeField]
    private GameObject m_Node_Result;
    [SerializeField]
    private GameObject m_Node_Icon;
    [SerializeField]
    private GameObject m_Node_IconHome;
    [SerializeField]
    private GameObject m_Node_IconMask;
    [SerializeField]
    private GameObject m_Btn_Node;
    [SerializeField]
    private GameObject m_PickUp_Node;
    /// <summary>
    /// Number of PickupPush calls not yet matched by PickupPop. The pickup node is shown when this
    /// count leaves zero and hidden when it returns to zero.
    /// </summary>
    private int m_PickUp_Push;
    [SerializeField]
    private AudioClip[] m_MoveSE_List;
    [SerializeField]
    private AudioClip m_Jingle;
    /// <summary>
    /// The demo prefab instance currently shown. CreateDemo destroys the previous one before it
    /// makes a new one.
    /// </summary>
    private GameObject m_Demo;
    /// <summary>
    /// The "front/skip" object inside the capsule demo. ClickSkip acts only while this object is
    /// active.
    /// </summary>
    private GameObject m_SkipObject;
    /// <summary>
    /// The current per-reward unit view, or later the stamp result view. The old one is destroyed
    /// before each replacement.
    /// </summary>
    private GameObject m_Unit;
    /// <summary>
    /// Holds a Time.time timestamp in ANIM_01_SE. In ANIM_03_WAIT_CAP and ANIM_03_WAIT_TIME it is
    /// instead a deltaTime total that is reset to zero.
    /// </summary>
    private float m_Time;
    /// <summary>
    /// The last icon SetupTask created. Each new icon receives the one before it, RESULT waits for
    /// this one's IsEnd, and Click_RewardSkip forwards to it.
    /// </summary>
    private Menu_GachaResultIcon m_LastIcon;
    /// <summary>
    /// The "UI_Mask" Image. Its raycastTarget catches clicks while the server request runs.
    /// </summary>
    private GameObject m_Mask;
    /// <summary>
    /// Scene object named "Menu". It is hidden together with this window's siblings during the
    /// presentation.
    /// </summary>
    private GameObject m_MenuRoot;
    /// <summary>
    /// Number of rewards that are presented, capped at 11. The icons, capsules and unit loop all
    /// use this count.
    /// </summary>
    private int m_RewardCount;
    /// <summary>
    /// Index into the reward list of the unit currently shown in the UNIT_* states.
    /// </summary>
    private int m_RewardStep;
    /// <summary>
    /// Largest overlap total among the unit rewards. It selects burst_type.
    /// </summary>
    private int m_maxUnitAll;
    /// <summary>
    /// Price of one more draw of this type. It is shown on the repeat button and in the ClickAgein
    /// message.
    /// </summary>
    private int m_UsePrice;
    /// <summary>
    /// True when the SE group was not muted at Setup. Only then does the window change the SE
    /// volume.
    /// </summary>
    private bool m_SE_On;
    /// <summary>
    /// The buy request. Start_GachaPrice sets it to null so that StartTask will send a new one.
    /// </summary>
    private SERVER_TASK_GACHA m_ServerTask;
    private eState m_State;

    /// <summary>
    /// Builds a name such as "pickup_stamp2_007_XX" for num 7, because D3 pads to at least three
    /// digits (1234 stays "1234"). It maps the name through GetLanguageFile and loads the sprite
    /// from the "event" bundle with the Temp cache.
    /// </summary>
    public static Sprite GachaBonusSpriteText(int num)
    {
        string _strName = string.Format("pickup_stamp2_{0:D3}_XX", num);
        return AppManager.Resource.LoadSprite_Single(AssetBundleSystem.eCacheType.Temp, "event", SingletonMonoBehaviour<AppManager>.Instance.GetLanguageFile(_strName));
    }
    /// <summary>
    /// Registers this window with the Android back handler when AppManager exists. OnDestroy
    /// removes it under the same condition, so the two calls stay paired.
    /// </summary>
    void Awake()
    {
        if (SingletonMonoBehaviour<AppManager>.IsInstance() == true)
        {
            AppManager.Instance.PushAndroidBackFunc(new AndroidBackFunc(this.gameObject));
        }
    }
    private void OnDestroy()
    {
        if (SingletonMonoBehaviour<AppManager>.IsInstance() == true)
        {
            AppManager.Instance.PopAndroidBackFunc(this.gameObject);
        }
    }

    /// <summary>
    /// Adds a PointerClick entry only when the object has no EventTrigger yet. If a trigger already
    /// exists, it is returned as it is and the callback is not added to it.
    /// </summary>
    private EventTrigger SetClickTrigger(GameObject btn, UnityAction<BaseEventData> callback)
    {
        EventTrigger trigger = btn.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = btn.AddComponent<EventTrigger>();
            // Makes sure the triggers list exists before the entry is added to it.
            if (trigger.triggers == null) { trigger.triggers = new List<EventTrigger.Entry>(); }

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener(callback);
            trigger.triggers.Add(entry);
        }
        return trigger;
    }

    /// <summary>
    /// Passing true lets the mask Image catch raycasts, so clicks stop there. The call does nothing
    /// until Setup has found the mask.
    /// </summary>
    public void MaskBlock(bool value)
    {
        if (m_Mask != null)
        {
            m_Mask.GetComponent<Image>().raycastTarget = value;
        }
    }
    /// <summary>
    /// The order matters here. StartTask reads m_GachaDetail and m_Type and calls MaskBlock, so
    /// those fields and m_Mask must be set first. The SE mute state and volume are captured here so
    /// that ANIM_01_SE can fade from them and WaitForEndOfFrameSE can put them back.
    /// </summary>
    public void Setup(System.Action<GACHA_DATA, int> endAct, GACHA_DETAIL gachaDetail, int type)
    {
        m_EndAct = endAct;
        m_GachaDetail = gachaDetail;
        m_Type = type;
        // GameObject.Find returns only an active object, or null if none matches.
        // ParentNode_SetActive skips the call when the result is null.
        m_MenuRoot = GameObject.Find("Menu");
        m_Mask = Util.FindObject(this.gameObject, "UI_Mask");
        StartTask();
        
        m_Node_Demo.SetActive(false);
        m_Node_Result.SetActive(false);

        m_SE_On = !AppManager.Audio.IsMute(eVolGroup.VOL_SE);
        m_SE_Vol = AppManager.Audio.GetVolume(eVolGroup.VOL_SE);
    }
    public void PlayMoveSE(int no)
    {
        AppManager.Audio.PlaySE(m_MoveSE_List[no]);
    }
    /// <summary>
    /// Returns the consume count for this draw type. For example, m_Type 1 reads
    /// m_ConsumeNumArray[1].
    /// </summary>
    private int GetPrice(GACHA_DATA gachaData)
    {
        int _value = 0;
        _value = m_Type;
        return gachaData.m_M_GACHA.m_ConsumeNumArray[_value];
    }
    /// <summary>
    /// True when this draw type's apply type is GROUP_SET. InCapsule then gives one capsule outType
    /// 2.
    /// </summary>
    private bool IsKakutei(GACHA_DATA gachaData)
    {
        int _value = 0;
        _value = m_Type;
        if (gachaData.m_M_GACHA.m_ApplyTypeArray[_value] == eApplyType.GROUP_SET)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Number of pulls for this draw type. SetupTask compares it with the remaining block and stamp
    /// counts, and ClickAgein uses it to pick the message.
    /// </summary>
    private int GetApplyNum(GACHA_DATA gachaData)
    {
        return gachaData.m_M_GACHA.GetGachaNum(m_Type);
    }

    /// <summary>
    /// Does nothing while a task already exists. Otherwise it sends the buy request, blocks input,
    /// stops the jingle and starts a 0.3 s fade-out. TASK_WAIT then polls the request.
    /// </summary>
    public void StartTask()
    {
        if (m_ServerTask == null)
        {
            m_ServerTask = new SERVER_TASK_GACHA();
            m_ServerTask.RequestBuy(m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaID, m_Type);

            MaskBlock(true);

            AppManager.Audio.StopJingle();
            SingletonMonoBehaviour<AppManager>.Instance.FadeOut(0.3f);

            m_State = eState.FADE_OUT;
        }
    }
    /// <summary>
    /// Turns every sibling of this window, and the "Menu" root, off or on. FADE_OUT passes false so
    /// that only this window stays visible, and END passes true to restore them.
    /// </summary>
    private void ParentNode_SetActive(bool enable)
    {
        foreach (Transform node in this.transform.parent)
        {
            if (node.gameObject != this.gameObject)
            {
                node.gameObject.SetActive(enable);
            }
        }

        if (m_MenuRoot != null)
        {
            m_MenuRoot.SetActive(enable);
        }
    }

    /// <summary>
    /// Runs each time the server reply is OK, right after CreateDemo has made the intro demo,
    /// because it sets parameters on m_Demo's Animator. It refreshes the menu, logs analytics,
    /// chooses the buttons, builds the icons and sets their move targets.
    /// </summary>
    private void SetupTask()
    {
        GACHA_DATA gachaData = m_ServerTask.m_GachaData;

        SingletonSceneBase<Scene_MenuCube>.Instance.RefreshAll(true);

        m_UsePrice = GetPrice(gachaData);
        // An item_use event is logged only for paid draws. The item name comes from the consume
        // item record.
        if (m_UsePrice > 0)
        {
            M_ITEM item = M_ITEM_DICT.Instance.Find(gachaData.m_M_GACHA.m_ConsumeItem);
            Parameter param_id = new Parameter("id", gachaData.m_M_GACHA.m_ConsumeItem);
            Parameter param_num = new Parameter("num", m_UsePrice);
            Parameter param_route = new Parameter("route", "gacha");
            Parameter param_name = new Parameter("name", item.m_Name_JP);
            FirebaseAnalytics.LogEvent("item_use", param_id, param_num, param_route, param_name);
        }
        
        FirebaseAnalytics.LogEvent("gacha_lot", 
            new Parameter("id", gachaData.m_M_GACHA.m_GachaID), 
            new Parameter("name", gachaData.m_M_GACHA.m_Title_JP));
        
        // The repeat draw needs enough items, enough block remain for the pull count, and for
        // PLAYOUT gachas enough stamp remain too. For example, price 10, 25 items held, 10 pulls
        // and a block remain of 5 gives false.
        bool canRepert = m_UsePrice <= AppManager.UserData.GetHaveItemNum(gachaData.m_M_GACHA.m_ConsumeItem);
        if (canRepert == true)
        {
            int _applyNum = GetApplyNum(gachaData);
            if (gachaData.GetBlockRemainCount() < _applyNum)
            {
                canRepert = false;
            }
            else if (gachaData.m_M_GACHA.m_GachaType == M_GACHA.eType.PLAYOUT && m_GachaDetail.GetStampRemain() < _applyNum)
            {
                canRepert = false;
            }
        }

        // Transform.Find returns null when a child is missing, so all four children must exist
        // under m_Btn_Node.
        GameObject btnSingle = m_Btn_Node.transform.Find("btn_ok_single").gameObject;
        GameObject btnOk = m_Btn_Node.transform.Find("btn_ok").gameObject;
        GameObject btnRert = m_Btn_Node.transform.Find("btn_repert").gameObject;
        MessageLabel itemNum = m_Btn_Node.transform.Find("item_text_num").GetComponent<MessageLabel>();

        // The buttons stay hidden until BTN_WAIT, and the icon mask covers the icons while they
        // play in.
        m_Btn_Node.SetActive(false);
        m_Node_IconMask.SetActive(true);
        if (canRepert == true)
        {
            btnSingle.SetActive(false);
            btnOk.SetActive(true);
            btnRert.SetActive(true);
            // Shows the price as, for example, "x10".
            btnRert.transform.Find("text").GetComponent<Text>().text = "x" + m_UsePrice.ToString();
            itemNum.gameObject.SetActive(true);
            itemNum.SetLabel_PlusValue(AppManager.UserData.GetEnergy());
        }
        else
        {
            btnSingle.SetActive(true);
            btnOk.SetActive(false);
            btnRert.SetActive(false);
            itemNum.gameObject.SetActive(false);
        }

        // Removes the icons left from an earlier draw, because ClickAgein runs this method again.
        Util.GameObjectChildDestroy(m_Node_IconHome);
        m_RewardStep = 0;
        // With 14 rewards, only the first 11 are presented here and in InCapsule and the unit
        // loop.
        m_RewardCount = m_ServerTask.m_RewardList.Count;
        if (m_RewardCount > 11)
        {
            m_RewardCount = 11;
        }

        // 誰の重複かを持っておく
        m_LastIcon = null;
        // Holds the first icon already created under the same key. It is null for the first icon
        // of a key.
        Menu_GachaResultIcon SetIcon = null;
        // IconList takes keys below maxId. Being a SortedDictionary, it is walked in ascending key
        // order when the targets are assigned. ItemIconList takes every other key, and as a
        // Dictionary its enumeration order is not specified.
        SortedDictionary<int, List<Menu_GachaResultIcon>> IconList = new SortedDictionary<int, List<Menu_GachaResultIcon>>();
        Dictionary<int, List<Menu_GachaResultIcon>> ItemIconList = new Dictionary<int, List<Menu_GachaResultIcon>>();

        // These track the highest base class among the unit icons, how many icons have that class
        // and their largest overlap. maxClass then selects the animator's state and end_type.
        int maxClass = 0;
        int maxClassNum = 0;
        int maxClassReNum = 0;
        m_maxUnitAll = 0;

        // Despite the names, maxUnitCount counts the distinct ItemIconList keys and selects
        // set_NN, while maxItemCount counts the distinct IconList keys and selects boost_NN.
        int maxUnitCount = 0;
        int maxItemCount = 0;
        int maxId = 10;

        // Only rewards with a unit param produce icons. Other rewards are skipped in this loop.
        for(int i = 0; i < m_RewardCount; i++)
        {
            M_REWARD_APPLY reward = m_ServerTask.m_RewardList[i];
            M_UNIT_PARAM unitParam = reward.GetUnitParam();
            T_UNIT_DATA unitData = reward.GetUnitData();
            if (unitParam != null)
            {
                M_REWARD_APPLY lastReward = reward;
                // One icon is created for each count in the reward's total.
                int overlapNum = reward.GetTotalNum();
                bool unitIsNew = reward.IsUnit_New();
                // The number of icons, starting from the first non-new one, that become
                // class-progress items with apply ID 500 instead of plain stacks.
                int overlapUp = reward.m_Clone.m_PlusOverlap;
                if (unitIsNew == true)
                {
                    Parameter param_id = new Parameter("id", unitParam.m_UnitID);
                    Parameter param_name = new Parameter("name", unitParam.m_Name_JP);
                    FirebaseAnalytics.LogEvent("character_get", param_id, param_name);
                }

                if (overlapNum > 1)
                {
                    // 編成状態だったかもしれないので複製して重複に
                    unitData = unitData.Clone();
                    // Rolls the clone back by PlusOverlap-1, so that the per-icon increments below
                    // replay the progress. For example, overlap 5 with PlusOverlap 3 becomes 3,
                    // and icons 2 and 3 raise it back to 4 and then 5.
                    if (reward.m_ApplyType == eApplyType.ITEM && overlapUp > 0)
                    {
                        // 編成ステップだけは除いて重複
                        if (unitIsNew == true)
                        {
                            // 排出されたもののためランク上昇は出ていない
                            unitData.m_Overlap -= reward.m_Clone.m_PlusOverlap-1;
                        }
                        else
                        {
                            // 排出されたもののためランク上昇は出ていない
                            unitData.m_Overlap -= reward.m_Clone.m_PlusOverlap-1;
                        }

                        // 退化してたら配置済みステータスのためランクから戻す
                        while(unitData.m_Overlap <= 0 && unitParam.m_ClassID < unitData.m_ClassID)
                        {
                            // Each class step down adds back element [1] of that class's material
                            // count minus one. For example, overlap -1 with a count of 5 becomes 3
                            // one class lower. The loop stops at the unit's base class or once
                            // overlap is positive.
                            unitData.m_ClassID--;
                            int[] itemNumList = JsonHelper.ArryFromJson<int>(M_STEP_PTN_LIST.Instance.FindStep_Class(unitParam.m_PTN_ID_Class, unitData.m_ClassID, 0).m_Material_ItemNumJson);
                            unitData.m_Overlap += itemNumList[1]-1;
                        }
                    }
                }

                // iconを配置、クラスを上げるやつは別所に配置で後で結合する
                for (int n = 0; n < overlapNum; n++)
                {
                    // Names each icon in the form "no_2_3", here for the third icon of the second
                    // reward. SetAsFirstSibling places every new icon before the earlier ones in
                    // draw order.
                    GameObject icon = new GameObject(string.Format("no_{0}_{1}", (i + 1).ToString(), (n + 1).ToString()));
                    icon.AddComponent<RectTransform>();
                    Util.SetParentAndLayer(icon, m_Node_IconHome);
                    icon.transform.SetAsFirstSibling();
                    // When the total is 1, lastReward stays the server's own reward.
                    if (overlapNum > 1)
                    {
                        // Each icon gets its own reward record. For the first icon of a new unit
                        // this record becomes a plain UNIT reward, and every other icon falls
                        // through to the branch below.
                        lastReward = new M_REWARD_APPLY();
                        if (n == 0)
                        {
                            // 先頭のもの
                            if (unitIsNew == true)
                            {
                                // 新規の場合
                                lastReward.m_ApplyType = eApplyType.UNIT;
                                lastReward.m_ApplyID = unitParam.m_UnitID;
                                lastReward.m_ApplyNum = 1;
                                lastReward.m_BindData = new M_BIND_DATA();
                                lastReward.m_BindData.m_T_UNIT = unitData;
                                lastReward.m_BindData.m_M_UNIT_PARAM = unitParam;
                            }
                        }
                        if (lastReward.m_ApplyType == default(eApplyType))
                        {
                            if (overlapUp > 0)
                            {
                                // ランクアップもどき
                                if (n > 0)
                                {
                                    // 重複置き換え
                                    unitData = unitData.Clone();
                                    unitData.m_Overlap++;
                                    // Uses the same class step lookup as the rollback above. When
                                    // the incremented overlap reaches element [1], the class rises
                                    // and overlap wraps. For example, overlap 4 with a count of 5
                                    // becomes 5, then class+1 with overlap 0.
                                    M_STEP_PTN step_ptn = M_STEP_PTN_LIST.Instance.FindStep_Class(unitParam.m_PTN_ID_Class, unitData.m_ClassID, 0);
                                    if (step_ptn != null)
                                    {
                                        int[] itemNumList = JsonHelper.ArryFromJson<int>(step_ptn.m_Material_ItemNumJson);
                                        if (unitData.m_Overlap >= itemNumList[1])
                                        {
                                            // ランクアップ
                                            unitData.m_ClassID++;
                                            unitData.m_Overlap -= itemNumList[1];
                                        }
                                    }
                                }
                                // Each class-progress icon is an ITEM reward with ID 500 and count
                                // 1. Its clone is marked not new with PlusOverlap 1 and carries
                                // this icon's own unitData clone, so earlier icons keep their
                                // values.
                                lastReward.m_ApplyType = eApplyType.ITEM;
                                lastReward.m_ApplyID = 500;
                                lastReward.m_ApplyNum = 1;
                                lastReward.m_BindData = new M_BIND_DATA();
                                lastReward.m_BindData.m_M_ITEM = M_ITEM_DICT.Instance.Find(lastReward.m_ApplyID);
                                lastReward.m_Clone = reward.m_Clone.Clone();
                                lastReward.m_Clone.m_New = false;
                                lastReward.m_Clone.m_PlusOverlap = 1;
                                lastReward.m_Clone.m_PlusItem = 0;
                                lastReward.m_Clone.m_BindData.m_T_UNIT = unitData;
                                // Once these icons are used up, the remaining icons become plain
                                // stacks.
                                overlapUp--;
                            }
                            else
                            {
                                // 通常ユニットの重ね
                                lastReward.m_ApplyType = reward.m_ApplyType;
                                lastReward.m_ApplyID = reward.m_ApplyID;
                                lastReward.m_ApplyNum = 1;
                                lastReward.m_BindData = new M_BIND_DATA();
                                lastReward.m_BindData.m_T_UNIT = unitData;
                                lastReward.m_BindData.m_M_ITEM = reward.m_BindData.m_M_ITEM;
                                lastReward.m_Clone = reward.m_Clone.Clone();
                                lastReward.m_Clone.m_New = false;
                                lastReward.m_Clone.m_PlusOverlap = 0;
                                lastReward.m_Clone.m_PlusItem = 1;
                                lastReward.m_Clone.m_BindData.m_T_UNIT = unitData;
                            }
                        }
                    }
                    // The key is normally the unit ID. For ITEM rewards whose ID is not 500 it is
                    // ApplyID % 10, so 123 becomes key 3. Keys below 10 go to IconList and all
                    // others to ItemIconList.
                    int id = unitParam.m_UnitID;
                    if (lastReward.m_ApplyType == eApplyType.ITEM && lastReward.m_ApplyID != 500)
                    {
                        id = lastReward.m_ApplyID % maxId;
                    }
                    Menu_GachaResultIcon iIconM = icon.AddComponent<Menu_GachaResultIcon>();
                    if (id < maxId)
                    {
                        // IDごとのリストを生成、なかったら生成
                        if (IconList.ContainsKey(id) == false)
                        {
                            SetIcon = null;
                            IconList.Add(id, new List<Menu_GachaResultIcon>());
                            ++maxItemCount;
                        }
                        else
                        {
                            SetIcon = IconList[id][0];
                        }
                        // Each icon receives the previous icon, the first icon of its key, its
                        // position within the key, its count n+1 and the reward total.
                        iIconM.Setup(this, m_LastIcon, SetIcon, lastReward, IconList[id].Count, n + 1, overlapNum);
                        IconList[id].Add(iIconM);
                    }
                    else
                    {
                        // IDごとのリストを生成、なかったら生成
                        if (ItemIconList.ContainsKey(id) == false)
                        {
                            SetIcon = null;
                            ItemIconList.Add(id, new List<Menu_GachaResultIcon>());
                            ++maxUnitCount;
                        }
                        else
                        {
                            SetIcon = ItemIconList[id][0];
                        }
                        iIconM.Setup(this, m_LastIcon, SetIcon, lastReward, ItemIconList[id].Count, n + 1, overlapNum);
                        ItemIconList[id].Add(iIconM);
                    }
                    m_LastIcon = iIconM;
                    if (m_maxUnitAll < overlapNum)
                    {
                        m_maxUnitAll = overlapNum;
                    }

                    // 最大のクラスとそのランクを求める処理
                    if (maxClass < unitParam.m_ClassID)
                    {
                        // This compares the base class from unitParam and counts icons, not
                        // rewards. So a single reward with a total of 3 at a new top class ends
                        // with maxClassNum 3.
                        maxClass = unitParam.m_ClassID;
                        maxClassNum = 1;
                        maxClassReNum = overlapNum;
                    }
                    else if (maxClass == unitParam.m_ClassID)
                    {
                        maxClassNum++;
                        if (maxClassReNum < overlapNum)
                        {
                            maxClassReNum = overlapNum;
                        }
                    }
                }
            }
        }

        // If 3 distinct ItemIconList keys were seen, the target is "set_03". Find returns null
        // when no child of that name exists.
        Transform start = m_Node_Icon.transform.Find("start");
        int[] sortNum = { 0, 0 };
        Transform[] endList =
        {
            m_Node_Icon.transform.Find(string.Format("set_{0:D2}", maxUnitCount)),
            m_Node_Icon.transform.Find(string.Format("boost_{0:D2}", maxItemCount))
        };
        // sortNum[0] numbers the ItemIconList groups and sortNum[1] the IconList groups. Every
        // icon in one group gets the same slot, so the second IconList key gets slot 1 on
        // boost_NN.
        int sortNo = 0;
        foreach(KeyValuePair<int, List<Menu_GachaResultIcon>> iconList in ItemIconList)
        {
            sortNo = 0;
            foreach (Menu_GachaResultIcon icon in iconList.Value)
            {
                icon.SetMove(start, endList[sortNo], sortNum[sortNo]);
            }
            sortNum[sortNo] += 1;
        }
        foreach (KeyValuePair<int, List<Menu_GachaResultIcon>> iconList in IconList)
        {
            sortNo = 1;
            foreach (Menu_GachaResultIcon icon in iconList.Value)
            {
                icon.SetMove(start, endList[sortNo], sortNum[sortNo]);
            }
            sortNum[sortNo] += 1;
        }

        // m_Demo is the intro demo here, so these parameters drive its Animator.
        Animator anim = m_Demo.GetComponent<Animator>();
        {
            int mode = 0;
            int burst_type = 0;
            bool pv_burst = false;
            int end_type = 0;

            // maxClass 4 or more sets state 6 and end_type 2, while 2 or 3 sets state 4 and
            // end_type 1. Anything lower, including the case with no unit rewards, sets state 0
            // and end_type 0.
            if (maxClass >= 4)
            {
                end_type = 2;
                if (maxClassNum > 1)
                {
                    mode = 6;
                }
                else
                {
                    mode = 6;
                }
            }
            else if (maxClass >= 3)
            {
                end_type = 1;
                if (maxClassNum > 1)
                {
                    mode = 4;
                }
                else
                {
                    mode = 4;
                }
            }
            else if (maxClass >= 2)
            {
                end_type = 1;
                if (maxClassNum > 1)
                {
                    mode = 4;
                }
                else
                {
                    mode = 4;
                }
            }
            else
            {
                end_type = 0;
                mode = 0;
            }
            // A largest total of 20 or more gives burst_type 3, 2 to 19 gives 2, and anything
            // lower gives 1. The burst bool is set to false here.
            if (m_maxUnitAll >= 20)
            {
                burst_type = 3;
            }
            else if (m_maxUnitAll >= 2)
            {
                burst_type = 2;
            }
            else
            {
                burst_type = 1;
            }
            anim.SetInteger("state", mode);
            anim.SetBool("burst", pv_burst);
            anim.SetInteger("burst_type", burst_type);
            anim.SetInteger("end_type", end_type);
        }
    }
    /// <summary>
    /// Shows the pickup node on the first push and picks the digit layout under
    /// "pickup_node/stamp_img": child 0 for 0–9, child 1 for 10–99, child 2 for 100 and up. For
    /// example, 47 shows digits 4 and 7, and 1234 shows only its lower three digits, 2, 3 and 4.
    /// </summary>
    public void PickupPush(int totalNum)
    {
        if (m_PickUp_Push == 0)
        {
            m_PickUp_Node.SetActive(true);
        }

        Transform ui = m_PickUp_Node.transform.Find("pickup_node/stamp_img");
        if (totalNum < 10)
        {
            ui.GetChild(0).gameObject.SetActive(true);
            ui.GetChild(1).gameObject.SetActive(false);
            ui.GetChild(2).gameObject.SetActive(false);
            ui = ui.GetChild(0);
            ui.GetChild(1).GetComponent<Image_Change>().ChangeIndex(totalNum % 10);
        }
        else if (totalNum < 100)
        {
            ui.GetChild(0).gameObject.SetActive(false);
            ui.GetChild(1).gameObject.SetActive(true);
            ui.GetChild(2).gameObject.SetActive(false);
            ui = ui.GetChild(1);
            ui.GetChild(1).GetComponent<Image_Change>().ChangeIndex((totalNum / 10) % 10);
            ui.GetChild(2).GetComponent<Image_Change>().ChangeIndex((totalNum / 1) % 10);
        }
        else
        {
            ui.GetChild(0).gameObject.SetActive(false);
            ui.GetChild(1).gameObject.SetActive(false);
            ui.GetChild(2).gameObject.SetActive(true);
            ui = ui.GetChild(2);
            ui.GetChild(1).GetComponent<Image_Change>().ChangeIndex((totalNum / 100) % 10);
            ui.GetChild(2).GetComponent<Image_Change>().ChangeIndex((totalNum / 10) % 10);
            ui.GetChild(3).GetComponent<Image_Change>().ChangeIndex((totalNum / 1) % 10);
        }
        m_PickUp_Push++;
    }
    /// <summary>
    /// Must be paired with PickupPush. The node is hidden when the count returns to zero.
    /// </summary>
    public void PickupPop()
    {
        m_PickUp_Push--;
        if (m_PickUp_Push == 0)
        {
            m_PickUp_Node.SetActive(false);
        }
    }
    /// <summary>
    /// Binds one Menu_GachaCapsule per presented reward to a child of the demo's "capsule" node.
    /// The child index is i + capStart + skipStart, so for 11 rewards the capsules use children 1–8
    /// and then 11–13.
    /// </summary>
    void InCapsule()
    {
        // Drops the capsules from an earlier draw.
        m_CapList.Clear();
        Transform root = m_Demo.transform.Find("capsule");
        int capStart = m_RewardCount <= 1 ? 0 : 1;
        int skipStart = 0;
        int outType = 0;
        int ClassUpDisp = -1;

        if (IsKakutei(m_ServerTask.m_GachaData) == true)
        {
            // Uses the full reward list's last index, so with 11 rewards the capsule at i = 10
            // gets outType 2.
            ClassUpDisp = m_ServerTask.m_RewardList.Count - 1;
        }
        for (int i = 0; i < m_RewardCount; i++)
        {
            M_REWARD_APPLY reward = m_ServerTask.m_RewardList[i];
            // Takes the unit param from the reward when it is a UNIT reward, otherwise from its
            // clone when the clone is a UNIT. In every other case it stays null.
            M_UNIT_PARAM param = null;
            if (reward.m_ApplyType == eApplyType.UNIT)
            {
                param = reward.m_BindData.m_M_UNIT_PARAM;
            }
            else if (reward.m_Clone != null)
            {
                if (reward.m_Clone.m_ApplyType == eApplyType.UNIT)
                {
                    param = reward.m_Clone.m_BindData.m_M_UNIT_PARAM;
                }
            }
            
            if (skipStart == 0)
            {
                if (m_RewardCount > 10)
                {
                    if (i >= 8)
                    {
                        skipStart = 2;
                    }
                }
            }

            GameObject objCap = root.transform.GetChild(i + capStart + skipStart).gameObject;
            
            if (i == ClassUpDisp)
            {
                outType = 2;
            }
            else
            {
                outType = 0;
            }

            Menu_GachaCapsule Capsule = Menu_GachaCapsule.Create(objCap, param, reward.GetTotalNum(), outType);
            m_CapList.Add(Capsule);
        }
    }
    /// <summary>
    /// Returns true only when every capsule is both active and looping. An empty list also returns
    /// true.
    /// </summary>
    bool WaitCapsule()
    {
        foreach (Menu_GachaCapsule cap in m_CapList)
        {
            if (cap.gameObject.GetActive() == true)
            {
                if (cap.IsLoop() == false)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Sends every active capsule out and sets "out" on the front animator, so the capsules and the
    /// front leave together.
    /// </summary>
    void OutCapsule()
    {
        foreach (Menu_GachaCapsule cap in m_CapList)
        {
            if (cap.gameObject.GetActive() == true)
            {
                cap.SetOut();
            }
        }

        Animator animFront = m_Demo.transform.Find("front").GetComponent<Animator>();
        animFront.SetBool("out", true);
    }
    /// <summary>
    /// If any capsule is still inactive, it sets "skip" on the capsule root animator. It returns
    /// true when all capsules were already active.
    /// </summary>
    bool SkipCapsule()
    {
        bool end = true;
        foreach (Menu_GachaCapsule cap in m_CapList)
        {
            if (cap.gameObject.GetActive() == false)
            {
                end = false;
            }
        }
        Transform root = m_Demo.transform.Find("capsule");
        if (end == false)
        {
            root.GetComponent<Animator>().SetBool("skip", true);
        }
        return end;
    }
    /// <summary>
    /// Restores the captured SE volume at the end of the frame after the capsule demo is created,
    /// since ANIM_01_SE faded it to zero.
    /// </summary>
    IEnumerator WaitForEndOfFrameSE()
    {
        yield return new WaitForEndOfFrame();
        AppManager.Audio.SetVolume(eVolGroup.VOL_SE, m_SE_Vol);
    }

    void Update()
    {
        switch (m_State)
        {
            // Waits for StartTask's fade-out to finish before hiding the rest of the menu, so the
            // change is not visible.
            case eState.FADE_OUT:
                {
                    if (SingletonMonoBehaviour<AppManager>.Instance.IsFade() == false)
                    {
                        m_Node_Result.SetActive(false);
                        ParentNode_SetActive(false);

                        m_State = eState.TASK_WAIT;
                    }
                }
                break;
            case eState.TASK_WAIT:
                {
                    // On success it builds the intro demo and hooks taps on tap_btn01 and
                    // ScreenTap. SetupTask runs after CreateDemo because it needs that demo's
                    // Animator. On failure it goes straight to END, which restores the menu and
                    // calls the callback.
                    if (m_ServerTask.IsExecEnd() == true)
                    {
                        if (m_ServerTask.IsStateOK() == true)
                        {
                            m_State = eState.FADE_IN;
                            CreateDemo("Menu_cotract01");
                            Transform ui = m_Demo.transform.Find("tap_root/tap_btn01");
                            EventTrigger trigger = SetClickTrigger(ui.gameObject, (data) => { ClickTap(); });
                            if (trigger != null)
                            {
                                ui.gameObject.AddComponent<PresetAnimButton>();
                            }
                            ui = m_Demo.transform.Find("screen/ScreenTap");
                            SetClickTrigger(ui.gameObject, (data) => { ClickTap(); });
                            m_Node_Demo.SetActive(true);
                            SetupTask();
                            SingletonMonoBehaviour<AppManager>.Instance.FadeIn(0.3f);
                            MaskBlock(false);
                        }
                        else
                        {
                            m_State = eState.END;
                        }
                    }
                }
                break;
            // Clearing "wait" starts the intro animation once the fade-in is over.
            case eState.FADE_IN:
                {
                    if (SingletonMonoBehaviour<AppManager>.Instance.IsFade() == false)
                    {
                        m_State = eState.ANIM_01_START;
                        m_Demo.GetComponent<Animator>().SetBool("wait", false);
                    }
                }
                break;
            case eState.ANIM_01_START:
                {
                    // Moves to ANIM_01_WAIT_TAP in either case, on the next frame.
                    Animator anim = m_Demo.GetComponent<Animator>();
                    AnimatorStateInfo currentStateInfo = anim.GetCurrentAnimatorStateInfo(0);
                    float time = currentStateInfo.normalizedTime;
                    if (time >= 1.0f)
                    {
                        m_State = eState.ANIM_01_WAIT_TAP;
                    }
                    else
                    {
                        m_State = eState.ANIM_01_WAIT_TAP;
                    }
                }
                break;
            case eState.ANIM_01_END:
                {
                    // Waits for the animator's "end" bool to become true, then records the start
                    // time for the SE fade.
                    Animator anim = m_Demo.GetComponent<Animator>();
                    if (anim.GetBool("end") == true)
                    {
                        m_State = eState.ANIM_01_SE;
                        m_Time = Time.time;
                    }
                    break;
                }
            case eState.ANIM_01_SE:
                {
                    // The volume fraction falls to zero over 0.5 s. After 0.25 s it is 0.5, so the
                    // SE plays at half of m_SE_Vol. At 0.5 s or later it is clamped to zero and
                    // the capsule demo starts.
                    float _vol = 1.0f - ((Time.time - m_Time) / 0.5f);
                    if (_vol <= 0.0f)
                    {
                        _vol = 0.0f;
                        m_State = eState.ANIM_03_START;
                    }
                    if (m_SE_On == true)
                    {
                        AppManager.Audio.SetVolume(eVolGroup.VOL_SE, m_SE_Vol * _vol);
                    }
                    break;
                }
            case eState.ANIM_03_START:
                {
                    // Replaces the intro demo. The volume is restored only after this frame, once
                    // the faded sounds from the old demo are gone.
                    CreateDemo("Menu_cotract03");
                    if (m_SE_On == true)
                    {
                        StartCoroutine(WaitForEndOfFrameSE());
                    }

                    Transform ui = m_Demo.transform.Find("front");
                    EventTrigger trigger = SetClickTrigger(ui.gameObject, (data) => { ClickTap(); });

                    m_SkipObject = m_Demo.transform.Find("front/skip").gameObject;
                    if (m_RewardCount > 1)
                    {
                        // 複数
                        InCapsule();
                        // With several rewards the skip button stays hidden until the capsules
                        // have opened. m_Time is reset because ANIM_03_WAIT_CAP adds deltaTime to
                        // it.
                        m_Demo.GetComponent<Animator>().Play("in_1", -1);
                        m_SkipObject.SetActive(false);
                        trigger = SetClickTrigger(m_SkipObject, (data) => { ClickSkip(); });
                        if (trigger != null)
                        {
                            m_SkipObject.AddComponent<PresetAnimButton>();
                        }
                        m_Time = 0;
                        m_State = eState.ANIM_03_WAIT_CAP;
                    }
                    else
                    {
                        // １こ
                        m_SkipObject.SetActive(false);
                        m_State = eState.ANIM_03_WAIT_ANIM;
                        m_Demo.GetComponent<Animator>().Play("in_1_single", -1);
                    }
                    break;
                }
            case eState.ANIM_03_WAIT_CAP:
                {
                    // カプセルが開いたか待つ
                    if (WaitCapsule() == true)
                    {
                        // Once all capsules loop, it waits 1.5 s, then shows skip, sends the
                        // capsules out and waits one more second in ANIM_03_WAIT_TIME.
                        m_Time += Time.deltaTime;
                        if (m_Time > 1.5f)
                        {
                            // 閉じる
                            if (m_SkipObject.activeSelf == false)
                            {
                                m_SkipObject.SetActive(true);
                            }
                            m_Time = 0;
                            OutCapsule();
                            m_State = eState.ANIM_03_WAIT_TIME;
                        }
                    }
                    break;
                }
            case eState.ANIM_03_WAIT_TIME:
                {
                    // 閉じゆところまでまつ
                    m_Time += Time.deltaTime;
                    if (m_Time > 1.0f)
                    {
                        m_Time = Time.time;
                        m_State = eState.UNIT_START;
                    }
                    break;
                }
            case eState.ANIM_03_WAIT_ANIM:
                {
                    // A single reward has no capsules, so this waits for the "in_1_single" clip to
                    // reach the end of its length.
                    if (m_Demo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                    {
                        m_State = eState.UNIT_START;
                    }
                    break;
                }
            case eState.UNIT_START:
                {
                    // Shows one Menu_GachaUnit for the reward at m_RewardStep under "gacha_result"
                    // and plays the demo's "gacha_result" state.
                    if (m_Unit != null)
                    {
                        Destroy(m_Unit);
                        m_Unit = null;
                    }

                    Transform result = m_Demo.transform.Find("gacha_result");
                    result.gameObject.SetActive(true);
                    m_Unit = Menu_GachaUnit.Create(result.gameObject, m_ServerTask.m_RewardList[m_RewardStep], false).gameObject;
                    m_Demo.GetComponent<Animator>().Play("gacha_result", -1);
                    m_State = eState.UNIT_WAIT_LOOP;
                    break;
                }
            case eState.UNIT_WAIT_LOOP:
                {
                    if (m_Unit.GetComponent<Menu_GachaUnit>().IsAnimLoop() == true)
                    {
                        m_State = eState.UNIT_WAIT_TAP;
                    }
                    break;
                }
            case eState.UNIT_OUT:
                {
                    // After the out animation it shows the next reward. After the last of
                    // m_RewardCount it shows skip first, because ClickSkip only acts while skip is
                    // active.
                    if (m_Unit.GetComponent<Menu_GachaUnit>().IsAnimOut() == true)
                    {
                        Destroy(m_Unit);
                        m_RewardStep++;
                        if (m_RewardStep < m_RewardCount)
                        {
                            m_State = eState.UNIT_START;
                        }
                        else
                        {
                            // 全部だしたぞ
                            m_SkipObject.SetActive(true);
                            ClickSkip();
                        }
                    }
                    break;
                }
            case eState.SKIP:
                {
                    // Runs once the fade-out that ClickSkip started is over. It builds the result
                    // demo, applies the post effect option, plays the jingle and fades in.
                    if (SingletonMonoBehaviour<AppManager>.Instance.IsFade() == false)
                    {
                        if (m_Unit != null)
                        {
                            Destroy(m_Unit);
                            m_Unit = null;
                        }
                        m_State = eState.RESULT;
                        m_Node_Result.SetActive(true);
                        CreateDemo("Menu_cotract04");

                        PostProcessingBehaviour cameraPP = Util.GetComponentFirst<PostProcessingBehaviour>(m_Demo);
                        if (cameraPP != null)
                        {
                            cameraPP.enabled = AppPlayerPrefs.Data.m_Option_PostEffect;
                        }

                        AppManager.Audio.PlayJingle(m_Jingle);
                        SingletonMonoBehaviour<AppManager>.Instance.FadeIn(0.3f);
                    }
                    break;
                }
            case eState.RESULT:
                {
                    // Restarts the BGM once neither the BGM nor the jingle is playing.
                    if (AppManager.Audio.IsPlayBGM() == false && AppManager.Audio.IsPlayJingle() == false)
                    {
                        AppManager.Audio.PlayBGM(null);
                    }

                    // Waits until the last icon reports IsEnd, or there are no icons.
                    // SetLoadingInfo(true) undoes the false that ClickSkip set.
                    if (m_Btn_Node.GetActive() == false && (m_LastIcon == null || m_LastIcon.IsEnd() == true))
                    {
                        SingletonMonoBehaviour<AppManager>.Instance.SetLoadingInfo(true);
                        if (m_ServerTask.m_GachaData.m_M_GACHA.m_GachaType == M_GACHA.eType.STAMP)
                        {
                            m_State = eState.STAMP_START;
                        }
                        else
                        {
                            m_State = eState.BTN_WAIT;
                        }
                    }
                    break;
                }
            case eState.STAMP_START:
                {
                    if (m_Unit != null)
                    {
                        Destroy(m_Unit);
                        m_Unit = null;
                    }

                    // The stamp result is placed on the popup node, and its ScreenTap is routed to
                    // ClickTap.
                    m_Unit = Menu_GachaStampResult.Create(AppManager.GetPopupNode(), m_ServerTask.m_GachaData, m_GachaDetail.m_GachaStamp, m_ServerTask.m_StampList).gameObject;
                    m_Unit.transform.position = Vector3.zero;
                    Transform ui = m_Unit.transform.Find("node_stamp/ScreenTap");
                    SetClickTrigger(ui.gameObject, (data) => { ClickTap(); });
                    m_State = eState.STAMP_WAIT_LOOP;
                    break;
                }
            case eState.STAMP_WAIT_LOOP:
                {
                    if (m_Unit.GetComponent<Menu_GachaStampResult>().IsAnimLoop() == true)
                    {
                        m_State = eState.STAMP_WAIT_TAP;
                    }
                    break;
                }
            case eState.STAMP_OUT:
                {
                    // After the stamp view's out animation it is destroyed and the buttons are
                    // shown.
                    if (m_Unit.GetComponent<Menu_GachaStampResult>().IsAnimOut() == true)
                    {
                        Destroy(m_Unit);
                        m_State = eState.BTN_WAIT;
                    }
                    break;
                }
            case eState.BTN_WAIT:
                {
                    if (AppManager.Audio.IsPlayBGM() == false && AppManager.Audio.IsPlayJingle() == false)
                    {
                        AppManager.Audio.PlayBGM(null);
                    }
                    // Shows the buttons only once and removes the icon mask. The window then waits
                    // for ClickEnd or ClickAgein.
                    if (m_Btn_Node.GetActive() == false)
                    {
                        m_Btn_Node.SetActive(true);
                        m_Node_IconMask.SetActive(false);
                    }
                    break;
                }
            case eState.ANIM_01_WAIT_TAP:
            case eState.UNIT_WAIT_TAP:
            case eState.STAMP_WAIT_TAP:
                {
                    // タップ待ち
                    break;
                }
            case eState.END:
                {
                    // Waits for the fade-out that ClickEnd started. The menu is made active before
                    // m_EndAct runs, then the window fades in and destroys itself. State NONE
                    // stops any further steps.
                    if (SingletonMonoBehaviour<AppManager>.Instance.IsFade() == false)
                    {
                        if (AppManager.Audio.IsPlayBGM() == false)
                        {
                            AppManager.Audio.StopJingle();
                            AppManager.Audio.PlayBGM(null);
                        }
                        ParentNode_SetActive(true);
                        m_EndAct(m_ServerTask.m_GachaData, m_ServerTask.m_StopRemain);

                        SingletonMonoBehaviour<AppManager>.Instance.FadeIn(0.3f);
                        m_State = eState.NONE;

                        GameObject.Destroy(this.gameObject);
                    }
                    break;
                }
            default:
                break;
        }
    }
    /// <summary>
    /// Loads "event/" plus the given name, routes its audio to the SE mixer group and parents it
    /// without keeping its world position. It then places it at the local origin.
    /// </summary>
    void CreateDemo(string demoName)
    {
        if (m_Demo != null)
        {
            Destroy(m_Demo);
            m_Demo = null;
        }
        m_Demo = AppManager.Resource.Scene_EventPrefab("event/" + demoName);
        PresetAudioOutput.SetAudioMixerGroupChildrens(eAudio.AUDIO_SE, m_Demo);
        m_Demo.transform.SetParent(m_Node_Demo.transform, false);
        m_Demo.transform.localPosition = new Vector3(0, 0, 0);
    }
    /// <summary>
    /// Taps act on the current state, and any other state ignores them. In the intro, the first tap
    /// stops the BGM and sets "push", and later taps set "skip". A tap while a unit or stamp view
    /// loops skips its intro, and the next tap starts its exit. The stamp view leaves only when
    /// SetTap returns true.
    /// </summary>
    public void ClickTap()
    {
        if (m_State == eState.ANIM_01_WAIT_TAP)
        {
            Animator anim = m_Demo.GetComponent<Animator>();
            if (anim != null && anim.GetBool("push") == false)
            {
                AppManager.Audio.StopBGM();
                anim.SetBool("push", true);
            }
            m_State = eState.ANIM_01_END;
        }
        else if (m_State == eState.ANIM_01_END)
        {
            Animator anim = m_Demo.GetComponent<Animator>();
            if (anim != null && anim.GetBool("skip") == false)
            {
                anim.SetBool("skip", true);
            }
        }
        else if (m_State == eState.ANIM_03_WAIT_CAP)
        {
            {
                SkipCapsule();
            }
        }
        else if (m_State == eState.UNIT_WAIT_LOOP)
        {
            // ループ中にタップ
            m_Unit.GetComponent<Menu_GachaUnit>().SetAnimSkip();
            m_State = eState.UNIT_WAIT_TAP;
        }
        else if (m_State == eState.UNIT_WAIT_TAP)
        {
            // 通常待ちにタップ
            m_Unit.GetComponent<Menu_GachaUnit>().SetAnimOut();
            m_State = eState.UNIT_OUT;
        }
        else if (m_State == eState.STAMP_WAIT_LOOP)
        {
            // ループ中にタップ
            m_Unit.GetComponent<Menu_GachaStampResult>().SetAnimSkip();
            m_State = eState.STAMP_WAIT_TAP;
        }
        else if (m_State == eState.STAMP_WAIT_TAP)
        {
            // 通常待ちにタップ
            if (m_Unit.GetComponent<Menu_GachaStampResult>().SetTap() == true)
            {
                m_State = eState.STAMP_OUT;
            }
        }
    }
    /// <summary>
    /// Needs at least one icon from SetupTask, because it calls straight into m_LastIcon.
    /// </summary>
    public void Click_RewardSkip()
    {
        m_LastIcon.SetSkip();
    }
    /// <summary>
    /// Acts only while the skip object is active, and hides it so that a second call is ignored.
    /// The SKIP state then waits for the fade-out before it builds the result.
    /// </summary>
    public void ClickSkip()
    {
        if (m_SkipObject.GetActive() == true)
        {
            SingletonMonoBehaviour<AppManager>.Instance.FadeOut(0.3f);
            SingletonMonoBehaviour<AppManager>.Instance.SetLoadingInfo(false);
            m_SkipObject.SetActive(false);
            m_State = eState.SKIP;
        }
    }
    /// <summary>
    /// Ignored in every state except BTN_WAIT.
    /// </summary>
    public void ClickEnd()
    {
        if (m_State == eState.BTN_WAIT)
        {
            AppManager.Audio.PlaySE(eResSE.SE_OK);
            m_State = eState.END;
            SingletonMonoBehaviour<AppManager>.Instance.FadeOut(0.3f);
        }
    }
    /// <summary>
    /// Picks the message by pull count: 11, 10 or any other. It formats {0} with the price and {1}
    /// with the number of items held, and Start_GachaPrice is passed as the popup's callback.
    /// </summary>
    public void ClickAgein()
    {
        int haveNum = AppManager.UserData.GetHaveItemNum(m_ServerTask.m_GachaData.m_M_GACHA.m_ConsumeItem);
        string _strMessage = "";
        int _GachaNum = GetApplyNum(m_ServerTask.m_GachaData);
        if (_GachaNum == 11)
        {
            _strMessage = M_MESSAGE_MULTI_DICT.GetText("mesGacha_Use_Enagy11");
        }
        else if (_GachaNum == 10)
        {
            _strMessage = M_MESSAGE_MULTI_DICT.GetText("mesGacha_Use_Enagy10");
        }
        else
        {
            _strMessage = M_MESSAGE_MULTI_DICT.GetText("mesGacha_Use_Enagy");
        }

        string strMessage = string.Format(_strMessage, m_UsePrice, haveNum);
        SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO, strMessage, Start_GachaPrice);
    }
    /// <summary>
    /// Clearing the task first is what lets StartTask send a new request. The flow then restarts at
    /// FADE_OUT, and SetupTask later removes the old icons.
    /// </summary>
    void Start_GachaPrice()
    {
        m_ServerTask = null;
        StartTask();
    }

    /// <summary>
    /// Capsules bound by InCapsule and read by WaitCapsule, OutCapsule and SkipCapsule.
    /// </summary>
    List<Menu_GachaCapsule> m_CapList = new List<Menu_GachaCapsule>();
    /// <summary>
    /// SE volume captured in Setup. It is the base that ANIM_01_SE scales and the value
    /// WaitForEndOfFrameSE restores.
    /// </summary>
    float m_SE_Vol = 1.0f;
}
