/*
 * Puts a downloaded image into a UI Image, with a fallback for failures. Request enables the
 * component and hands itself to the server call; the sized variants rewrite the URL first.
 * SetTexture copies the texture into a Texture2D through ToTexture2D and wraps it in a sprite.
 * Error shows the sprite given to SetErrorTexture, if any, and restores the stored position and
 * scale.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像ダウンローダー
/// </summary>
public class Image_DownloderToMaterial : MonoBehaviour
{
	Vector3 m_BasicPosition = Vector3.zero;
	Vector3 m_BasicScale = Vector3.one;
	Sprite m_ErrorTexture = null;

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
		AppManager.Server.Image_DownloderToMaterialRequest( this, url_image );
	}

	public void Request200x200( string url_image )
	{
		// Replaces each "bigger." with "200x200."; a URL without it is requested unchanged.
		string url200 = url_image.Replace("bigger.","200x200.");
		Request( url200 );
	}

	public void Request400x400( string url_image )
	{
		string url400 = url_image.Replace("bigger.","400x400.");
		Request( url400 );
	}

	public void SetErrorTexture( Sprite texture )
	{
		m_ErrorTexture = texture;
	}

	public void SetErrorPosition( Vector3 pos )
	{
		m_BasicPosition = pos;
	}
	public void SetErrorScale( Vector3 scl )
	{
		// The stored scale is doubled, so passing (1,1,1) makes Error apply (2,2,2).
		m_BasicScale = scl * 2.0f;
	}
	/// <summary>
	/// 画像をセットする
	/// </summary>
	/// <param name="texture"></param>
	public void SetTexture( Texture texture )
	{
		// The sprite covers the whole texture, and its pivot is its bottom-left corner.
		this.GetComponent<Image>().sprite = Sprite.Create(
            texture.ToTexture2D(),
			new Rect( 0f, 0f, texture.width, texture.height),
			Vector2.zero
		);
	}

	public void Error()
	{
		if( m_ErrorTexture != null ){
			this.GetComponent<Image>().sprite = m_ErrorTexture;
		}

		this.transform.localPosition = m_BasicPosition;
		this.transform.localScale = m_BasicScale;
	}

}
/// <summary>
/// テクスチャの拡張メソッド
/// </summary>
public static class TextureExt
{
	public static Texture2D ToTexture2D(this Texture self)
	{
		var width  = self.width;
		var height = self.height;
		var format = TextureFormat.RGBA32;

		// 保存先のテクスチャ
		var texture2D = new Texture2D(width, height, format, false);
		// The active RenderTexture is saved here and restored afterwards, because ReadPixels reads
		// from whichever RenderTexture is active.
		var saveTexture = RenderTexture.active;

		// テクスチャサイズのRenderTexture生成
		var renderTexture = new RenderTexture(width, height, 32);
		// Textureの内容を書き込む
		Graphics.Blit(self, renderTexture);
		// テクスチャ情報の読み取りはactiveなRenderTextureから行われる
		RenderTexture.active = renderTexture;
		
		var screenRect = new Rect(0, 0, renderTexture.width, renderTexture.height);
		
		// 読み込み
		texture2D.ReadPixels(screenRect, 0, 0);
		// テクスチャを適用する
		texture2D.Apply();

		RenderTexture.active = saveTexture;
		renderTexture.Release();
		// Only the temporary RenderTexture is destroyed; the returned Texture2D is left to the
		// caller.
		Object.Destroy(renderTexture);
		
		return texture2D;
	}
}
