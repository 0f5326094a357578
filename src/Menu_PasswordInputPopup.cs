/*
 * Password entry popup for a competition information window; Setup must give it that window before
 * OK is pressed. Every frame, the OK button is greyed, unclickable and unanimated while the field
 * is empty, and is restored once text is present. OK parses the text into the window's
 * InputPassword, closes this popup with the OK sound, then calls the window's EventEntry.
 */
using UnityEngine;
using UnityEngine.UI;


public class Menu_PasswordInputPopup : Menu_PopupWindowBase
{

    [SerializeField]
    private InputField m_Input_Password;
    [SerializeField]
    private GameObject m_Button_OK;

    private Menu_GameCompetitions_information_window m_InfoWindow;



    public void Setup(Menu_GameCompetitions_information_window info)
    {
        this.m_InfoWindow = info;
    }


    // Use this for initialization
    void Start ()
    {
        this.m_Input_Password.text = "";
	}
	

	// Update is called once per frame
	void Update ()
    {

        
         if (string.IsNullOrEmpty(this.m_Input_Password.text))
        {
            this.m_Button_OK.GetComponent<Image>().raycastTarget = false;
            this.m_Button_OK.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
            this.m_Button_OK.GetComponent<PresetAnimButton>().enabled = false;

        }
        else
        {
            this.m_Button_OK.GetComponent<Image>().raycastTarget = true;
            this.m_Button_OK.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
            this.m_Button_OK.GetComponent<PresetAnimButton>().enabled = true;
        }
    }




    public void ClickOk()
    {
        if(string.IsNullOrEmpty(this.m_Input_Password.text) == false)
        {
            // When the text is not a valid integer, TryParse writes 0 into InputPassword, and
            // entry still goes ahead.
            int.TryParse(this.m_Input_Password.text, out this.m_InfoWindow.InputPassword);
            AnimClose(eResSE.SE_OK);
            this.m_InfoWindow.EventEntry();
        }
    }
}
