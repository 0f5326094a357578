/*
 * Shows the sprite at the given index on this object's SpriteRenderer, or hides the renderer when
 * the index is past the array's end.
 */
using UnityEngine;


public class Sprite_Change : MonoBehaviour {
	[SerializeField]
	private Sprite[]	m_sprite;

	public void ChangeIndex( int index )
	{
		if( index<m_sprite.Length )
		{
			GetComponent<SpriteRenderer>().enabled = true;			
			GetComponent<SpriteRenderer>().sprite = m_sprite[ index ];
		}
		else
		{
			GetComponent<SpriteRenderer>().enabled = false;			
		}
	}
}
