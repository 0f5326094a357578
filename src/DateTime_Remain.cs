/*
 * Shows the time remaining to a target date string in a Text, refreshing at most once per whole
 * second of game time. Once a refresh finds the span not negative, or the string is empty, further
 * refreshes stop until SetTargetDatetime is called again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Dateの日時情報と現在時間のDateを計算して残り時間を表す
/// </summary>
public class DateTime_Remain : MonoBehaviour
{
	[SerializeField] UnityEngine.UI.Text m_RemainText;
	[SerializeField] string m_Label;

	string m_TargetDatetime;
	int m_TimeIndex;
	bool m_TimeEnd;
	
	public bool SetTargetDatetime(string dateTime)
	{
		m_TargetDatetime = dateTime;

		m_TimeIndex = 0;
		m_TimeEnd = false;
		// The index resets to zero, so this call refreshes at once unless Time.time is still below
		// 1.
		Update();
		
		return m_TimeEnd;
	}

	void Update()
	{
		if(!m_TimeEnd)
		{
			// 切り捨てして秒単位にしておく
			int p = (int)Time.time;

			// 秒が変わっていたら更新
			if(m_TimeIndex != p)
			{
				m_TimeIndex = p;
				// Refreshing continues only if the span below turns out negative in total minutes.
				m_TimeEnd = true;// とりあえず処理が終わったからとめとく

				if (!string.IsNullOrEmpty(m_TargetDatetime))
				{
					TimeSpan span = AppDateTime.GetTimeSpan_FromString(m_TargetDatetime);

					if (span.TotalMinutes < 0)
					{
						m_TimeEnd = false;
					}

					if (m_RemainText != null)
					{
						m_RemainText.text = AppDateTime.GetRemainStringL(span);
					}
				}
			}
		}
	}
}
