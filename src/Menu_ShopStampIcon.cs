/*
 * Shows a looping stamp pop-up driven by a time-based state machine. StartStamp picks a random
 * stamp animation and enters OPEN. Update then waits, scales the icon up from zero, holds it, and
 * scales it back down. Finally it hides the icon for a random pause before starting again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Menu_ShopStampIcon : MonoBehaviour
{
	private enum eState {
		OPEN,
		IN,
		WAIT,
		CLOSE,
		HIDE,
	};

	private eState	m_State;
	private float	m_StartTime;
	/// <summary>
	/// Durations in seconds, indexed by eState for OPEN, IN, WAIT and CLOSE; HIDE has no entry and
	/// does not read this array.
	/// </summary>
	private float[]	m_TimeSchedule = {
		0.1f,
		0.2f,
		3.0f,
		0.2f,
	};

	//スプライトアニメーション
	[SerializeField] private Sprites_Anim  m_SpriteAnime = null;

	public void StartStamp()
	{
		this.gameObject.SetActive( true );
		// The integer Random.Range excludes its upper bound, so the stamp number is 1 to 4.
		int	no	= UnityEngine.Random.Range( 1, 5 );
		this.SetStamp( no );
		ChangeState( eState.OPEN );
	}

	private void SetStamp( int stamp_no )
	{
		transform.localScale = Vector3.zero;
		m_SpriteAnime.enabled = true;
		m_SpriteAnime.SetSprites( AppManager.Resource.LoadStampAnims( stamp_no ) );
	}

	private void ChangeState(eState state)
	{
		m_State = state;
		m_StartTime = Time.time;
	}

	void Update()
	{
		switch( m_State ){
			case eState.OPEN:
				//かわいく表示する
				if (Time.time-m_StartTime > m_TimeSchedule[(int)m_State]) {
					ChangeState(eState.IN);
				}
				break;
			case eState.IN:
				Vector3	scale	= transform.localScale;
				float delta = Time.time-m_StartTime;
				if (delta < m_TimeSchedule[(int)m_State]) {
					// Example: 0.1 s into IN, delta/0.2 is 0.5, so the icon is drawn at half
					// scale.
					scale.x		= Mathf.Lerp( 0, 1.0f, delta/m_TimeSchedule[(int)m_State] );
					scale.y		= scale.x;
				} else {
					scale.x		= 1;
					scale.y		= 1;
					ChangeState(eState.WAIT);
				}
				transform.localScale	= scale;
				break;
			case eState.WAIT:
				if (Time.time-m_StartTime >= m_TimeSchedule[(int)m_State]) {
					ChangeState(eState.CLOSE);
				}
				break;
			case eState.CLOSE:
				Vector3	scale2	= transform.localScale;
				float delta2 = Time.time-m_StartTime;
				if (delta2 < m_TimeSchedule[(int)m_State]) {
					scale2.x	= Mathf.Lerp( 1.0f, 0, delta2/m_TimeSchedule[(int)m_State] );
					scale2.y	= scale2.x;
					transform.localScale	= scale2;
				} else {
					transform.localScale	= Vector3.zero;
					m_SpriteAnime.enabled = false;
					ChangeState(eState.HIDE);
					// From here on, m_StartTime holds a countdown of 10 to 14 whole seconds rather
					// than a start time; HIDE subtracts deltaTime from it until it reaches zero.
					m_StartTime = UnityEngine.Random.Range( 10, 15 );
				}
				break;
			case eState.HIDE:
				m_StartTime -= Time.deltaTime;
				if (m_StartTime<=0) {
					this.StartStamp();
				}
				break;
		}
	}
}
