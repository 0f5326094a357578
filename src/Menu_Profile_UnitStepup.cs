/*
 * Shows one stat row of a step-up preview: the current value and the change over addLevel steps,
 * formatted by the Menu_Profile_UnitStatus helpers. Each is written twice, into a base text and a
 * "_new" text. After Setup, callers start the apply animation with PlayApplyAnim or
 * PlayApplyAnimSkip and poll UpdateApplyLoop until it returns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_Profile_UnitStepup : MonoBehaviour{

	UNIT_INFO		m_UnitInfo;
	M_UNIT_PROFILE	m_M_UNIT_PROFILE;
	int				m_upCount;

    /// <summary>
    /// Set for stats the unit does not have. Such rows never play the apply animation and count as
    /// finished at once, so polling does not wait on them.
    /// </summary>
    bool m_IsNameUnit = false;

	private void SetIcon( int st )
	{
		AppManager.Resource.SetResAtlasSpr( transform.Find("Icon").gameObject, eAtlas.UNIT_ICON_STATUS, st );
	}
	public void SetTitle( string str_value )
	{
		transform.Find("Title").gameObject.GetComponent<Text>().text = str_value;
	}

	public void SetValue( string str_value )
	{
		transform.Find("Value").gameObject.GetComponent<Text>().text = str_value;
	}	
	public void SetValueNew( string str_value )
	{
		transform.Find("Value_new").gameObject.GetComponent<Text>().text = str_value;
	}

	public void SetPlus( string str_value )
	{
		transform.Find("Plus").gameObject.GetComponent<Text>().text = str_value;
	}	
	public void SetPlusNew( string str_value )
	{
		transform.Find("Plus_new").gameObject.GetComponent<Text>().text = str_value;
	}

	/// <summary>
	/// addLevel defaults to 1, so the preview shows the change from a single step. The change
	/// columns stay empty when there is no step data or plusValue is false.
	/// </summary>
	public void Setup( UNIT_INFO unitInfo, StatusData statusData, StepupData stepupData, int up_count, bool plusValue, int addLevel = 1 )
	{
		name = statusData.m_StatsuStr;
		m_upCount = up_count;
		m_UnitInfo = unitInfo;
		
		SetIcon( statusData.m_StatsuNo );
	
		string title = M_MESSAGE_MULTI_DICT.UI.FindText("mesCstatus_200_"+ statusData.m_StatsuNo.ToString().PadLeft(2, '0'));
		
		SetTitle(title);
		
		if( unitInfo.ParamCalc.IsMember(statusData.m_StatsuStr))
		{
			SetValue( Menu_Profile_UnitStatus.GetValue_String( unitInfo, statusData) );
			SetValueNew( Menu_Profile_UnitStatus.GetValue_String(unitInfo, statusData) );

			if( stepupData != null && plusValue )
			{
				SetPlus( Menu_Profile_UnitStatus.GetPlus_String( unitInfo, statusData, stepupData, up_count, addLevel ) );
				SetPlusNew(Menu_Profile_UnitStatus.GetPlus_String(unitInfo, statusData, stepupData, up_count, addLevel));
			}
			else
			{
				SetPlus( "" );
				SetPlusNew("");
			}
		}
		else
		{
			SetTitle( statusData.m_StatsuStr );
			SetValue("←変数が見つかりません");
			SetValueNew("");
			SetPlus( "" );
			SetPlusNew("");
            m_IsNameUnit = true;
		}
	}
    public void PlayApplyAnim( float time )
    {
        // Invoke calls by method name, so renaming PlayApplyAnimSub would silently stop the
        // delayed start.
        Invoke("PlayApplyAnimSub", time);
    }
    public void PlayApplyAnimSub()
    {
        if (!m_IsNameUnit)
        {
            gameObject.GetComponent<Animator>().SetBool("apply", true);
        }
    }
    public void PlayApplyAnimSkip()
    {
        gameObject.GetComponent<Animator>().SetBool("skip", true);
    }
    /// <summary>
    /// Returns true once the Animator's apply_loop parameter is set, or at once for rows without
    /// the stat.
    /// </summary>
    public bool UpdateApplyLoop()
    {
        bool bResult = false;
        Animator anim = gameObject.GetComponent<Animator>();
        if (m_IsNameUnit)
        {
            bResult = true;
        }
        else if (anim.GetBool("apply_loop"))
        {
            bResult = true;
        }
        return bResult;
    }
}
