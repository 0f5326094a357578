/*
 * Popup for renaming one deck slot. Setup shows the slot's current name in both the input and its
 * placeholder. Update enables the OK button only while the input is not empty and polls the
 * user-data last-task state: when the rename request reports OK, an NG-word code of 0 closes the
 * popup and refreshes the team menu's deck name, any other code shows an error message, and the
 * state is reset either way. Start clears that state first, so an earlier request's result is not
 * read as this one's.
 */
using UnityEngine;
using UnityEngine.UI;


// デッキ名変更ポップアップ
public class Menu_DeckNameChangePopup : Menu_PopupWindowBase
{

    [SerializeField]
    private InputField m_Input_DeckName;        //デッキ名

    [SerializeField]
    private GameObject m_Button_OK;             // OKボタン


    private Menu_Team m_MenuTeam;
    private int m_DeckNo;
    
	//--------------------------------------------------------------
	private void Start()
	{
		AppManager.UserData.LastTask_Reset();
	}

    public void Setup(Menu_Team menuTeam, int deckNo)
    {
        m_MenuTeam = menuTeam;
        m_DeckNo = deckNo;
        m_Input_DeckName.text = AppManager.GameData.GetDeckSlot(m_DeckNo).GetName();
        m_Input_DeckName.transform.Find("Placeholder").GetComponent<Text>().text = AppManager.GameData.GetDeckSlot(m_DeckNo).GetName();
    }

    private void Update()
    {
        //デッキ名が空でない場合
        if(!string.IsNullOrEmpty( m_Input_DeckName.text ) ){
            m_Button_OK.GetComponent<Image>().raycastTarget = true;
            m_Button_OK.GetComponent<Image>().color = new Color( 1, 1, 1 );
            m_Button_OK.GetComponent<PresetAnimButton>().enabled = true;
		}
		else{
            m_Button_OK.GetComponent<Image>().raycastTarget = false;
            m_Button_OK.GetComponent<Image>().color = new Color( 0.5f, 0.5f, 0.5f );
            m_Button_OK.GetComponent<PresetAnimButton>().enabled = false;
		}


		//------------------------------------------------------------
		//デッキ名送信の返事が帰ってきました
		if(AppManager.UserData.IsLastTask_StateOK()){ 
			// The reset after this branch runs for both outcomes, so each reply is handled once.
			if(AppManager.UserData.m_NGWordCode == 0 ){
                AnimClose();

                if(m_MenuTeam != null){
                    m_MenuTeam.RefreshDeckName();
                }
			}else{
				string message = M_MESSAGE_MULTI_DICT.GetText("mesWindow_NGword_01");
				AppManager.Instance.ErrorMessage( Menu_MessagePopup.eMode.OK_TAP, message, eRecoveryMode.NONE );
			}
			AppManager.UserData.LastTask_Reset();
		}
	}

    //============================================================
    /// <summary>
    /// OKを押した時
    /// </summary>
    //============================================================
    public void ClickOk()
    {
        if ( !string.IsNullOrEmpty( m_Input_DeckName.text ) ){

            // A true return keeps the popup open with only a sound, and Update closes it once the
            // reply arrives; a false return closes it at once.
            bool ret = AppManager.UserData.SendDeckName(m_DeckNo, m_Input_DeckName.text);
			if(ret){
				AppManager.Audio.PlaySE(eResSE.SE_OK);
			}else{
				AnimClose(eResSE.SE_OK);
			}
		}
    }


}
