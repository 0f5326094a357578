/*
 * Runs a birth-date popup through four panels in a fixed order: age notice, year and month input,
 * confirmation, and completion. ClickOk advances one panel per press. The confirmation step sends
 * the chosen year and month, as the first day of that month, to the server through
 * SERVER_TASK_SET_AGE. Setup must be called first to fill the year dropdown. Update polls both
 * dropdowns every frame and scrolls each list once, when it opens, toward the selected option.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Login_AgeCheck : MonoBehaviour
{
	[SerializeField] private GameObject m_AgeCheck;
	[SerializeField] private GameObject m_InputDate;
	[SerializeField] private GameObject m_CheckDate;
	[SerializeField] private GameObject m_AgeCheckComplete;

	[SerializeField] private GameObject m_DropDown_Year;
	[SerializeField] private GameObject m_DropDown_Month;

	[SerializeField] private GameObject m_Text_Year;
	[SerializeField] private GameObject m_Text_Month;

	[SerializeField] private GameObject m_TextAgeCheck01;

	private Login_RegistPopup       m_Parent;

	/// <summary>
	/// Set once the open year list has been scrolled, and cleared when the list closes, so each new
	/// opening scrolls again instead of fighting the user's own scrolling.
	/// </summary>
	private bool m_IsDropDownYearOpen = false;		//初期表示時の対応
	private bool m_IsDropDownMonthOpen = false;

	private const int   cStartYear = 1900;
	private const int   cDefaultYear = 1999;
	private const int   cMaxMonth = 12;
	/// <summary>
	/// This value is subtracted from the year option count and is the divisor for the month list
	/// when computing the scroll position.
	/// </summary>
	private const int	cViewDropDown = 6;

	private SERVER_TASK_SET_AGE	m_Task;

	private void Start()
    {
	}

    private void Update()
    {
		UpdateDropDownYear();
		UpdateDropDownMonth();
	}

	private void UpdateDropDownYear()
	{
		Dropdown month = m_DropDown_Year.GetComponent<Dropdown>();
		// Unity's Dropdown only has a child named "Dropdown List" while it is expanded, so a
		// missing child means the list is closed.
		Transform scroll_area = month.transform.Find("Dropdown List");

		//ドロップダウンリストが展開オープン待ち
		if (scroll_area != null)
		{
			if (m_IsDropDownYearOpen == true)
			{
				return;
			}
		}
		else
		{
			m_IsDropDownYearOpen = false;
			return;
		}

		//ドロップダウンを選択時点に強制再取得
		System.DateTime now = AppDateTime.GetNow();//現在の日時情報を取得

		// Worked example: if now.Year - 1900 is 125, total is 125 - 6 + 1 = 120. Selected index 99
		// gives per 0.825, so the position is 0.175, near the bottom, since 1 is the top.
		int total = now.Year - (cStartYear) - cViewDropDown + 1  ;
		float per = (float)month.value / (float)total;

		// Indexes beyond total would scroll past the bottom, so per is capped at 1.
		if (per > 1)
			per = 1;

		scroll_area.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f - per;

		m_IsDropDownYearOpen = true;
	}

	private void UpdateDropDownMonth()
	{
		Dropdown month = m_DropDown_Month.GetComponent<Dropdown>();
		Transform scroll_area = month.transform.Find("Dropdown List");

		//ドロップダウンリストが展開オープン待ち
		if (scroll_area != null)
		{
			if(m_IsDropDownMonthOpen == true)
            {
				return;
            }
		}
        else
        {
			m_IsDropDownMonthOpen = false;
			return;
		}

		//ドロップダウンを選択時点に強制再取得
		System.DateTime now = AppDateTime.GetNow();//現在の日取得

		// The month index is divided by a fixed 6: index 3 gives per 0.5 and position 0.5, and any
		// index above 6 is capped at the bottom.
		float total = cViewDropDown;
		float per = (float)month.value / total;

		if (per > 1)
			per = 1;


		scroll_area.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f - per;

		m_IsDropDownMonthOpen = true;
	}

	public void Setup(Login_RegistPopup parent)
    {
		m_Parent = parent;

		//ドロップダウンに月を指定する
		System.DateTime now = AppDateTime.GetNow();//現在の日時情報を取得

		Dropdown dropdown_year = m_DropDown_Year.GetComponent<Dropdown>();
		dropdown_year.ClearOptions();
		List<string> months = new List<string>();
		for (int i = cStartYear; i <= now.Year; i++)
		{
			months.Add(i.ToString());
		}

		dropdown_year.AddOptions(months);
		// Option index is year minus 1900 because options start at 1900, so this preselects 1999
		// at index 99.
		dropdown_year.value = cDefaultYear - cStartYear;
	}

	public void ClickOk()
    {
		// Panels are checked in this order and only the first active one advances. If none of the
		// three is active, Complete runs.
		if (m_AgeCheck.GetActive())
        {
			AppManager.Audio.PlaySE(eResSE.SE_OK);
			SetupInputDate();
			return;
        }

		if (m_InputDate.GetActive())
        {
			AppManager.Audio.PlaySE(eResSE.SE_OK);
			SetupCheckDate();
			return;
        }

		if (m_CheckDate.GetActive())
		{
			AppManager.Audio.PlaySE(eResSE.SE_OK);
			SetupAgeCheckComplete();
			return;
		}
		Complete();
	}

	//戻る
	public void ClickBack()
    {
        AppManager.Audio.PlaySE(eResSE.SE_CANCEL);

        // The cancel sound always plays, but only the confirmation panel reacts, by going back to
        // the input panel.
        if (m_CheckDate.GetActive())
        {
			m_InputDate.SetActive(true);
			m_CheckDate.SetActive(false);
		}
    }

	//確認画面を開く
	private void SetupInputDate()
    {
		m_AgeCheck.SetActive(false);
		m_InputDate.SetActive(true);
    }

	private void SetupCheckDate()
    {
		m_InputDate.SetActive(false);
		m_CheckDate.SetActive(true);
		//テキスト内容を取得する
		int year = cStartYear + m_DropDown_Year.GetComponent<Dropdown>().value;
		m_Text_Year.GetComponent<Text>().text = year.ToString();

		int month = 1 + m_DropDown_Month.GetComponent<Dropdown>().value;
		m_Text_Month.GetComponent<Text>().text = month.ToString();

		bool nonCheck = false;

        //アメリカ OK 以外は13歳にする
        foreach (AppConfig.sShopAgeLimit limit in AppConfig.SHOP_AGE_LIMIT)
        {
			DateTime now = AppDateTime.GetNow();

			int ageDif = now.Year - year;

			if(!limit.isAmerica)
            {
				if(ageDif == limit.age)
                {
					if(month <= now.Month)
                    {
						continue;
                    }
					nonCheck = true;
					break;
				}
				else if(ageDif < limit.age)
                {
					nonCheck = true;
					break;
                }
			}
		}

		m_TextAgeCheck01.SetActive(nonCheck);
	}

	private void SetupAgeCheckComplete()
    {
		// The date is rebuilt from the confirmation texts, so it matches what was shown, with the
		// day always 1: year 1999 and month 4 give "1999-04-01".
		string dateStr = string.Format("{0:0000}-{1:00}-{2:00}",
										int.Parse(m_Text_Year.GetComponent<Text>().text),
										int.Parse(m_Text_Month.GetComponent<Text>().text),
										1);

		// RequestData sets the mode and date parameters before sending.
		m_Task = new SERVER_TASK_SET_AGE();
		m_Task.RequestData(dateStr);

		m_CheckDate.SetActive(false);
		m_AgeCheckComplete.SetActive(true);

	}

	private void Complete()
    {
	}

}
