/*
 * One row in the present box list, bound to one present and to the box window that created it.
 * Setup works out whether the present is still unreceived and whether the inventory can take it.
 * From that it picks the plate image, greys the receive button if needed and chooses the time
 * text. Unreceived presents with an end date count down through Update, and taps go back to the
 * box window to receive the present or show its details.
 */
using UnityEngine;
using UnityEngine.UI;


public class Menu_PresentContent : MonoBehaviour
{
    private Menu_PresentBoxWindow m_MenuPresentWindow;
    [SerializeField]
    private Text m_Text_Coment;
    [SerializeField]
    private Text m_Text_Time;
	[SerializeField]
	private GameObject m_Object_Plate;
    [SerializeField]
    private GameObject m_Object_IconGet;
    [SerializeField]
    private GameObject m_Image_IconGet;
    [SerializeField]
    private GameObject m_Text_IconGet;
    [SerializeField]
	private Image m_IconSet;
	[SerializeField]
	private Menu_IconCommon m_IconCommon;
	[SerializeField]
	private GameObject m_Text_ItemNum;
    [SerializeField]
    private GameObject m_Text_MaxItem;

    private PRESENT_DATA m_PresentData;

    /// <summary>
    /// True when the user data check rejects this present; it greys the receive button and stops
    /// Click from receiving.
    /// </summary>
    private bool m_IsMax;
    // 時間
    private int m_TimeIndex;
    /// <summary>
    /// Set only for unreceived presents with an end date; it turns on the deadline text refresh in
    /// Update.
    /// </summary>
    private bool m_TimeCheck;
    
    public void Setup( Menu_PresentBoxWindow menuPresent, PRESENT_DATA presentData )
    {
        m_MenuPresentWindow = menuPresent;
        m_PresentData = presentData;
        m_IsMax = !AppManager.UserData.CheckPresent(m_PresentData.m_T_PRESENT);

        m_Text_Coment.text = m_PresentData.GetReasonComment_Text();
        
        bool isGet = (m_PresentData.m_T_PRESENT.m_PresentStatus == 0);
        // Plate image 0 is used only for an unreceived present that fits; a full inventory or an
        // already received present uses image 1.
        m_Object_Plate.GetComponent<Image_Change>().ChangeIndex((isGet) ? ((m_IsMax) ? 1 : 0) : 1 );
        m_Object_IconGet.SetActive(isGet);

        // Exactly one item shows its own icon and count; any other count shows the generic set
        // image with no count.
        if (m_PresentData.m_T_PRESENT.m_ApplyNumArray.Length == 1)
		{
			m_IconSet.enabled = false;
			m_IconCommon.gameObject.SetActive(true);
            m_Text_ItemNum.SetActive(true);
			m_IconCommon.Setup_ApplyType((eApplyType)m_PresentData.m_T_PRESENT.m_ApplyTypeArray[0], m_PresentData.m_T_PRESENT.m_ApplyIDArray[0]);
			m_Text_ItemNum.GetComponent<Text>().text = ("x"+m_PresentData.m_T_PRESENT.m_ApplyNumArray[0]);
		}
		else
		{
			m_IconSet.enabled = true;
			m_IconCommon.gameObject.SetActive(false);
			m_Text_ItemNum.SetActive(false);
		}

        if (isGet)
        {
            //最大数
            m_Text_MaxItem.SetActive(m_IsMax);
            if (m_IsMax)
            {
                m_Image_IconGet.GetComponent<Image>().color = Color.gray;
                m_Image_IconGet.GetComponent<Image>().raycastTarget = false;
                m_Text_IconGet.GetComponent<Text>().color = Color.gray;
            }
            //期限
            if ( string.IsNullOrEmpty(m_PresentData.m_T_PRESENT.m_EndDatetime) )
            {
                m_Text_Time.text = M_MESSAGE_MULTI_DICT.GetText("mesPresent_03_TransmissionTime") + m_PresentData.m_T_PRESENT.m_StartDatetime;
            }
            else
            {
                m_TimeCheck = true;
                // Runs the countdown step once straight from Setup.
                Update();
            }
        }
        else
        {
            m_Text_Time.text = M_MESSAGE_MULTI_DICT.GetText("mesPresent_03_ReceiveTime") + m_PresentData.m_T_PRESENT.m_UpdateDatetime;
        }
    }
    
	void Awake()
    {
    }
	
	void Update ()
    {
        if ( m_TimeCheck )
        {
            int now = (int)Time.time;
            // The text is rebuilt only when the whole-second value of Time.time changes, so at
            // most once per second.
            if (now != m_TimeIndex)
            {
                m_TimeIndex = now;
                m_Text_Time.text = AppDateTime.GetRemainStringPack_FromString("timeCom_Title_DeadLine", m_PresentData.m_T_PRESENT.m_EndDatetime, "timeCom_DeadLine");
            }
        }
    }

	public void Click()
	{
        // Checked again here, so a tap on a full-inventory row only plays a sound and shows a
        // message.
        if (m_IsMax)
        {
            AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
            AppManager.Instance.PopupMessage(Menu_MessagePopup.eMode.OK_TAP,"@持ち物がいっぱいで受け取れません");
            return;
        }
		AppManager.Audio.PlaySE(eResSE.SE_OK);
		m_MenuPresentWindow.PopupReceive(m_PresentData);
	}

    public void ClickConfirm()
    {
        m_MenuPresentWindow.PopupConfirm(m_PresentData);
    }

}
