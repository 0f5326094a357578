/*
 * Reuses the item search popup as a shortage warning and changes only its title text and its z
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 不足警告ウィンドウ情報
/// </summary>
public class Menu_LackWarningWindow : Menu_ItemSearchPopup
{
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // After the base setup, the window is placed at the world origin with z set to -7.
        transform.position = new Vector3(0, 0, -7f);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// タイトル設定
    /// </summary>
    public override void SetTitleData(Text titleText, int itemID)
    {
        // Picks a shortage message by item ID. Coin, energy, silver medal and star each have their
        // own text, and every other ID gets the ticket text, so the base class's master name is
        // never shown.
        switch (itemID)
        {
            case (int)eItemID.COIN:
                titleText.text = M_MESSAGE_MULTI_DICT.GetText("mesResource_Lack_Coin");
                break;
            case (int)eItemID.ENERGY:
                titleText.text = M_MESSAGE_MULTI_DICT.GetText("mesResource_Lack_Energy");
                break;
            case (int)eItemID.M_SILVER:
                titleText.text = M_MESSAGE_MULTI_DICT.GetText("mesResource_Lack_Medal");
                break;
            case (int)eItemID.M_STAR:
                titleText.text = M_MESSAGE_MULTI_DICT.GetText("mesResource_Lack_Star");
                break;
            default:
                titleText.text = M_MESSAGE_MULTI_DICT.GetText("mesResource_Lack_Ticket");
                break;
        }
    }
}
