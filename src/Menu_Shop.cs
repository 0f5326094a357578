/*===========================================================================*/
/** @class  Menu_Shop
 * @brief   ショップ
 */
/*===========================================================================*/
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/*===========================================================================*/
/** Menu_Shopクラス
*/
/*===========================================================================*/
public class Menu_Shop : Menu_CubeBase
{
    /// <summary>
    /// The scroll content holds three generated section nodes: the banner section, the
    /// energy/special section and the exchange section.
    /// </summary>
    [SerializeField]
    private ScrollRect m_ScroallRect;

    /// <summary>
    /// m_Task is non-null while the shop-list request is pending. Update turns its result into
    /// m_ShopDict.
    /// </summary>
    SERVER_TASK_SHOP_DICT m_Task;
    /// <summary>
    /// Stays null until the list request finishes. The eShopType.NONE key holds the banner
    /// candidates.
    /// </summary>
    Dictionary<eShopType, List<SHOP_DATA>> m_ShopDict;


    GameObject m_Node_ShopDef;
    GameObject m_Node_ShopBanner;
    GameObject m_Node_Exchange;

    /// <summary>
    /// Upper limit on banners created by one SetupBanner pass.
    /// </summary>
    const int c_BANNER_MAX_NUM = 6;

    /// <summary>
    /// SetupBanner resets it and feeds it every shop start time it walks over, and CurrentExec
    /// rebuilds the banners whenever Check returns true.
    /// </summary>
    StartTimeMonitoring m_StartTimeMonitoring = new StartTimeMonitoring();
    


    /*---------------------------------------------------------------------------*/
    /**
     */
    public override void HisoUFO( Menu_HisoUFO ufo )
    {
        return;
    }



    /*
     * ショップリストを取得
     */
    public List<SHOP_DATA> GetShopList( eShopType shopType )
    {
        // Before the list has loaded, a new empty list is returned, so edits made to it are not
        // kept. After loading, a type that is not one of the five keys from GetShopDict makes the
        // indexer throw KeyNotFoundException.
        if (m_ShopDict != null) {
            return m_ShopDict[ shopType ];
        }

        return new List<SHOP_DATA>();
    }


    /*
     * リストを更新
     */
    public void UpdateList( SHOP_DATA shopData )
    {
        // First replaces the entry with the same shop ID in its own type list, then in the banner
        // list. The banner display is only refreshed when the shop is found in the banner list.
        List<SHOP_DATA> dataList = GetShopList( shopData.m_M_SHOP.m_ShopType );
        int index = dataList.FindIndex( x => x.m_M_SHOP.m_ShopID == shopData.m_M_SHOP.m_ShopID );
        if ( index != -1 ) {
            dataList[index] = shopData;
        }

        dataList = GetShopList(eShopType.NONE);
        index = dataList.FindIndex( x => x.m_M_SHOP.m_ShopID == shopData.m_M_SHOP.m_ShopID );
        if ( index != -1 ) {
            dataList[index] = shopData;
            UpdateBanner( shopData );
        }
    }


    /*
     * アイテム指定でショップを検索する
     */
    public List<SHOP_DATA> ShopSearch(int item_id)
    {
        List<SHOP_DATA> getList = new List<SHOP_DATA>();

        if ( m_ShopDict != null ) {
            // The four type lists are searched in this fixed order. Each adds at most its first
            // match, so the result holds up to four entries, and it is empty before loading.
            ShopSearch_Core( getList,item_id, GetShopList( eShopType.ENERGY ) );
            ShopSearch_Core( getList,item_id, GetShopList( eShopType.COIN ) );
            ShopSearch_Core( getList,item_id, GetShopList( eShopType.CHIP ) );
            ShopSearch_Core( getList,item_id, GetShopList( eShopType.SPECIAL ) );
        }

        return getList;
    }


    void ShopSearch_Core( List<SHOP_DATA> getList, int item_id, List<SHOP_DATA> shopList ) {
        foreach ( SHOP_DATA shopData in shopList )
        {
            // An entry counts only if IsCheckDay passes and it applies to the given item ID, and
            // the search of that list stops at the first such entry.
            if ( shopData.m_M_SHOP.IsCheckDay() == true ) {
                if ( shopData.m_M_SHOP.IsFindApply( eApplyType.ITEM, item_id ) == true ) {
                    getList.Add( shopData );
                    return;
                }
            }
        }
    }



