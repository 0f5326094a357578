/*
 * Copies this object's RectTransform scale onto the linked RectTransform every frame, so it
 * follows the window's scale animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;

public class PresetLinkWindow : MonoBehaviour
{
	// 連動オブジェクト
	[SerializeField] RectTransform m_Link = null;

	// PresetAnimWindow を所属させ、上記アニメさせるときに使用する MonoBehaviour
	void Update()
	{
		// スケールハンドル
		m_Link.localScale = GetComponent<RectTransform>().localScale;
	}
}
