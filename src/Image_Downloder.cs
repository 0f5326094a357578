/*
 * Spins this object while an image downloads. Awake disables the component so Update does not
 * rotate it, and Request enables it before handing itself to the server call. SetTexture shows the
 * texture at native size and resets the rotation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像ダウンローダー
/// </summary>
public class Image_Downloder : MonoBehaviour
{
	void	Awake()
	{
		this.enabled = false;
	}

	/// <summary>
	/// リクエスト開始
	/// </summary>
	/// <param name="url_image"></param>
	public void Request( string url_image )
	{
		this.enabled = true;
		AppManager.Server.Image_DownloderRequest( this, url_image );
	}

	/// <summary>
	/// 画像をセットする
	/// </summary>
	/// <param name="texture"></param>
	public void SetTexture( Texture texture )
	{
		RawImage raw = this.GetComponent<RawImage>();
		raw.texture = texture;
		raw.SetNativeSize();
		this.transform.localEulerAngles = Vector3.zero;
	}

	void	Update()
	{
		Vector3 rot = this.transform.localEulerAngles;
		// One full turn per second.
		rot.z -= Time.deltaTime * 360f;
		this.transform.localEulerAngles = rot;
	}
}
