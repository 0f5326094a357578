#define NEWMETHOD
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;


public class Menu_FriendGroup_TimeLine : Menu_FriendGroup_Base
{
    enum eFilterFlag
    {
        FRIEND,
        TOURNAMENT,
        GIFT,
        PRESENT,
        BATTLE,
        RECEIVE,
        NUM
    }
    [SerializeField]
    private GameObject[] m_Btn_RequestItem = new GameObject[2];

    [SerializeField]
    private Menu_FriendPop_Filter m_PopFilter = null;

    private int m_Btn_RequestItemEx = 0;

    [SerializeField]
    private Text m_Text_RequestItem = null;//アイテムリクエスト残り時間
    [SerializeField]
    private GameObject m_Btn_RequestBattle = null;
    [SerializeField]
    private Text m_Text_RequestBattle = null;

    int m_TimeIndex = 0;
    bool m_bRequestItem = false;
    bool m_bRequestBattle = false;

    private List<T_TIME_LINE> m_TimeLineList_All = new List<T_TIME_LINE>();
    private List<TIME_LINE_GROUP> m_TimeLineList_Group = new List<TIME_LINE_GROUP>();
    private List<TIME_LINE_DATA> m_TimeLineList_PickUp = new List<TIME_LINE_DATA>();

    private List<int> m_GroupID_List = new List<int>();
    public bool AddGroupID_List(int group_id)
    {
        if( !m_GroupID_List.Contains(group_id) )
        {
            m_GroupID_List.Add(group_id);
            return true;
        }
        return false;
    }
    public bool IsGroupID_List(int group_id)
    {
        return m_GroupID_List.Contains(group_id);
    }
    /*
     * ->m_FriendGroupContent-Content
     */
    [SerializeField]
    private ScrollRect m_ScrollView = null;
    [SerializeField]
    private Loading_Rot m_Loading = null;
    [SerializeField]
    private Text m_Text_Nothing = null;
    [SerializeField]
    private Dropdown m_DropDwon = null;
    private int m_DropdownTOURNAMENT_Index = -1;

    private ScrollContentCalc<TIME_LINE_DATA, Menu_FriendTimelineContent> m_ContentRing = new ScrollContentCalc<TIME_LINE_DATA, Menu_FriendTimelineContent>();

    /***************************************/
    private SERVER_TASK_FRIEND_TIME_LINE m_Task_TimeLine = null;
    private int m_Task_TimeLineRequestNum = 0;

    private SERVER_TASK_FRIEND_PROFILE m_Task_Profile = null;

    private bool m_Task_ProfileRequest = false;
    private SERVER_TASK_FRIEND_CHAT m_Task_Chat = null;
    private int m_Task_TimeLineRequestType = -1;
    private int m_Task_AutoID = -1;

    private bool m_Task_LastLimit = false;
    private bool m_Task_Reload = false;

    private Vector2 m_ContentSize;
    private uint m_FilterFlag = 0;

