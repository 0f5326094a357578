// Stand-in for Unity's UnityEngine.UI controls and layout (ScrollRect, Scrollbar, Dropdown, InputField, ContentSizeFitter, LayoutElement, VerticalLayoutGroup): they keep the values set on them; no input, no layout pass.
using System.Collections.Generic;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour, IBeginDragHandler
	{
		public RectTransform content;
		public Scrollbar verticalScrollbar;
		public bool vertical = true;
		public float elasticity = 0.1f;
		public float verticalNormalizedPosition;
		public Vector2 velocity;
		public void StopMovement() { velocity = Vector2.zero; }
		public void OnBeginDrag(PointerEventData eventData) { }
	}

	public class Scrollbar : MonoBehaviour
	{
		public float value;
	}

	public class Dropdown : MonoBehaviour
	{
		public class OptionData
		{
			public string text;
			public Sprite image;
		}
		public List<OptionData> options = new List<OptionData>();
		public RectTransform template;
		public Text captionText;
		/// <summary>
		/// Here value is a plain field, so setting it neither refreshes captionText nor fires a
		/// change event, as Unity's Dropdown does.
		/// </summary>
		public int value;
		public void ClearOptions() { options.Clear(); }
		public void AddOptions(List<OptionData> list) { options.AddRange(list); }
		public void AddOptions(List<string> list) { foreach (var s in list) options.Add(new OptionData { text = s }); }
		public void Hide() { }
	}

	public class InputField : MonoBehaviour
	{
		public enum ContentType { Standard, Alphanumeric }
		public string text = "";
		public ContentType contentType;
	}

	public class ContentSizeFitter : MonoBehaviour
	{
		public enum FitMode { PreferredSize = 2 }
		public FitMode horizontalFit, verticalFit;
		public void SetLayoutVertical() { }
	}

	public class LayoutElement : MonoBehaviour
	{
		public float minHeight = -1f;
	}

	public class VerticalLayoutGroup : MonoBehaviour { }
}

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
	}
}
