// Stand-in for Unity's UnityEngine.UI graphics (Graphic, Image, RawImage, Text, Mask) and UIVertex/TextGenerator: they keep the values set on them; nothing is drawn.
using System.Collections.Generic;
namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
	}

	public class TextGenerator
	{
		public IList<UIVertex> verts { get; } = new List<UIVertex>();
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		Material m_Material;
		public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic
	{
		public enum OriginHorizontal { Left, Right }
		public Sprite sprite;
		public float fillAmount = 1f;
		public int fillOrigin;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
		public void SetNativeSize()
		{
			if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
		}
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		const int c_FontSize = 14;
		public int resizeTextMaxSize = 40;
		public TextAnchor alignment;
		public float pixelsPerUnit { get { return 1f; } }
		public TextGenerator cachedTextGenerator { get; } = new TextGenerator();
		// estimate: half the font size per character of the longest line, the font size per line (font size 14)
		public float preferredWidth
		{
			get
			{
				int n = 0;
				foreach (var l in (text ?? "").Split('\n')) n = System.Math.Max(n, l.Length);
				return n * c_FontSize * 0.5f;
			}
		}
		public float preferredHeight { get { return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * c_FontSize; } }
	}

	public class Mask : MonoBehaviour { }
}
