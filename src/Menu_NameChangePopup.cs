/*
 * Popup for changing the player's display name. Start fills the input with the current name and
 * resets the user data's last-task state. ClickOk sends the new name. Update enables or disables
 * the OK button from the input text and waits for the send to succeed. On success the popup closes
 * and the profile and menu info are refreshed; if an NG word code comes back, an error message is
 * shown and the popup stays open.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_NameChangePopup : Menu_PopupWindowBase 
{

	[SerializeField] InputField m_Input_NikeName;
	[SerializeField] GameObject m_Button_OK;

	/// <summary>
	/// Set by Setup when a profile window opened this popup; it is refreshed after a successful
	/// change.
	/// </summary>
	Menu_Profile_UserWindow m_ProfileUser;

	/// <summary>
	/// True while a name change has been sent and its result has not yet been handled.
	/// </summary>
	bool m_ChangeName;

	public void Setup(Menu_Profile_UserWindow profileUser)
	{
		m_ProfileUser = profileUser;
	}

	void Start()
	{
		m_Input_NikeName.transform.Find("Placeholder").GetComponent<Text>().text = AppManager.GameData.PlayerName;
		m_Input_NikeName.text = AppManager.GameData.PlayerName;


		// Resets the last task so an earlier task's result is not taken as this change's result.
		AppManager.UserData.LastTask_Reset();
	}

	void Update()
	{
		// ボタンの制御
		if( !string.IsNullOrEmpty(m_Input_NikeName.text) )
		{
			// The OK button works only when the input is not empty; otherwise it is greyed to half
			// brightness and ignores taps.
			m_Button_OK.GetComponent<Image>().raycastTarget = true;
			m_Button_OK.GetComponent<Image>().color = new Color( 1.0f , 1.0f , 1.0f );
			m_Button_OK.GetComponent<PresetAnimButton>().enabled = true;
		}
		else
		{
			m_Button_OK.GetComponent<Image>().raycastTarget = false;
			m_Button_OK.GetComponent<Image>().color = new Color( 0.5f , 0.5f , 0.5f );
			m_Button_OK.GetComponent<PresetAnimButton>().enabled = false;
		}

		if( m_ChangeName && AppManager.UserData.IsLastTask_StateOK() )
		{
			// 変更実行中
			m_ChangeName = true;

			// A code of 0 means the name was accepted.
			if( AppManager.UserData.m_NGWordCode == 0)
			{
				// チュートリアルなどによるシーン移行がなければ、以下
				AnimClose( eResSE.SE_NUM );

				// ユーザー名変更ポップアップをトリガーとして作った際に、機能した。
				if(m_ProfileUser != null)
				{
					m_ProfileUser.Reflash();
				}

				if (Scene_MenuCube.IsInstance ())
					Scene_MenuCube.Instance.UpdateUserInfo();
			}
			else
			{
				// Clearing the flag lets the player edit the name and send it again.
				m_ChangeName = false;

				string str = M_MESSAGE_MULTI_DICT.GetText("mesWindow_NGword_01");

				SingletonMonoBehaviour<AppManager>.Instance.ErrorMessage( 
					Menu_MessagePopup.eMode.OK_TAP, 
					str,
					eRecoveryMode.NONE
				);
			}

			// Resets the finished task so Update does not handle the same result twice.
			AppManager.UserData.LastTask_Reset();
		}
	}


	public void ClickOk()
	{
		if( !string.IsNullOrEmpty(m_Input_NikeName.text) )
		{
			if( !m_ChangeName )
			{
				// If SendDisplayName returns false, the popup just closes with the OK sound and
				// waits for no result.
				if( AppManager.UserData.SendDisplayName( m_Input_NikeName.text ) )
				{
					// 名前変更
					m_ChangeName = true;

					AppManager.Audio.PlaySE( eResSE.SE_OK );
				}
				else
				{
					AnimClose( eResSE.SE_OK );
				}
			}
		}
	}

}
