/*
 * Fades a CanvasGroup from transparent to opaque over 0.2 seconds after a staggered delay. The
 * component stays disabled until PlayFadeIn and disables itself again when the fade ends, so
 * IsFadeEnd can be polled.
 */
using UnityEngine;
using UnityEngine.UI;

// CanvasGroupにアタッチしてください。
[RequireComponent( typeof( CanvasGroup ) )]
public class PresetAnimCanvasGroup : MonoBehaviour
{
	const float c_delayTime = 0.05f;
	const float c_AnimTime = 0.2f;
	enum eState
	{
		NONE,
		FADE_IN,
		SCALE
	};
	
	eState				m_State = eState.NONE;
	
	float				m_StartTime = 0.0f;

	// コルーチンでフェード終了処理を行う際に使用します
	public bool IsFadeEnd()
	{
		return ( m_State == eState.NONE );
	}
		
	void Awake()
	{
		// 無効
		this.enabled = false;
	}
	
	public void PlayFadeIn( float index )
	{
		this.enabled = true;
	
		// Each index step delays the start by 0.05 s: index 2 begins at 0.1 s and is opaque at 0.3
		// s.
		m_StartTime = Time.time + index * c_delayTime;
		
		GetComponent<CanvasGroup>().alpha = 0.0f;
        
		m_State = eState.FADE_IN;
	}
	
	void Update()
	{
		eState state = m_State;
		if ( state == eState.FADE_IN )
		{
			float time = (Time.time - m_StartTime) / c_AnimTime;
			if ( time < 0 ) time = 0;
			
			if ( time < 1.0f )
			{
				GetComponent<CanvasGroup>().alpha = time;
			}
			else
			{
				GetComponent<CanvasGroup>().alpha = 1.0f;
				
				// 無効
				this.enabled = false;
				
				m_State = eState.NONE;
			}
		}
	}
}
