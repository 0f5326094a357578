/*
 * One selectable row of the follow window, showing a user's emblem and display name. Toggling it
 * flips its check flag and asks the owning window to recount. The window's limit check runs before
 * the flip, so once the limit is reached any toggle, including unchecking, is refused with a
 * cancel sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_ResultFollowContent : MonoBehaviour
{
	private Battle_ResultFollowWindow m_FollowWindow;

	private T_USER_PROFILE m_Profile;

	[SerializeField]
	private GameObject m_Emblem;

	[SerializeField]
	private Text m_Text_Name;

	[SerializeField]
	private Image m_Button;

	private bool m_Check;

	public bool IsCheck()
	{
		return this.m_Check;
	}

	public T_USER_PROFILE GetProfile()
	{
		return this.m_Profile;
	}

	public void Setup(Battle_ResultFollowWindow followWindow, T_USER_PROFILE profile)
	{
		this.m_FollowWindow = followWindow;
		this.m_Profile = profile;
		this.m_Emblem.GetComponent<Menu_EmblemContent>().Setup(this.m_Profile);
		this.m_Text_Name.text = this.m_Profile.m_DisplayName;
	}

	public void CheckSwitch()
	{
		if (!this.m_FollowWindow.IsNmMaxCheck())
		{
			this.m_Check = !this.m_Check;
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			// After a successful toggle, the row's button is disabled.
			Util.SetBtnEnable(this.m_Button.gameObject, false);
			this.m_FollowWindow.CalcNumMaxCheck();
		}
		else
		{
			AppManager.Audio.PlaySE(eResSE.SE_CANCEL);
		}
	}
}
