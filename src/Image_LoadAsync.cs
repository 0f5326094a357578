/*
 * Loads a sprite from an asset bundle asynchronously into the Image on the same object. The static
 * helpers add this component if it is missing and forward the request. The Image stays disabled
 * from the first request until the load callback sets the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Image_LoadAsync : MonoBehaviour
{
	private Image m_Image;

	public static void AddRequestFile( GameObject obj, AssetBundleSystem.eCacheType dataType, string fileName )
	{
		var loadAsync = obj.GetComponent<Image_LoadAsync>();
		if( loadAsync == null ){
			loadAsync = obj.AddComponent<Image_LoadAsync>();
		}
		loadAsync.RequestFile( dataType, fileName );
	}

	public static void AddRequestBandle( GameObject obj, AssetBundleSystem.eCacheType dataType, string bandleName, string imageName )
	{
		var loadAsync = obj.GetComponent<Image_LoadAsync>();
		if( loadAsync == null ){
			loadAsync = obj.AddComponent<Image_LoadAsync>();
		}
		loadAsync.Request( dataType, bandleName, imageName );
	}

	public void RequestFile( AssetBundleSystem.eCacheType dataType, string fileName ) 
	{
		// The first path segment, lowercased, is the bundle, and the last segment is the image:
		// "Icons/Sub/star" gives bundle "icons" and image "star".
		var file = fileName.Split('/');
		Request( dataType, file[0].ToLower(), file[file.Length-1] );
	}

	public void Request( AssetBundleSystem.eCacheType dataType, string bandleName, string imageName ) 
	{
		if( m_Image == null ){
			m_Image = GetComponent<Image>();
			m_Image.enabled = false;
		}

		// 言語別のリソースがあるなら取得
		if( SingletonMonoBehaviour<AppManager>.Instance.IsLanguageFile( imageName ) ) {
			imageName = SingletonMonoBehaviour<AppManager>.Instance.GetLanguageFile( imageName );
		}

		AssetBundleSystem.LoadAsync_Single<Sprite>( dataType, bandleName, imageName, (spr)=>{
			SetSprite( spr );
		});
	}

	private void SetSprite( Sprite spr ) 
	{
		m_Image.enabled = true;
		m_Image.sprite = spr;
	}
}
