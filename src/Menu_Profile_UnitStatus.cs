/*
 * Fills one row of a unit's status list with an icon, a localized title and a formatted value. The
 * static helpers turn raw stat values into display text and are also used by
 * Menu_Profile_UnitStepup. A status number selects a localized format message. That message is
 * either a composite format string, optionally prefixed with KP to apply compatibility scaling, or
 * one of the keywords speed, target, st, rg or secPow. Setup routes tap-skill and ability rows to
 * a short description and marks their plate as clickable. Rows for known members show
 * GetValue_String, and unknown names are shown raw.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_Profile_UnitStatus : MonoBehaviour
{
    UNIT_INFO m_UnitInfo;
    M_UNIT_PROFILE m_M_UNIT_PROFILE;

    private void SetIcon(int st)
    {
        // Two prefab layouts are supported: the icon sits under Plate or directly under the row.
        Transform tran = transform.Find("Plate/Icon");
        if( tran == null)
        {
            tran = transform.Find("Icon");
        }

        PresetHelpWindow help;
        help = tran.GetComponent<PresetHelpWindow>();
        if (help)
        {
            help.SetStatusMessage(st);
        }
        // Both the icon and the plate may carry a help window, and each one that exists is given
        // the status number.
        help = transform.Find("Plate").GetComponent<PresetHelpWindow>();
        if (help)
        {
            help.SetStatusMessage(st);
        }
        // The status number doubles as the sprite index in the status icon atlas.
        AppManager.Resource.SetResAtlasSpr(tran.gameObject, eAtlas.UNIT_ICON_STATUS, st);
    }
    private void SetTitle(string str_value)
    {
        // Layouts without a plain title have a scrolling title under Plate/Mask instead.
        Transform tran = transform.Find("Plate/Title");
        if(tran != null)
        {
            tran.gameObject.GetComponent<Text>().text = str_value;
        }
        else
        {
            tran = transform.Find("Plate/Mask/Title");
            tran.gameObject.GetComponent<TextAutoScroll>().SetText(str_value);
        }
    }

    private void SetValue(string str_value)
    {
        // Rows without a value text, such as tap-skill and ability rows in some layouts, skip the
        // value silently.
        Transform tran = transform.Find("Plate/Value");
        if (tran != null)
        {
            tran.gameObject.GetComponent<Text>().text = str_value;
        }
    }

    public static string GetSpeed_String(float speed)
    {
        // Thresholds in descending order: the first one the speed reaches gives the message index.
        float[] speed_map = { 2.35f, 1.5f, 1.0f };

        int i;
        for (i = 0; i < speed_map.Length; i++)
        {
            if (speed >= speed_map[i])
            {
                break;
            }
        }
        // For example, 1.6 fails 2.35 but meets 1.5, so i is 1 and the key is mesCstatus_speed_01.
        // Any speed below 1.0 ends the loop with i = 3, giving mesCstatus_speed_03.
        return M_MESSAGE_MULTI_DICT.UI.FindText(string.Format("mesCstatus_speed_{0:D2}", i));
    }

    public static string GetAttackType_String(AttackType attackType)
    {
        switch (attackType)
        {
            case AttackType.GROUND:
                return M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_target_00");
            case AttackType.ALL:
                return M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_target_01");
            case AttackType.KING:
                return M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_target_02");
            case AttackType.HEAL:
                return M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_target_03");
        }
        // Attack types not listed above return this fixed placeholder.
        return "????";
    }

    /// <summary>
    /// Lists the localized names of each set status-effect flag in a fixed order, separated by
    /// commas. For example, PARALYSIS|POISON gives the st_01 text, a comma, then the st_03 text. If
    /// all twelve flags are set, the list is replaced by the single st_00 text; if none are set,
    /// the result is "----".
    /// </summary>
    public static string GetST_String(STAttr attr)
    {
        string str = "";
        // Stays true only if every flag below is set; any missing flag clears it.
        bool all = true;

        if ((attr & STAttr.PARALYSIS) != 0)
        {
            // Adds a comma only after the first name, so the list has no leading separator.
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_01");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.CONFUSION) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_02");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.POISON) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_03");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.SLEEP) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_04");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.STUN) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_05");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.STONE) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_06");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.MOVE_SPEEDUP) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_07");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.MOVE_SPEEDDOWN) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_08");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.ATTACK_SPEEDUP) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_09");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.ATTACK_SPEEDDOWN) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_10");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.ATTACK_POWERUP) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_11");
        }
        else
        {
            all = false;
        }
        if ((attr & STAttr.ATTACK_POWERDOWN) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_12");
        }
        else
        {
            all = false;
        }
        if (all)
        {
            str = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_st_00");
        }
        else if (str == "")
        {
            str = "----";
        }
        return str;
    }

    /// <summary>
    /// Builds the same kind of comma-separated list for the five resistance flags. The output order
    /// is POISON, PARALYSIS, SLEEP, CONFUSION, SPEEDDOWN, which differs from the numbering of their
    /// message keys. All five set gives the rg_00 text, and none gives "----".
    /// </summary>
    public static string GetRG_String(ResistanceAttr attr)
    {
        string str = "";
        bool all = true;
        if( (attr & ResistanceAttr.POISON) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_rg_04");
        }
        else
        {
            all = false;
        }
        if ((attr & ResistanceAttr.PARALYSIS) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_rg_01");
        }
        else
        {
            all = false;
        }
        if ((attr & ResistanceAttr.SLEEP) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_rg_03");
        }
        else
        {
            all = false;
        }
        if ((attr & ResistanceAttr.CONFUSION) != 0)
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_rg_02");
        }
        else
        {
            all = false;
        }
        if( (attr & ResistanceAttr.SPEEDDOWN) != 0 )
        {
            if (str != "")
            {
                str += ",";
            }
            str += M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_rg_05");
        }
        else
        {
            all = false;
        }

        if( all)
        {
            str = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_rg_00");
        }
        else if( str == "")
        {
            str = "----";
        }

        return str;
    }

    public static string GetValue_String(UNIT_INFO unitInfo, StatusData statusData)
    {
        // Returned unchanged when the format message matches none of the branches below.
        string value = "表示未対応";
        // The key is the status number padded to two digits, so 7 becomes mesCstatus_201_07.
        string format = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_201_" + statusData.m_StatsuNo.ToString().PadLeft(2, '0'));

		float fCompatibilityRate = 1.0f;
        // A KP-prefixed format multiplies the value by the feature and unit compatibility rates.
        // The prefix is then stripped so string.Format sees a plain {0:...} item. For example,
        // rates 1.2 and 1.5 combine to 1.8.
        if (0 <= format.IndexOf("KP{0:"))
        {
            fCompatibilityRate *= M_COMPATIBILITY_DICT.Instance.GetFeatureCompatibilityRate(unitInfo.ParamCalc.m_Feature, FeatureType.NONE);
            fCompatibilityRate *= M_COMPATIBILITY_DICT.Instance.GetUnitCompatibilityRate(unitInfo.ID, 1);
            format = format.Replace("KP{0:", "{0:");
        }

        // Statuses 46 and 47 show a level and ignore the format message and compatibility scaling.
        if (statusData.m_StatsuNo == 46 || statusData.m_StatsuNo == 47)
        {
			int level = unitInfo.Level;
			if(statusData.m_StatsuStr == "m_TapSkillSubUnitLevel")
			{
				// The tap-skill sub-unit level is derived from the base parameters and unit data
				// rather than taken from the unit level.
				level = unitInfo.ParamBase.CalcTapSkillSubUnitLevel(unitInfo.Data);
			}
			value = string.Format("{0:D}", level);
        }
        else if (statusData.m_StatsuNo == 53)
        {
            // Status 53 uses the unit's attack-per-second value, truncated to an integer, with the
            // looked-up format.
            value = string.Format(format, (int)unitInfo.AttackSec);
        }
        else
        {
            // The type of the format item decides how the member is read: {0:D means an integer
            // member and {0:F means a float member.
            if (0 <= format.IndexOf("{0:D"))
            {
				int i32Value = unitInfo.ParamCalc.GetMemberValue_Int(statusData.m_StatsuStr);
				// The cast truncates after scaling, so 100 with a rate of 1.8 shows 180, and 99
				// with a rate of 1.5 shows 148.
				i32Value = (int)(i32Value * fCompatibilityRate);
                value = string.Format(format, i32Value);
            }
            else if (0 <= format.IndexOf("{0:F"))
            {
                float fValue = unitInfo.ParamCalc.GetMemberValue_Float(statusData.m_StatsuStr);
                fValue *= fCompatibilityRate;
                value = string.Format(format, fValue);
            }
            else if (format == "speed")
            {
                value = GetSpeed_String(unitInfo.ParamCalc.GetMemberValue_Float(statusData.m_StatsuStr));
            }
            else if (format == "target")
            {
                value = GetAttackType_String((AttackType)unitInfo.ParamCalc.GetMemberValue_Int(statusData.m_StatsuStr));
            }
            else if (format == "st")
            {
                value = GetST_String((STAttr)unitInfo.ParamCalc.GetMemberValue_Int(statusData.m_StatsuStr));
            }
            else if (format == "rg")
            {
                value = GetRG_String((ResistanceAttr)unitInfo.ParamCalc.GetMemberValue_Int(statusData.m_StatsuStr));
            }
            else if (format == "secPow")
            {
                value = string.Format("{0:D}/sec", (int)unitInfo.AttackSec);
            }
        }
        return value;
    }

    /// <summary>
    /// Shows the change in a stat between step counts up_count and up_count + addLevel. Values come
    /// from stepupData applied to the base parameters. A rise gets a leading "+", a fall keeps its
    /// minus sign, and no change yields a fixed literal. Format lookup and KP handling match
    /// GetValue_String.
    /// </summary>
    public static string GetPlus_String(UNIT_INFO unitInfo, StatusData statusData, StepupData stepupData, int up_count, int addLevel)
    {
        string value = "表示未対応";
        string format = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_201_" + statusData.m_StatsuNo.ToString().PadLeft(2, '0'));

        float fCompatibilityRate = 1.0f;
        if (0 <= format.IndexOf("KP{0:"))
        {
            // As in GetValue_String, both the feature rate and the unit rate apply here.
            fCompatibilityRate *= M_COMPATIBILITY_DICT.Instance.GetFeatureCompatibilityRate(unitInfo.ParamCalc.m_Feature, FeatureType.NONE);
            fCompatibilityRate *= M_COMPATIBILITY_DICT.Instance.GetUnitCompatibilityRate(unitInfo.ID, 1);
            format = format.Replace("KP{0:", "{0:");
        }

        if (statusData.m_StatsuNo == 46 || statusData.m_StatsuNo == 47)
        {
			int level = unitInfo.Level;
			// For plain levels addLevel is added to the level; the tap-skill sub-unit level steps
			// by addLevel counts.
			int newLevel = unitInfo.Level + addLevel;
			if(statusData.m_StatsuStr == "m_TapSkillSubUnitLevel")
			{
				level = stepupData.CalcInt32(unitInfo.ParamBase, up_count);
				newLevel = stepupData.CalcInt32(unitInfo.ParamBase, up_count + addLevel);
			}
            // For plain levels the difference is simply addLevel, so addLevel 0 gives the
            // no-change text.
            if (newLevel == level)
            {
                value = "変化なし";
            }
            else if (newLevel > level)
            {
                value = string.Format("+{0:D}", newLevel - level);
            }
            else
            {
                value = string.Format("{0:D}", newLevel - level);
            }
        }
        else
        {

            if (0 <= format.IndexOf("{0:D"))
            {
                int i32Value = stepupData.CalcInt32(unitInfo.ParamBase, up_count);
                int i32NewValue = stepupData.CalcInt32(unitInfo.ParamBase, up_count + addLevel);
                // Scaling and truncation happen before subtracting. For example, 120 and 135 at
                // rate 1.8 become 216 and 243, so the result is +27, not the 15 × 1.8 = 27.0 of
                // the raw difference.
                i32Value = (int)(i32Value * fCompatibilityRate);
                i32NewValue = (int)(i32NewValue * fCompatibilityRate);

                if (i32NewValue == i32Value)
                {
                    value = "変化なし";
                }
                else if (i32NewValue > i32Value)
                {
                    // The "+" is prepended to the format itself, so negative results need no
                    // special handling.
                    value = string.Format("+" + format, i32NewValue - i32Value);
                }
                else
                {
                    value = string.Format(format, i32NewValue - i32Value);
                }
            }
            else if (0 <= format.IndexOf("{0:F"))
            {
                float fValue = stepupData.CalcFloat(unitInfo.ParamBase, up_count);
                float fNewValue = stepupData.CalcFloat(unitInfo.ParamBase, up_count + addLevel);
                fValue *= fCompatibilityRate;
                fNewValue *= fCompatibilityRate;

                // Floats are compared exactly, so only identical scaled values count as unchanged.
                if (fNewValue == fValue)
                {
                    value = "変化なし";
                }
                else if (fNewValue > fValue)
                {
                    value = string.Format("+" + format, fNewValue - fValue);
                }
                else
                {
                    value = string.Format(format, fNewValue - fValue);
                }
            }
            else if (format == "speed")
            {
                // Keyword-formatted stats show a fixed literal instead of a difference.
                value = "変化するとまずいデータじゃない";
            }
            else if (format == "target")
            {
                value = "変化するとまずいデータじゃない";
            }
            else if (format == "st")
            {
                value = "変化するとまずいデータじゃない";
            }
            else if (format == "secPow")
            {
                value = "変化するとまずいデータじゃない";
            }
        }
        return value;
    }

    /// <summary>
    /// Must be called once per row before display. It stores the unit and profile, renames the
    /// GameObject after the stat name, and fills the icon, title and value.
    /// </summary>
    public void Setup(UNIT_INFO unitInfo, M_UNIT_PROFILE unitProfile, StatusData statusData)
    {
        name = statusData.m_StatsuStr;

        m_UnitInfo = unitInfo;
        m_M_UNIT_PROFILE = unitProfile;

        SetIcon(statusData.m_StatsuNo);

        // Title key uses the same two-digit padding as the value key, with prefix mesCstatus_200_.
        SetTitle(M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_200_" + statusData.m_StatsuNo.ToString().PadLeft(2, '0')));
        bool catButton = false;
        // The pseudo-stats "tap" and "ability" replace the title with a short description and get
        // no value.
        if (statusData.m_StatsuStr == "tap")
        {
            catButton = true;
            SetupTapSkill();
        }
        else if (statusData.m_StatsuStr == "ability")
        {
            catButton = true;
            SetupAbility();
        }
        else if (unitInfo.ParamCalc.IsMember(statusData.m_StatsuStr))
        {
            SetValue(GetValue_String(unitInfo, statusData));
        }
        else
        {
            // Unknown stat names are shown raw in the title, with a fixed marker in the value, so
            // the row still appears.
            SetTitle(statusData.m_StatsuStr);
            SetValue("←変数が見つかりません");
        }
        Transform trPlate = transform.Find("Plate");
        // Description rows switch the plate to image index 1 and accept clicks; other rows use
        // index 0 and ignore clicks. This only happens when the plate has an Image_Change
        // component.
        if (catButton)
        {
            Image_Change changer = trPlate.GetComponent<Image_Change>();
            if (changer)
            {
                changer.ChangeIndex(1);
                trPlate.GetComponent<Image>().raycastTarget = catButton;
            }
        }
        else
        {
            Image_Change changer = trPlate.GetComponent<Image_Change>();
            if (changer)
            {
                changer.ChangeIndex(0);
                trPlate.GetComponent<Image>().raycastTarget = catButton;
            }
        }
    }


    /// <summary>
    /// A non-empty tap-skill status table name means the unit has a tap skill.
    /// </summary>
    public static bool CheckTapSkill(M_UNIT_PROFILE unitProfile)
    {
        return (!string.IsNullOrEmpty(unitProfile.m_TapSkill_StatusTable));
    }
    private void SetupTapSkill()
    {
        string str = m_UnitInfo.ParamCalc.GetTapSkillShortInfo();
        if(string.IsNullOrEmpty(str))
        {
            // Falls back to a fixed literal when no short description is set.
            str = "タップスキルの短い説明が設定されていません";
        }
        SetTitle(str);
    }
	
	
    /// <summary>
    /// Checks only the first ability's status table name.
    /// </summary>
    public static bool CheckAbility(M_UNIT_PROFILE unitProfile)
    {
        return (!string.IsNullOrEmpty(unitProfile.m_Ability01_StatusTable));
    }
    private void SetupAbility()
    {
        string str = m_UnitInfo.ParamCalc.GetAbilityShortInfo();
        if (string.IsNullOrEmpty(str))
        {
            // Falls back to a fixed literal when no short description is set.
            str = "アビリティの短い説明が設定されていません";
        }
        SetTitle(str);
    }

	void Update()
    {
    }
}
