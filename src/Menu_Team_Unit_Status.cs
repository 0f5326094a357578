/*
 * Fills a unit detail panel from a team slot's data: unit and feature icons, cost, class art,
 * name, a list of short status rows and a tap-skill line. It then starts the panel's Animator with
 * the feature type. Open shows the panel and hides m_Info, and Close reverses that. Refresh
 * reapplies only the class frame indices from the last opened slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu_Team_Unit_Status : MonoBehaviour
{
    [SerializeField]
    GameObject m_Info;


    [SerializeField]
    Animator   m_Animator;

    [SerializeField]
    GameObject m_IconUnit;

    [SerializeField]
    GameObject m_IconFeature;

    [SerializeField]
    GameObject m_ClassPlate;

    [SerializeField]
    GameObject m_ClassIcon;

    [SerializeField]
    GameObject m_ClassFrame;

    [SerializeField]
    GameObject m_ClassIconPlate;

    [SerializeField]
    GameObject m_NameText;

    [SerializeField]
    GameObject m_NumCost;

    [SerializeField]
    GameObject m_StatusRoot;

    [SerializeField]
    GameObject m_StatusSkill;

    /// <summary>
    /// Slot passed to the last Open; Refresh reads it and does nothing before the first Open.
    /// </summary>
    Menu_Team_Unit m_TeamUnit;

    void Awake()
    {

    }

    void Update()
    {
        
    }


    public void Open(Menu_Team_Unit teamUnit)
    {
        m_TeamUnit = teamUnit;
        m_Info.SetActive(false);
        this.gameObject.SetActive(true);

        //SE
        AppManager.Audio.PlaySE(eResSE.SE_CHARA_SELECT);

        // Icon
        m_IconUnit.GetComponent<UnityEngine.UI.Image>().sprite = AppManager.Resource.LoadUnitIcon( teamUnit.GetUnitParamCalc().m_UnitID );
        // Premium units hide the whole feature badge, which is the icon's parent. Other features
        // pick the atlas sprite indexed by the feature value.
        if (teamUnit.GetUnitParamCalc().m_Feature == FeatureType.PREMIUM) {
            m_IconFeature.transform.parent.gameObject.SetActive( false );
        }
        else {
            m_IconFeature.transform.parent.gameObject.SetActive( true );
            AppManager.Resource.SetResAtlasSpr(m_IconFeature, eAtlas.UNIT_ICON_FEATURE, (int)teamUnit.GetUnitParamCalc().m_Feature);
        }

        // Cost
        if (teamUnit.GetUnitParamCalc().m_Cost == 0) {
            m_NumCost.SetActive(false);
        }
        else {
            AppManager.Resource.SetResAtlasSpr( m_NumCost, eAtlas.NUMBER_G, teamUnit.GetUnitParamCalc().m_Cost );
            m_NumCost.SetActive(true);
        }
        // Class
        m_ClassFrame.GetComponent< Image_Change >().ChangeIndex( teamUnit.GetUnitData().m_ClassID - 1);
        m_ClassIconPlate.GetComponent< Image_Change >().ChangeIndex( teamUnit.GetUnitData().m_ClassID - 1);

        AppManager.Resource.SetResAtlasSpr( m_ClassPlate, eAtlas.UNIT_PLATE_CLASS, teamUnit.GetUnitData().m_ClassID );
        AppManager.Resource.SetResAtlasSpr( m_ClassIcon, eAtlas.UNIT_ICON_CLASS, teamUnit.GetUnitData().m_ClassID );

        // Name
        m_NameText.GetComponent< UnityEngine.UI.Text >().text = teamUnit.GetUnitParamCalc().GetName();

        
        // Which statuses appear comes from the display pattern looked up by the unit's
        // m_StatusDispPtn.
        List<StatusData> TargetList = StatusData.MakeStatusDataList(M_UNIT_PTN_STATUS_LIST.Instance.FindID(teamUnit.GetUnitParamCalc().m_StatusDispPtn).m_Data);
         
        GameObject statusObj;
        UNIT_INFO UnitInfo = new UNIT_INFO();
        UnitInfo.SetDataParam(teamUnit.GetUnitData(), teamUnit.GetUnitParamBase());

        // i counts filled child rows and advances only for entries flagged m_ShortDisp, so it can
        // lag behind j.
        int i = 0;

        // データがある分だけ
        for (int j = 0; j < TargetList.Count; j++)
        {
            // Stops once every child row is used; any further entries are dropped.
            if (i >= m_StatusRoot.transform.childCount)
            {
                break;
            }

            if (TargetList[j].m_ShortDisp)
            {
                statusObj = m_StatusRoot.transform.GetChild(i).gameObject;
                statusObj.SetActive(true);
                AppManager.Resource.SetResAtlasSpr(statusObj.transform.Find("Icon").gameObject, eAtlas.UNIT_ICON_STATUS, TargetList[j].m_StatsuNo);
                statusObj.GetComponent<PresetHelpWindow>().SetStatusMessage(TargetList[j].m_StatsuNo);

                // Entries whose m_StatsuStr is not a member of the computed parameters get a fixed
                // placeholder text instead of a value.
                if (UnitInfo.ParamCalc.IsMember(TargetList[j].m_StatsuStr))
                {
                    statusObj.transform.Find("Value").gameObject.GetComponent<UnityEngine.UI.Text>().text = Menu_Profile_UnitStatus.GetValue_String(UnitInfo, TargetList[j]);
                }
                else
                {
                    statusObj.transform.Find("Value").gameObject.GetComponent<UnityEngine.UI.Text>().text = "←変数が見つかりません";
                }
                i++;
            }
        }

        // 残りは非表示
        for (; i < m_StatusRoot.transform.childCount; i++)
        {
            statusObj = m_StatusRoot.transform.GetChild(i).gameObject;
            statusObj.SetActive(false);
        }

        // スキルの表示
        string SkillText = teamUnit.GetUnitParamCalc().GetTapSkillShortInfo();

        // If there is no tap-skill text, the whole skill line is hidden.
        if (string.IsNullOrEmpty(SkillText))
        {
            m_StatusSkill.SetActive(false);
        }
        else
        {
            m_StatusSkill.SetActive(true);
            m_StatusSkill.transform.Find("Mask/Text").gameObject.GetComponent<TextAutoScroll>().SetText(SkillText);

            // Skill-up units get the HP status icon and ITEM units get the item feature icon; for
            // any other unit the icon keeps whatever sprite it last had.
            if (UnitInfo.ParamBase.IsSkillUp())
            {
                AppManager.Resource.SetResAtlasSpr(m_StatusSkill.transform.Find("Icon").gameObject, eAtlas.UNIT_ICON_STATUS, (int)eStatusIconNo.HP);
            }
            else if (UnitInfo.ParamBase.m_Feature == FeatureType.ITEM)
            {
                AppManager.Resource.SetResAtlasSpr(m_StatusSkill.transform.Find("Icon").gameObject, eAtlas.UNIT_ICON_FEATURE, (int)UnitInfo.ParamBase.m_Feature);
            }

        }

        m_Animator.SetInteger("type", (int)teamUnit.GetUnitParamCalc().m_Feature );
        m_Animator.SetBool("start", true);
        // Update(0) evaluates the Animator at once, so the new type and start values take effect
        // in this frame rather than the next.
        m_Animator.Update(0);
    }


    public void Close()
    {
        m_Info.SetActive(true);
        this.gameObject.SetActive(false);
    }

    // 演出途中で色が変わるのを防ぐためのもの
    public void Refresh()
    {
        if (m_TeamUnit != null)
        {
            m_ClassFrame.GetComponent< Image_Change >().ChangeIndex( m_TeamUnit.GetUnitData().m_ClassID - 1);
            m_ClassIconPlate.GetComponent< Image_Change >().ChangeIndex( m_TeamUnit.GetUnitData().m_ClassID - 1);
        }
    }
}
