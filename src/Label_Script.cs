/*
 * Draws m_string with IMGUI at this object's position, centred in a 100 by 20 pixel box.
 */
using UnityEngine;

/// <summary>
/// ラベルのスクリプト
/// </summary>
public class Label_Script : MonoBehaviour	
{
	[SerializeField]
	private	GUIStyle	m_gui_style = new GUIStyle();

	private string m_string;

	public void SetString( string str )
	{
		m_string = str;
	}

	void	OnGUI()
	{

		if( m_string != null ){
			Vector3 screen_pos = this.transform.position;
			screen_pos *= 100.0f;
			// Scales world units by 100 into base-screen pixels with the origin at the centre,
			// then converts them to a 0 to 1 fraction with y pointing down, so x 0 maps to half
			// the screen width.
			screen_pos.x = ( AppManager.BASE_SCREEN_SIZE.x / 2.0f + screen_pos.x )/ AppManager.BASE_SCREEN_SIZE.x;
			screen_pos.y = ( AppManager.BASE_SCREEN_SIZE.y / 2.0f - screen_pos.y )/ AppManager.BASE_SCREEN_SIZE.y;
			screen_pos.x *= (float)Screen.width;
			screen_pos.y *= (float)Screen.height;
			float label_width = 100.0f;
			float label_height = 20.0f;
			GUI.Label(new Rect( screen_pos.x - (label_width/2.0f),screen_pos.y - (label_height/2.0f), label_width, label_height), m_string, m_gui_style );
		}

	}
}