    private bool IsCheckTimeLine(T_TIME_LINE timeLine)
    {
        // 申請中はフレンドになるまで表示しない
        if (timeLine.m_Action == T_TIME_LINE.eAction.FRIEND_APPLYING)
        {
            if (GetFriendWindow().IsMyUser(timeLine.m_UserID))
            {
                if (!GetFriendWindow().IsFriendState(timeLine.m_ToUserID, T_FRIEND.eStatus.APPLYING))
                {
                    return false;
                }
            }
            else if (GetFriendWindow().IsMyUser(timeLine.m_ToUserID))
            {
                if (!GetFriendWindow().IsFriendState(timeLine.m_UserID, T_FRIEND.eStatus.PENDING))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        // カムバック受容
        else if(timeLine.m_Action == T_TIME_LINE.eAction.COMEBACK_RECEIVE)
        {
            if (timeLine.m_UserID == 0)
            {
            }
            // 友達じゃないのは消しちゃう
            else if (!GetFriendWindow().IsMyUser(timeLine.m_UserID))
            {
                return false;
            }
        }
        
        return true;
    }
    private T_TIME_LINE TimeLine_CloneSwap(T_TIME_LINE timeLine, T_TIME_LINE.eAction action)
    {
        timeLine = timeLine.Clone();
        timeLine.m_Action = action;

        timeLine.m_UserID = timeLine.m_ToUserID;
        timeLine.m_ToUserID = 0;
        timeLine.m_AutoID = timeLine.m_GroupID;
        return timeLine;

    }
    private TIME_LINE_GROUP CreateGroup(T_TIME_LINE timeLine)
    {
        TIME_LINE_GROUP group = new TIME_LINE_GROUP()
        {
            m_TimeLine = timeLine
        };
            

        switch (timeLine.m_Action)
        {
            case T_TIME_LINE.eAction.SHOPGIFT_RECEIVE:
            {
                if (GetFriendWindow().GetUsereRelation(timeLine.m_ToUserID) != Menu_FriendWindow.eRelation.OTHER)
                {
                    // fromに合わせてリプレース
                    group.m_TimeLine = TimeLine_CloneSwap(timeLine, T_TIME_LINE.eAction.SHOPGIFT_SEND);
                    group.m_List = new List<T_TIME_LINE>();
                    group.m_List.Add(timeLine);
                }
                break;

            }
               
            case T_TIME_LINE.eAction.ITEM_DONATION:
            {
                if (GetFriendWindow().GetUsereRelation(timeLine.m_ToUserID) != Menu_FriendWindow.eRelation.OTHER)
                {
                    if (GetFriendWindow().IsMyUser(timeLine.m_ToUserID))
                    {
                        // リクエストアイテム登録
                        T_REQUEST_ITEM req_item = AppManager.UserData.m_T_REQUEST_ITEM;
                        if (!req_item.IsRequestEmpty())
                        {
                            if (req_item.m_ItemID == timeLine.m_ReID)
                            {
                                if (req_item.m_TimeLine == timeLine.m_GroupID)
                                {
                                    if (req_item.m_Value < timeLine.m_Value)
                                    {
                                        req_item.m_Value = timeLine.m_Value;
                                    }
                                }
                            }
                        }
                    }


                    // fromに合わせてリプレース
                    group.m_TimeLine = TimeLine_CloneSwap(timeLine, T_TIME_LINE.eAction.ITEM_REQUEST_START);
                    group.m_List = new List<T_TIME_LINE>();
                    group.m_List.Add(timeLine);
                }
                break;
            }

            // カムバックログイン
            case T_TIME_LINE.eAction.COMEBACK_LOGIN:
            {
                if (GetFriendWindow().IsMyUser(timeLine.m_UserID))
                {
                    // 自分が申請を送る
                    group.m_TimeLine = timeLine.Clone();
                    group.m_TimeLine.m_ToUserID = timeLine.m_UserID;
                    group.m_TimeLine.m_UserID = 0;
                    group.m_List = new List<T_TIME_LINE>();
                    group.m_List.Add(timeLine);
                }
                else if (GetFriendWindow().GetComponentGroup_List().IsComeBackRequest(timeLine.m_UserID))
                {
                    // 受け取り申請を出していたら申請中を表示する
                    group.m_TimeLine = timeLine.Clone();
                    group.m_TimeLine.m_ToUserID = AppManager.UserData.m_UserID;
                    group.m_List = new List<T_TIME_LINE>();
                    group.m_List.Add(timeLine);

                }
                break;
            }
            // カムバック許容
            case T_TIME_LINE.eAction.COMEBACK_RECEIVE:
            {
                // 自分が受け取る
                group.m_TimeLine = timeLine.Clone();
                group.m_TimeLine.m_ToUserID = timeLine.m_UserID;
                if (timeLine.m_UserID == timeLine.m_ToUserID)
                {
                    group.m_TimeLine.m_UserID = 0;
                }
                else
                {
                    group.m_TimeLine.m_UserID = timeLine.m_ToUserID;
                }

                group.m_List = new List<T_TIME_LINE>();
                group.m_List.Add(timeLine);
                break;
            }
        }

        group.m_Button = Menu_FriendTimelineContent.IsButton(group.m_TimeLine);
        if (timeLine.m_GroupID > 0)
        {
            group.m_MyRecive = IsGroupID_List(timeLine.m_GroupID);

            if (group.m_List == null)
            {
                group.m_List = new List<T_TIME_LINE>();
                group.m_List.Add(timeLine);
            }
        }
        else
        {
            group.m_MyRecive = IsGroupID_List(timeLine.m_AutoID);
        }
        

        return group;
    }
    private void SetupTimeLineGroup()
    {
        // タイムライングループの作成
        m_TimeLineList_All.RemoveAll(x => !IsCheckTimeLine(x));

        m_TimeLineList_Group.Clear();
		foreach ( var timeLine in m_TimeLineList_All )
        {
            TIME_LINE_GROUP group = null;

            if (timeLine.m_Action == T_TIME_LINE.eAction.FRIEND_APPLYING || timeLine.m_Action == T_TIME_LINE.eAction.FRIEND_OK)
            {
                if (m_TimeLineList_Group.Find(x => x.m_TimeLine.m_UserID == timeLine.m_UserID && x.m_TimeLine.m_ToUserID == timeLine.m_ToUserID) == null)
                {
                    
                }
                else
                {
                    continue;
                }
            }
            else
            {
                //通知を非表示にする
                // 自分が送った クエストへの招待
                if (GetFriendWindow().IsMyUser(timeLine.m_UserID))
                {
                    if (timeLine.m_Action == T_TIME_LINE.eAction.INVITE_POST || timeLine.m_Action == T_TIME_LINE.eAction.INVITE_OK)
                    {
                        continue;
                    }
                }
                if (timeLine.m_GroupID > 0)
 			        group = m_TimeLineList_Group.Find(x => x.m_TimeLine.m_GroupID == timeLine.m_GroupID);
                else
 			        group = m_TimeLineList_Group.Find(x => x.m_TimeLine.m_GroupID == timeLine.m_AutoID);
            }
 			
            if (group != null)
			{
                group.m_List.Add( timeLine );
            }
			else
            {
                m_TimeLineList_Group.Add( CreateGroup( timeLine ) );
 			}
        }
    }
    private void SetupContent(int dir)
    {
        float setPosY = 0.0f;
        float magY = -0.0f;

        Vector2 content_size = m_ScrollView.content.sizeDelta;

        m_TimeLineList_PickUp.Clear();
        foreach (var group in m_TimeLineList_Group)
        {
            // フィルター表示チェック
            if(m_FilterFlag == 0 || (m_FilterFlag & group.m_TimeLine.GetCategoryBitFlag()) != 0)
            {
                TIME_LINE_DATA item = new TIME_LINE_DATA()
                {
                    m_Pos = new Vector3(0.0f, -setPosY + magY, 0.0f),
                    m_Group = group
                };
                
                setPosY += Menu_FriendTimelineContent.GetSizeSpaceHeight(item.m_Group.m_TimeLine, GetFriendWindow());
                m_TimeLineList_PickUp.Add(item);
            }
        }

        if (m_TimeLineList_PickUp.Count > 0)
        {
            // ページ更新してみれば新着が見つかるを実現するために新着時の位置を覚えておく ReloadをかけるとAutoIDが更新されてしまう
            if (m_TimeLineList_PickUp[0].GetTimeLine().m_AutoID > m_Task_AutoID)
            {
                m_Task_AutoID = m_TimeLineList_PickUp[0].GetTimeLine().m_AutoID;
                
                //再ロードボタンでないとき
                if (!m_Task_Reload)
                {
                    SetMoveScroll(1.0f);
                }
            }
            m_Text_Nothing.gameObject.SetActive(false);
        }
        else
        {
            m_Text_Nothing.gameObject.SetActive(true);
        }


        // content のサイズ変更
        if (content_size.y != setPosY)
        {
            content_size.y = setPosY;
            m_ScrollView.content.sizeDelta = content_size;

            // 強制再描画
            m_ScrollView.enabled = false;
            m_ScrollView.enabled = true;
        }

        m_ContentRing.SetUpdateIndex(dir);
        UpdateContent();
    }

    public void UpdateContent()
    {
        // スクロール位置を参照
        Vector2 pos = m_ScrollView.content.localPosition;
        Vector2 size = m_ScrollView.content.sizeDelta;
        Vector2 rsize = m_ScrollView.GetComponent<RectTransform>().sizeDelta;
        {
            float mag = 100.0f;

            pos /= mag;
            rsize /= mag;
        }

        float logicOffset = 1.2f;
        float limit_top = -logicOffset;
        float limit_bottom = size.y - rsize.y;
        if (limit_bottom < 0.0f)
        {
            limit_bottom = 0.0f;
        }
        limit_bottom += logicOffset;

        //上限到達リクエスト
        if (pos.y < limit_top)
        {
            if (!m_Task_Reload)
            {
                m_Task_Reload = true;
                TaskRequestType(0, true);
            }

        }
        else if (pos.y > limit_bottom)
        {
            if (!m_Task_LastLimit && !m_Task_Reload)
            {
                m_Task_Reload = true;
                TaskRequestType(1, true);
            }
        }
        //スクロール中は通常に戻す
        else
        {
            m_Task_Reload = false;
        }

        // 範囲更新
        m_ContentRing.Update(
            (ScrollContentCalc<TIME_LINE_DATA, Menu_FriendTimelineContent>.WorkData workData) =>
            {
                workData.m_Content.Setup(workData.m_Work);
            }
            , m_TimeLineList_PickUp, pos.y);
    }

    /*
     * 初期化
     */
    public override void Setup()
    {
        Util.GameObjectChildDestroy(m_ScrollView.content.gameObject);
        m_Loading.gameObject.SetActive(false);

        // コンテントの初期化
        m_ContentRing.Setup(
            (ScrollContentCalc<TIME_LINE_DATA, Menu_FriendTimelineContent>.WorkData workData) =>
            {
                workData.m_Content = Menu_FriendTimelineContent.Create(this, m_ScrollView.content.gameObject);
                workData.m_Content.gameObject.SetActive(false);
            }
            , 10, 3);


        m_bRequestItem = AppManager.UserData.m_T_REQUEST_ITEM.IsRequestTime();
        m_Text_RequestItem.text = AppManager.UserData.m_T_REQUEST_ITEM.RemainRequestTime();
        SetBtn_ItemReqest();

        //バトルリクエスト時間更新
        m_bRequestBattle = AppManager.UserData.m_T_REQUEST_BATTLE.IsRequest();
        m_Text_RequestBattle.text = AppManager.UserData.m_T_REQUEST_BATTLE.RemainRequestTime();
        Util.SetBtnEnable(m_Btn_RequestBattle, m_bRequestBattle);

        m_Text_Nothing.gameObject.SetActive(false);


        //ドロップリスト
        if (!AppGlobalParam.m_IsOpenCompetitions)
        {
            m_DropdownTOURNAMENT_Index = m_DropDwon.options.FindIndex(p => p.text == "btnFriend_TimeLine_Filter_02");
            if (m_DropdownTOURNAMENT_Index != -1)
            {
                m_DropDwon.options.RemoveAt(m_DropdownTOURNAMENT_Index);
            }
        }
        // テキスト更新
        foreach (var option in m_DropDwon.options)
        {
            option.text = M_MESSAGE_MULTI_DICT.GetText(option.text);
        }
    }

    private void SetBtn_ItemReqest()
    {
        //アイテムリクエストボタン有効化
        m_Btn_RequestItemEx = Menu_RequestWindow.GetExWeekItemRequest();
        m_Btn_RequestItem[1].SetActive(m_Btn_RequestItemEx > 0 );
        m_Btn_RequestItem[0].SetActive(!m_Btn_RequestItem[1].GetActive());
        if (m_Btn_RequestItemEx > 0)
        {
            m_Btn_RequestItem[1].transform.Find("text").GetComponent<MessageLabel>().SetLabel(string.Format("mesFriend_ItemRequest_Cat_{0:D2}", m_Btn_RequestItemEx));
        } 
    }

    //タスクシステム再生成
    public void TaskReflash()
    {
        TaskRequestType(0, GetFriendWindow().IsTab(Menu_FriendWindow.eTAB_MAIN.TIME_LINE)  );
    }
    private void TaskRequestType(int type, bool req)
    {
        // 予約管理
        if (m_Task_TimeLineRequestType == -1)
        {
            if (m_Task_TimeLine == null)
            {
                m_Task_TimeLineRequestType = type;

                // リクエスト
                if (req)
                {
                    TaskRequest();
                }
            }
        }
    }

    public override void TaskReload(bool sync)
    {
        if( sync)
        {
            TaskRequestType(0, true);
        }
        else
        {
            base.TaskReload(sync);
        }
    }
    override public void TaskRequest()
    {
        if (m_Task_TimeLineRequestNum == 0 || m_Task_TimeLineRequestType != -1 || m_ReloadTask)
        {
            m_ReloadTask = false;
            if (m_Task_TimeLine == null)
            {
                int index = 0;

                // スクロールの位置が下
                if (m_Task_TimeLineRequestType == -1)
                {
                    m_Task_TimeLineRequestType = 0;
                }
                else if (m_TimeLineList_All.Count == 0)
                {
                    m_Task_TimeLineRequestType = 0;
                }
                else if (m_Task_TimeLineRequestType == 0)
                {
                    index = m_TimeLineList_All[0].m_AutoID;
                }
                else
                {
                    index = m_TimeLineList_All[m_TimeLineList_All.Count - 1].m_AutoID;
                }

                // リクエスト取得
                m_Loading.In();

                m_Task_TimeLine = new SERVER_TASK_FRIEND_TIME_LINE();
                m_Task_TimeLine.RequestTimeLine(index, m_Task_TimeLineRequestType);
                m_Task_ProfileRequest = false;

                ++m_Task_TimeLineRequestNum;
                               
            }
        }
        //クリック待ちの処理

        if (m_MoveTime_Now > 0)
        {
            GetFriendWindow().MaskBlock(true);
        }
    }
#if NEWMETHOD
    TIME_LINE_GROUP NewMethod(T_TIME_LINE timeLine)
    {
        return m_TimeLineList_Group.Find(x => x.m_TimeLine.m_UserID == timeLine.m_UserID && x.m_TimeLine.m_ToUserID == timeLine.m_ToUserID);
    }
#endif
    private void Update()
	{
        if( (int)(Time.time) != m_TimeIndex)
        {
            //アイテムリクエスト時間更新
            if (m_bRequestItem != AppManager.UserData.m_T_REQUEST_ITEM.IsRequestTime())
            {
                m_bRequestItem = AppManager.UserData.m_T_REQUEST_ITEM.IsRequestTime();
                m_Text_RequestItem.text = AppManager.UserData.m_T_REQUEST_ITEM.RemainRequestTime();
            }
            else if (!m_bRequestItem)
            {
                m_Text_RequestItem.text = AppManager.UserData.m_T_REQUEST_ITEM.RemainRequestTime();
            }
            // 週齢リクエストボタン表示切替
            if (m_Btn_RequestItemEx != Menu_RequestWindow.GetExWeekItemRequest())
            {
                SetBtn_ItemReqest();
            }

            //バトルリクエスト時間更新
            if (m_bRequestBattle != AppManager.UserData.m_T_REQUEST_BATTLE.IsRequest())
            {
                m_bRequestBattle = AppManager.UserData.m_T_REQUEST_BATTLE.IsRequest();
                m_Text_RequestBattle.text = AppManager.UserData.m_T_REQUEST_BATTLE.RemainRequestTime();
                Util.SetBtnEnable(m_Btn_RequestBattle, m_bRequestBattle);
            }
            else if (!m_bRequestBattle)
            {
                m_Text_RequestBattle.text = AppManager.UserData.m_T_REQUEST_BATTLE.RemainRequestTime();
            }
        }
        if (m_MoveTime_Now > 0)
        {
            --m_MoveTime_Now;

            float from = m_MoveValue_From;
            float to = m_MoveValue_To;

            if(m_MoveTime_Now > 0)
            {
                float ratio = (float)m_MoveTime_Now / (float)m_MoveTime_Set;
                ratio = Util.easeInOutQuad(1.0f - ratio, 0.0f, 1.0f, 1.0f);

                to = from + (to - from) * ratio;
            }
            else
            {
                m_MoveTime_Now = -1;
                GetFriendWindow().MaskBlock(false);
            }
            m_ScrollView.verticalNormalizedPosition = to;
        }
    }
    int m_MoveTime_Set = 10;
    int m_MoveTime_Now = -1;
    float m_MoveValue_From = 1.0f;
    float m_MoveValue_To = 1.0f;

    void SetMoveScroll(float value)
    {
        m_MoveTime_Now = m_MoveTime_Set;
        m_MoveValue_To = value;
        m_MoveValue_From = m_ScrollView.verticalNormalizedPosition;

        if (this.gameObject.GetActive())
        {
           GetFriendWindow().MaskBlock(true);
        } 
    }

    /*
     * 更新
     */
    public override void Exec()
    {
        if (m_Task_Chat != null)
        {
            if (m_Task_Chat != null && m_Task_Chat.IsStateOK())
            {
                TaskReload(GetFriendWindow().IsTab(Menu_FriendWindow.eTAB_MAIN.TIME_LINE) );

                m_Task_Chat = null;
                return;
            }
        }
        else if (m_Task_TimeLine != null)
        {
            if (m_Task_TimeLine.IsStateOK() )
            {
                //リクエストリストを登録

                List<int> group_id_list = new List<int>();
                if(m_Task_TimeLine.m_GroupID_List.Count > 0)
                {
                    if (m_GroupID_List.Count == 0)
                    {
                        m_GroupID_List = m_Task_TimeLine.m_GroupID_List;
                    }
                    else
                    {
                        foreach (var group_id in m_Task_TimeLine.m_GroupID_List)
                        {
                            AddGroupID_List(group_id);
                        }
                    }
                }

                // プロフィールでリクエストするものがあるか確認
                foreach (var timeLine in m_Task_TimeLine.m_TimeLineList)
                {
                    // リクエストGroupIDを登録
                    if (timeLine.m_GroupID > 0 && GetFriendWindow().IsMyUser(timeLine.m_UserID))
                    {
                        AddGroupID_List(timeLine.m_GroupID);
                    }

                    if (timeLine.m_UserID != 0 && GetFriendWindow().FindUserProfile(timeLine.m_UserID) == null)
                    {
                        if (group_id_list.IndexOf(timeLine.m_UserID) == -1)
                        {
                            group_id_list.Add(timeLine.m_UserID);
                        }
                    }
                    if(timeLine.m_ToUserID != 0 &&  GetFriendWindow().FindUserProfile(timeLine.m_ToUserID) == null)
                    {
                        if (group_id_list.IndexOf(timeLine.m_ToUserID) == -1)
                        {
                            group_id_list.Add(timeLine.m_ToUserID);
                        }
                    }
                }
                // プロフィールをリクエスト
                if (group_id_list.Count > 0)
                {
                    m_Task_Profile = new SERVER_TASK_FRIEND_PROFILE();
                    m_Task_Profile.RequestProflie(group_id_list);
                }

                if (m_TimeLineList_All.Count == 0)
                {
                    // データ取得
                    m_TimeLineList_All = m_Task_TimeLine.m_TimeLineList;
                }
                else
                {
                    if (m_Task_TimeLine.m_TimeLineList.Count > 0)
                    {
                        if (m_Task_TimeLineRequestType == 0)
                        {
                            // データ取得
                            m_TimeLineList_All.InsertRange(0, m_Task_TimeLine.m_TimeLineList);
                        }
                        else
                        {
                            m_TimeLineList_All.AddRange(m_Task_TimeLine.m_TimeLineList);
                        }
                    }
                }

                //追加取得で仲良くリストが先　先行で取得したものはグループ化されてないため追加とさいグループ化しない
                SetupTimeLineGroup();

                m_Loading.Out();
                m_Task_TimeLine = null;

                m_Task_ProfileRequest = true;
                return;
            }
        }
        else if(m_Task_ProfileRequest)
        {
            // 通知情報を更新
            if ( m_Task_Profile != null)
            {
                // 通知情報待ち
                if (m_Task_Profile.IsStateOK())
                {
                    // データ取得
                    foreach (var profile in m_Task_Profile.m_ProfileList)
                    {
                        GetFriendWindow().AddUserProfile(profile);
                    }

                    m_Task_Profile = null;
                    // 完了
                    return;
                }
            }
            else
            {
                // タイムライン情報が取れた後に
                m_Task_ProfileRequest = false;

                SetupContent(m_Task_TimeLineRequestType);

                m_Task_TimeLineRequestType = -1;
            }
        }
    }


    /*
     * ジャンプボタン押した
     */
    public void Click_MoveJump()
    {
        m_MenuFriendWindow.SetToastFriendBatch(false);

        //次の特別なもの
        int index = m_ContentRing.GetTop() + 1;
        for (; index < m_TimeLineList_PickUp.Count; ++index)
        {
            if (m_TimeLineList_PickUp[index].m_Group.m_Button)
            {
                AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

                // コンテント再取得
                Vector2 content_size = m_ScrollView.content.sizeDelta;
                Vector2 rsize = m_ScrollView.GetComponent<RectTransform>().sizeDelta;
                {
                    float mag = 100.0f;
                    rsize /= mag;
                }

                float offset = 0;

                float limit_bottom = content_size.y - rsize.y;

                float scroll_value = -(m_TimeLineList_PickUp[index].m_Pos.y + offset) / limit_bottom;
                scroll_value = Mathf.Clamp(1.0f - scroll_value, 0.0f, 1.0f);

                SetMoveScroll(scroll_value);
                return;
            }
        }
        //最後まで無かったら更新をかける
        if (m_ScrollView.verticalNormalizedPosition > 0.000001f)
        {
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            SetMoveScroll(0.0f);
        }
        else
        {
            if (!m_Task_LastLimit && !m_Task_Reload)
            {
                m_Task_Reload = true;
                TaskRequestType(1, true);
            }
        }
    }

    public void Click_DropDownFilter()
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
        int idx = m_DropDwon.value;

        // コンペを非表示にしている時
        if (m_DropdownTOURNAMENT_Index != -1 && m_DropdownTOURNAMENT_Index <= idx)
        {
            ++idx;
        }

        uint filter_flag = 0;
        if (idx != 0)
        {
            filter_flag = 1U << (idx - 1);
        }
        Send_Filter(filter_flag);
    }

    // フィルターボタン
    public void Click_Filter()
    {
        m_PopFilter.Open(m_FilterFlag);
    }

    // フィルター変更
    public void Send_Filter(uint fiterFlag)
    {
        if (m_FilterFlag != fiterFlag)
        {
            m_FilterFlag = fiterFlag;

            // 再初期化
            m_ContentRing.SetUpdateIndex(-1);
            SetupContent(-1);
        }
    }

    // 一括送信
    public void Send_ChatMessage(int to_user_id, int message)
    {
        m_Task_Chat = new SERVER_TASK_FRIEND_CHAT();
        m_Task_Chat.RequestChat(to_user_id, message);
    }
}
