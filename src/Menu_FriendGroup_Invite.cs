/*
 * Fills the friend invite tab. The banner shows image 0 for Japanese and image 1 for any other
 * language, and the label shows the user's invite count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_FriendGroup_Invite : Menu_FriendGroup_Base
{
	/////////////////////////////////////////////////////////////////
	// SerializeField.
	/////////////////////////////////////////////////////////////////
	[SerializeField]
	MessageLabel		m_InviteCount;	// 招待数

	[SerializeField]
	Image_Change		m_Banner;		// フレンド招待バナー
	/////////////////////////////////////////////////////////////////
	// Private Member.
	/////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////
	// メソッド.
	/////////////////////////////////////////////////////////////////
	//初期化
	public override void Setup()
	{
		// 言語種別からバナー表示を切り替え
		if (Language.Japanese == SingletonMonoBehaviour<AppManager>.Instance.Language)
		{
			m_Banner.ChangeIndex(0);
		}
		else
		{
			m_Banner.ChangeIndex(1);
		}

		// 招待数を記載
		m_InviteCount.SetLabelValue(AppManager.UserData.m_InviteCount);
	}
	/////////////////////////////////////////////////////////////////
}
