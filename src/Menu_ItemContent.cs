/*
 * One row in an item list. SetItem takes an owned or placeholder item, looks up its master entry
 * and fills the icon, name and count. The row can also open the item search popup for that item or
 * pass drag gestures on to the enclosing scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// アイテム一覧コンテント
/// </summary>
public class Menu_ItemContent : MonoBehaviour
{
    // アイテムアイコン
    [SerializeField]
    private GameObject m_ItemIcon;
    // アイテム名称
    [SerializeField]
    private GameObject m_TextName;
    // アイテム所持数
    [SerializeField]
    private GameObject m_TextValue;

    // アイテム情報
    private T_ITEM m_ItemData;  // 所有アイテムの時に使われる
    // アイテムパラメータ情報
    private M_ITEM m_ItemParam;

    public GameObject GetIconObject()
    {
        return m_ItemIcon;
    }

    /// <summary>
    /// アイテム情報取得
    /// </summary>
    public T_ITEM GetItemData()
    {
        return m_ItemData;
    }

    /// <summary>
    /// アイテムパラメータ情報取得
    /// </summary>
    public M_ITEM GetItemParam()
    {
        return m_ItemParam;
    }

    /// <summary>
    /// アイテムセット
    /// </summary>
    public void SetItem(T_ITEM itemData)
    {
        m_ItemData = itemData;

        // The master entry is found by the item's ID, so itemData must not be null.
        m_ItemParam = M_ITEM_DICT.Instance.Find(m_ItemData.m_ItemID);

        m_ItemIcon.GetComponent<Image>().sprite = AppManager.Resource.LoadItemIcon(m_ItemData.m_ItemID, 0);
        m_TextName.GetComponent<Text>().text = m_ItemParam.GetName();
        m_TextValue.GetComponent<Text>().text = "x" + m_ItemData.m_Num.ToString();
    }

    public void Click_Hatena() 
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
        Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        GameObject searchItemPopup = menuCube.PopupCreate("Menu_ItemSearchPopup");
        Menu_ItemSearchPopup searchPopup = searchItemPopup.GetComponent<Menu_ItemSearchPopup>();
        searchPopup.SetupSearchItem(m_ItemData);
    }

    /// <summary>
    /// Without this, a drag that starts on the row would be taken by the row and the list would not
    /// scroll. With no ScrollRect above, pointerDrag is left as it was.
    /// </summary>
    public void ClickDrag(BaseEventData data)
    {
        var pointer = data as PointerEventData;

        // ScrollRectにもイベントを通知する
        var scroll = GetComponentInParent<ScrollRect>();
        if (scroll) pointer.pointerDrag = scroll.gameObject;
        ExecuteEvents.Execute<IBeginDragHandler>(pointer.pointerDrag, pointer, (handler, eventData) => handler.OnBeginDrag((PointerEventData)eventData));
    }
}
