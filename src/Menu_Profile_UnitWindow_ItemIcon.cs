/*
 * Holds the item ID and count for one icon. Click_Use opens the item search popup through the menu
 * scene and passes it the player's own record for that item, or a temporary record built from
 * these two properties.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ユニットウィンドウ画面のアイテムアイコン.
/// </summary>
public class Menu_Profile_UnitWindow_ItemIcon : MonoBehaviour
{
    /// <summary>
    /// アイテムID.
    /// </summary>
    public int ItemID { get; set; }

    /// <summary>
    /// アイテム数.
    /// </summary>
    public int ItemNum { get; set; }

    /// <summary>
    /// 使用ボタン
    /// </summary>
	public void Click_Use()
    {
        // アイテム入手方法画面を生成.
        Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        GameObject popupObj = menuCube.PopupCreate("Menu_ItemSearchPopup");
        Menu_ItemSearchPopup scriptSearch = popupObj.GetComponent<Menu_ItemSearchPopup>();

        // アイテム保有情報を生成.
        T_ITEM haveItem = AppManager.UserData.FindHaveItemID(this.ItemID);
        // When the player has no record for this item, a new record carrying this icon's ID and
        // count is made so the popup still gets data.
        if (haveItem == null)
        {
            haveItem = new T_ITEM();
            haveItem.m_ItemID = this.ItemID;
            haveItem.m_Num = this.ItemNum;
        }

        scriptSearch.SetupSearchItem(haveItem);
    }
}
