/*
 * Runs a four-step age check before a purchase: an intro panel (m_AgeCheck), a birth year and
 * month entry (m_InputDate), a confirmation panel (m_CheckDate) and a completion panel
 * (m_AgeCheckComplete). Each ClickOk call moves one step forward. Setup must run first, because it
 * fills the year list that later steps read as an offset from 1900. Update watches whether either
 * dropdown list is open and scrolls it once per opening so the selected entry is visible. The
 * confirmation step compares the chosen date with the non-American entries in
 * AppConfig.SHOP_AGE_LIMIT. The completion step sends the birthday to the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 購入窓
/// </summary>
public class Menu_ShopAgeCheckWindow : Menu_PopupWindowBase
{
	#region members
	[SerializeField]
	private GameObject m_AgeCheck;
	[SerializeField]
	private GameObject m_InputDate;
	[SerializeField]
	private GameObject m_CheckDate;
	[SerializeField]
	private GameObject m_TextAgeCheck01;
	[SerializeField]
	private GameObject m_AgeCheckComplete;
	[SerializeField]
	private GameObject m_DropDown_Year;	// 西暦ドロップダウン
	[SerializeField]
	private GameObject m_DropDown_Month;	// 月ドロップダウン
	[SerializeField]
	private GameObject m_Text_Year;
	[SerializeField]
	private GameObject m_Text_Month;

	private Menu_ShopPopup m_Parent;
	/// <summary>
	/// Set once the year list has been scrolled for the current opening, and cleared when the list
	/// is gone, so the next opening scrolls again.
	/// </summary>
	private bool m_IsDropDownYearOpen;	// 西暦ドロップダウンが開いているかどうか
	private bool m_IsDropDownMonthOpen;	// 月ドロップダウンが開いているかどうか
	private const int cStartYear = 1900;	// ドロップダウンの年表示の始まりの年
	private const int cDefaultYear = 1999;	// ドロップダウンでのデフォルトの年表示
	private const int cMaxMonth = 12;		// 月最大値固定
	private const int cViewDropDown = 6;		// ドロップダウンリスト表示数

	SERVER_TASK_SET_AGE_CHECK m_Task;
	#endregion

	#region function
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		// ドロップダウンのリストを開いた時にデフォルト値変更
		UpdateDropDownYear();
		UpdateDropDownMonth();
	}

	// ドロップダウンが開いている時のデフォルト表示を変更する年
	private void UpdateDropDownYear()
	{
		// 年
		var dropdown = m_DropDown_Year.GetComponent<Dropdown>();
		// The "Dropdown List" child is only found while the list is expanded, so a null result
		// means the list is closed.
		var list = dropdown.transform.Find("Dropdown List");
		if (list != null)
		{
			// 初回のみデフォルトでスクロールしたい座標(今日のエリア)へスクロールする
			if(!m_IsDropDownYearOpen)
			{
				// 現在のデフォルト誕生日座標を取得
				DateTime date = AppDateTime.GetNow();
				// The divisor is the option count minus the six visible rows, which is the index
				// of the last full page. For example, with 125 options and the default index 99,
				// the fraction is 99/119 ≈ 0.83. The list is then set to 1 − 0.83, because a
				// normalized position of 1 is the top.
				float skip_pos = ((float)dropdown.value / ((date.Year - cStartYear - cViewDropDown + 1)));
				// 指定した高さを超えないように調整する
				if(skip_pos > 1.0f) { skip_pos = 1.0f; }
				list.GetComponent<ScrollRect>().verticalNormalizedPosition = 1 - skip_pos;

				m_IsDropDownYearOpen = true;
			}
		}
		else
		{
			m_IsDropDownYearOpen = false;
		}
	}
	
	// ドロップダウンが開いている時のデフォルト表示を変更する月
	private void UpdateDropDownMonth()
	{
		// 月
		var dropdown = m_DropDown_Month.GetComponent<Dropdown>();
		var list = dropdown.transform.Find("Dropdown List");
		if (list != null)
		{
			// 初回のみデフォルトでスクロールしたい座標(今日のエリア)へスクロールする
			if (!m_IsDropDownMonthOpen)
			{
				// 現在のデフォルト誕生日座標を取得
				DateTime date = AppDateTime.GetNow();
				// There are 12 months with 6 visible rows, so this uses the same "count minus
				// visible" divisor as the year list. For example, December (index 11) gives 11/6,
				// which is clamped to 1 and scrolls to the bottom.
				float skip_pos = ((float)dropdown.value / (cViewDropDown));
				// 指定した高さを超えないように調整する
				if (skip_pos > 1.0f) { skip_pos = 1.0f; }
				list.GetComponent<ScrollRect>().verticalNormalizedPosition = 1 - skip_pos;

				m_IsDropDownMonthOpen = true;
			}
		}
		else
		{
			m_IsDropDownMonthOpen = false;
		}
	}

	/// <summary>
	/// Rebuilds the year options from 1900 through the current year inclusive, then preselects 1999
	/// (index 99).
	/// </summary>
	public void Setup(Menu_ShopPopup parent)
	{
		m_Parent = parent;

		// 生年月日入力のドロップダウンの年を設定する
		DateTime date = AppDateTime.GetNow();
		var dropdown = m_DropDown_Year.GetComponent<Dropdown>();
		dropdown.ClearOptions();
		List<string> list = new List<string>();
		for (int i = cStartYear; i <= date.Year; ++i)
		{
			list.Add(i.ToString());
		}
		dropdown.AddOptions(list);

		// 生年月日入力ドロップダウンのデフォルトの表示を設定する
		dropdown.value = (cDefaultYear - cStartYear);
	}

	//　OKボタンを試してダイアログの流れを制御する
	public void ClickOk()
	{
		// １つ目のダイアログ表示中のもの
		if (m_AgeCheck.GetActive())
		{
			SetupInputDate();
			return;
		}
		if (m_InputDate.GetActive())
		{
			// 年齢チェック判定
			SetupCheckDate();
			return;
		}
		if (m_CheckDate.GetActive())
		{
			SetupAgeCheckComplete();
			return;
		}
		Complete();
	}
		
	//　Backボタンを試して年月日入力ドロップダウンの戻る処理
	public void ClickBack()
	{
		if( m_CheckDate.GetActive() )
		{
			m_InputDate.SetActive( true );
			m_CheckDate.SetActive( false );
		}
	}

	// 年齢制限　終了時の戻るボタン処理
	public void ClickReturn()
	{
		// 正常終了
		if (m_AgeCheckComplete.GetActive())
		{
			Complete();
			return;
		}
		// ダイアログを閉じる
		ClickClose();
	}

	//　年齢確認ダイアログ→誕生日入力ダイアログ
	private void SetupInputDate()
	{
		m_AgeCheck.SetActive( false );
		m_InputDate.SetActive( true );
	}

	//　年齢チケックを行って完了ポップアップのセットアップを行う
	private void SetupCheckDate()
	{
		m_InputDate.SetActive( false );
		m_CheckDate.SetActive( true );

		// ドロップダウンで入力したの値を取得して表示
		int year = cStartYear + m_DropDown_Year.GetComponent< Dropdown >().value;
		m_Text_Year.GetComponent<Text>().text = year.ToString();
		int month = 1 + m_DropDown_Month.GetComponent<Dropdown>().value;
		m_Text_Month.GetComponent<Text>().text = month.ToString();

		// 入力した誕生日がAppConfigに入力している年齢か判定
		// 国内
		bool isOk = false;
		foreach( AppConfig.sShopAgeLimit limit in AppConfig.SHOP_AGE_LIMIT )
		{
			// 制限年齢未満かの判定
			DateTime date = AppDateTime.GetNow();
			// The gap is a difference of calendar years. When it equals the limit, the user counts
			// as under age only if the birth month is later than the current month, so a birth
			// month equal to the current month counts as having reached the age.
			int ageGap = date.Year - year;
			// Entries flagged isAmerica are skipped. If no entry matches, isOk stays false.
			if ( limit.isAmerica == false )
			{
				if( ageGap == limit.age )
				{
					// AppConfigで持っている年と同じだと月チック
					if( month > date.Month )
					{
						// 年齢チケックOK
						isOk = true;
						break;
					}
				}
				else if( ageGap < limit.age )
				{
					// 年齢チケックOK
					isOk = true;
					break;
				}
			}
		}

		// 年齢チェックOK
		m_TextAgeCheck01.SetActive( isOk );
	}

	//　年齢確認完了のセットアップを行う
	private void SetupAgeCheckComplete()
	{
		// Reparses the texts shown on the confirmation panel and always uses day 1. For example,
		// 1999 and 3 give "1999-03-01".
		string birthday = string.Format("{0:0000}-{1:00}-{2:00}", int.Parse(m_Text_Year.GetComponent<Text>().text), int.Parse(m_Text_Month.GetComponent<Text>().text), 1);
		m_Task = new SERVER_TASK_SET_AGE_CHECK();
		m_Task.RequestData(birthday);

		// The panel switches as soon as the request is issued. Nothing in this class waits for the
		// server reply.
		m_CheckDate.SetActive(false);
		m_AgeCheckComplete.SetActive(true);
	}

	//　完了ボタン処理
	private void Complete()
	{
		ClickClose();
	}
	#endregion
}
