/*
 * Switches this object's Image by index among sprites loaded from m_FileName. The sprites are
 * loaded on the first ChangeIndex call, and m_Load prevents loading them again. An index past the
 * end hides the Image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像リアルタイム差し替え
/// </summary>
public class Image_Change_Multi : MonoBehaviour	
{
	[SerializeField]
	private string m_FileName;

	[SerializeField]
	private Sprite[] m_sprite;

	private bool m_Load;
	private void Load()
	{
		if( !m_Load ){
			m_sprite = AppManager.Resource.LoadSprite_Multi( AssetBundleSystem.eCacheType.Temp, m_FileName );
			m_Load = true;
		}
	}

	public void ChangeIndex( int index ){
		Load();
		if( index < m_sprite.Length ){
			GetComponent<Image>().enabled = true;
			GetComponent<Image>().sprite = m_sprite[index];
		}else{
			GetComponent<Image>().enabled = false;
		}
	}
}
