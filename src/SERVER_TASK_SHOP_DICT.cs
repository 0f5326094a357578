/*===========================================================================*/
/** ショップ一覧取得
 */
/*===========================================================================*/
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Fetches the shop list (mode "List") and sorts the response into four per-type lists plus a
/// banner list. GetShopDict then hands them out by shop type.
/// </summary>
public class SERVER_TASK_SHOP_DICT : AppServerTask
{
    /// <summary>
    /// These four lists are filled by FromJsonOverwrite from response fields of the same names.
    /// </summary>
    public List<SHOP_DATA> m_ShopList_ENERGY = new List<SHOP_DATA>();
    public List<SHOP_DATA> m_ShopList_COIN = new List<SHOP_DATA>();
    public List<SHOP_DATA> m_ShopList_CHIP = new List<SHOP_DATA>();
    public List<SHOP_DATA> m_ShopList_SPECIAL = new List<SHOP_DATA>();
    public List<SHOP_DATA> m_ShopList_BANNER = new List<SHOP_DATA>();

    // コンストラクタ
    public SERVER_TASK_SHOP_DICT()
        : base( "Shop" )
    {
 	    // ショップ一覧取得
        SetParam( AppConfigParam.MODE, "List" );
    }

    public override void ResponseJson( string json )
    {
        JsonUtility.FromJsonOverwrite( json, this );

        // Cleared after the overwrite, so the banner list is always rebuilt only from the four
        // type lists and a second response does not add duplicates.
        m_ShopList_BANNER.Clear();

        SetupShopList( m_ShopList_ENERGY );
        SetupShopList( m_ShopList_COIN );
        SetupShopList( m_ShopList_CHIP );
        SetupShopList( m_ShopList_SPECIAL );

        // ソート
        m_ShopList_BANNER.Sort( ( SHOP_DATA a, SHOP_DATA b ) =>
        {
            return ( SortExecBanner( ref a, ref b ) );
        } );
    }

    void SetupShopList( List<SHOP_DATA> list )
    {
        // ソート
        list.Sort( ( SHOP_DATA a, SHOP_DATA b ) =>
        {
            return( SortExecNormal( ref a, ref b ) );
        } );

        foreach ( var data in list )
        {
            // JsonToArray runs on each entry before its banner attribute is read.
            data.m_M_SHOP.JsonToArray();
            // Entries with a banner attribute above 0 are added to the banner list on top of
            // staying in their type list.
            if ( data.m_M_SHOP.GetAttr_Banner() > 0 ) {
                m_ShopList_BANNER.Add(data);
            }
        }
    }


    /// <summary>
    /// A new dictionary is built on each call, holding these same list objects. NONE maps to the
    /// banner list.
    /// </summary>
    public Dictionary<eShopType,List<SHOP_DATA>> GetShopDict() {
        return new Dictionary<eShopType, List<SHOP_DATA>>() {
            {eShopType.NONE,     m_ShopList_BANNER},
            {eShopType.ENERGY,   m_ShopList_ENERGY},
            {eShopType.COIN,     m_ShopList_COIN},
            {eShopType.CHIP,     m_ShopList_CHIP},
            {eShopType.SPECIAL,  m_ShopList_SPECIAL},
        };
    }


    /// <summary>
    /// Orders by shop type ascending, then category ascending, then sort attribute descending, then
    /// shop ID ascending. Example: same type and category with sort values 10 and 5 puts the 10
    /// first.
    /// </summary>
    int SortExecNormal( ref SHOP_DATA a, ref SHOP_DATA b )
    {
        int ret = 0;

        // 並び順１
        ret = ( int )a.m_M_SHOP.m_ShopType - ( int )b.m_M_SHOP.m_ShopType;

        if ( ret == 0 )
        {
            // 並び順２
            ret = a.m_M_SHOP.GetAttr_Category() - b.m_M_SHOP.GetAttr_Category();
        }

        if ( ret == 0 )
        {
            // 並び順３
            ret = b.m_M_SHOP.GetAttr_Sort() - a.m_M_SHOP.GetAttr_Sort();
        }

        if ( ret == 0 )
        {
            // 並び順４
            ret = a.m_M_SHOP.m_ShopID - b.m_M_SHOP.m_ShopID;
        }

        return ret;
    }

    /// <summary>
    /// Orders by shop type ascending, then banner value descending, then sort attribute descending,
    /// then shop ID ascending.
    /// </summary>
    int SortExecBanner( ref SHOP_DATA a, ref SHOP_DATA b )
    {
        int ret = 0;

        // 並び順１
        ret = ( int )a.m_M_SHOP.m_ShopType - ( int )b.m_M_SHOP.m_ShopType;

        if ( ret == 0 )
        {
            // バナー
            ret = b.m_M_SHOP.GetAttr_Banner() - a.m_M_SHOP.GetAttr_Banner();
        }

        if ( ret == 0 )
        {
            // 並び順３
            ret = b.m_M_SHOP.GetAttr_Sort() - a.m_M_SHOP.GetAttr_Sort();
        }

        if ( ret == 0 )
        {
            // 並び順４
            ret = a.m_M_SHOP.m_ShopID - b.m_M_SHOP.m_ShopID;
        }

        return ret;
    }
}
