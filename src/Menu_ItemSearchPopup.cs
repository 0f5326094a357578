/*
 * Shows a popup describing one item (name, icon, owned count and info text) and builds a
 * scrollable list of jump rows telling where the item can be obtained. SetupSearchItem must supply
 * the item before Start runs, because Start reads the item's master data, fills the message list
 * and fetches matching shops from the menu scene's shop search. Once the opening check in Update
 * lets it through, Setup builds story rows from the item's comma-separated search key, then builds
 * shop rows from the fetched shop list and from the non-story tags that the story pass collected
 * in m_SearchTag. Each row is a clone of m_ItemListObject, and its Menu_ItemSearchButton receives
 * the jump target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム説明
/// </summary>
public class Menu_ItemSearchPopup : Menu_PopupWindowBase
{
    /// <summary>
    /// 項目リスト
    /// </summary>
    private List<GameObject> m_ItemList = new List<GameObject>();

    /// <summary>
    /// メッセージリスト
    /// </summary>
    private List<string> m_MessageList = new List<string>();

    /// <summary>
    /// DICT内キー
    /// </summary>
    public enum Search
    {
        /// <summary>
        /// Values 0 to 7 are used as indexes into JumpTargetTag, so this enum's order and that
        /// list's order must stay in step. Search_Non (-1) is only an unassigned marker and must
        /// never be used as that index.
        /// </summary>
        Search_Non = -1,
        Search_FollowList, // お気に入りリスト
        Search_Ranking, // ランキング
        Search_ItemShop, // アイテムショップ
        Search_ServiceShop, // サービスショップ
        Search_Energy, // エネルギー
        Search_Cray, // クレジットメニュー
        Search_Story, // アイテム収集ストーリーメニュー
        Search_SpecialShop, // スペシャルショップ
    };
    /// <summary>
    /// Maps the three-letter prefix of each search-key entry to its jump target. SetupStoryJumpList
    /// ignores any prefix that is not in this table.
    /// </summary>
    private static Dictionary<string, Search> SearchItemTable = new Dictionary<string, Search>
    {
        {"flw",Search.Search_FollowList},
        {"rnk",Search.Search_Ranking},
        {"arn",Search.Search_ItemShop},
        {"tnk",Search.Search_ServiceShop},
        {"eng",Search.Search_Energy},
        {"cry",Search.Search_Cray},
        {"str",Search.Search_Story},
        {"spe",Search.Search_SpecialShop},
    };

    /// <summary>
    /// ジャンプ先メッセージID
    /// </summary>
    private static List<string> JumpTargetTag = new List<string>
    {
        "mesItemJump_flw",      // お気に入り
        "mesItemJump_rnk",      // ランキング
        "mesMenu_01_Arena",     // アイテムショップ
        "mesMenu_01_Thanks",    // サービスショップ
        "mesMenu_01_Energy",    // エネルギー
        "mesMenu_01_Coin",      // クレジット
        "mesEpsode_Id",         // ストーリー
        "mesMenu_01_SP"         // スペシャルショップ
    };

    /// <summary>
    /// タイトル表示テキスト
    /// </summary>
    [SerializeField]
    private Text m_TitleText;

    /// <summary>
    /// アイテムアイコン
    /// </summary>
    [SerializeField]
    private Image m_ItemIcon;

    /// <summary>
    /// メッセージ
    /// </summary>
    [SerializeField]
    private GameObject m_Message;

    /// <summary>
    /// 冒頭空白
    /// </summary>
    [SerializeField]
    private GameObject m_TopBlankItem;

    /// <summary>
    /// 項目リストオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_ItemListObject;

    /// <summary>
    /// 最後尾空白
    /// </summary>
    [SerializeField]
    private GameObject m_EndBlankItem;

    /// <summary>
    /// スクロールビューオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_ScrollView;

    /// <summary>
    /// コンテンツオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_Content;

    /// <summary>
    /// アイテム所持カウント
    /// </summary>
    [SerializeField]
    private Text m_ItemCount;

    /// <summary>
    /// データなし表示
    /// </summary>
    [SerializeField]
    private GameObject m_TextNothing;

    /// <summary>
    /// メッセージポーズカウント
    /// </summary>
    private int m_PushCount = 0;

    /// <summary>
    /// アイテムマスタ情報
    /// </summary>
    private M_ITEM m_ItemParam = null;

    /// <summary>
    /// アイテム情報
    /// </summary>
    private T_ITEM m_ItemData = null;

    /// <summary>
    /// メッセージタグリスト
    /// </summary>
    private List<Search> m_SearchTag = new List<Search>();

    /// <summary>
    /// オープンフラグ
    /// </summary>
    private bool m_IsOpend = false;

    /// <summary>
    /// サーチショップリスト
    /// </summary>
    private List<SHOP_DATA> m_ShopList;

    //------------------------------------------------

    // 初期化
    protected virtual void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    protected virtual void Start()
    {
        // タイトルテキストの設定
        SetTitleData(m_TitleText, m_ItemData.m_ItemID);
        // アイテムのアイコンを設定
        m_ItemIcon.sprite = AppManager.Resource.LoadItemIcon(m_ItemParam.m_ItemID, 0);
        // メッセージ格納
        m_MessageList.Add(m_ItemParam.GetInfo());
        // アイテムの説明を表示する
        SetItem(m_ItemData);

        //ショップ情報リストを格納
        m_ShopList = SingletonSceneBase<Scene_MenuCube>.Instance.GetMenuShop().ShopSearch( m_ItemData.m_ItemID );
    }

    /// <summary>
    /// Update
    /// </summary>
    protected virtual void Update()
    {
        // The list is built at most once: m_IsOpend stays false until Setup has run, and after
        // that Update does nothing.
        if (m_IsOpend == false)
        {
            // Setup waits until IsOpenEnd returns false. Until then each frame returns without
            // building anything.
            if (false == IsOpenEnd())
            {
                // セットアップ
                Setup();
                // A vertical normalized position of 1 scrolls the list to its top, so the first
                // rows are visible after they were added.
                m_ScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
                m_IsOpend = true;
            }
            return;
        }
    }

    /// <summary>
    /// 検索アイテム設定
    /// </summary>
    public void SetupSearchItem(T_ITEM itemData)
    {
        // Must be called before Start, because Start and SetTitleData dereference m_ItemParam and
        // m_ItemData without null checks. The master record is looked up by the item's ID.
        m_ItemParam = M_ITEM_DICT.Instance.Find(itemData.m_ItemID);
        m_ItemData = itemData;
    }

    /// <summary>
    /// メッセージを表示
    /// </summary>
    public void PushMessage()
    {
        if (m_Message)
        {
            // m_PushCount selects which message is shown. Start adds only the item's info text, so
            // the first call shows that text and any later call falls through to the fallback
            // text.
            if (m_PushCount < m_MessageList.Count)
            {
                m_Message.GetComponent<Text>().text = m_MessageList[m_PushCount];
            }
            else
            {
                m_Message.GetComponent<Text>().text = "メッセージないよ";
            }
        }
        // The count advances even when m_Message is missing, so each call uses up one message
        // slot.
        ++m_PushCount;
    }

    /// <summary>
    /// 指定されたアイテムを表示する
    /// </summary>
    private void SetItem(T_ITEM itemData)
    {
        // The master record is read again from the item's ID each time, so the title and icon
        // match the data passed in.
        m_ItemData = itemData;
        m_ItemParam = M_ITEM_DICT.Instance.Find(m_ItemData.m_ItemID);

        // アイコン更新
        m_ItemIcon.sprite = AppManager.Resource.LoadItemIcon(m_ItemData.m_ItemID, 0);
        // 文言更新
        SetTitleData(m_TitleText, m_ItemData.m_ItemID);
        // カウント更新
        m_ItemCount.text = "x" + m_ItemData.m_Num.ToString();
    }

    //--------------------------------------------------
    // WindowManagerのポップアップ更新時呼び出し
    //--------------------------------------------------

    /// <summary>
    /// パラメータの更新
    /// </summary>
    public override void RefreshParameters()
    {
        // Only redraws when an item has been supplied; before SetupSearchItem this does nothing.
        if (m_ItemData != null)
        {
            SetItem(m_ItemData);    // 指定の値を代入し、表示を更新する
        }
    }

    //--------------------------------------------------
    // セットアッパー
    //--------------------------------------------------

    /// <summary>
    /// タイトルテキスト設定
    /// </summary>
    public virtual void SetTitleData(Text titleText, int itemID)
    {
        // The base title is the master item name, and itemID is ignored. Subclasses can override
        // this to choose text by ID.
        titleText.text = m_ItemParam.GetName();
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    private void Setup()
    {
        ///////////////////////////////
        // リスト追加
        // ストーリーに飛ぶ情報
        SetupStoryJumpList();

        //ショップに飛ぶ情報
        SetupShopJumpList();

        // 先頭空白
        m_TopBlankItem.transform.SetAsFirstSibling();
        // 末尾空白
        m_EndBlankItem.transform.SetAsLastSibling();
        // オートレイアウト改行
        m_Content.GetComponent<ContentSizeFitter>().SetLayoutVertical();

        // Update sets this flag to true right after Setup returns, so the false written here does
        // not make Setup run again.
        m_IsOpend = false;

        // メッセージ
        PushMessage();

        // アイテムが一つも見つからない時に出てくるメッセージ
        if (m_ItemList.Count <= 0)
        {
            // Reached when neither the story pass nor the shop pass created any row.
            m_TextNothing.SetActive(true);

            // Silver medals and stars get their own obtaining hint. Any other item keeps whatever
            // text the nothing label already holds.
            if (m_ItemParam.m_ItemID == (int)eItemID.M_SILVER)
            {
                m_TextNothing.GetComponent<Text>().text
                    = M_MESSAGE_MULTI_DICT.GetText("mesResource_Get_Medal");
            }
            else if (m_ItemParam.m_ItemID == (int)eItemID.M_STAR)
            {
                m_TextNothing.GetComponent<Text>().text
                    = M_MESSAGE_MULTI_DICT.GetText("mesResource_Get_Star");
            }
            // The empty scroll view is hidden so that only the nothing message remains.
            m_ScrollView.SetActive(false);
        }
    }

    /// <summary>
    /// ストーリー項目リストを設定
    /// </summary>
    private void SetupStoryJumpList()
    {
        // 文字を","で分割して"検索キー、章、エピソード"に仕分けしています。(","が付いた文字列が複数来る可能性を考え分割してます)
        var searches = m_ItemParam.m_SearchKey.Split(',');
        for (int i = 0; i < searches.Length; ++i)
        {
            // 文字が格納されているか
            if (0 >= searches[i].Length)
            {
                // Empty entries are skipped, such as the last piece of "a,b,", which splits into
                // "a", "b" and "".
                continue;
            }

            // 先頭3文字を検索キーとして取り出します
            string key = searches[i].Substring(0, 3);

            // 検索キーワードを求める
            if (!SearchItemTable.ContainsKey(key))
            {
                // An entry whose prefix is not in SearchItemTable creates neither a row nor a tag.
                continue;
            }

            // This is the highest chapter the player can currently view; story entries beyond it
            // are left out.
            var chapterNum = M_STORY_BATTLE_LIST.Instance.GetOpenMax();//現在見れる章
            var key2 = SearchItemTable[key];
            bool existStory = false;
            bool playableStory = false;
            int chapter = 0;
            int episod = 0;


            if (key2 == Search.Search_Story)
            {
                // Example: the entry "str3_5" loses its prefix and becomes "3_5", which splits on
                // "_" into chapter 3 and episode 5.
                string str = searches[i].Remove(0, key.Length);
                var ssd = str.Split(new string[] { key, "_" }, System.StringSplitOptions.None);
                chapter = int.Parse(ssd[0]);
                episod = int.Parse(ssd[1]);
                string.Format(M_MESSAGE_MULTI_DICT.GetText(JumpTargetTag[(int)key2]), chapter, episod);

                if (chapterNum < chapter)
                {
                    // Chapters that are not yet open get no row at all.
                    continue;
                }
                else
                {
                    // A story is playable when its chapter comes before the player's current
                    // chapter, or when it is the current chapter and the episode is not past the
                    // progress episode. For example, at chapter 3 with progress episode 4,
                    // "str3_5" is listed but not playable, while "str2_9" is playable.
                    if (chapter < AppManager.UserData.m_T_STORY_BATTLE.m_Chapter)
                    {
                        playableStory = true;
                    }
                    else if (chapter == AppManager.UserData.m_T_STORY_BATTLE.m_Chapter
                        && episod <= AppManager.UserData.m_T_STORY_BATTLE.GetProgressEpisode())
                    {
                        playableStory = true;
                    }
                }
                // existStory marks the row as a story row for the button, whether or not it is
                // playable.
                existStory = true;
            }
            else
            {
                // ストーリーメニューのみ対応
                m_SearchTag.Add(key2);
                // Non-story targets are only remembered here. The second loop of SetupShopJumpList
                // turns them into rows, and Setup runs it after this method.
                continue;
            }

            // 項目リストオブジェクトを生成する
            GameObject objectList = Util.CreateInstance(m_ItemListObject);
            // New rows are appended after the content's existing children. Setup later moves the
            // blank items to both ends.
            objectList.transform.SetParent(m_Content.transform);

            // The story message text receives the chapter and episode as format arguments 0 and 1.
            objectList.transform.GetChild(0).GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText(JumpTargetTag[(int)key2]),chapter, episod);
            // Resets the row's local scale to the content's scale after reparenting.
            objectList.transform.localScale = m_Content.transform.localScale;

            // アイテムデータをセット
            Util.GetComponentFirst<Menu_ItemSearchButton>(objectList).Setup(key2, m_ItemParam.m_ItemID, searches[i],existStory,playableStory, 0, null);
            objectList.SetActive(true);
            // Every created row is tracked in m_ItemList, and its count decides whether Setup
            // shows the nothing message.
            m_ItemList.Add(objectList);
        }
    }

    /// <summary>
    /// ショップ項目リストを設定
    /// </summary>
    private void SetupShopJumpList()
    {
        // Builds one row per shop returned by the shop search in Start. m_ShopList must already be
        // filled, so this only works after Start has run.
        for (var num = 0; num < m_ShopList.Count; ++num)
        {
            var setShopData = m_ShopList[num];

            // タグ取得処理
            eShopType eType = setShopData.m_M_SHOP.m_ShopType;
            Search tagSet = Search.Search_Non;
            bool isPurchasable = true;

            // どのショップ情報かを判別
            switch (eType)
            {
                // Only coin, energy, special and chip shops map to a jump target. Any other shop
                // type is logged and produces no row.
                case eShopType.COIN:
                    tagSet = Search.Search_Cray;
                    break;
                case eShopType.ENERGY:
                    tagSet = Search.Search_Energy;
                    break;
                case eShopType.SPECIAL:
                    tagSet = Search.Search_SpecialShop;
                    break;
                case eShopType.CHIP:
                    tagSet = Search.Search_ItemShop;
                    break;
                default:
                    {
                        Debug.Log("ショップタイプが未定です。アイテムID:" + m_ItemParam.m_ItemID.ToString());
                        continue;
                    }
            }

            // 項目リストオブジェクトを生成する
            GameObject objectList = Util.CreateInstance(m_ItemListObject);
            // Each shop row is then moved to the front of the content, so later rows end up above
            // earlier ones and all of them sit above the story rows. Setup afterwards puts the top
            // blank item ahead of them.
            objectList.transform.SetParent(m_Content.transform);
            // 項目リストに表示するテキスト
            objectList.transform.GetChild(0).GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText(JumpTargetTag[(int)tagSet]));
            // 最下部の要素の更に下に配置する
            objectList.transform.SetAsFirstSibling();	// 最下部
            if (null != setShopData)
            {
                // Purchasability comes from the shop data's IsProductLineup check against the
                // player's highest arena rank ID. It starts out as true.
                isPurchasable = setShopData.IsProductLineup(AppManager.UserData.m_T_ARENA_RANK.m_MaxRankID);
            }
            objectList.transform.localScale = m_Content.transform.localScale;
            // アイテムデータをセット
            Util.GetComponentFirst<Menu_ItemSearchButton>(objectList).Setup(tagSet, m_ItemParam.m_ItemID, null, false, isPurchasable, (int)eType, setShopData);
            objectList.SetActive(true);
            m_ItemList.Add(objectList);
        }

        // This second pass turns the non-story tags from SetupStoryJumpList into rows. These rows
        // carry no shop data and are always marked purchasable.
        for (int i = 0; i < m_SearchTag.Count; ++i)
        {
            eShopType shopType = eShopType.NONE;
            Search search = m_SearchTag[i];
            switch (search)
            {
                // Only energy, credit and special-shop tags have a shop type here. Follow list,
                // ranking, item shop and service shop tags are logged and skipped.
                case Search.Search_Energy:    shopType = eShopType.ENERGY; break; // エネルギーショップ
                case Search.Search_Cray:    shopType = eShopType.COIN; break; // クレジットメニュー
                case Search.Search_SpecialShop:    shopType = eShopType.SPECIAL; break; // スペシャルショップ
                default:
                    {
                        Debug.Log("ショップタイプが未定です。アイテムID:" + m_ItemParam.m_ItemID.ToString());
                        continue;
                    }
            }


            // 項目リストオブジェクトを生成する
            GameObject objectList = Util.CreateInstance(m_ItemListObject);
            objectList.transform.SetParent(m_Content.transform);
            // 項目リストに表示するテキスト
            objectList.transform.GetChild(0).GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText(JumpTargetTag[(int)search]));
            // 最下部の要素の更に下に配置する
            objectList.transform.SetAsFirstSibling();	// 最下部
            // Like the other rows, this one is moved to the front, so these tag rows end up above
            // the shop rows.
            objectList.transform.localScale = m_Content.transform.localScale;
            // アイテムデータをセット
            objectList.GetComponent<Menu_ItemSearchButton>().Setup(search, m_ItemParam.m_ItemID, null, false, true, (int)shopType, null);
            objectList.SetActive(true);
            m_ItemList.Add(objectList);
        }
    }
}
