/*
 * Drives one upgrade panel whose kind (rank, level or skill) is fixed by the serialized type.
 * InitializeLvUpData must run first: it picks the coin or template icon and, for rank panels,
 * records the material slots. SetStepupData fills the before and after labels, or shows the max
 * marker once the cap is reached. SetLvUpData reads the material IDs and counts from the step
 * pattern's JSON and colors each shortfall red. It returns whether the upgrade can be paid for,
 * using the DNA and booster helpers for rank panels and cloning the template once per material
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニットウィンドウ画面のUP表示.
/// </summary>
public class Menu_Profile_UnitWindow_LvUp : MonoBehaviour
{
    /// <summary>
    /// Asset登録の表示リスト.
    /// ランクアップは Rank 0 Up 1 Boost 2.
    /// </summary>
    [SerializeField]
    private List<GameObject> _itemListt = new List<GameObject>();

    /// <summary>
    /// ランクアップ時のクラスアイコン.
    /// </summary>
    [SerializeField]
    private List<Sprite> _classIcon = new List<Sprite>();

    /// <summary>
    /// 素材数リスト.
    /// </summary>
    private List<GameObject> _rankUpItemList = new List<GameObject>();

    /// <summary>
    /// 使用アイテムスロットリスト.
    /// </summary>
    private List<GameObject> _useItemList = new List<GameObject>();

    /// <summary>
    /// 表示タイプ.
    /// </summary>
    [SerializeField]
    private Type _type;

    /// <summary>
    /// 最大ランク表示.
    /// </summary>
    [SerializeField]
    private GameObject _itemMax;

    /// <summary>
    /// アイテムのスロット.
    /// </summary>
    [SerializeField]
    private GameObject _slotObject;

    /// <summary>
    /// 溢れたアイテム用表記.
    /// </summary>
    [SerializeField]
    private GameObject _notUseItemText;

    /// <summary>
    /// ゴールド表示.
    /// </summary>
    private GameObject _imageObject = null;

    /// <summary>
    /// ゴールド、DNA分の座標移動.
    /// </summary>
    private const float _positionOffset = 95.0f;

    /// <summary>
    /// ユニット情報.
    /// </summary>
    private UNIT_INFO m_UnitInfo;

    /// <summary>
    /// 強化予測データ.
    /// </summary>
    private M_STEP_PTN m_StepPtn;

    /// <summary>
    /// Read-only view of the serialized panel type; every method branches on it.
    /// </summary>
    public Type UpType
    {
        get
        {
            return this._type;
        }
    }
    /// <summary>
    /// Start.
    /// </summary>
	void Start()
    {
    }

    /// <summary>
    /// Update.
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// ランクインデクス.
    /// </summary>
    public enum Type
    {
        /// <summary>ランク加算.</summary>
        Type_Rank,

        /// <summary>レベル加算.</summary>
        Type_Level,

        /// <summary>スキル加算.</summary>
        Type_Skill,
    }

    /// <summary>
    /// 強化パラメータを設定.
    /// </summary>
    public void InitializeLvUpData()
    {
        // Takes the first child that has an Image as the template and coin icon. SetLvUpData calls
        // SetActive on it directly, so this method must have run and such a child must exist.
        for (int i = 0; i < transform.childCount; ++i)
        {
            Image image = transform.GetChild(i).GetComponent<Image>();
            if (image)
            {
                _imageObject = image.gameObject;
                _imageObject.SetActive(false);
                break;
            }
        }

        // プリセットを記録
        if (this.UpType == Type.Type_Rank)
        {
            // The first three children are skipped; each later child is hidden and appended, so
            // _rankUpItemList[0] and [1] are the fourth and fifth children.
            for (int i = 3; i < this.transform.childCount; ++i)
            {
                Transform obj = this.transform.GetChild(i);
                if (obj)
                {
                    obj.gameObject.SetActive(false);
                    _rankUpItemList.Add(obj.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// 強化パラメータを設定.
    /// </summary>
    public bool SetLvUpData(UNIT_INFO unitInfo, M_STEP_PTN stepPtn)
    {
        // Hides the template and destroys the clones made by the previous call before anything is
        // rebuilt.
        _imageObject.SetActive(false);

        foreach(GameObject obj in _useItemList)
        {
            Destroy(obj);
        }

        // A null pattern returns false after the old display has been cleared, so the panel is
        // left empty.
        if (stepPtn == null)
        {
            return false;
        }

        T_USER_DATA userData = AppManager.GameData.GetUserData();

        // 使用アイテム ID・数量・アイコンを入れた配列を、使用アイテム数分だけ作成して拡張する.
        int[] m_UseItemListID = JsonHelper.ArryFromJson<int>(stepPtn.m_Material_ItemIDJson);
        // The two arrays are parallel: ID index i pairs with count index i, e.g. IDs [12, 40] and
        // counts [3, 1] mean three of item 12 and one of item 40.
        int[] m_UseItemListNum = JsonHelper.ArryFromJson<int>(stepPtn.m_Material_ItemNumJson);

        // 素材数が足りない.
        if (m_UseItemListID.Length > m_UseItemListNum.Length)
        {
            // More IDs than counts would index past the count array, so the call stops here with
            // false.
            return false;
        }

        // アイテムが存在しない表記をOFF.
        if (this._notUseItemText)
        {
            this._notUseItemText.SetActive(false);
        }

        // Starts true and only turns false when a cost is not met.
        bool levelUpEnable = true;

        m_UnitInfo = unitInfo;

        m_StepPtn = stepPtn;

        if (this.UpType != Type.Type_Rank)
        {
            // ゴールド表示.
            Text coinNum = this._imageObject.GetComponent<Image>().GetComponentInChildren<Text>();
            // Coin total below the pattern's coin cost paints the label red and blocks the
            // upgrade.
            if (userData.GetCoin() < stepPtn.m_Material_Coin_Num)
            {
                coinNum.color = Color.red;
                levelUpEnable = false;
            }
            else
            {
                coinNum.color = Color.white;
            }
            // The label shows the required amount, e.g. a cost of 500 reads "x500".
            coinNum.text = "x" + stepPtn.m_Material_Coin_Num.ToString();
            // ゴールドのアイテムID.
            this._imageObject.GetComponent<Menu_Profile_UnitWindow_ItemIcon>().ItemID = 30;

            this._imageObject.SetActive(true);
        }
        else
        {
            this._imageObject.SetActive(false);
        }

        // ユニットランク.
        if (this.UpType == Type.Type_Rank)
        {
            // On rank panels the coin is not shown, and the first material slot and the slot
            // object's third child are hidden before the materials are checked.
            this._rankUpItemList[0].SetActive(false);
            this._slotObject.transform.GetChild(2).gameObject.SetActive(false);

            // アイテム等のデータは最初が[0]なら格納なし.
            if (m_UseItemListID[0] == 0)
            {
                if (this._notUseItemText)
                {
                    this._notUseItemText.SetActive(true);
                }
                this._slotObject.SetActive(false);
                // A rank step whose first material ID is 0 needs no materials and counts as
                // possible. The coin check ran only for other types, so true is returned.
                return true;
            }

            // DNA compares the unit's m_Overlap with count index 1, and the booster compares held
            // items with ID and count index 0, so both arrays need at least two entries. The
            // result is levelUpEnable, which is still true on this path, when either check passes.
            // For example, an overlap of 2 against a need of 3, with enough boosters held, still
            // returns true.
            bool dnaFlag = this.SetDNAIcon(this._rankUpItemList[0], m_UseItemListID, m_UseItemListNum);
            bool abFlag = this.SetBoosterIcon(this._rankUpItemList[1], m_UseItemListID, m_UseItemListNum, dnaFlag);
            if (abFlag == true || dnaFlag == true)
                return levelUpEnable;

            // どちらも足りない.
            return false;
        }

        // レベル・スキルUp素材.
        _useItemList.Clear();
        // Clones become siblings of the template so they share its layout space.
        Transform baseParent = _imageObject.transform.parent;
        for (int ii = 0; ii < m_UseItemListID.Length; ++ii)
        {
            Sprite spr = AppManager.Resource.LoadItemIcon(m_UseItemListID[ii]);

            GameObject useObj = Util.CreateInstance(this._imageObject);
            _useItemList.Add(useObj);
            useObj.transform.SetParent(baseParent);

            Text numText = useObj.GetComponentInChildren<Text>();

            Vector3 posit = _imageObject.transform.localPosition;
            // Each clone moves right by one offset per index: index 0 sits 95 units right of the
            // template and index 1 sits 190, which leaves the template's own spot for the coin.
            posit.x += _positionOffset*(ii+1);

            useObj.transform.localPosition = posit;
            useObj.transform.localScale = _imageObject.transform.localScale;
            useObj.GetComponent<Image>().sprite = spr;

            int hasNum = userData.GetHaveItemNum(m_UseItemListID[ii]);
            numText.text = "x" + m_UseItemListNum[ii].ToString();

            // Any single material short of its count makes the whole result false, but the loop
            // continues so every label is colored.
            if (hasNum < m_UseItemListNum[ii])
            {
                // 個数が足りない場合.
                levelUpEnable = false;
                numText.color = Color.red;
            }
            else
            {
                // 足りている場合.
                numText.color = Color.white;
            }

            // Gives each clone the material's ID so tapping it opens the search popup for that
            // item.
            useObj.GetComponent<Menu_Profile_UnitWindow_ItemIcon>().ItemID = m_UseItemListID[ii];
            useObj.SetActive(true);
        }

        // For level and skill panels, true only if the coin and every material are covered.
        return levelUpEnable;
    }

    /// <summary>
    /// DNAアイコンを設定.
    /// </summary>
    private bool SetDNAIcon(GameObject obj, int[] arrayID, int[] arrayNum)
    {
        // Only count index 1 is read here. The unit's m_Overlap is compared with it, and the
        // icon's on or off coloring follows the result.
        bool retFlag = false;

        Text dnaNum = obj.GetComponentInChildren<Text>();
        Menu_IconCommon icon = Util.GetComponentFirst<Menu_IconCommon>(obj);
        if (m_UnitInfo.Data.m_Overlap < arrayNum[1])
        {
            icon.SetColor_OnOff(false);
            dnaNum.color = Color.red;
        }
        else
        {
            retFlag = true;
            icon.SetColor_OnOff(true);
            dnaNum.color = Color.white;
        }

        // 表示順変更.
        obj.transform.GetChild(0).SetAsFirstSibling();
        dnaNum.text = "x" + arrayNum[1].ToString();
        // The count text is filled before the object is set inactive, so the value is ready if the
        // object is shown again.
        obj.SetActive(false);

        return retFlag;
    }

    /// <summary>
    /// アイテムアイコンを設定.
    /// </summary>
    private bool SetBoosterIcon(GameObject boost, int[] arrayID, int[] arrayNum, bool isDnaEnable)
    {
        bool retFlag = false;

        T_USER_DATA userData = AppManager.GameData.GetUserData();
        // The booster always uses index 0 of both arrays.
        Sprite spr = AppManager.Resource.LoadItemIcon(arrayID[0]);

        boost.GetComponent<Image>().sprite = spr;
        // The count label is expected as the second child of the booster object.
        Text numText = boost.transform.GetChild(1).GetComponent<Text>();

        if (userData.GetHaveItemNum(arrayID[0]) < arrayNum[0])
        {
            numText.color = Color.red;
        }
        else
        {
            numText.color = Color.white;
            retFlag = true;
        }

        numText.text = "x" + arrayNum[0].ToString();

        // The booster icon's ID is set so tapping it looks up that item.
        boost.GetComponent<Menu_Profile_UnitWindow_ItemIcon>().ItemID = arrayID[0];

        boost.SetActive(true);

        return retFlag;
    }

    /// <summary>
    /// Step up データを設定.
    /// </summary>
    public void SetStepupData(UNIT_INFO unitInfo)
    {
        // Fills the before and after displays, items [0] and [2], for the panel type, or shows the
        // max marker once the cap is reached.
        switch (this.UpType)
        {
            // ランクアップ時.
            case Type.Type_Rank:
                // Class IDs 1 through 4 are below the top and read _classIcon[ID-1] and [ID], so
                // at least five sprites are needed. For example, ID 2 shows sprites 1 and 2. Any
                // other ID, including 0, is treated as max.
                if (0 < unitInfo.Data.m_ClassID && unitInfo.Data.m_ClassID < 5)
                {
                    this._itemListt[0].GetComponent<Image>().sprite = this._classIcon[unitInfo.Data.m_ClassID - 1];
                    this._itemListt[2].GetComponent<Image>().sprite = this._classIcon[unitInfo.Data.m_ClassID];
                }
                else
                {
                    foreach (GameObject obj in this._itemListt)
                    {
                        obj.gameObject.SetActive(false);
                    }
                    this._itemMax.SetActive(true);
                }
                break;

            // レベルアップ時.
            case Type.Type_Level:
                // 上限に達していない場合.
                if (unitInfo.Data.m_Level < M_STEP_PTN_LIST.Instance.GetMaxStep_Level(unitInfo.ParamCalc.m_PTN_ID_Level))
                {
                    // Below the level cap from the unit's pattern, shows the current and next
                    // value, e.g. 14 and 15.
                    this._itemListt[0].GetComponent<Text>().text = unitInfo.Data.m_Level.ToString();
                    this._itemListt[2].GetComponent<Text>().text = (unitInfo.Data.m_Level + 1).ToString();
                }
                else
                {
                    // At the cap, every display is hidden and the max marker is shown with the
                    // current level in its first Text.
                    foreach (GameObject obj in this._itemListt)
                    {
                        obj.gameObject.SetActive(false);
                    }
                    this._itemMax.SetActive(true);

                    Util.GetComponentFirst<Text>(this._itemMax).text = unitInfo.Data.m_Level.ToString();
                }
                break;

            // スキル.
            case Type.Type_Skill:
                // 上限に達していない場合.
                if (unitInfo.Data.m_Skill < M_STEP_PTN_LIST.Instance.GetMaxStep_Skill(unitInfo.ParamCalc.m_PTN_ID_Skill))
                {
                    // Same as the level case, using the skill value and the skill pattern's cap.
                    this._itemListt[0].GetComponent<Text>().text = unitInfo.Data.m_Skill.ToString();
                    this._itemListt[2].GetComponent<Text>().text = (unitInfo.Data.m_Skill + 1).ToString();
                }
                else
                {
                    foreach (GameObject obj in this._itemListt)
                    {
                        obj.gameObject.SetActive(false);
                    }
                    this._itemMax.SetActive(true);

                    Util.GetComponentFirst<Text>(this._itemMax).text = unitInfo.Data.m_Skill.ToString();
                }
                break;
        }
    }
}