    /*---------------------------------------------------------------------------*/
    /** 起動時に１回呼ばれます（非アクティブでも呼ばれる点に注意)
     */
    void Awake()
    {
    }

    /*---------------------------------------------------------------------------*/
    /** 開始時に１回呼ばれます（非アクティブだと呼ばれない）
     */
    void Start()
    {
        // Content is built only if asset bundles are already complete here; otherwise Start builds
        // nothing.
        if ( AssetBundleSystem.IsComplete() == true )
        {
            SetupContent();
        }
    }




    /*===========================================================================*/
    /** 毎フレーム呼ばれます
        ここが更新の基本となる部分です
     */
    void Update()
    {
        // When the request succeeds, the dictionary is kept, the task is dropped so this runs
        // once, and the banners are built from the NONE list.
        if ( m_Task != null && m_Task.IsStateOK() == true )
        {
            m_ShopDict = m_Task.GetShopDict();
            m_Task = null;

            SetupBanner( GetShopList( eShopType.NONE ) );
        }


    }




    /*===========================================================================*/
    /** 初期化
     */
    public override void Setup()
    {
        // Sends the list request only once bundles are complete and no request is pending. The
        // result is picked up in Update.
        if ( AssetBundleSystem.IsComplete() == true )
        {
            if ( m_Task == null )
            {
                m_Task = new SERVER_TASK_SHOP_DICT();
                m_Task.Request();
            }
        }
        return;
    }


    /*===========================================================================*/
    /**
     */
    public override void CurrentExec()
    {
        if ( m_StartTimeMonitoring.Check() == true )
        {
            // Rebuilds the banners from the cached list when the monitor reports a start time has
            // been reached.
            SetupBanner( GetShopList( eShopType.NONE ) );
        }
    }




