using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a Text that shows a title with an effect; callers hand it the text instead of writing
/// the Text directly.
/// </summary>
public class TextFxWrapper : MonoBehaviour
{
	public void SetText( string text )
	{
		GetComponent<Text>().text = text;
	}
}
