/*
 * Loads a sprite into this object's UI Image and sizes its RectTransform to the texture's pixel
 * size times 0.01, so 256 by 128 pixels become 2.56 by 1.28.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stage_MenuImage : MonoBehaviour
{
	public void	LoadSprite( string sprFile )
	{
		Image image = GetComponent<Image>();
		
		image.sprite = AppManager.Resource.LoadSprite_Single( AssetBundleSystem.eCacheType.Temp,  sprFile );

		Vector2	initSize = new Vector2();
		initSize.x = image.sprite.texture.width;
		initSize.y = image.sprite.texture.height;

		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.sizeDelta = initSize*0.01f;
	}
}
