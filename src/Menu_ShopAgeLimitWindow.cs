/*
 * Shows a purchase-limit warning for age-restricted buyers and closes both itself and the owning
 * shop popup when dismissed.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 年齢制限購入窓
/// </summary>
public class Menu_ShopAgeLimitWindow : Menu_PopupWindowBase
{
	#region member
	[SerializeField]
	private GameObject m_TextAgeLimit;
	private Menu_ShopPopup m_Parent;
	#endregion

	#region function
	/// <summary>
	///　年齢制限による注意喚起メッセージの表示を行う
	///	指定されていない最大購入金額を指定しないと０ダイアログが表示される
	/// </summary>
	/// <param name="limit_payment">購入制限金額</param>
	public void Setup( int limit_payment, Menu_ShopPopup parent )
	{
		m_Parent = parent;

		// 指定された金額で購入ボタンを指定してなくて０ダイアログの場合はメッセージが違う
		if( limit_payment == 0 )
		{
			m_TextAgeLimit.GetComponent<Text>().text = M_MESSAGE_MULTI_DICT.GetText( "mesShop_AgeLimit_01" );
			return;
		}
		// 通常の年齢制限による注意喚起ダイアログ
		m_TextAgeLimit.GetComponent<Text>().text = string.Format(M_MESSAGE_MULTI_DICT.GetText("mesShop_AgeLimit_02"), limit_payment.ToString() );
	}

	/// OKボタン
	public void ClickOk()
	{
		// このダイアログを閉じる
		ClickClose();
	}

	/// Xボタン
	public override void ClickClose()
	{
		// The parent popup is closed before this window's own base close runs.
		m_Parent.ClickClose();

		base.ClickClose();
	}
	#endregion
}
