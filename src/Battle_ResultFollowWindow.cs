/*
 * Lists candidate profiles as rows stacked 130 units apart and grows the window by 130 for each
 * extra row. It shows the starting count plus the checked rows against a maximum, coloured by
 * state. On OK it sends a friend request for each checked profile with a positive user ID, then
 * closes through the base fade-out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Battle_ResultFollowWindow : Battle_ResultBaseWindow
{
	private List<Battle_ResultFollowContent> m_ContentList = new List<Battle_ResultFollowContent>();

	private int m_profile_num;

	private int m_profile_max;

	[SerializeField]
	private Text m_Text;

	[SerializeField]
	private RectTransform m_WindowRect;

	[SerializeField]
	private GameObject m_Template;

	[SerializeField]
	private GameObject m_ListNode;

	public void Setup(int profile_num, int profile_max, List<T_USER_PROFILE> _profileList)
	{
		Vector2 sizeDelta = this.m_WindowRect.sizeDelta;
		foreach (T_USER_PROFILE current in _profileList)
		{
			GameObject obj = Util.CreateInstance(this.m_Template);
			Battle_ResultFollowContent component = obj.GetComponent<Battle_ResultFollowContent>();
			component.Setup(this, current);
			Util.SetParentAndLayer(component.gameObject, this.m_ListNode);
			// Each row sits 130 units below the previous one; the third row is at y = -260.
			component.transform.localPosition = new Vector3(0f, (float)(-130 * this.m_ContentList.Count), 0f);
			component.gameObject.SetActive(true);
			this.m_ContentList.Add(component);
		}
		this.m_Template.SetActive(false);
		if (this.m_ContentList.Count > 1)
		{
			// The base window height fits one row, so three rows add 260.
			sizeDelta.y += (float)(130 * (this.m_ContentList.Count - 1));
			this.m_WindowRect.sizeDelta = sizeDelta;
		}
		this.m_profile_num = profile_num;
		this.m_profile_max = profile_max;
		this.SetNumMax(this.m_profile_num, this.m_profile_max);
	}

	/// <summary>
	/// A count equal to the starting number (nothing checked) shows white. A count above the
	/// maximum shows red and disables OK, and anything else shows green. With a start of 3 and a
	/// maximum of 5, a count of 4 is green and 6 is red.
	/// </summary>
	public void SetNumMax(int profile_num, int profile_max)
	{
		if (profile_num == this.m_profile_num)
		{
			this.m_Text.text = string.Format("<color=#FFF>{0:D}</color>/{1:D}", profile_num, profile_max);
			this.SetOkBtn_Raycast(true);
		}
		else if (profile_num > profile_max)
		{
			this.SetOkBtn_Raycast(false);
			this.m_Text.text = string.Format("<color=#F00>{0:D}</color>/{1:D}", profile_num, profile_max);
		}
		else
		{
			this.m_Text.text = string.Format("<color=#0F0>{0:D}</color>/{1:D}", profile_num, profile_max);
			this.SetOkBtn_Raycast(true);
		}
	}

	public void CalcNumMaxCheck()
	{
		int num = this.m_profile_num;
		foreach (Battle_ResultFollowContent current in this.m_ContentList)
		{
			if (current.IsCheck())
			{
				num++;
			}
		}
		this.SetNumMax(num, this.m_profile_max);
	}

	/// <summary>
	/// True once the starting count plus checked rows reaches the maximum; for example, 3 plus 2
	/// checked against a maximum of 5.
	/// </summary>
	public bool IsNmMaxCheck()
	{
		int num = this.m_profile_num;
		foreach (Battle_ResultFollowContent current in this.m_ContentList)
		{
			if (current.IsCheck())
			{
				num++;
			}
		}
		return num >= this.m_profile_max;
	}

	public void ClickOk()
	{
		AppManager.Audio.PlaySE(eResSE.SE_OK);
		foreach (Battle_ResultFollowContent current in this.m_ContentList)
		{
			if (current.IsCheck())
			{
				// Profiles without a positive user ID are skipped.
				if (current.GetProfile().m_UserID > 0)
				{
					SERVER_TASK_FRIEND_CTRL sERVER_TASK_FRIEND_CTRL = new SERVER_TASK_FRIEND_CTRL();
					sERVER_TASK_FRIEND_CTRL.RequestPush(current.GetProfile().m_UserID);
				}
			}
		}
		this.ClickClose();
	}
}
