/*
 * Restores a dropdown list's vertical scroll position from a value kept on the dropdown template's
 * DropdownKeep.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
/// <summary>
/// Dropdownの表示位置を保持しておく
/// </summary>
public class DropdownKeep : MonoBehaviour
{
	[SerializeField] Dropdown m_Dropdown;
	float m_keep = -1;

	public void SetKeep(float keepValue)
	{
		// The value is always written to the template's component, so every DropdownKeep reading
		// through the same dropdown sees it.
		m_Dropdown.template.GetComponent<DropdownKeep>().m_keep = keepValue;
	}

	void Start()
	{
		// The default of -1 leaves the scroll position unchanged.
		float keepValue = m_Dropdown.template.GetComponent<DropdownKeep>().m_keep;

		// 保持値が設定されている場合のみ反映
		if(keepValue >= 0.0f)
		{
			GetComponent<ScrollRect>().verticalNormalizedPosition = keepValue;
		}
	}
}
