/*
 * Gives the Image the material at the index and shows it, or hides the Image when the index is
 * past the end of m_material.
 */
using UnityEngine;

public class Material_Change : MonoBehaviour	
{
	[SerializeField]
	private Material[]	m_material;

	public void ChangeIndex( int index ){
		if( index < m_material.Length ){
			GetComponent<UnityEngine.UI.Image>().material = m_material[index];
			GetComponent<UnityEngine.UI.Image>().enabled = true;
		}else{
			GetComponent<UnityEngine.UI.Image>().enabled = false;
		}
	}

}
