/*
 * Builds a scrolling list of item rows and can scroll to one chosen item. Setup stores the list
 * mode and filters, asks the user data to reload, clears existing rows and sets a loading flag.
 * Update waits for the last user-data task to finish, then calls ItemContentList, which makes one
 * row per shown master item between a top and an end spacer. On later frames, when the scrollbar
 * reports a block position, Update applies the item set by SetScrollItem, if any, and clears the
 * block.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// アイテム一覧
/// </summary>
public class Menu_ItemListWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ItemListNode = null;

    [SerializeField]
    private Scrollbar m_ScrollBar = null;

    [SerializeField]
    private GameObject m_ItemContentTop;
    [SerializeField]
    private GameObject m_ItemContentEnd;


    public enum eListType
    {
        DISP,       // 表示
        REQUEST,    // 検索対象
    };
    private eListType m_ListType;


    /// <summary>
    /// When true, items the user does not own are left out; when false, they appear with a blank
    /// item record.
    /// </summary>
    private bool m_HaveItem = true;

    private bool m_load;

    /// <summary>
    /// 0 means there is no item to scroll to.
    /// </summary>
    private int m_ScrollItemID = 0;

    private EventClick m_EventClick = null;
    public delegate void EventClick(Menu_ItemContent content);

    public GameObject GetListNode()
    {
        return m_ItemListNode;
    }

    public void Setup( eListType listType = eListType.DISP , bool haveItem = true, EventClick eventClick = null )
    {
        m_ListType = listType;
        m_HaveItem = haveItem;

        m_EventClick = eventClick;

        // この窓はUserDataから閲覧される
        AppManager.UserData.LoadUserData();

        Util.GameObjectChildDestroy( m_ItemListNode );

        m_load = true;

        // スクロールブロック
        m_ScrollBar.GetComponent<Menu_Scrollbar>().SetBlockPosition(1.0f);
    }

    /// <summary>
    /// スクロールをさせるアイテム設定
    /// </summary>
    public void SetScrollItem( int item_id )
    {
        m_ScrollItemID = item_id;
    }

    /// <summary>
    /// スクロールをさせるアイテム設定更新
    /// </summary>
    private void SetScrollItem_Update(int item_id)
    {
        // Row heights are summed in child order; the running total before the matching row gives
        // that row's offset from the top.
        float sizeMax = 0.0f;
        float sizeTarget = 0.0f;

        for (int i = 0; i < m_ItemListNode.transform.childCount; ++i)
        {
            Menu_ItemContent content = m_ItemListNode.transform.GetChild(i).GetComponent<Menu_ItemContent>();
            if (content.GetItemData().m_ItemID == item_id)
            {
                sizeTarget = sizeMax;
            }

            sizeMax += content.GetComponent<RectTransform>().sizeDelta.y;
        }

        // An offset of 0, from the first child matching or from no match, falls through to 1.0.
        if (sizeMax > 0.0f && sizeTarget > 0.0f)
        {
            // The viewport height is compared with the content
            // heights.
            float scrollRectSizeY = m_ScrollBar.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
            // Example: ten rows of 100 in a 400 viewport give a scroll range of 1000 - 400 = 600,
            // and a target at offset 300 gives 1 - 300/600 = 0.5. A target at offset 800 exceeds
            // the range, so the range is raised to 800 and the value becomes 0.
            if (sizeMax > scrollRectSizeY)
            {
                sizeMax -= scrollRectSizeY;
            }
            if (sizeMax < sizeTarget)
            {
                sizeMax = sizeTarget;
            }

            m_ScrollBar.GetComponent<Menu_Scrollbar>().SetBlockPosition(1.0f - sizeTarget / sizeMax);
        }
        else
        {
            m_ScrollBar.GetComponent<Menu_Scrollbar>().SetBlockPosition(1.0f);
        }
    }

    void Update()
    {
        if (m_load == true)
        {
            // 通信終了待ち
            if (AppManager.UserData.IsLastTask_End() == true)
            {
                m_load = false;

                ItemContentList();
            }
        }
        else
        {
            if (m_ScrollBar.GetComponent<Menu_Scrollbar>().IsBlockPosition() == true)
            {
                if (m_ScrollItemID != 0)
                {
                    SetScrollItem_Update(m_ScrollItemID);
                }

                m_ScrollBar.GetComponent<Menu_Scrollbar>().ClrBlockPosition();
            }
        }
    }

    /// <summary>
    /// アイテムコンテント作成
    /// </summary>
    public void ItemContentList()
    {
        Util.GameObjectChildDestroy(m_ItemListNode);

        M_ITEM prm = null;
        T_ITEM data = null;

        T_USER_DATA user = AppManager.GameData.GetUserData();

        // Items are added in the dictionary's enumeration order. Hidden items are skipped, and in
        // REQUEST mode so are those with a zero request count.
        foreach (var element in M_ITEM_DICT.Instance.GetDictionary())
        {
            prm = element.Value;
            if (prm.IsDisp())
            {
                if (m_ListType == eListType.REQUEST)
                {
                    if (prm.m_Request_Num == 0)
                    {
                        continue;
                    }
                }

                data = user.FindHaveItemID(prm.m_ItemID);
                if (data == null)
                {
                    if (m_HaveItem == true)
                    {
                        continue;
                    }

                    // A placeholder carrying only the ID lets items the user does not own show
                    // with the default count.
                    data = new T_ITEM();
                    data.m_ItemID = prm.m_ItemID;
                }

                // ボタンを窓のTransformに配置
                GameObject itemObj = AppManager.Resource.Scene_Prefab("ItemContent");
                Menu_ItemContent itemContent = itemObj.GetComponent<Menu_ItemContent>();
                itemContent.SetItem( data );

                Util.SetParentAndLayer(itemObj, m_ItemListNode);

                var content = itemObj.GetComponent<Menu_ItemContent>();
                if (m_EventClick != null)
                {
                    var iconObj = itemContent.GetIconObject();

                    EventTrigger.Entry entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.PointerDown;
                    entry.callback.AddListener((x) => { m_EventClick(content); });
                    {
                        var eeTrigger = itemObj.transform.GetChild(0).GetComponent<EventTrigger>();
                        if (eeTrigger)
                        {
                            EventTrigger.Entry entryDd = new EventTrigger.Entry();
                            entryDd.eventID = EventTriggerType.PointerDown;
                            entryDd.callback.AddListener((x) => { m_EventClick(content); });

                            // The first existing trigger on the row's first child is replaced by
                            // one that passes this row to the click delegate on pointer down.
                            eeTrigger.triggers.RemoveAt(0);
                            eeTrigger.triggers.Add(entry);
                        }
                    }
                }
            }
        }

        {
            // The top and end instances are placed first and last once all rows exist, so they
            // frame the list.
            GameObject top = Util.CreateInstance(m_ItemContentTop);
            top.transform.SetParent(m_ItemListNode.transform);
            top.transform.SetAsFirstSibling();
        }
        {
            GameObject end = Util.CreateInstance(m_ItemContentEnd);
            end.transform.SetParent(m_ItemListNode.transform);
            end.transform.SetAsLastSibling();
        }
    }
}
