/*
 * Plays a short stat-increase animation in steps tracked by m_Step. Setup writes the difference
 * into this object's Text and hides it. Update then counts the target label from the start value
 * to the end value over TIME seconds and reveals the difference text. It finally slides that text
 * up 30 units over another TIME seconds and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_StepupUnitStatusDemo : MonoBehaviour {
	int			m_Step = 0;
	float		m_StartTime;
	GameObject	m_ValueObject;
	string		m_UpFormat;
	bool		m_Cast_Int;
	float		m_Value_From;
	float		m_Value_To;

	private const float TIME = 1f;

	public void Setup( GameObject valueObject, string pushFromat, string upFromat, bool cast_int, float from, float to ) {
		m_Cast_Int = cast_int;
		m_ValueObject = valueObject;
		m_UpFormat = upFromat;
		m_Value_From = from;
		m_Value_To = to;
		float delta = m_Value_To - m_Value_From;
		if( m_Cast_Int ) {
			GetComponent<Text>().text = string.Format( pushFromat, (int)delta );
		} else {
			GetComponent<Text>().text = string.Format( pushFromat, delta );
		}
		GetComponent<Text>().enabled = false;
	}

	void Update() {
		switch( m_Step ) {
		case 0:
			m_StartTime = Time.time;
			m_Step++;
			// Falls through so the first frame already shows the start value instead of waiting a
			// frame.
			goto case 1;

		case 1:
			float val = m_Value_To;
			float rate = ( Time.time - m_StartTime ) / TIME;
			if( rate < 1f ) {
				// Example: from 100 to 150, at 0.4 seconds the label shows 120.
				val = m_Value_From + ( ( m_Value_To-m_Value_From ) * rate );
			} else {
				// The start time restarts here so the slide in step 2 is timed from this frame.
				m_StartTime = Time.time;
				m_Step++;
				GetComponent<Text>().enabled = true;
			}
			if( m_Cast_Int ) {
				m_ValueObject.GetComponent<Text>().text = string.Format( m_UpFormat, (int)val );
			} else {
				m_ValueObject.GetComponent<Text>().text = string.Format( m_UpFormat, val );
			}
			break;

		case 2:
			Vector3 from = Vector3.zero;
			Vector3 to = new Vector3( 0, 30, 0 );

			Vector3 position = to;
			rate = ( Time.time - m_StartTime ) / TIME;
			if( rate < 1f ) {
				position = from + ( ( to-from ) * rate );
			} else {
				enabled = false;
				m_Step++;
			}
			gameObject.transform.localPosition = position;
			break;
		}
	}
}
