/*
 * Enlarges a UI element while it is pressed and restores its size on release, tracking press state
 * for callers. Start hooks pointer down, up and exit through an EventTrigger. A press records the
 * current scale and time, and Update eases the scale toward 1.1 times that size. A release or exit
 * puts the recorded scale back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;

public class PresetAnimButton : MonoBehaviour
{
	// ボタン自身がアニメする
	// PresetAnimWindowはペアレントであるウィンドウがタテアニメするときに使用する。

	bool m_Down = false;
	float m_Scale = 1.0f;
	float m_ScaleTarget = 1.1f;
	float m_ScaleSpeed = 0.5f;
	float m_DownTime = 0.0f;
	Vector3 m_DefScale;

	public bool IsDown()
	{
		return m_Down;
	}
	
	public float GetDownTime()
	{
		return m_DownTime;
	}
	
	/// <summary>
	/// True once the press has lasted over 0.15 seconds; a press released sooner never reports
	/// pick-up.
	/// </summary>
	public bool IsPickUp()
	{
		if ( !IsDown() )
		{
			return false;
		}
		
		float time = Time.time - GetDownTime();
		if ( time > 0.15f ){
			return true;
		}
		
		return false;
	}
	
	void Start()
	{
        EventTrigger et = gameObject.GetComponent<EventTrigger>();
        if( et == null )
		{
            et = gameObject.AddComponent<EventTrigger>();
        }
		
        if( et.triggers == null )
		{
            et.triggers = new List<EventTrigger.Entry>();
        }

		EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener( (x) => OnMouseDown() );
        et.triggers.Add( entry );
        
		entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener( (x) => OnMouseUp() );
        et.triggers.Add( entry );
        
		entry = new EventTrigger.Entry();
        // Leaving the element counts as a release, so dragging off it restores the size.
        entry.eventID = EventTriggerType.PointerExit;
        entry.callback.AddListener( (x) => OnMouseUp() );
        et.triggers.Add( entry );
	}
	
	void Update()
	{
		if ( m_Down )
		{
			// Closes half the remaining gap each frame: 1.0, 1.05, 1.075 and so on toward 1.1.
			m_Scale += ( ( m_ScaleTarget - m_Scale ) * m_ScaleSpeed);
			Vector3 scale = m_DefScale * m_Scale;
			transform.localScale = scale;
		}
	}
	
	void OnMouseDown()
	{
		// The guard keeps a repeated press from recording an already enlarged scale as the
		// default.
		if ( !m_Down )
		{
			m_Down = true;
			
			m_DefScale = this.transform.localScale;
			m_Scale = 1.0f;
			m_DownTime = Time.time;
		}
	}
	
	void OnMouseUp()
	{
		if ( m_Down ){
			m_Down = false;
			
			this.transform.localScale = m_DefScale;
		}
	}
	
	public void ReleaseMouse()
	{
		OnMouseUp();
	}
}