    /*---------------------------------------------------------------------------*/
    /** 
     */
    void SetupContent()
    {
        // Clears the content and builds three nodes, each anchored and pivoted at top-center so
        // that negative local y runs downward. Each node's sizeDelta.y is the height of its
        // children. The banner node starts with only its header and stays hidden until SetupBanner
        // shows it.
        Transform node;
        GameObject wkObj;
        // All three nodes start at y -1, and FixExchangePos later moves the energy and exchange
        // nodes below the banner node.
        Vector3 pos = new Vector3( 0.0f, -1.0f, 0.0f );
        Vector2 scrollPos = Vector2.zero;

        Util.GameObjectChildDestroy( m_ScroallRect.content.gameObject );
        
        // バナー
        scrollPos = Vector2.zero;
        node = null;
        {
            m_Node_ShopBanner = new GameObject( "m_Node_ShopBanner" );
            Util.SetParentAndLayer( m_Node_ShopBanner, m_ScroallRect.content.gameObject );

            RectTransform rt = m_Node_ShopBanner.AddComponent<RectTransform>();
            rt.anchorMin = new Vector2( 0.5f, 1.0f );
            rt.anchorMax = new Vector2( 0.5f, 1.0f );
            rt.pivot     = new Vector2( 0.5f, 1.0f );
            rt.localPosition = pos;
            rt.localScale    = Vector3.one;

            node = m_Node_ShopBanner.transform;


            wkObj = AppManager.Resource.Scene_Prefab( "Menu_ShopIndex" );
            Util.SetParentAndLayer( wkObj, node.gameObject );
            // The header logo uses index 2 for banners, 0 for the energy section and 1 for the
            // exchange section.
            wkObj.transform.Find( "plate/logo" ).GetComponent<Image_Change_Multi>().ChangeIndex( 2 );
            wkObj.transform.localPosition = new Vector3( 0.0f, -scrollPos.y, 0.0f );
            scrollPos.y += wkObj.GetComponent<RectTransform>().sizeDelta.y;

            m_Node_ShopBanner.GetComponent<RectTransform>().sizeDelta = scrollPos;
            m_Node_ShopBanner.SetActive( false );
        }


        // ショップ(エネルギー系)
        scrollPos = Vector2.zero;
        node = null;
        {
            m_Node_ShopDef = new GameObject( "m_Node_ShopDef" );
            Util.SetParentAndLayer( m_Node_ShopDef, m_ScroallRect.content.gameObject );

            RectTransform rt = m_Node_ShopDef.AddComponent<RectTransform>();
            rt.anchorMin = new Vector2( 0.5f, 1.0f );
            rt.anchorMax = new Vector2( 0.5f, 1.0f );
            rt.pivot     = new Vector2( 0.5f, 1.0f );
            rt.localPosition = pos;
            rt.localScale    = Vector3.one;

            node = m_Node_ShopDef.transform;


            int ene_num = M_SHOP_MONEY_LIST.Instance.GetCount_Energy();
            int spe_num = M_SHOP_MONEY_LIST.Instance.GetCount_Special();
            // The header and special panel are built only when the master list has energy or
            // special entries. Otherwise the node is left empty and 4 units high.
            if ( ene_num + spe_num > 0 )
            {
                wkObj = AppManager.Resource.Scene_Prefab( "Menu_ShopIndex" );
                Util.SetParentAndLayer( wkObj, node.gameObject );
                wkObj.transform.Find( "plate/logo" ).GetComponent<Image_Change_Multi>().ChangeIndex(0);
                wkObj.transform.localPosition = new Vector3( 0.0f, -scrollPos.y, 0.0f );
                scrollPos.y += wkObj.GetComponent<RectTransform>().sizeDelta.y;

                wkObj = AppManager.Resource.Scene_Prefab( "Menu_ShopSpecial" );
                Util.SetParentAndLayer( wkObj, node.gameObject );
                wkObj.GetComponent<Menu_ShopSpecial>().Setup( this );

                float objSize_y = wkObj.GetComponent<RectTransform>().sizeDelta.y;
                // The special panel is centered at minus half its own height, and the section
                // height becomes half the header height plus the panel height. Example: header 100
                // and panel 400 put the panel at y -200 and make the section 50 + 400 = 450.
                wkObj.transform.localPosition = new Vector3(0.0f, (-objSize_y/2), 0.0f);
                scrollPos.y = (scrollPos.y/2) + objSize_y;
            }
            else
            {
                scrollPos.y = 4.0f;
            }

            m_Node_ShopDef.GetComponent<RectTransform>().sizeDelta = scrollPos;
        }



        // ショップ(マネー両替系)
        scrollPos = Vector2.zero;
        node = null;
        {
            m_Node_Exchange = new GameObject( "m_Node_Exchange" );
            Util.SetParentAndLayer( m_Node_Exchange, m_ScroallRect.content.gameObject );

            RectTransform rt = m_Node_Exchange.AddComponent<RectTransform>();
            rt.anchorMin = new Vector2( 0.5f, 1.0f );
            rt.anchorMax = new Vector2( 0.5f, 1.0f );
            rt.pivot     = new Vector2( 0.5f, 1.0f );
            rt.localPosition = pos;
            rt.localScale    = Vector3.one;

            node = m_Node_Exchange.transform;


            wkObj = AppManager.Resource.Scene_Prefab( "Menu_ShopIndex" );
            Util.SetParentAndLayer( wkObj, node.gameObject );
            wkObj.transform.Find( "plate/logo" ).GetComponent<Image_Change_Multi>().ChangeIndex( 1 );
            wkObj.transform.localPosition = new Vector3( 0.0f, -scrollPos.y, 0.0f );
            scrollPos.y += wkObj.GetComponent<RectTransform>().sizeDelta.y;

            wkObj = AppManager.Resource.Scene_Prefab( "Menu_ShopExchange" );
            Util.SetParentAndLayer( wkObj, node.gameObject );
            wkObj.GetComponent<Menu_ShopExchange>().Setup( this );
            // The exchange panel sits directly under its header, so the section height is header
            // height plus panel height.
            wkObj.transform.localPosition = new Vector3( 0.0f, -scrollPos.y, 0.0f );
            scrollPos.y += wkObj.GetComponent<RectTransform>().sizeDelta.y;

            m_Node_Exchange.GetComponent<RectTransform>().sizeDelta = scrollPos;
        }


        // At this point the banner node is inactive, so the layout uses the hidden-banner spacing.
        FixExchangePos( -1 );
    }


