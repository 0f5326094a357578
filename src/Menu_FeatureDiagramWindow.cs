/*
 * Shows the feature diagram popup. When the tower time feature is off, it hides node group 2 and
 * moves group 1 to y 0; it opens its one-shot tutorial once, after the open finishes.
 */
using UnityEngine;

public class Menu_FeatureDiagramWindow : Menu_PopupWindowBase
{
	[SerializeField]
	private GameObject[]	m_Node_Group;

	private bool m_IsOpen = false;

	private void Start()
	{
		// 機能図にあるタイムアタック削除.
		if (false == AppConfig.IsFeatureType_TOWER_AddTime())
		{
			m_Node_Group[2].SetActive(false);
			var position = m_Node_Group[1].transform.localPosition;
			position.y = 0.0f;
			m_Node_Group[1].transform.localPosition = position;
		}
			
		m_IsOpen = false;
	}

	void Update()
	{
		if(m_IsOpen == false && IsOpenEnd() == true)
		{
			Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eCorrelation001);
			m_IsOpen = true;
		}
	}
}
