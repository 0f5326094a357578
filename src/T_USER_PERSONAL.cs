using UnityEngine;
using System;

//--------------------------------------------------.
// ユーザー個人情報.
//--------------------------------------------------.
[System.Serializable]
public class T_USER_PERSONAL 
{
	// ユーザーID.
	public int		m_UserID        = 0;
	// 生年月日
	public string	m_Birthday 		= "0001-01-01";
	// 累計課金額.
	public int		m_TotalPayment  = 0;
	// 月間累計課金額.
	public int		m_MonthlyPayment= 0;
	// 週間累計課金額.
	public int		m_WeeklyPayment = 0;
	// 最終購入日.
	public string	m_UpdateDatetime= "";
}
