/*
 * Shows the class-up window for one unit, listing its per-class stat increases and the class icons
 * before and after. Setup must be called before Unity runs Start, because Start reads m_UnitInfo.
 * Setup shows the unit one class below its current class and waits in ClassUpWait. UpdateUnitInfo
 * then moves it to Start. Update steps through Start, ApplyWait, ApplyLoop and End, following the
 * Animator bools "apply_wait", "apply_loop" and "end" and the rows' own animations. At End, the
 * window destroys itself when autoDestroy was set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 自動レベルアップウインドウ表示.
/// </summary>
public class Menu_AutoClassUpWindow : MonoBehaviour
{
    //======================================================================
    // ローカルクラス・列挙型.
    //======================================================================
    enum eState
    {
        /// <summary>
        /// States advance in declared order; Update and ClickScreenTap compare them with &lt; and
        /// &gt;=, so the order matters.
        /// </summary>
        Non,                    // 非動作中.
        ClassUpWait,   // 待機.
        Start,                  // 開始.
        ApplyWait,           // 演出実行ループまち.
        ApplyLoop,          // 演出実行ループ.
        End,                     // 終了.
    }



    /// <summary>
    /// Both this image and m_CharAdditive get the same unit picture in Setup.
    /// </summary>
    [SerializeField]
    GameObject m_StepUpProfileUnitPhotoPict = null;	// ステップアッッw
    [SerializeField]
    GameObject m_CharAdditive = null;					// キャラアディティブ

    [SerializeField]
    GameObject m_IconStep;

    [SerializeField]
    GameObject m_ItemKingRoot; //!< キングカードの色替え用.

    [SerializeField]
    GameObject m_Node_Stepup;   // ステータス群.

    /// <summary>
    /// Animator parameter hashes; the Animator controller must define these bool names.
    /// </summary>
    private int m_AnimHashTap = Animator.StringToHash("tap");
    private int m_AnimHashEnd = Animator.StringToHash("end");

    private int m_AnimHashApplyWait = Animator.StringToHash("apply_wait");
    private int m_AnimHashApplyLoop = Animator.StringToHash("apply_loop");


    /// <summary>
    /// Tap waiting to be passed to the Animator; Update forwards it only after ClassUpWait.
    /// </summary>
    private bool m_IsTap;


    private Animator m_Animator;

    UNIT_INFO m_UnitInfo;

    /// <summary>
    /// Unmodified copy of the unit data; ApplyWait applies it again to switch the rows from before
    /// to after values.
    /// </summary>
    T_UNIT_DATA m_OrgUnitData;

    eState m_State;
    /// <summary>
    /// Set by Setup; when false the caller must remove the window itself and can poll IsEnd.
    /// </summary>
    bool m_IsAutoDestroy;     // 終了時に自動で消すか.

    //======================================================================
    // 関数.
    //======================================================================
    /// <summary>
    /// 生成.
    /// </summary>
    /// <returns></returns>
    public static GameObject Create()
    {
        // Tries the app-wide popup node first, then the menu scene's node, then the battle
        // scene's; returns null when none exists.
        GameObject menu = AppManager.GetPopupNode();
        if (menu == null)
        {
            if (SingletonSceneBase<Scene_MenuCube>.IsInstance())
            {
                menu = SingletonSceneBase<Scene_MenuCube>.Instance.GetPopupNode();
            }
            else if (SingletonSceneBase<Scene_Battle>.IsInstance())
            {
                menu = SingletonSceneBase<Scene_Battle>.Instance.GetPopupNode();
            }
        }

        if (menu != null)
        {
            return Menu_PopupWindowBase.CreatePrefab(menu, "Menu_AutoClassUpWindow");
        }
        return null;
    }

    /// <summary>
    /// Set to true by UpdateUnitInfo; only read while in ClassUpWait.
    /// </summary>
    public bool IsUpdateClassUp
    {
        get; set;
    }

    /// <summary>
    /// Start関数.
    /// </summary>
    void Start()
    {
        m_Animator = GetComponent<Animator>();

        // Needs m_UnitInfo from Setup; logs a "class_up" analytics event with the unit ID and its
        // Japanese name.
        var unitProfile = M_UNIT_PARAM_DICT.Instance.Find(m_UnitInfo.Data.m_UnitID);
        var param1 = new Firebase.Analytics.Parameter("id", (long)m_UnitInfo.Data.m_UnitID);
        var param2 = new Firebase.Analytics.Parameter("name", unitProfile.m_Name_JP);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("class_up", param1, param2);
    }


    private void Update()
    {
        switch (m_State)
        {
            // クラスアップ入力まち.
            case eState.ClassUpWait:
                // Stays here until the caller has supplied the updated unit through
                // UpdateUnitInfo.
                if (IsUpdateClassUp)
                {
                    m_State = eState.Start;
                }
                break;

            case eState.Start:
                // Row animations start when the Animator raises apply_wait. Each row is delayed
                // 0.6 s times its child index, so the third child (index 2) starts at 1.2 s.
                if (m_Animator.GetBool(m_AnimHashApplyWait) || m_IsTap)
                {
                    int count = 0;
                    foreach (Transform child in m_Node_Stepup.transform)
                    {
                        child.GetComponent<Menu_Profile_UnitStepup>().PlayApplyAnim(0.6f * count);
                        ++count;
                    }

                    m_State = eState.ApplyWait;
                }
                break;

            case eState.ApplyWait:
                {
                    // 演出が終わっているならループへ
                    bool all_stop = true;
                    // Every row is checked on each frame, with no early break, so UpdateApplyLoop
                    // runs on each row every frame.
                    foreach (Transform child in m_Node_Stepup.transform)
                    {
                        if (!(child.GetComponent<Menu_Profile_UnitStepup>().UpdateApplyLoop()))
                        {
                            all_stop = false;
                        }
                    }

                    // Reapplies the original data and rebuilds the rows with plusValue false. The
                    // old rows are destroyed, so the new rows take over from them.
                    if (all_stop || m_Animator.GetBool(m_AnimHashApplyLoop))
                    {
                        // ループ演出数字を表示する.
                        m_UnitInfo.SetDataParam(m_OrgUnitData, m_UnitInfo.ParamBase);
                        SetStepupSetup(m_UnitInfo.ParamCalc.m_ClassUp_StatusTable, m_UnitInfo.Data.m_ClassID - m_UnitInfo.ParamBase.m_ClassID, false);                     // ステータスの表示.

                        m_Animator.SetBool(m_AnimHashApplyWait, false);
                        m_State = eState.ApplyLoop;
                    }
                }
                break;

            case eState.ApplyLoop:
                // The Animator clears apply_loop when the loop finishes or is skipped by a tap.
                if (!m_Animator.GetBool(m_AnimHashApplyLoop))
                {
                    m_State = eState.End;
                }
                break;

            case eState.End:
                if (m_IsAutoDestroy && m_Animator.GetBool(m_AnimHashEnd))
                {
                    Destroy(gameObject);
                }
                break;
        }

        // 開始後ならタップを許可.
        if (m_IsTap && (eState.ClassUpWait < m_State))
        {
            m_Animator.SetBool(m_AnimHashTap, m_IsTap);
            m_IsTap = false;
        }
    }


    /// <summary>
    /// セットアップ.
    /// </summary>
    public bool Setup(UNIT_INFO unitInfo, bool autoDestroy)
    {
        // クラスの数値は後でセットするので事前にコピー.
        var data = unitInfo.Data.Clone();
        // Two clones: the original is kept whole, while the other has its class ID lowered by one
        // so the window first shows the class before the step-up.
        m_OrgUnitData = unitInfo.Data.Clone();
        m_UnitInfo = new UNIT_INFO();
        data.m_ClassID -= 1;
        // The new UNIT_INFO is built from the lowered copy; Data and ParamBase are then compared
        // to get the step count passed to SetStepupSetup.
        m_UnitInfo.SetDataParam(data, m_UnitInfo.ParamBase);

        // 終了時に自動で消すか否か.
        m_IsAutoDestroy = autoDestroy;

        // ローカル退避.
        M_STEP_PTN pattarn = m_UnitInfo.GetStepPtnClass();

        Sprite pict = AppManager.Resource.LoadUnitPict(m_UnitInfo.ParamCalc.m_UnitID, 0);

        // プロフィール画像.
        m_StepUpProfileUnitPhotoPict.GetComponent<Image>().sprite = pict;
        m_CharAdditive.GetComponent<SpriteRenderer>().sprite = pict;

        int[] itemIDTable = JsonHelper.ArryFromJson<int>(pattarn.m_Material_ItemIDJson);
        int[] itemNUMTable = JsonHelper.ArryFromJson<int>(pattarn.m_Material_ItemNumJson);
        // Returns false when there are more item IDs than item counts; the state then stays Non
        // and Update does nothing.
        if (itemIDTable.Length > itemNUMTable.Length)
        {
            return false;
        }

        // ステータス計算.
        string stepupTable = m_UnitInfo.ParamCalc.m_ClassUp_StatusTable;

        // ステータスの表示.
        SetStepupSetup(stepupTable, m_UnitInfo.Data.m_ClassID - m_UnitInfo.ParamBase.m_ClassID, true);

        SetupIcon();

        m_State = eState.ClassUpWait;
        // Cleared so that only a later UpdateUnitInfo call starts the animation.
        IsUpdateClassUp = false;
        return true;
    }

    /// <summary>
    /// 最新情報更新.
    /// </summary>
    /// <param name="unitInfo"></param>
    public void UpdateUnitInfo(UNIT_INFO unitInfo)
    {
        m_UnitInfo = unitInfo;
        IsUpdateClassUp = true;
    }

    /// <summary>
    /// ステータス設定.
    /// </summary>
    /// <param name="stepupStatus"></param>
    /// <param name="up_count"></param>
    /// <param name="plsuValue"></param>
    /// <param name="unitProfile"></param>
    void SetStepupSetup(string stepupStatus, int up_count, bool plsuValue, M_UNIT_PROFILE unitProfile = null)
    {
        // テンプレートに張るステータス.
        GameObject template = m_Node_Stepup.transform.GetChild(0).gameObject;
        template.SetActive(false);

        // 前のを削除.
        foreach (Transform child in m_Node_Stepup.transform)
        {
            if (child.gameObject != template)
            {
                Destroy(child.gameObject);
            }
        }

        // An empty table leaves only the hidden template, so no rows are shown.
        if (string.IsNullOrEmpty(stepupStatus))
        {
            return;
        }

        M_UNIT_PTN_STATUS statsuPattern = M_UNIT_PTN_STATUS_LIST.Instance.FindID(m_UnitInfo.ParamCalc.m_StatusDispPtn);

        //１アップ毎の上昇値
        List<StepupData> stepupTable = StepupData.MakeStepupDataList(stepupStatus);

        int rowCount = 0;

        // タイトルパターンで分けて表示させていく.
        List<StatusData> statusTable = StatusData.MakeStatusDataList(statsuPattern.m_Data);
        if (statusTable.Count > 0)
        {
            // rowCount is carried from group to group, so the tap skill and ability groups
            // continue below the rows before them.
            rowCount = Create_Profile_UnitStepupList(template, rowCount, null, statusTable, stepupTable,
            up_count, plsuValue);
        }


        // プロフィールから、特性表示位置を取得.
        if (unitProfile != null)
        {
            // タップスキル.
            {
                statusTable = StatusData.MakeStatusDataList(unitProfile.m_TapSkill_StatusTable);

                if (statusTable.Count > 0)
                {
                    rowCount = Create_Profile_UnitStepupList(template, rowCount, unitProfile.GetTapSkill_Name(), statusTable, stepupTable,
                    up_count, plsuValue);
                }
            }

            // アビリティ.
            {
                statusTable = StatusData.MakeStatusDataList(unitProfile.m_Ability01_StatusTable);

                if (statusTable.Count > 0)
                {
                    rowCount = Create_Profile_UnitStepupList(template, rowCount, unitProfile.GetAbility01_Name(), statusTable, stepupTable,
                    up_count, plsuValue);
                }
            }
        }
    }

    /// <summary>
    /// グループ分け用で表示群作成.
    /// </summary>
    /// <param name="main"></param>
    /// <param name="count"></param>
    /// <param name="sub"></param>
    int Create_Profile_UnitStepupList(GameObject main, int count, string titleName, List<StatusData> statusTable, List<StepupData> stepupTable, int up_count, bool plusValue)
    {
        bool isCreateTitle = false;

        // Stands in for status number 46 and takes its label, so that entry is set up under number
        // 47 with the same text.
        StatusData unitLevelText = new StatusData(47, "生成ユニットレベル表記");

        foreach (StepupData stepupData in stepupTable)
        {
            //見出し表記しかないやつは表示しない.
            StatusData statusData = statusTable.Find(x => x.m_StatsuStr == stepupData.m_StatsuStr);
            if (statusData != null)
            {
                if (statusData.m_StatsuNo == 46)
                {
                    unitLevelText.m_StatsuStr = statusData.m_StatsuStr;
                    statusData = unitLevelText;
                }
                // A titled group gets a single header row, built from statusTable[0] with its
                // value blanked, before its first matching stat; untitled groups have no header.
                if (!string.IsNullOrEmpty(titleName) && (!isCreateTitle))
                {
                    GameObject menuProfileUnitStepup = Create_Profile_UnitStepup(main, count, isCreateTitle, statusTable[0], null, up_count, plusValue);
                    menuProfileUnitStepup.GetComponent<Menu_Profile_UnitStepup>().SetTitle(titleName);
                    // １行目の値が変わらないので消しておく.
                    menuProfileUnitStepup.GetComponent<Menu_Profile_UnitStepup>().SetValue("");
                    count++;
                    isCreateTitle = true;
                }
                Create_Profile_UnitStepup(main, count, isCreateTitle, statusData, stepupData, up_count, plusValue);
                count++;
            }
        }

        // Next free row index, used by the caller for the following group.
        return count;
    }


    /// <summary>
    /// ステータス作成.
    /// </summary>
    /// <param name="main"></param>
    /// <param name="count"></param>
    /// <param name="sub"></param>
    GameObject Create_Profile_UnitStepup(GameObject main, int count, bool sub, StatusData statusData, StepupData stepupData, int up_count, bool plusValue)
    {
        GameObject menuProfileUnitStepup = main;
        // Row 0 reuses the template itself. Each later row is a copy moved about 0.6 units lower
        // per index, so row 3 sits about 1.8 below the template.
        if (count != 0)
        {
            // ２枚目以降は複製して位置決定.

            Vector3 originalPosition = main.transform.localPosition;
            originalPosition.y += -0.59999996f * count;
            menuProfileUnitStepup = Util.CreateInstance(main);
            // Parented under m_Node_Stepup so that the next SetStepupSetup call destroys it.
            menuProfileUnitStepup.transform.SetParent(m_Node_Stepup.transform);
            menuProfileUnitStepup.transform.localPosition = originalPosition;
            menuProfileUnitStepup.transform.localScale = main.transform.localScale;
        }
        else
        {
            menuProfileUnitStepup.SetActive(true);
        }

        menuProfileUnitStepup.GetComponent<Menu_Profile_UnitStepup>().Setup(m_UnitInfo, statusData, stepupData, up_count, plusValue, 1);

        return menuProfileUnitStepup;
    }


    /// <summary>
    /// アイコン.
    /// </summary>
    void SetupIcon()
    {
        m_IconStep.SetActive(true);

        // The "before" icon uses the lowered class ID from Setup, and the other three use the next
        // class, so together they show the step.
        AppManager.Resource.SetResAtlasSpr(m_IconStep.transform.Find("icon_befor").gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID);
        AppManager.Resource.SetResAtlasSpr(m_IconStep.transform.Find("icon_after").gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID+1);
        AppManager.Resource.SetResAtlasSpr(m_IconStep.transform.Find("icon_new").gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID+1);
        AppManager.Resource.SetResAtlasSpr(m_IconStep.transform.Find("icon_add").gameObject, eAtlas.UNIT_ICON_CLASS, m_UnitInfo.Data.m_ClassID+1);
    }



    /// <summary>
    /// タップ受付.
    /// </summary>
    public void ClickScreenTap()
    {
        // ループ中ならスキップ可能状態なのでタップを受け取る.
        if (m_State >= eState.ApplyLoop)
        {
            m_IsTap = true;
        }
    }

    /// <summary>
    /// 終了しているならすべてのアニメーションが終了している.
    /// </summary>
    /// <returns></returns>
    public bool IsEnd()
    {
        // True once the Animator has set "end"; callers that passed autoDestroy false can poll
        // this.
        return m_Animator.GetBool(m_AnimHashEnd);
    }
}
