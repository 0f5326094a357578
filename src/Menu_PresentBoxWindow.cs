/*
 * Present box popup with two tabs, each showing one server-paged list of presents. Every list
 * request goes through a SERVER_TASK_PRESENT_LIST in m_Task. Update polls it and, once the window
 * has opened and the task is OK, rebuilds the list with SetupContent and clears m_Task. A non-null
 * m_Task therefore means a load is pending, and ChangeTab refuses to start another. Receiving
 * works the same way through m_TaskData: SetupReceive sends the request and opens a result window,
 * and Update later fills or closes that window from the returned counts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu_PresentBoxWindow : Menu_PopupWindowBase
{
    [SerializeField]
    private GameObject m_TabRoot;
    [SerializeField]
    private GameObject[] m_GroupTab;
    [SerializeField]
    private GameObject[] m_ListNode;
    [SerializeField]
    private GameObject m_PageNode;
    [SerializeField]
    private GameObject m_NothingText;
    [SerializeField]
    private Image m_BulkReceptionImage;
    [SerializeField]
    private Text m_BulkReceptionText;
    /// <summary>
    /// Original colours of the bulk-receive button, saved in Awake so that SetupContent can restore
    /// them after greying it.
    /// </summary>
    private Color m_BulkReceptionImageColor;
    private Color m_BulkReceptionTextColor;

    private int m_Tab = 0;
    /// <summary>
    /// One page record per tab, indexed by m_Tab; each list response replaces it with the server's
    /// PAGE_DATA.
    /// </summary>
    private PAGE_DATA[] m_PageData = new PAGE_DATA[] { new PAGE_DATA(), new PAGE_DATA() };
    /// <summary>
    /// Present chosen for the pending receive, or null for a whole-page receive; Update uses it to
    /// pick the reward caption.
    /// </summary>
    private PRESENT_DATA m_PresentData;
    private SERVER_TASK_PRESENT_DATA m_TaskData;
    private SERVER_TASK_PRESENT_LIST m_Task = null;



    protected override void Awake()
    {
        base.Awake();
        m_BulkReceptionImageColor = m_BulkReceptionImage.color;
        m_BulkReceptionTextColor = m_BulkReceptionText.color;
        m_NothingText.SetActive(false);
        // Tab 0 starts visible at full alpha and tab 1 hidden, matching the initial m_Tab of 0.
        // ChangeTab(0) below therefore skips the crossfade and only highlights the tab and
        // requests page 0.
        m_GroupTab[0].SetActive(true);
        m_GroupTab[0].GetComponent<CanvasGroup>().alpha = 1.0f;

        m_GroupTab[1].SetActive(false);
        m_GroupTab[1].GetComponent<CanvasGroup>().alpha = 0.0f;

        ChangeTab(0);

        // Page controls stay hidden until the first list response arrives.
        m_PageNode.SetActive(false);
        m_PageNode.transform.Find("page_text").GetComponent<Text>().text = "";
        m_PageNode.transform.Find("page_L").gameObject.SetActive(false);
        m_PageNode.transform.Find("page_R").gameObject.SetActive(false);

  
    }

    public void ClickTab(int tab)
    {
        // Ignored while any server task is running or when the tab is already shown.
        if (AppManager.Server.IsTaskEnd() && m_Tab != tab)
        {
            ChangeTab(tab);
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
        }
    }

    public void ClickPage(int dir)
    {
        if (!AppManager.Server.IsTaskEnd())
        {
            return;
        }

        // The target page must lie in 0 to PageMax-1: with PageNow 0 and PageMax 3, dir +1 loads
        // page 1 while dir -1 is ignored.
        if ( 0 <= m_PageData[m_Tab].m_PageNow+dir && m_PageData[m_Tab].m_PageNow+dir < m_PageData[m_Tab].m_PageMax )
        {
            m_Task = new SERVER_TASK_PRESENT_LIST();
            m_Task.RequestList(m_Tab, m_PageData[m_Tab].m_PageNow + dir);
            // The old rows are cleared at once; Update fills in the new page when m_Task finishes.
            Util.GameObjectChildDestroy(m_ListNode[m_Tab]);
        }
    }

    public void ChangeTab(int tab)
    {
        // A list load is still pending, so the switch is refused and only one m_Task exists at a
        // time.
        if (m_Task!=null)
        {
            return;
        }

        if (m_Tab != tab)
        {
            GetComponent<CanvasGroupChange>().ChangeStart(m_GroupTab[m_Tab].GetComponent<CanvasGroup>(), m_GroupTab[tab].GetComponent<CanvasGroup>());
            m_Tab = tab;
        }


        // Tab buttons are matched to tabs by child order: the child at m_Tab's index gets image 1,
        // and every other child gets image 0.
        for (int i = 0; i < m_TabRoot.transform.childCount; i++)
        {
            GameObject goTab = m_TabRoot.transform.GetChild(i).gameObject;
            if (i == m_Tab)
            {
                goTab.GetComponent<Image_Change>().ChangeIndex(1);
            }
            else
            {
                goTab.GetComponent<Image_Change>().ChangeIndex(0);
            }
        }

        // API通信（プレゼント一覧取得）.
        m_Task = new SERVER_TASK_PRESENT_LIST();
        m_Task.RequestList(m_Tab, 0);

        m_NothingText.SetActive(false);
        Util.GameObjectChildDestroy(m_ListNode[m_Tab]);
        // Blocks the window until Update applies the response and releases the mask.
        MaskBlock(true);
    }

    public void SetupContent(PAGE_DATA pageData, List< PRESENT_DATA > presentList, bool isPresentBatch)
    {
        Util.GameObjectChildDestroy( m_ListNode[m_Tab] );

        // Stored so that ClickPage and PopupReceive work from the current tab's position.
        m_PageData[ m_Tab ] = pageData;
        if ( 0 < pageData.m_PageMax )
        {
            m_PageNode.SetActive(true);
            // Shown 1-based: PageNow 0 with PageMax 3 reads "1/3", hides page_L and shows page_R;
            // on PageNow 2, page_R is hidden instead.
            m_PageNode.transform.Find("page_text").GetComponent<Text>().text = ( pageData.m_PageNow + 1 ) + "/" + pageData.m_PageMax;
            if ( 0 < pageData.m_PageNow )
            {
                m_PageNode.transform.Find("page_L").gameObject.SetActive(true);
            }
            else
            {
                m_PageNode.transform.Find("page_L").gameObject.SetActive(false);
            }
            if ( pageData.m_PageNow < pageData.m_PageMax-1 )
            {
                m_PageNode.transform.Find("page_R").gameObject.SetActive(true);
            }
            else
            {
                m_PageNode.transform.Find("page_R").gameObject.SetActive(false);
            }
        }
        else
        {
            // PageMax 0 means the tab has no presents, so the empty notice shows and every page
            // control is hidden.
            m_NothingText.SetActive(true);
            m_PageNode.SetActive(false);
            m_PageNode.transform.Find("page_text").gameObject.SetActive(false);
            m_PageNode.transform.Find("page_L").gameObject.SetActive(false);
            m_PageNode.transform.Find("page_R").gameObject.SetActive(false);
        }

        foreach (var p in presentList)
        {
            // Each row is given this window, so its taps call back into PopupReceive and
            // PopupConfirm.
            GameObject item = AppManager.Resource.Scene_Prefab("Menu_PresentContent");
            item.GetComponent<Menu_PresentContent>().Setup(this, p);
            item.transform.SetParent( m_ListNode[m_Tab].transform );
        }

        if(presentList.Count == 0)
        {
            // The bulk button is greyed for an empty page and restored for a later non-empty page.
            m_BulkReceptionImage.raycastTarget = false;
            m_BulkReceptionImage.color = Color.gray;
            m_BulkReceptionText.color = Color.gray;
        }
        else
        {
            m_BulkReceptionImage.raycastTarget = true;
            m_BulkReceptionImage.color = m_BulkReceptionImageColor;
            m_BulkReceptionText.color = m_BulkReceptionTextColor;
        }

        if (m_Tab == 0)
        {//届いたアイテム
            // Only tab 0 drives news flag 9, which takes the server's batch flag; the menu badges
            // are refreshed afterwards for either tab.
            AppManager.UserData.SetNewsFlag( 9, isPresentBatch );
        }
        SingletonSceneBase<Scene_MenuCube>.Instance.UpdateMenuBatch();
    }

    void Update()
    {
        // The list is applied only once the open animation has ended and the task reports OK;
        // until then m_Task stays set.
        if ( m_Task!=null && IsOpenEnd() && m_Task.IsStateOK() )
        {
            Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.ePresentBox001);

            SetupContent( m_Task.m_PageData, m_Task.m_PresentList, m_Task.m_IsPresentBatch );
            m_Task = null;
            MaskBlock(false);
        }
        if( m_TaskData!=null && m_TaskData.IsStateOK() )
        {
            // When PresentCount equals PresentError, as with 3 and 3, the result window closes and
            // the inventory-full message shows. Unequal counts, such as 3 and 1, refresh the list
            // and show the rewards.
            if (m_TaskData.m_PresentCount != 0)
            {
                if (m_TaskData.m_PresentCount == m_TaskData.m_PresentError)
                {
                    m_TaskData.m_PresentGetWindow.EndClose();

                    if (m_PresentData != null)
                    {//個別
                        AppManager.Instance.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesPresent_99_003"), eRecoveryMode.NONE);// 持ち物がいっぱいで受け取れません
                    }
                    else
                    {//全受信
                        AppManager.Instance.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesPresent_99_003"), eRecoveryMode.NONE);// 持ち物がいっぱいで受け取れません
                    }
                }
                else
                {
                    if (m_TaskData.m_PresentCount != m_TaskData.m_PresentError && m_TaskData.m_PresentList != null)
                    {//エラーがある場合受け取りなしの場合見た目は出来るがエラー
                        SetupContent(m_TaskData.m_PageData, m_TaskData.m_PresentList, m_TaskData.m_IsPresentBatch);
                    }

                    if (m_TaskData.m_RewardList != null)
                    {
                        // A single-present receive captions the rewards with that present's reason
                        // text; a page receive uses the shared altogether text.
                        if (m_PresentData != null)
                        {//個別
                            m_TaskData.m_PresentGetWindow.DrawList(m_TaskData.m_RewardList, m_PresentData.GetReasonComment_Text());

                        }
                        else
                        {//全受信
                            m_TaskData.m_PresentGetWindow.DrawList(m_TaskData.m_RewardList, M_MESSAGE_MULTI_DICT.GetText("mesPresent_03_GotAltogether"));
                        }
                    }
                    else
                    {
                        m_TaskData.m_PresentGetWindow.EndClose();
                    }
                }
                // Any nonzero count refreshes the units, including the case where the counts were
                // equal.
                SingletonSceneBase<Scene_MenuCube>.Instance.RefreshUnit(true);
            }
            else
            {//０件はエラーじゃないけど何かで全受信してる
                m_TaskData.m_PresentGetWindow.EndClose();
            }
            // Clearing the task ends the polling, and the mask is released for every outcome.
            m_TaskData = null;
            MaskBlock(false);
        }
    }

    public void ClickReceivePage()
    {
        AppManager.Audio.PlaySE(eResSE.SE_OK);
        // Null means receive everything on the current page.
        PopupReceive(null);
    }


    public void PopupReceive(PRESENT_DATA presentData)
    {
        SetupReceive(presentData, m_PageData[m_Tab].m_PageNow);
    }


    public void PopupConfirm(PRESENT_DATA presentData)
    {
        SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_PresentConfirmWindow").GetComponent<Menu_PresentConfirmWindow>().Setup(presentData);
    }


    public void SetupReceive(PRESENT_DATA presentData,int page)
    {
        m_PresentData = presentData;
        // -1 is the ID sent when no single present is chosen.
        int id = -1;
        if( m_PresentData != null)
        {
            id = m_PresentData.m_T_PRESENT.m_PresentID;
        }

        // Receive requests always send type 0 together with the current page, whichever tab is
        // open.
        m_TaskData = new SERVER_TASK_PRESENT_DATA();
        // API通信（プレゼント受け取り）.
        m_TaskData.RequestReceive(0,page, id);
        // The result window opens now with an empty reason, and Update fills or closes it when the
        // response arrives.
        m_TaskData.m_PresentGetWindow = SingletonSceneBase<Scene_MenuCube>.Instance.PopupCreate("Menu_PresentGetWindow").GetComponent<Menu_PresentGetWindow>();
        m_TaskData.m_PresentGetWindow.Open();

    }

}
