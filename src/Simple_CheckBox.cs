/*
 * Holds a check state and shows it on a child named Image by setting its Image_Change index to 1
 * when checked and 0 when not; Click toggles the state.
 */
using UnityEngine;

/*
	チェックボックス。
*/
public class Simple_CheckBox : MonoBehaviour {

	[SerializeField]
	private bool	m_Checked;

	private GameObject	m_Image	= null;
	private GameObject	m_Label	= null;

	public bool isOn
	{
		get { return m_Checked; }
		set { m_Checked = value; UpdateCheckBoxImage(); }
	}

	// Use this for initialization
	void Start () {
		// Until Start finds the child, setting isOn only stores the value.
		Transform	imgAsTf	= this.transform.Find( "Image" );
		if ( imgAsTf != null )
		{
			m_Image				= imgAsTf.gameObject;
			UpdateCheckBoxImage();
		}
	}

	void UpdateCheckBoxImage()
	{
		if ( m_Image != null )
		{
			m_Image.GetComponent<Image_Change>().ChangeIndex( m_Checked ? 1 : 0 );
		}
	}

	public void Click()
	{
		this.isOn = ! m_Checked;
	}
}
