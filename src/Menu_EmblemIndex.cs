/*
 * Activates the plate whose array index is the emblem type's value.
 */
using UnityEngine;

// エンブレムインデックス
public class Menu_EmblemIndex : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_Plate;

	public void Setup( EMBLEM_TYPE type ) {
		m_Plate[(int)type].SetActive( true );
	}
}