    /*===========================================================================*/
    /** 
     */
    void FixExchangePos( int childCount ) {
        // Stacks the sections downward from the banner node's position. Example: banner at y -1,
        // visible and 300 high puts the energy section at -1 - 300 + 0.3 = -300.7. If that section
        // is 450 high, the exchange goes to -750.4, and if the exchange is 500 high the content
        // becomes 1250.4 - 0.8 = 1249.6 high. With the banner hidden, the energy section sits at
        // -1 and the exchange at -451.5.
        Vector3 scrollPos = Vector3.zero;
        Vector2 size = Vector2.zero;

        // ショップ(エネルギー系)の位置調整
        scrollPos = m_Node_ShopBanner.transform.localPosition;
        if ( m_Node_ShopBanner.GetActive() == true )
        {
            scrollPos.y += -m_Node_ShopBanner.GetComponent<RectTransform>().sizeDelta.y;
            scrollPos.y += 0.3f;
        }
        m_Node_ShopDef.transform.localPosition = scrollPos;

        // 交換所の位置調整
        scrollPos.y += -m_Node_ShopDef.GetComponent<RectTransform>().sizeDelta.y;
        if ( m_Node_ShopBanner.GetActive() != true ) scrollPos.y += -0.5f;
        else scrollPos.y += 0.3f;
        m_Node_Exchange.transform.localPosition = scrollPos;

        // コンテンツ全体のサイズ変更
        scrollPos = m_Node_Exchange.transform.localPosition;
        scrollPos.y += -m_Node_Exchange.GetComponent<RectTransform>().sizeDelta.y;

        size = m_ScroallRect.content.sizeDelta;
        size.y = -scrollPos.y;
        size.y -= 0.8f;
        m_ScroallRect.content.sizeDelta = size;

        // リストの表示が見づらいバグ対策
        m_ScroallRect.enabled = false;
        m_ScroallRect.enabled = true;
    }


    /*===========================================================================*/
    /** バナー更新できるかをチェック
     */
    bool CheckBanner( SHOP_DATA shopData )
    {
        // バナー未設定
        if ( shopData.m_M_SHOP.GetAttr_Banner() == 0 ) return false;

        // ライン外
        if ( shopData.IsProductLineup( AppManager.UserData.m_T_ARENA_RANK.m_MaxRankID ) != true ) return false;

        // 売り切れ
        if ( AppManager.UserData.CheckShopBuy( shopData ).m_BuyMax == 0 ) return false;

        // Reached only when the shop has a nonzero banner attribute, is in the lineup for the
        // player's highest arena rank, and its buy limit is not 0.
        return true;
    }

    /*===========================================================================*/
    /** 特定IDの要素を更新する
     */
    void UpdateBanner( SHOP_DATA shopData )
    {
        // バナー追加ができるか
        if ( CheckBanner( shopData ) != true )
        {
            // セットアップし直すと連続発動などでエラーになるので
            // 通信完了イベントでセットアップするように変更
            SetupBanner( GetShopList( eShopType.NONE ) );
            // A shop that no longer qualifies triggers a full rebuild from the banner list, which
            // removes its banner.
            return;
        }

        // Otherwise the data is offered to each active banner content in order, stopping at the
        // first whose CheckData returns true.
        for ( int i = 0; i < m_Node_ShopBanner.transform.childCount; i++ )
        {
            Transform node = m_Node_ShopBanner.transform.GetChild( i );
            if ( node.gameObject == null ) continue;
            if ( node.gameObject.GetActive() == false ) continue;

            Menu_ShopBannerContent  content = node.GetComponent<Menu_ShopBannerContent>();
            if ( content == null ) continue;

            if ( content.CheckData( shopData ) == true ) break;
        }
    }


