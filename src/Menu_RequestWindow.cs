/*
 * Friend item request window. On creation it builds a scrolling two-column grid of normal items
 * that can be requested today, with an optional category header, sorted; then it shows the state
 * of the player's current request. Choosing an item checks the owned limit and opens a
 * confirmation popup. Confirming, or receiving collected items, sends a
 * SERVER_TASK_FRIEND_REQUEST_ITEM. Update waits for the open animation before enabling scrolling,
 * then handles the finished task. A new request schedules a local reminder and closes the window;
 * a receive shows errors or rewards and refreshes the panel. Only one task is in flight at a time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Menu_RequestWindow : Menu_PopupWindowBase
{
    /// <summary>
    /// どのアイテムが読めるかのフラグ
    /// </summary>
    static int[][] weekry_item = new int[7][]
    {
        new int[]{ 0 , 2},
        new int[]{ 0 },
        new int[]{ 0 },
        new int[]{ 0 , 1},
        new int[]{ 0 },
        new int[]{ 0 , 1},
        new int[]{ 0 , 2},
    };

    //-----------------------------
    [SerializeField] private ScrollRect m_ScrollView = null;

    /// <summary>
    /// ポップウィンドウ本体
    /// </summary>
    [SerializeField] private Menu_RequestPop m_PopWindow = null;
    [SerializeField] private GameObject[] m_RequestItemSlot = null;
    [SerializeField] private Menu_IconCommon m_IconCommon = null;
    [SerializeField] private GameObject m_IconInfo = null;

    [SerializeField] private Text m_Text_Line_1 = null;
    [SerializeField] private Text m_Text_Line_2 = null;
    [SerializeField] private GameObject m_Btn_Recive = null;

    private Menu_FriendWindow m_MenuFriendWindow = null;
    private SERVER_TASK_FRIEND_REQUEST_ITEM m_Task_Request = null;
    private List<Menu_RequestContent> m_ContentList = new List<Menu_RequestContent>();

    /// <summary>
    /// Item ID chosen in RequestConfirm and read later by RequestOk.
    /// </summary>
    private int m_ReqUnit_ID = 0;

    /// <summary>
    /// weekry_item is indexed by DayOfWeek (Sunday is 0), and each row lists the item-ID last
    /// digits requestable that day. Item 1051 has last digit 1, so it is requestable on Wednesday,
    /// whose row is {0, 1}, but not on Monday, whose row is {0}.
    /// </summary>
    public static bool CheckWeekItemRequest(int item_id)
    {
        System.DayOfWeek week = AppDateTime.GetDaily().DayOfWeek;
        return weekry_item[(int)week].Contains(item_id % 10);
    }

    public static int GetExWeekItemRequest()
    {
        System.DayOfWeek week = AppDateTime.GetDaily().DayOfWeek;
        // Returns the last entry of today's row: 0 on days without an extra category, otherwise 1
        // or 2.
        return weekry_item[(int)week][weekry_item[(int)week].Length - 1];
    }    

    /// <summary>
    /// 生成
    /// </summary>
    public static Menu_RequestWindow Create(Menu_FriendWindow friendWindow)
    {
        GameObject _obj = AppManager.Resource.Scene_Prefab("Menu_RequestWindow");
        Util.SetParentAndLayer(_obj, Scene_MenuCube.Instance.GetPopupNode());
        _obj.transform.localPosition = Vector3.zero;

        Menu_RequestWindow _inst = _obj.GetComponent<Menu_RequestWindow>();
        _inst.Setup(friendWindow);

        return _inst;
    }

    //--------------------------------------------------------------
    private void Setup(Menu_FriendWindow friendWindow)
    {
        m_MenuFriendWindow = friendWindow;

        // The confirmation popup starts hidden; Open activates it.
        m_PopWindow.gameObject.SetActive(false);

        // Tiles must exist before UpdateRequest, which toggles their buttons.
        SetupContent();
        UpdateRequest();
    }


    private void UpdateRequest()
    {
        T_REQUEST_ITEM request_item = AppManager.UserData.m_T_REQUEST_ITEM;
        MessageLabel _messageLabel = Util.GetComponentFirst<MessageLabel>(m_Btn_Recive);

        if (request_item.IsRequestEmpty())
        {
            m_IconCommon.gameObject.SetActive(true);
            m_RequestItemSlot[0].SetActive(true);
            // Slot 1 is always shown as the opposite of slot 0.
            m_RequestItemSlot[1].SetActive(m_RequestItemSlot[0].GetActive() == false);

            // With no current request, the progress text is a placeholder and receiving is
            // disabled.
            m_Text_Line_1.text = "-- / --";
            Util.SetBtnEnable(m_Btn_Recive, false);
            _messageLabel.SetLabel("btnFriend_TimeLine_02_07");
        }
        else
        {
            m_RequestItemSlot[0].SetActive(false);
            m_RequestItemSlot[1].SetActive(m_RequestItemSlot[0].GetActive() == false);

            M_ITEM itemParam = M_ITEM_DICT.Instance.Find(request_item.m_ItemID);
            Menu_RequestContent.SetItemInfoCommon(m_IconCommon, m_IconInfo, itemParam);

            m_IconCommon.SetEnable_NodeBarNum(true);
            m_IconCommon.Setup_BarType(1);
            // The bar shows the collected value against the requested number.
            m_IconCommon.Setup_BarNum(request_item.m_Value, request_item.m_Num);

            m_Text_Line_1.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_01_01") + string.Format(M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_01_04"), request_item.m_Value, request_item.m_Num);
            Util.SetBtnEnable(m_Btn_Recive, true);

            if (request_item.IsPeriodTime())
            {
                _messageLabel.SetLabel("btnFriend_TimeLine_02_07");
            }
            else
            {
                _messageLabel.SetLabel("btnFriend_TimeLine_02_06");
            }
        }
        m_Text_Line_2.text = M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_01_02") + request_item.RemainRequestTime();
        // A tile can be tapped only while IsRequest allows a new request and its own m_RequestOK
        // is true.
        SetContentRequest(request_item.IsRequest());
    }

    private int SortExec(M_ITEM a , M_ITEM b)
    {
        int ret = 0;
        // Higher last digit comes first, then ascending ID. For example, 1050, 1052 and 2050 sort
        // as 1052, 1050, 2050.
        ret = b.m_ItemID % 10 - a.m_ItemID % 10;
        if(ret == 0)
        {
            return a.m_ItemID - b.m_ItemID;
        }
        return ret;
    }

    private GameObject CreateItemRqquestIndex(int category)
    {
        GameObject pDummy = AppManager.Resource.Scene_Prefab("Menu_ItemRequestIndex");

        // Category 2 gives the key "mesFriend_ItemRequest_Cat_02". The help icon appears only when
        // a matching "_info" text exists.
        string key = string.Format("mesFriend_ItemRequest_Cat_{0:D2}", category);

        pDummy.transform.Find("plate/text").GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText(key);

        string key_info = key + "_info";
        GameObject pInfoDummy = pDummy.transform.Find("plate/targetChara").gameObject;
        pInfoDummy.SetActive(M_MESSAGE_MULTI_DICT.IsText(key_info));
        if(pInfoDummy.GetActive())
        {
            pInfoDummy.GetComponent<PresetHelpWindow>().SetMessage(key, key_info);
        }

        return pDummy;
    }

    private void SetupContent()
    {
        T_REQUEST_ITEM request_item = AppManager.UserData.m_T_REQUEST_ITEM;

        Vector3 ofs_pos = Vector3.zero;

        Vector2 content_size = m_ScrollView.content.sizeDelta;
        content_size.y = 0;
        m_ContentList.Clear();
        {
            int count = 0;

            // For an extra category, a header is placed at the top and every tile is shifted down
            // by the header's height.
            if(GetExWeekItemRequest() != 0)
            {
                //リクエスト追加

                GameObject itemRequestIndex = CreateItemRqquestIndex(GetExWeekItemRequest());
                Util.SetParentAndLayer(itemRequestIndex, m_ScrollView.content.gameObject);

                float height = itemRequestIndex.GetComponent<RectTransform>().sizeDelta.y;
                itemRequestIndex.transform.localPosition = new Vector3(0 , -height / 2 , 0);
                content_size.y += height;
                ofs_pos.y += -height;
            }

            count = 0;
            foreach (var obj in M_ITEM_DICT.Instance.GetDictionary())
            {
                // Only normal items with a nonzero request number that pass today's weekday check
                // get a tile.
                if (obj.Value.GetItemType() == M_ITEM.ITYPE.NORMAL && obj.Value.m_Request_Num != 0)
                {
                    M_ITEM pItem = obj.Value;

                    if(CheckWeekItemRequest(pItem.m_ItemID) == false)
                    {
                        continue;
                    }

                    Menu_RequestContent dup = Menu_RequestContent.Create(
                        m_ScrollView.content.gameObject,
                        this,
                        pItem
                        );

                    m_ContentList.Add(dup);
                    // The height grows once per pair because tiles sit two to a row; for example,
                    // 5 tiles add 3 rows.
                    if (count % 2 == 0)
                    {
                        content_size.y += dup.GetComponent<RectTransform>().sizeDelta.y;
                    }
                    count++;
                }
            }
        }

        //ソート
        m_ContentList.Sort((a, b) => SortExec(a.GetItemParam() , b.GetItemParam()));

        // Tiles are positioned after sorting, so the index passed to SetPositionIndex is the
        // sorted order.
        for(int i = 0; i < m_ContentList.Count; i++)
        {
            m_ContentList[i].SetPositionIndex(i, ofs_pos);
        }

        m_ScrollView.content.sizeDelta = content_size;
        // Scrolling stays off until the open animation ends; Update turns it back on.
        m_ScrollView.enabled = false;
    }

    private void SetContentRequest(bool isRequest)
    {
        for (int i = 0; i < m_ContentList.Count; i++)
        {
            m_ContentList[i].SetRequest(isRequest);
        }
    }

    //--------------------------------------

    private void Update()
    {
        if(m_ScrollView.enabled == false)
        {
            // The frame that re-enables scrolling does nothing else.
            if(IsOpenEnd())
            {
                m_ScrollView.enabled = true;
                return;
            }
        }
        else if(m_Task_Request != null && m_Task_Request.IsStateOK())
        {
            // Mode "RequestItem" marks a finished new request, as opposed to a receive.
            if(m_Task_Request.GetParam()[AppConfigParam.MODE] == "RequestItem")
            {
                //プッシュ通知
                LocalNotification.SendNotificationSimple(System.TimeSpan.FromHours(8) ,
                   "アイテムリクエスト" ,
                    M_MESSAGE_MULTI_DICT.GetText("mesPush_Request_01"),
                    1);

                // After scheduling a reminder eight hours out, a finished new request closes the
                // window.
                ClickClose();
            }
            else
            {
                // A nonzero m_state from the receive task is treated as failure.
                if(m_Task_Request.m_state != 0)
                {
                    //失敗
                    SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_error_01"), null);
                }
                else
                {
                    if(m_Task_Request.m_RewardBindList != null)
                    {
                        if (m_Task_Request.m_RewardBindList.Count > 0)
                        {
                            // The reward popup opens only for a non-empty reward list.
                            Scene_MenuCube.Instance.PopupCreate("Battle_ResultRewardWindow").GetComponent<Battle_ResultRewardWindow>().SetupAll(m_Task_Request.m_RewardBindList, "mesBattle_Rewards_Title");
                        }
                    }
                }

                // The panel is redrawn after every receive, whether it failed or not.
                UpdateRequest();
            }

            // Both paths refresh the friend timeline and clear the task, so another request can be
            // sent.
            m_MenuFriendWindow.GetComponentGroup_TimeLine().TaskReflash();
            m_Task_Request = null;
        }
    }

    public void RequestConfirm(M_ITEM itemParam)
    {
        // Rejects requests that would exceed the maximum. Owning 8 with a request number of 5 and
        // a max of 10 gives 13 > 10, so the error is shown and no popup opens.
        if(AppManager.UserData.GetHaveItemNum(itemParam.m_ItemID) + itemParam.m_Request_Num > itemParam.m_Max)
        {
            SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_error_02"), () =>
            {
            });
            return;
        }

        // Stored here because the popup's OK action takes no arguments.
        m_ReqUnit_ID = itemParam.m_ItemID;

        m_PopWindow.Open(RequestOk, itemParam);
    }

    public void ReciveConfirm()
    {
        // The receive starts from the popup's callback, not directly.
        SingletonMonoBehaviour<AppManager>.Instance.PopupMessage(Menu_MessagePopup.eMode.YES_NO, M_MESSAGE_MULTI_DICT.GetText("mesFriend_ItemRequest_confirm_01"), () =>
        {
            RequestReceive();
        });
    }

    private void RequestOk()
    {
        // Ignored while a task is pending, so repeated taps send only one request.
        if(m_Task_Request == null)
        {
            AppManager.Audio.PlaySE(eResSE.SE_OK);
            m_Task_Request = new SERVER_TASK_FRIEND_REQUEST_ITEM();
            m_Task_Request.RequestItem(m_ReqUnit_ID);
        }
    }

    private void RequestReceive()
    {
        if (m_Task_Request == null)
        {
            AppManager.Audio.PlaySE(eResSE.SE_OK);
            m_Task_Request = new SERVER_TASK_FRIEND_REQUEST_ITEM();
            // Receiving uses the timeline value stored on the current request.
            m_Task_Request.ReceiveItem(AppManager.UserData.m_T_REQUEST_ITEM.m_TimeLine);
        }
    }
}
