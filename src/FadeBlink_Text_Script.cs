/*
 * Blinks a Text's alpha in a repeating three-second cycle: it fades in for 1 second, holds for 1
 * second and fades out for 1 second, timed from Awake.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 点滅
/// </summary>
public class FadeBlink_Text_Script : MonoBehaviour
{
	float m_startTime;
	float m_Time_fadeIn = 1.0f;
	float m_Time_fadeWait = 1.0f;
	float m_Time_fadeOut = 1.0f;
	
	void Awake()
	{
		m_startTime = Time.time;
		Update();
	}

	void Update()
	{
		// フェード
		float alpha = 1.0f;
		// Example: at 4.5 seconds the cycle position is 1.5, which falls in the hold phase, so
		// alpha is 1.
		float t = Mathf.Repeat(Time.time - m_startTime, m_Time_fadeIn + m_Time_fadeWait + m_Time_fadeOut);
		if(t < m_Time_fadeIn)
		{
			alpha = Mathf.Lerp(0.0f, 1.0f,  t / m_Time_fadeIn);
		}
		else if(t < m_Time_fadeIn + m_Time_fadeWait)
		{
			alpha = 1.0f;
		}
		else
		{
			t -= (m_Time_fadeIn + m_Time_fadeWait);

			alpha = Mathf.Lerp(1.0f, 0.0f, t / m_Time_fadeOut);
		}

		Color color = GetComponent<Text>().color;
		color.a = alpha;
		GetComponent<Text>().color = color;
	}
}
