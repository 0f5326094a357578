/*
 * Popup showing the signed-in user's code, name and inquiry ID, each after a localized label.
 * Setup fills the texts and hides the popup, and Open shows it and restarts its animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_Profile_UserPopInquiry : MonoBehaviour
{

	//  ウィンドウ
	[SerializeField] private PresetAnimWindow	m_PresetAnimWindow;
	//  ユーザーコード
	[SerializeField] private Text				m_UserCode;
	//  ユーザー名
	[SerializeField] private Text				m_UserName;
	//  問い合わせ番号
	[SerializeField] private Text				m_InquiryCode;

	public void Setup()
	{
		gameObject.SetActive(false);
		// Reads the global signed-in user, not the profile on screen.
		m_UserCode.text = M_MESSAGE_MULTI_DICT.GetText("mesPlayer_01_UserID") + AppManager.UserData.m_UserCode;
		m_UserName.text = M_MESSAGE_MULTI_DICT.GetText("mesPlayer_01_UserName") + AppManager.UserData.m_T_USER_PROFILE.m_DisplayName;
		m_InquiryCode.text = M_MESSAGE_MULTI_DICT.GetText("mesPlayer_06_InquiryCode") + AppManager.UserData.m_InquiryID;
	}
	/// <summary>
	///	開く
	/// </summary>
	public void Open()
	{
		gameObject.SetActive(true);
		m_PresetAnimWindow.SetRoot(gameObject);
		// The root is set before ReStart so the animation drives this popup.
		m_PresetAnimWindow.ReStart();
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Click_Close()
	{
		m_PresetAnimWindow.ActiveClose(eResSE.SE_WIN_CLOSE);
	}
}
