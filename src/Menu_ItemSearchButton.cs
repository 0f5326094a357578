/*
 * One button in an item search popup that jumps to where an item can be found: follow lists,
 * rankings, shops or a story episode. Setup stores the search kind, item ID, text and shop
 * details, and greys out and disables the button when it should not be usable. A press only plays
 * a sound and sets a flag. The next Update clears the flag and opens the window matching the
 * search kind, so each press opens at most one window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class Menu_ItemSearchButton : MonoBehaviour
{
    /// <summary> スクロールビュー </summary>
    [SerializeField]
    private GameObject _scrollView = null;

    /// <summary> バトルアイコン有効 </summary>
    [SerializeField]
    private GameObject _battleIcon = null;

    [SerializeField]
    private Transform _TopParent = null;

    private string _searchText = null;

    private Menu_ItemSearchPopup.Search _searchKey = 0;

    private int _itemId = 0;

    /// <summary>
    /// Set by ClickSearchButton and consumed on the next Update.
    /// </summary>
    private bool _isSearch = false;

    private int _shopType = 0;

    private SHOP_DATA _shopData = null;

    void Update()
    {
        if( _isSearch == false)
        {
            return;
        }
            
        _isSearch = false;

        // Search kinds that have no case here open nothing.
        switch (_searchKey)
        {
            // フォロー検索
            case Menu_ItemSearchPopup.Search.Search_FollowList:
                // フォロー・フォロワー一覧
                OpenFollowWindow();
                break;

            // 月間ランキング検索
            case Menu_ItemSearchPopup.Search.Search_Ranking:
                // 自分のランキング周辺を閲覧
                OpenRankingWindow();
                break;

            ////////////////////////////////
            // ショップ検索
            // 課金
            case Menu_ItemSearchPopup.Search.Search_ItemShop:
            // The item shop and the special shop go through the same routine, which uses the shop
            // data or shop type given to Setup.
            case Menu_ItemSearchPopup.Search.Search_SpecialShop:
                OpenItemShopWindow();
                break;

            // エナジーショップ
            case Menu_ItemSearchPopup.Search.Search_Energy:
                OpenEnergyShopWindow();
                break;

            // クレーショップ
            case Menu_ItemSearchPopup.Search.Search_Cray:
                OpenCrayShopWindow();
                break;


            ///////////////////////////////////
            // 報酬ストーリー検索
            case Menu_ItemSearchPopup.Search.Search_Story:
                OpenStoryWindow();
                break;
            // サービスショップ
            case Menu_ItemSearchPopup.Search.Search_ServiceShop:
                break;
        }
    }

    /// <summary>
    /// チェックボタン押し
    /// </summary>
    public void ClickSearchButton()
    {
        AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);

        _isSearch = true;
    }

    /// <summary>
    /// Sends the begin-drag to the scroll view, so a drag that starts on the button scrolls the
    /// list instead.
    /// </summary>
    public void ClickDrag(BaseEventData data)
    {
        var pointer = data as PointerEventData;
        pointer.pointerDrag = _scrollView;
        ExecuteEvents.Execute<IBeginDragHandler>(pointer.pointerDrag, pointer, (handler, eventData) => handler.OnBeginDrag((PointerEventData)eventData));
    }



    /// <summary>
    /// フォロー一覧へ飛ぶ
    /// </summary>
    private void OpenFollowWindow()
    {
        Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        var menu_profile_userWindow = menuCube.PopupCreate("Menu_Profile_UserWindow");
        var userWindow = menu_profile_userWindow.GetComponent<Menu_Profile_UserWindow>();
        // Opens the user window on tab index 1.
        userWindow.CurrentTab = 1;
    }

    /// <summary>
    /// 月間ランキングへ飛ぶ
    /// </summary>
    private void OpenRankingWindow()
    {
        // 自分の位置が初期位置ならクラス昇格報酬窓
        if (AppManager.UserData.m_T_ARENA_RANK.m_RankID <= 2)
        {
            Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
            GameObject promotionRewardWindow = menuCube.PopupCreate("Menu_PromotionRewardWindow");
            Menu_PromotionRewardWindow promotionReward = promotionRewardWindow.GetComponent<Menu_PromotionRewardWindow>();
            promotionReward.Setup();
        }
        else
        {
            Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
            GameObject windowObj = menuCube.PopupCreate("Menu_RankingWindow");
            var window = windowObj.GetComponent<Menu_RankingWindow>();
            window.SetupReturn("-1:-1:0");
        }
    }

    /// <summary>
    /// アイテムショップへ飛ぶ
    /// </summary>
    private void OpenItemShopWindow()
    {
        if (_shopData == null)
        {
            Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
            Menu_Shop shop = menuCube.GetMenuShop();
            // With no shop data given, the shop list opens filtered to this item under the
            // configured shop type.
            shop.SetFilterShopItemId((eShopType)_shopType, _itemId);
        }
        else
        {
            // ポップアップのNodeを取得
            Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
            GameObject popupNode = menuCube.GetPopupNode();
            Menu_ShopPopup.Create(popupNode, null, _shopData);
        }
    }
  
    /// <summary>
    /// エナジーショップへ飛ぶ
    /// </summary>
    private void OpenEnergyShopWindow()
    {
        Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        Menu_Shop shop = menuCube.GetMenuShop();
        shop.ShopWindowList(eShopType.ENERGY);
    }

    /// <summary>
    /// クレーショップへ飛ぶ
    /// </summary>
    private void OpenCrayShopWindow()
    {
        Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        Menu_Shop shop = menuCube.GetMenuShop();
        shop.ShopWindowList(eShopType.COIN);
    }

    /// <summary>
    /// ガチャショップへ飛ぶ
    /// </summary>
    private void OpenGachaShopWindow()
    {
        // Switches the menu to tab index 4, then calls ClickClose on the first popup-window
        // component found under each sibling of _TopParent, closing the popups beside it.
        Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        menuCube.ChangeMenuTab(4);

        // ウインドウを閉じる
        foreach (Transform transform in _TopParent.parent)
        {
            var closeWindow = Util.GetComponentFirst<Menu_PopupWindowBase>(transform.gameObject);
            if (closeWindow != null)
            {
                closeWindow.ClickClose();
            }
        }
    }

    /// <summary>
    /// ストーリーへ飛ぶ
    /// </summary>
    private void OpenStoryWindow()
    {
        Scene_MenuCube menuCube = SingletonSceneBase<Scene_MenuCube>.Instance;
        GameObject storyObj = menuCube.PopupCreate("Menu_EpisodeWindow");

        // Splitting on both "str" and "_" with empty entries kept means the text needs at least
        // three parts. For example, "str3_12" splits into "", "3" and "12", giving episode type 3
        // and episode 12. Fewer parts, or parts that are not numbers, make the indexing or parsing
        // throw.
        string[] separator = { "str", "_" };
        var splitVec = _searchText.Split(separator, System.StringSplitOptions.None);

        int episodeType = int.Parse(splitVec[1]);
        int episode = int.Parse(splitVec[2]);

        storyObj.GetComponent<Menu_EpisodeWindow>().Setup(episodeType, episode);
    }

    /// <summary>
    /// 各種設定
    /// </summary>
    public void Setup(Menu_ItemSearchPopup.Search key, int item_id, string value, bool isBattle, bool isUIEnable, int shopType, SHOP_DATA shopData)
    {
        _searchKey = key;
        _itemId = item_id;
        _searchText = value;
        _shopType = shopType;
        _shopData = shopData;

        // バトルアイコン表示判定
        _battleIcon.SetActive(isBattle);

        // A disabled button is greyed in its text, background and battle icon, and this component
        // and PresetAnimButton are switched off, so Unity no longer calls this Update.
        if (isUIEnable == false)
        {
            var content = transform.GetChild(0);
            content.GetComponent<Text>().color = Color.gray;
            gameObject.GetComponent<Image>().color = Color.gray;
            _battleIcon.GetComponent<Image>().color = Color.gray;
            gameObject.GetComponent<Menu_ItemSearchButton>().enabled = false;
            gameObject.GetComponent<PresetAnimButton>().enabled = false;
        }
    }
}
