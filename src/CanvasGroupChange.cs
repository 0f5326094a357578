/*
 * Cross-fades one set of CanvasGroups out and another in over 0.2 seconds. ChangeStartList copies
 * the lists, prepares both sets and enables the component. Update then drives the fade and
 * disables the component again when it finishes, so IsExec reports whether a fade is running. Null
 * entries are skipped throughout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CanvasGroup の表示状態を一定時間でフェードして変更する処理のコンポーネント
/// </summary>
public class CanvasGroupChange : MonoBehaviour
{
	List<CanvasGroup> m_CanvasFrom = new List<CanvasGroup>();
	List<CanvasGroup> m_CanvasTo = new List<CanvasGroup>();
	float m_StartTime;
	float m_ChangeTime	= 0.2f;	// 切り替え処理にかかる時間

	public bool IsExec()
	{
		return enabled;
	}

	public void Reset()
	{
		// Disabling the component stops Update, so no fade runs until ChangeStartList enables it.
		this.enabled = false;
	}

	public void ChangeStart
	(
		CanvasGroup canvasGroupfrom,
		CanvasGroup canvasGroupTo
	)
	{
		ChangeStartList( new List<CanvasGroup>() { canvasGroupfrom }, new List<CanvasGroup>() { canvasGroupTo } );
	}

	public void ChangeStartList
	(
		List<CanvasGroup> canvasGroupfrom,
		List<CanvasGroup> canvasGroupTo
	)
	{
		enabled = true;

		// The lists are copied, so changes the caller makes to its own lists afterwards do not
		// affect a running fade.
		m_CanvasFrom = new List<CanvasGroup>(canvasGroupfrom);
		m_CanvasTo   = new List<CanvasGroup>(canvasGroupTo);

		m_StartTime = Time.time;

		// 入れ替え前
		foreach (var canvas in m_CanvasFrom)
		{
			if (canvas != null)
			{
				canvas.alpha = 1.0f;
				// Both sets block raycasts during the fade; only the incoming set regains them
				// when the fade ends.
				canvas.blocksRaycasts = false;

				// 遷移前は有効にしておく
				if (!canvas.gameObject.GetActive())
				{
					canvas.gameObject.SetActive(true);
				}
			}
		}

		// 入れ替え先
		foreach (var canvas in m_CanvasTo)
		{
			if (canvas != null)
			{
				canvas.alpha = 0.0f;
				canvas.blocksRaycasts = false;

				// 遷移前は有効にする
				if (!canvas.gameObject.GetActive())
				{
					canvas.gameObject.SetActive(true);
				}
			}
		}
	}
	
	void Awake()
	{
		Reset();
	}
	
	void Update()
	{
		// Example: 0.05 seconds after the start the rate is 0.25, so outgoing groups are at alpha
		// 0.75 and incoming groups at 0.25.
		float passTimeRate = (Time.time - m_StartTime) / m_ChangeTime;
		if(passTimeRate < 1.0f)
		{
			// すーっと変更中

			// 入れ替え前
			foreach (var canvas in m_CanvasFrom)
			{
				if (canvas != null)
				{
					canvas.alpha = 1.0f - passTimeRate;
				}
			}

			// 入れ替え先
			foreach (var canvas in m_CanvasTo)
			{
				if (canvas != null)
				{
					canvas.alpha = 	passTimeRate;
				}
			}
		}
		else
		{
			// 消す
			foreach (var canvas in m_CanvasFrom)
			{
				if (canvas != null)
				{
					canvas.alpha = 0.0f;
					// Outgoing groups are deactivated only here, after reaching zero alpha.
					canvas.gameObject.SetActive(false);
				}
			}

			// 表示
			foreach (var canvas in m_CanvasTo)
			{
				if (canvas != null)
				{
					canvas.alpha = 1.0f;
					canvas.GetComponent<CanvasGroup>().blocksRaycasts = true;
				}
			}

			// 動作停止
			enabled = false;
		}
	}
}
