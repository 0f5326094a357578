/*
 * Switches this object's Image between the sprites in m_sprite by index and hides the Image when
 * the index is past the end; ChangeSprite replaces entries in range, and AtlasIndex uses an atlas
 * sprite instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class Image_Change : MonoBehaviour	
{
	[SerializeField]
	private Sprite[] m_sprite;

	public void AtlasIndex( eAtlas atlas, int index ){
		GetComponent<Image>().sprite = AppManager.Resource.GetResAtlasSpr( atlas, index );
	}

	public void ChangeIndex( int index ){
		if( index < m_sprite.Length ){
			GetComponent<Image>().enabled = true;
			GetComponent<Image>().sprite = m_sprite[index];
		}else{
			GetComponent<Image>().enabled = false;
		}
	}

	public void ChangeSprite( int index, Sprite sprite ){
		if( index < m_sprite.Length ){
			m_sprite[index] = sprite;
		}
	}

}
