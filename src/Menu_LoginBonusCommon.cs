/*
 * Runs one login-bonus stamp card. SetGiftData must be called before Start, because Start builds
 * the slots from that gift data, works out which slots this login stamps and collects their
 * rewards. Update then runs a per-frame state machine: WAIT, then STAMP and STAMP_WAIT to stamp
 * slots one by one, then GET_ITEM and DISP_ITEM to show the reward windows in turn, then
 * GET_TAP_WAIT, and finally END, where the object destroys itself. A tap sets m_IsTap for one
 * frame, and SetTapData turns it into the lasting m_IsSkip flag, which shortens the timed waits.
 * The card talks to the parent Menu_LoginBonusContent through its static flags and SetBackImage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class Menu_LoginBonusCommon : MonoBehaviour
{
    /// <summary>
    /// Start indexes giftPatStr by (int)m_Type, so this order must match that array.
    /// </summary>
    public enum eType
    {
        START_DASH,     //スタートダッシュ.
        CAMPAIGN,       //キャンペーン.
        LOGIN,          //ログイン.
    }

    /// <summary>
    /// Update dispatches on these states. Start replaces NONE with WAIT, and no branch handles
    /// NONE.
    /// </summary>
    public enum eState
    {
        NONE = 0,
        WAIT = 1,           //待機.
        STAMP,              //スタンプ取得.
        STAMP_WAIT,         //スタンプ表示待機.
        GET_ITEM,           //アイテム受取開始.
        DISP_ITEM,          //アイテム一覧表示.
        GET_TAP_WAIT,       //アイテム受け取り後タップ待ち.
        DISP_CHANGE,        //一括受取ボタンを押して変更された時.
        END,                //終了.
    }

    protected GIFT_DATA                                 m_GiftData = new GIFT_DATA();               //ギフト情報.
    protected List<M_GIFT_REWARD_LIST>                  m_GiftRewardAllList = new List<M_GIFT_REWARD_LIST>(); //報酬情報.
    protected M_GIFT_REWARD_LIST                        m_GiftRewardList = new M_GIFT_REWARD_LIST();//報酬情報.

    /// <summary>
    /// When this list is not empty, Start reads entries 0 and 1 as the period start and end, so it
    /// needs at least two entries. When it is empty, the gift's own start and end times are used.
    /// </summary>
    protected List<string>                              m_PeriodList = new List<string>();          //ステージ日付リスト.

    [SerializeField] protected Text                     m_PlateTextDay;                             //ボード上テキスト.
    [SerializeField] protected Text                     m_TimeText;                                 //日付表示テキスト.
    [SerializeField] protected GameObject               m_BonusNode;                                //ノード.
    [SerializeField] protected CanvasGroup              m_ItemCanvas;                               //アイテム表示用キャンバスグループ.
    [SerializeField] protected GameObject               m_MultiItemNode;                            //アイテム表示親.
    [SerializeField] protected GameObject               m_InSE;                                     //SE再生用オブジェクト.
    [SerializeField] protected GameObject               m_BattleResultReward;                       //リザルト用アイテム
    protected Animator                                  m_Animator;                                 //アニメーター.
    protected eState                                    m_State = eState.NONE;                      //状態.
    /// <summary>
    /// GetStamp and DispChange share this flag to run a one-time step on the first frame of a
    /// state. GetStamp clears it again before it leaves.
    /// </summary>
    protected bool                                      m_IsStateInit = false;                      //状態初期化済みか.
    /// <summary>
    /// Start sets this to m_Reference modulo the slot count, giving the first slot to stamp.
    /// GetTapWait adds one after the rewards are taken.
    /// </summary>
    protected int                                       m_CurrentLoginNo = 0;                       //現在のログイン番号.
    protected int                                       m_RewardId = 0;                             //報酬ID.
    /// <summary>
    /// Counts reward windows not yet shown. SetItemData sets it to m_ItemNum, each SetItemDataDelay
    /// coroutine subtracts one, and DispItem leaves its state when it reaches zero.
    /// </summary>
    protected int                                       m_RewardNum = 0;                            //報酬数.
    /// <summary>
    /// Exclusive end index of the slots to stamp, capped at the slot count.
    /// </summary>
    protected int                                       m_EndStampPoint = 0;                        //終了地点.
    /// <summary>
    /// Slot being stamped, running from m_CurrentLoginNo up to m_EndStampPoint.
    /// </summary>
    protected int                                       m_StampNo = 0;                              //スタンプ番号.
    /// <summary>
    /// Time.time when the last stamp finished, used by StampWait for the 0.25 second gap.
    /// </summary>
    protected float                                     m_Time = 0;                                 //時間.
    protected int                                       m_ItemNum = 0;                              //アイテムの数.
    /// <summary>
    /// True only in the frame of a ScreenTapClicl call, because Update clears it at the end of
    /// every frame.
    /// </summary>
    private bool                                        m_IsTap = false;                            //タップフラグ
    /// <summary>
    /// Any tap sets this, and it stays set until a state handler clears it. While it is set, stamps
    /// jump to their final state, timed waits are skipped and reward windows appear at once.
    /// </summary>
    private bool                                        m_IsSkip = false;                           //スキップフラグ

    /// <summary>
    /// Children of the one item layout chosen in Start, each with a hidden reward instance. Index i
    /// here is used for entry i of m_GiftRewardList.
    /// </summary>
    protected List<GameObject>                          m_MultiItemNodeList = new List<GameObject>(); //アイテムウインド格納場所.

    /// <summary>
    /// The hashes are computed once. The strings must match the parameter and state names in the
    /// animator controllers.
    /// </summary>
    int                                                 m_AnimHashStart = Animator.StringToHash("start");               //開始.
    int                                                 m_AnimHashType = Animator.StringToHash("type");                 //タイプ.
    int                                                 m_AnimHashCheck = Animator.StringToHash("check");               //チェック.
    int                                                 m_AnimHashStartSkip = Animator.StringToHash("start_skip");      //スタートスキップ.
    int                                                 m_AnimHashStartFadeOff = Animator.StringToHash("start_fadeff"); //スタートフェードオフ.
    int                                                 m_AnimHashTap = Animator.StringToHash("tap");                   //タップ.
    int                                                 m_AnimHashStampWait = Animator.StringToHash("stamp_wait");      //スタンプ待機.
    int                                                 m_AnimHashWait = Animator.StringToHash("wait");                 //待機.
    int                                                 m_AnimHashEndFadeOff = Animator.StringToHash("end_fadeOff");    //終了フェードオフ.
    int                                                 m_AnimHashItemDone = Animator.StringToHash("item_done");        //子アイテム終了.
    int                                                 m_AnimHashEnd = Animator.StringToHash("end");                   //終了.
    int                                                 m_AnimHashTapNext = Animator.StringToHash("tap_next");          //タップ待機.
    int                                                 m_AnimHashTapNextEnable = Animator.StringToHash("tap_next_enable"); //タップ有効化.
    int                                                 m_AnimHashGetWait = Animator.StringToHash("get_wait");          //受取終了待機.

    protected eType                                     m_Type { get; set; }


    /// <summary>
    /// Pushes this object onto the Android back-key stack with a null callback. OnDestroy pops the
    /// same object, so the two calls stay paired.
    /// </summary>
    void Awake()
    {
        // 戻るキー.
        if( SingletonMonoBehaviour<AppManager>.IsInstance() )
        {
            SingletonMonoBehaviour<AppManager>.Instance.PushAndroidBackFunc(new AndroidBackFunc(this.gameObject, null));
        }
    }

    void OnDestroy()
    {
        if (SingletonMonoBehaviour<AppManager>.IsInstance())
        {
            SingletonMonoBehaviour<AppManager>.Instance.PopAndroidBackFunc(this.gameObject);
        }
    }

    void Start()
    {
        m_Animator = Util.GetComponentFirst<Animator>(this.gameObject);

        //ギフト情報セット.
        int GiftNum = m_GiftData.m_M_GIFT.m_ApplyIDArray.Length;//ギフトID配列数取得.
        // Only as many gifts as there are child slots under m_BonusNode can be shown. For example,
        // 10 gift IDs with 7 child slots give GiftNum 7.
        if (GiftNum > m_BonusNode.transform.childCount)//ギフト数が最大数を超えていたら最大数をいれる.
        {
            GiftNum = m_BonusNode.transform.childCount;
        }
        // Weekday of the gift's start date, used below to give each slot a day-of-week label.
        int wday = AppDateTime.GetDayOfWeek(m_GiftData.m_M_GIFT.m_StartDatetime);

        //スロットごとに画像とテキストをセット.
        for (int index = 0; index < GiftNum; index++)
        {
            GameObject gift_node = m_BonusNode.transform.GetChild(index).gameObject;

            Image item_icon = gift_node.transform.Find("item_plate/login_item_icon").GetComponent<Image>();
            // The icon source depends on the apply type. GROUP_SET uses a product image named
            // after the apply ID, UNIT uses the unit picture, and any other type uses the icon of
            // the item found by that ID.
            if (m_GiftData.m_M_GIFT.m_ApplyTypeArray[index] == eApplyType.GROUP_SET)
            {
                item_icon.sprite = AppManager.Resource.LoadProductName("login_item_" + m_GiftData.m_M_GIFT.m_ApplyIDArray[index].ToString());
            }
            else if (m_GiftData.m_M_GIFT.m_ApplyTypeArray[index] == eApplyType.UNIT) {
                item_icon.sprite = AppManager.Resource.LoadUnitPict(m_GiftData.m_M_GIFT.m_ApplyIDArray[index]);
            }
            else {
                M_ITEM item = M_ITEM_DICT.Instance.Find(m_GiftData.m_M_GIFT.m_ApplyIDArray[index]);
                item_icon.sprite = AppManager.Resource.LoadItemIcon(item.m_ItemID);
            }

            gift_node.transform.Find("item_plate/item_num").GetComponent<Text>().text = "x" + m_GiftData.m_M_GIFT.m_ApplyNumArray[index].ToString();
            if (m_Type != eType.START_DASH)
            {
                Text text_day = gift_node.transform.Find("item_plate/text_day").GetComponent<Text>();
                // The slot index is offset by the start weekday and wrapped at 7. For example,
                // weekday 5 and slot 3 give message index 1.
                int message_index = (wday + index) % 7;
                text_day.text = M_MESSAGE_MULTI_DICT.GetText("mesLogin_Bonus_days" + message_index.ToString());
            }

            gift_node.SetActive(true);
        }

        // Start slot is Reference modulo GiftNum, and this login stamps (Value minus Reference)
        // slots. For example, with 7 slots, Reference 8 and Value 10, the start slot is 1 and the
        // end point is 3, so slots 1 and 2 get stamped. GiftNum must not be zero, or the modulo
        // throws.
        m_CurrentLoginNo = m_GiftData.m_T_BLOCK.m_Reference % GiftNum;
        m_EndStampPoint = (m_CurrentLoginNo + m_GiftData.m_T_BLOCK.m_Value - m_GiftData.m_T_BLOCK.m_Reference);
        if (GiftNum <= m_EndStampPoint)
        {
            m_EndStampPoint = GiftNum;//スタンプにスロット数以上進めない.
        }
        m_StampNo = m_CurrentLoginNo;

        // If the server sent a reward list, the lists for each stamped slot are joined; that list
        // is indexed by slot. Otherwise one reward per stamped slot is built from the gift's own
        // arrays.
        if (0 < m_GiftRewardAllList.Count)
        {
            for (int index = m_CurrentLoginNo; index < m_EndStampPoint; index++)
            {
                m_GiftRewardList.m_Gift_Reward.AddRange(m_GiftRewardAllList[index].m_Gift_Reward);
            }
        }
        else
        {
            for (int index = m_CurrentLoginNo; index < m_EndStampPoint; index++)
            {
                M_GIFT_REWARD _GiftReward = new M_GIFT_REWARD();
                _GiftReward.m_GroupID = 0;//未使用.
                _GiftReward.m_ApplyType = m_GiftData.m_M_GIFT.m_ApplyTypeArray[index];
                _GiftReward.m_ApplyID = m_GiftData.m_M_GIFT.m_ApplyIDArray[index];
                _GiftReward.m_ApplyNum = m_GiftData.m_M_GIFT.m_ApplyNumArray[index];
                _GiftReward.m_ApplyNumRnd = 0;//未使用.
                _GiftReward.m_Lottery = 0;//未使用.
                _GiftReward.m_Weight = 0;//未使用.
                m_GiftRewardList.m_Gift_Reward.Add(_GiftReward);
            }
            
            // m_ItemNum is set here only when the start slot is GROUP_SET. SetItemListWindow
            // recomputes it before the rewards are shown.
            if (m_GiftData.m_M_GIFT.m_ApplyTypeArray[m_CurrentLoginNo] == eApplyType.GROUP_SET)
            {
                m_ItemNum = m_GiftRewardList.m_Gift_Reward.Count;
            }
        }

        string period;
        if (0 < m_PeriodList.Count)
        {
            period = AppDateTime.GetLoginBonusPeriod(m_PeriodList[0], m_PeriodList[1]);
        }
        else
        {
            period = AppDateTime.GetLoginBonusPeriod(m_GiftData.m_M_GIFT.m_StartDatetime, m_GiftData.m_M_GIFT.m_EndDatetime);
        }
        m_TimeText.text = period;

        // Order matches eType, and the gift ID is zero-padded to four digits. For example, gift 12
        // with LOGIN gives login_normal_0012_XX.
        string[] giftPatStr = { 
        "login_startdash_{0:D4}_XX", 
        "login_campaign_{0:D4}_XX", 
        "login_normal_{0:D4}_XX" };

        // The first child of this object must carry the background Image.
        Image background = transform.GetChild(0).GetComponent<Image>();
        string spriteName = string.Format(giftPatStr[(int)m_Type], m_GiftData.m_M_GIFT.m_GiftID);
        background.sprite = AppManager.Resource.LoadProductName(spriteName);

        // All item layouts start hidden. SetItemListWindow later turns on the one that fits the
        // reward count.
        for (int index = 0; index < m_MultiItemNode.transform.childCount; index++)
        {
            m_MultiItemNode.transform.GetChild(index).gameObject.SetActive(false);//作成しておくだけ.
        }

        // Shows the first stamped day, plus a range when more than one slot is stamped. With start
        // slot 1 and end point 3, the label for day 2 is followed by " - " and the label for day
        // 3.
        m_PlateTextDay.text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesLogin_Bonus_days"), (m_CurrentLoginNo + 1));
        if ((m_CurrentLoginNo+1) != m_EndStampPoint)
        {
            m_PlateTextDay.text += (" - ");
            m_PlateTextDay.text += string.Format(M_MESSAGE_MULTI_DICT.GetText("mesLogin_Bonus_days"), m_EndStampPoint);
        }

        //スロットの表示状態のセットアップ.
        SetupNodeContent(GiftNum, m_CurrentLoginNo);

        // The layout child is picked by reward count minus one and capped at childCount - 2, the
        // same cap SetItemListWindow uses. For example, 3 rewards with 6 children pick child 2. At
        // least one reward is needed, or the index becomes -1.
        int index_no = m_GiftRewardList.m_Gift_Reward.Count - 1;//ノードに入れる添え字は配列の長さ-1.
        if (m_MultiItemNode.transform.childCount - 2 < index_no)
        {
            index_no = m_MultiItemNode.transform.childCount - 2;
        }
        Transform addNode = m_MultiItemNode.transform.GetChild(index_no);
        for (int node_index = 0; node_index < addNode.childCount; node_index++)
        {
            //スロットにリザルトリワードのｵﾌﾞｼﾞｪｸﾄを生成してセットする.
            GameObject item_list_node = addNode.GetChild(node_index).gameObject;
            // Each slot of the chosen layout gets its own hidden reward instance, reset to the
            // slot's origin and unit scale.
            GameObject reward = Util.CreateInstance(m_BattleResultReward);
            reward.transform.SetParent(item_list_node.transform);
            reward.transform.localPosition = Vector3.zero;
            reward.transform.localScale = Vector3.one;
            reward.SetActive(false);

            item_list_node.SetActive(false);
            m_MultiItemNodeList.Add(item_list_node);
        }


        //スタートアニメーション再生.
        PlayStartAnimation();

        m_State = eState.WAIT;
        // Activating this object plays the entry sound.
        m_InSE.SetActive(true);

    }

    //------------------------------------------
    void Update()
    {
        // Runs before the state handlers, so a tap already counts as a skip in the same frame.
        SetTapData();

        switch (m_State)
        {
            case eState.WAIT:
                Wait();
                break;

            case eState.STAMP:
                GetStamp();
                break;

            case eState.STAMP_WAIT:
                StampWait();
                break;

            case eState.GET_ITEM:
                GetItem();
                break;

            case eState.DISP_ITEM:
                DispItem();
                break;

            case eState.GET_TAP_WAIT:
                GetTapWait();
                break;

            case eState.DISP_CHANGE:
                DispChange();
                break;

            case eState.END:
                End();
                break;
        }

        m_IsTap = false;
    }

    //--------------------------------------
    //タップ用関数.

    /// <summary>
    /// スクリーンをタップした時.
    /// </summary>
    public void ScreenTapClicl()
    {
        // Only records the tap. Update turns it into a skip and clears it after the state handler
        // runs.
        m_IsTap = true;
    }

    //--------------------------------------
    //公開関数.

    public void SetGiftData(GIFT_DATA data, List<M_GIFT_REWARD_LIST> list, eType type, List<string> periodListd = null)
    {
        // Start builds the card from these values, so this must run before it. JsonToArray fills
        // the apply arrays that Start indexes. The skip flag is cleared so the window starts
        // unskipped, and a null period list keeps the current list.
        m_Type = type;
        m_GiftData = data;
        m_GiftData.m_M_GIFT.JsonToArray();
        m_GiftRewardAllList = list;
        m_IsSkip = false;
        if(periodListd != null)
        {
            m_PeriodList = periodListd;
        }
    }

    //--------------------------------------
    //アニメーション再生.

    public virtual void PlayStartAnimation()
    {
        // start_skip carries over whether the previous window was skipped. end_fadeOff tells
        // whether another bonus window follows. Menu_LoginBonusContent and End set both static
        // flags.
        m_Animator.Play(m_AnimHashWait);
        m_Animator.SetBool(m_AnimHashStartSkip, Menu_LoginBonusContent.IsStartSkipWindow);
        m_Animator.SetBool(m_AnimHashEndFadeOff, Menu_LoginBonusContent.IsNextBonusWindow);
    }

    //--------------------------------------

    void Wait()
    {
        // Stamping begins when the animator raises stamp_wait, or on a tap.
        if (m_Animator.GetBool(m_AnimHashStampWait) || m_IsTap)
        {
            m_Time = Time.time;
            m_State = eState.STAMP;
        }
    }

    void GetStamp()
    {
        if (!m_IsStateInit)
        {
            // Type 1 plays the stamp animation, and type 2 jumps straight to the stamped state.
            // m_IsStateInit makes this run once per slot.
            m_BonusNode.transform.GetChild(m_StampNo).gameObject.GetComponent<Animator>().SetInteger(m_AnimHashType, m_IsSkip ? 2 : 1);//スキップなら最終状態にする.
            m_IsStateInit = true;
        }
        else
        {
            // Waits for the slot animator's end parameter, unless skipping.
            if (m_BonusNode.transform.GetChild(m_StampNo).gameObject.GetComponent<Animator>().GetBool(m_AnimHashEnd) || m_IsSkip)
            {
                m_IsStateInit = false;
                m_Time = Time.time;
                m_StampNo++;
                m_State = eState.STAMP_WAIT;
            }
        }
    }

    void StampWait()
    {
        // While slots remain, the next stamp starts 0.25 seconds after the previous one ended, or
        // at once when skipping.
        if (m_StampNo < m_EndStampPoint)
        {
            float wait = Time.time - m_Time;
            if ((wait > 0.25f) || m_IsSkip)//スキップ上乗せ.
            {
                m_State = eState.STAMP;
            }
        }
        else
        {
            // After the last stamp, the card waits for stamp_wait or the get_wait state. It then
            // needs a tap or a pending skip before starting the reward phase.
            if (m_Animator.GetBool(m_AnimHashStampWait) || m_Animator.GetCurrentAnimatorStateInfo(0).shortNameHash.Equals(m_AnimHashGetWait))
            {
                if (m_IsTap || m_IsSkip)
                {
                    //押した時点で一気に進める.
                    for (int no = m_StampNo; no < m_EndStampPoint; no++)//後で計算して進めなかったところ計算して進める.
                    {
                        GameObject gift_node = m_BonusNode.transform.GetChild(no).gameObject;
                        gift_node.GetComponent<Animator>().SetInteger(m_AnimHashType, 2);//最終状態にする.
                        gift_node.GetComponent<Animator>().SetBool(m_AnimHashCheck, true);
                    }

                    m_IsSkip = false;
                    // Clearing stamp_wait and the skip flag lets the reward phase start without
                    // leftover input.
                    m_Animator.SetBool(m_AnimHashStampWait, false);
                    m_State = eState.GET_ITEM;

                }
            }
        }
    }

    void GetItem()
    {
        // The animator raises wait when the reward phase may begin.
        if (m_Animator.GetBool(m_AnimHashWait))
        {
            m_IsSkip = false;
            // Keeps the parent's backing image only if another bonus window follows this one.
            transform.parent.GetComponent<Menu_LoginBonusContent>().SetBackImage(Menu_LoginBonusContent.IsNextBonusWindow);
            SetItemData();
            m_State = eState.DISP_ITEM;
        }
    }

    void DispItem()
    {
        // Each tap goes to every shown reward window, but a window reacts only to its first tap.
        for(int i=0; i<m_ItemNum; i++)
        {
            m_MultiItemNodeList[i].GetComponent<Menu_LoginBonusItemWindow>().SetTap(m_IsTap);
        }

        // Every delayed coroutine has shown its window once m_RewardNum reaches zero.
        if (0 >= m_RewardNum)
        {
            m_State = eState.GET_TAP_WAIT;
        }
    }

    void GetTapWait()
    {
        for (int i = 0; i < m_ItemNum; i++)
        {
            //ログインボーナスはタップすると次の段階に進む.
            m_MultiItemNodeList[i].GetComponent<Menu_LoginBonusItemWindow>().SetTap(m_IsTap);
        }

        // With no tap, the card moves on only after the animator reaches tap_next; it then clears
        // the tap parameter and the skip flag. In any other animator state it keeps waiting.
        if (!m_IsTap)
        {
            if (m_Animator.GetCurrentAnimatorStateInfo(0).shortNameHash.Equals(m_AnimHashTapNext))
            {
                m_Animator.SetBool(m_AnimHashTap, false);
                m_IsSkip = false;
            }
            else
            {
                return;
            }
        }

        //タップしたらすぐに終了する.
        for (int i = 0; i < m_ItemNum; i++)
        {
            //SetTapをスキップでも使う.中でセットされたことを確認すると終了するようになっているから.
            m_MultiItemNodeList[i].GetComponent<Menu_LoginBonusItemWindow>().SetTap(m_IsSkip);
            // End(1) is the normal exit of each reward window.
            m_MultiItemNodeList[i].GetComponent<Menu_LoginBonusItemWindow>().End(1);//1だけ.
        }

        // Advances the login number once the rewards are taken.
        m_CurrentLoginNo++;

        // item_done tells the main animator that the rewards are finished. End then waits for the
        // animator's end parameter.
        m_Animator.SetBool(m_AnimHashItemDone, true);
        m_IsSkip = false;

        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        m_State = eState.END;
    }

    void DispChange()
    {
        //ログインボーナスのときは、子アイテムがへり、継ぎ足しが出来る可能性がある.

        if (!m_IsStateInit)
        {
            // The one-time step waits until the item canvas alpha is 0.1 or lower and every reward
            // window has finished its end animation.
            if(m_ItemCanvas.alpha <= 0.1f)
            {
                for (int i = 0; i < m_ItemNum; i++)
                {
                    if (!m_MultiItemNodeList[i].GetComponent<Menu_LoginBonusItemWindow>().IsEndAnimationEnd())
                    {
                        return;
                    }
                }

                m_IsStateInit = true;
            }
        }
        else
        {
            if (m_Animator.GetBool(m_AnimHashTap))
            {
                for (int i = 0; i < m_ItemNum; i++)
                {
                    // On a tap, every window is put back into reuse mode, and SetItemData then
                    // recomputes m_ItemNum and refills them.
                    m_MultiItemNodeList[i].GetComponent<Menu_LoginBonusItemWindow>().SetReUse();
                }

                SetItemData();

                m_Animator.SetBool(m_AnimHashTap, false);
                // Update(0.0f) evaluates the animator at once with the cleared tap parameter,
                // without moving time forward.
                m_Animator.Update(0.0f);
            }
            else if(m_Animator.GetCurrentAnimatorStateInfo(0).shortNameHash.Equals(m_AnimHashGetWait))
            {
                m_State = eState.GET_TAP_WAIT;
            }
        }
    }

    void End()
    {
        // Destroys the card once the animator raises end. The skip state goes to the next window
        // through IsStartSkipWindow, and the parent then sees this window as null.
        if (m_Animator.GetBool(m_AnimHashEnd))
        {
            Menu_LoginBonusContent.IsStartSkipWindow = m_IsSkip;
            Menu_LoginBonusContent.IsNextBonusWindow = false;
            Destroy(this.gameObject);
        }
    }

    //------------------------------------------

    void SetupNodeContent(int giftNum, int current)
    {
        // Every shown slot is reset to white, given type 3 and restarted from the start state.
        // Slots before current are then grayed and set to type 2, the stamped state.
        for (int index = 0; index < giftNum; index++)
        {
            Transform node_info = m_BonusNode.transform.GetChild(index);
            Text[] texts = node_info.GetComponentsInChildren<Text>();
            foreach (Text t in texts)
            {
                t.color = Color.white;
            }
            node_info.transform.Find("item_plate/login_item_icon").GetComponent<Image>().color = Color.white;

            Animator animator = node_info.GetComponent<Animator>();
            animator.SetInteger(m_AnimHashType, 3);
            animator.Play(m_AnimHashStart);
        }


        for(int index=0; index < current; index++)
        {
            Transform node_info = m_BonusNode.transform.GetChild(index);
            node_info.transform.Find("item_plate/login_item_icon").GetComponent<Image>().color = Color.gray;

            Animator animator = node_info.GetComponent<Animator>();
            animator.SetInteger(m_AnimHashType, 2);
        }
    }

	//------------------------------------------
	/// <summary>
	/// タップ状態をスキップとアニメーターにセットする
	/// </summary>
	private void SetTapData()
	{
		// A tap becomes a lasting skip and also sets the animator's tap parameter.
		if ( !m_IsTap ){ return; }
		
		 m_IsSkip = true;
		 
		 m_Animator.SetBool( m_AnimHashTap , true );
	}
	
	private void SetItemListWindow()
	{
	    // Caps the reward count at childCount - 1, so layout index m_ItemNum - 1 matches the one
	    // chosen in Start. For example, 9 rewards with 6 layouts show only 5.
	    m_ItemNum = m_GiftRewardList.m_Gift_Reward.Count;
	    if (m_MultiItemNode.transform.childCount - 1 < m_ItemNum)
	    {
	        m_ItemNum = m_MultiItemNode.transform.childCount - 1;
	    }
	
	    m_MultiItemNode.transform.GetChild(m_ItemNum - 1).gameObject.SetActive(true);//新しくアクティブにするアイテム一覧.
	}
	
	private void SetItemData()
	{
		SetItemListWindow();
		// アイテム受け取り
		m_RewardId = m_CurrentLoginNo;
		m_RewardNum = m_ItemNum;
		for ( int index = 0 ; index < m_ItemNum ; index++ )
		{
		    // Each window waits in its own coroutine. Passing 0 instead of the current time when
		    // skipping makes the elapsed time large enough to show every window at once.
		    StartCoroutine(SetItemDataDelay(index, m_IsSkip ? 0.0f : Time.time));
		}
	}

	//---------------------------------
	
	//一つ表示するたびの待機時間のための共有タスク.
	private IEnumerator SetItemDataDelay(int index, float waitTime)
	{
		// Shows window `index` once index * 0.1 seconds have passed since waitTime; for example,
		// index 3 appears after 0.3 seconds. A skip set while waiting shows it on the next frame.
		// It then subtracts one from m_RewardNum so DispItem can tell when all windows are shown.
		float waitStamp = 0.0f;

		while (true)
		{
			waitStamp = Time.time - waitTime;
			if ((index * 0.10f < waitStamp) || m_IsSkip)
			{
				break;
			}
		
			yield return null;
		}
		
		GameObject target = m_MultiItemNodeList[index];
		target.SetActive(true);
		target.GetComponent<Menu_LoginBonusItemWindow>().SetItemData(m_GiftRewardList.m_Gift_Reward[index]);
	
		m_RewardNum--;
	}



}
