/*
 * Animates the attached UI element through three timed phases, appear, hold and vanish, whose
 * durations come from m_TimeSchedule. It either fades the Image alpha or slides the transform from
 * 10 units out, through the origin, to 10 units on the other side. The state returns to NONE when
 * the phases end, and IsEndState reports that.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleImage_Script : MonoBehaviour {
	private float[]	m_TimeSchedule = new float[] { 0.5f, 1.0f, 0.5f };	// 表示、保持、消滅

	public enum eState{
		NONE,			// 何もしていない
		FADE_IN,		//　一瞬表示、消滅
		SLIDE_IN_U,
		SLIDE_IN_D,
		SLIDE_IN_L,
		SLIDE_IN_R,
	}

	private float	m_StartTime;
	private eState	m_state = eState.NONE;

	public void SetImage(string sprFile)
	{
		GetComponent<Image>().sprite = Resources.Load<Sprite>(sprFile);

		Vector2 imgsize;
		imgsize.x = GetComponent<Image>().sprite.texture.width;
		imgsize.y = GetComponent<Image>().sprite.texture.height;
		// Sizes the RectTransform at one hundredth of the texture's pixel size, so 256 by 128
		// pixels gives 2.56 by 1.28.
		GetComponent<RectTransform>().sizeDelta = imgsize * 0.01f;
	}

	public void SetMoveState(eState state)
	{
		m_state = state;
		m_StartTime = Time.time;
		// Calling Update at once applies the phase-start value in the same frame.
		Update();
	}

	public bool IsEndState()
	{
		if( m_state == eState.NONE )
		{
			return true;
		}
        return false;
	}

	public void SetTimeSchedule(int index, float time)
	{
		// Index 0, 1 or 2 selects the appear, hold or vanish duration; any other index throws.
		m_TimeSchedule[index]=time;
	}

	void Update () {
		switch( m_state )
		{
			case eState.FADE_IN:
				{
					float alpha = 1.0f;
					float _time = Time.time - m_StartTime;
					// With the default 0.5, 1.0, 0.5 schedule, at 1.75 seconds the fade-out is
					// halfway, giving alpha 0.5. During the hold, alpha keeps its initial 1.0.
					if( _time < m_TimeSchedule[0])				// 出現時間内
					{
						alpha = Mathf.Lerp( 0.0f, 1.0f, _time/m_TimeSchedule[0]);
					} else if(_time< m_TimeSchedule[0]+ m_TimeSchedule[1]){	// 保持中
					} else if( _time < m_TimeSchedule[0]+ m_TimeSchedule[1] +m_TimeSchedule[2] ){	// 消去中
						_time -= m_TimeSchedule[0]+ m_TimeSchedule[1];
						alpha = Mathf.Lerp( 1.0f, 0.0f, _time/m_TimeSchedule[2]);
					} else {
						alpha = 0.0f;
						m_state = eState.NONE;
					}

					Color col = GetComponent<Image>().color;
					col.a = alpha;
					GetComponent<Image>().color = col;			// 値の適応
				}
				break;
			case eState.SLIDE_IN_U:
			case eState.SLIDE_IN_D:
				{
                    float max = 10.0f;
					int udFlag = (m_state == eState.SLIDE_IN_U) ? 1: 0;	// +か-のどちらにずらすか。

					Vector3 pos = this.transform.position;
					float _time = Time.time - m_StartTime;
					pos.y = 0;
					if( _time < m_TimeSchedule[0])				// 出現時間内
					{
						pos.y = Mathf.SmoothStep( max, 0.0f, _time/m_TimeSchedule[0]);
					} else if(_time< m_TimeSchedule[0]+ m_TimeSchedule[1]){	// 保持中
					} else if( _time < m_TimeSchedule[0]+ m_TimeSchedule[1] +m_TimeSchedule[2] ){	// 消去中
						_time -= m_TimeSchedule[0]+ m_TimeSchedule[1];
						pos.y = Mathf.SmoothStep( 0.0f, -max, _time/m_TimeSchedule[2]);
					} else {
						pos.y = -max;
						m_state = eState.NONE;
					}
					// Before the sign flip the path runs from +10 through 0 to -10, so SLIDE_IN_D
					// enters from +10 and SLIDE_IN_U from -10. The other axes keep their current
					// world values.
					if( udFlag != 0 )
					{
						pos.y *= -1.0f;
					}
					this.transform.position = pos;			// 値の適応
				}
				break;
			case eState.SLIDE_IN_L:
			case eState.SLIDE_IN_R:
				{
					float max = 10.0f;
					int lrFlag = (m_state == eState.SLIDE_IN_L) ? 1: 0;	// +か-のどちらにずらすか。

					Vector3 pos = this.transform.position;
					float _time = Time.time - m_StartTime;
					pos.x = 0;
					if( _time < m_TimeSchedule[0])				// 出現時間内
					{
						pos.x = Mathf.SmoothStep( max, 0.0f, _time/m_TimeSchedule[0]);
					} else if(_time< m_TimeSchedule[0]+ m_TimeSchedule[1]){	// 保持中
					} else if( _time < m_TimeSchedule[0]+ m_TimeSchedule[1] +m_TimeSchedule[2] ){	// 消去中
						_time -= m_TimeSchedule[0]+ m_TimeSchedule[1];
						pos.x = Mathf.SmoothStep( 0.0f, -max, _time/m_TimeSchedule[2]);
					} else {
						pos.x = -max;
						m_state = eState.NONE;
					}
					// In the same way, SLIDE_IN_R enters from +10 on x and SLIDE_IN_L from -10.
					if( lrFlag != 0 )
					{
						pos.x *= -1.0f;
					}
					this.transform.position = pos;			// 値の適応
				}
				break;
		}
	}
}
