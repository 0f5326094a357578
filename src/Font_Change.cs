/*
 * Switches a Text's font to one from a list by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class Font_Change : MonoBehaviour
{
	[SerializeField] Font[] m_Fonts;

	public void ChangeIndex(int index)
	{
		// An index past the end of the list hides the Text instead of changing its font.
		if(index < m_Fonts.Length)
		{
			GetComponent<Text>().enabled = true;
			GetComponent<Text>().font = m_Fonts[index];
		}
		else
		{
			GetComponent<Text>().enabled = false;
		}
	}
}
