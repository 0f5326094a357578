/*
 * On Start, sets this rect's size to its parent's size plus w and h.
 */
using UnityEngine;

public class DropdownBG : MonoBehaviour
{
	[SerializeField] float w;
	[SerializeField] float h = 32;
	
	void Start()
	{
		Vector2 size = transform.parent.GetComponent<RectTransform>().sizeDelta;
		size.x += w;
		size.y += h;

		GetComponent<RectTransform>().sizeDelta = size;
	}
}
