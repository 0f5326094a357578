using UnityEngine;

/// <summary>
/// One hole of the battle tutorial's black mask (TutorialMask2D layer): its texture, the unit or
/// deck slot it follows (-1 for none), an extra offset and its scale.
/// </summary>
public class TutorialMaskControl
{
	public Texture2D	m_MaskTex	= null;
	public int			m_Deck		= -1;
	public int			m_Side		= -1;
	public int			m_ID		= -1;
	public int			m_UniqNo	= -1;
	public Vector2		m_Pos		= Vector2.zero;
	public float		m_Scale		= 1.0f;
}
