/*
 * Cycles through a sprite array at a fixed interval, writing the current frame to a UI Image if
 * there is one, otherwise to a SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sprites_Anim : MonoBehaviour
{
	[SerializeField]
	private float	m_ChangeTime = 0.25f;

	private float	m_StartTime;
	
	[SerializeField]
	private Sprite[]	m_Sprites;

	public void SetSprites( Sprite[] sprites )
	{
		m_Sprites = sprites;
	}

	public void	SetChangeTime( float changeTime )
	{
		m_ChangeTime = changeTime;
	}

	// Use this for initialization
	void	Start ()
	{
			
	}
	
	// Update is called once per frame
	void	Update ()
	{
		if (m_Sprites == null) {
			return;
		}

		if (m_Sprites.Length == 0) {
			return;
		}

		int	idx = 0;

		if (m_Sprites.Length > 1) {
			m_StartTime += Time.deltaTime;
			
			// The frame index is elapsed time over the interval; with 4 sprites and 0.25 s, 1.05 s
			// gives index 4, so 1.0 s is subtracted, leaving 0.05 s and frame 0.
			idx = (int)( m_StartTime / m_ChangeTime );
			
			if( idx >= m_Sprites.Length )
			{
				m_StartTime -= (idx*m_ChangeTime);
				idx = 0;
			}
		}
		
		Image image = GetComponent<Image>();
		if(image != null)
		{
			image.sprite = m_Sprites[ idx ];
		}
		else
		{
			SpriteRenderer renderer = GetComponent<SpriteRenderer>();
			if( renderer )
			{
				renderer.sprite = m_Sprites[ idx ];
			}	
		}
	}
}