    /*===========================================================================*/
    /** バナーの表示更新
     */
    void SetupBanner( List<SHOP_DATA> list )
    {
        Vector2 size;
        int num = 0;
        GameObject bannerObj;

        size = Vector2.zero;
        // The monitor restarts on every rebuild. Start times are collected before the banner
        // check, so entries that are not shown yet are still watched.
        m_StartTimeMonitoring.Reset();

        // Children without banner content, such as the header, add their height to the starting
        // offset, and old banner contents are destroyed. Unity's Destroy takes effect later, but
        // those heights are not counted.
        foreach (Transform node in m_Node_ShopBanner.transform )
        {
            Menu_ShopBannerContent  content = node.GetComponent<Menu_ShopBannerContent>();
            if ( content == null )
            {
                size.y += node.GetComponent<RectTransform>().sizeDelta.y;
            }
            else
            {
                Destroy( content.gameObject );
            }
        }

        foreach ( SHOP_DATA shopData in list )
        {
            // 監視用
            m_StartTimeMonitoring.Collection( shopData.m_M_SHOP.m_StartDatetime );

            // バナー追加ができるか
            if ( CheckBanner( shopData ) != true ) continue;

            bannerObj = AppManager.Resource.Scene_Prefab( "Menu_ShopBannerContent" );
            Util.SetParentAndLayer( bannerObj, m_Node_ShopBanner );
            bannerObj.GetComponent<Menu_ShopBannerContent>().SetupData( this, shopData );
            // Each banner goes below the previous one. Example: a 100-high header and 80-high
            // banners put them at y -100, -180, -260.
            bannerObj.transform.localPosition = new Vector3( 0.0f, -size.y, 0.0f );

            size.y += bannerObj.GetComponent<RectTransform>().sizeDelta.y;
            num++;

            // The loop stops after the sixth banner, so later entries are neither shown nor
            // collected by the monitor.
            if ( num >= c_BANNER_MAX_NUM ) break;
        }

        // コンテンツ全体のサイズ変更
        m_Node_ShopBanner.GetComponent<RectTransform>().sizeDelta = size;

        // 非表示の場合
        if ( num == 0 )
        {
            // With no banners the node, header included, is hidden, and FixExchangePos then closes
            // the gap.
            m_Node_ShopBanner.SetActive( false );
        }
        else
        {
            m_Node_ShopBanner.SetActive( true );
        }


        // 位置修正
        FixExchangePos( num );
    }


    /*---------------------------------------------------------------------------*/
    /** タイトルのボタンが押されました
     */
    public void TitleClick()
    {
        AppManager.Audio.PlaySE( eResSE.SE_CLICK );
        SingletonMonoBehaviour<AppManager>.Instance.ChangeScene( "LoginTitle", true );
    }


    /*---------------------------------------------------------------------------*/
    /** 購入アイテムがクリックされた
     */
    public void Click_TradingItem( int item_id )
    {
        // The given number is cast straight to eShopType.
        ShopWindowList( ( eShopType )item_id );
    }


    /*---------------------------------------------------------------------------*/
    /** エネルギーコインがクリックされた
     */
    public void Click_Enegry()
    {
        ShopWindowList( eShopType.ENERGY );
    }


    /*---------------------------------------------------------------------------*/
    /** バトルコインがクリックされた
     */
    public void Click_Coin()
    {
        ShopWindowList( eShopType.COIN );
    }


    /*---------------------------------------------------------------------------*/
    /** ショップリストのウィンドウを開く
     */
    public Menu_ShopListWindow ShopWindowList( eShopType shopType )
    {
        // Every call creates a new popup filled with the cached list for that type, which is empty
        // before the list has loaded.
        GameObject wkObj = Scene_MenuCube.Instance.PopupCreate( "Menu_ShopListWindow" );
        Menu_ShopListWindow win = wkObj.GetComponent<Menu_ShopListWindow>();
        win.SetupShopList( shopType, GetShopList( shopType ) );
        return win;
    }


    /*---------------------------------------------------------------------------*/
    /** 購入アイテムを絞り込んでリストを開く
     */
    public void SetFilterShopItemId( eShopType shopType, int itemId )
    {
        // Opens the list for the type and then narrows it to shops for that item.
        ShopWindowList( shopType ).SetFilterShopItemId( itemId );
    }


    /*---------------------------------------------------------------------------*/
    /** 指定ショップにフォーカスしてリストを開く
     */
    public void ShopFourcusList( SHOP_DATA shopData )
    {
        // Opens the list for the shop's own type and focuses that shop's ID.
        ShopWindowList( shopData.m_M_SHOP.m_ShopType ).SetForcusShopId(shopData.m_M_SHOP.m_ShopID);
    }

}
