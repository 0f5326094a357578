/*
 * Sets this object's UI Text from message keys. Text set through SetTextWaitFont gets
 * WaitFontTimer's suffix and is refreshed in Update whenever the timer reports an update. The
 * other setters clear that text first so Update stops overwriting them. Start shows m_Label if it
 * is set and leaves the component disabled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メッセージのラベル
/// </summary>
public class MessageLabel : MonoBehaviour	
{
	[SerializeField]
	private string m_Label;

	private string m_WaitFontText;

	public void Start()
	{
		this.enabled = false;
		if( !string.IsNullOrEmpty(m_Label) ){
			SetLabel( m_Label );
		}
	}

	void Update()
	{
		if( !string.IsNullOrEmpty(m_WaitFontText) ){
			if( WaitFontTimer.IsUpdate() ){
				UpdateWaitFont();
			}
		}
	}

	public void SetText( string textStr ){
		Text uitext = GetComponent<Text>();
		if( uitext != null ){
			uitext.text = textStr;
		}
	}

	public void SetLabelWaitFont( string label )
	{
		SetTextWaitFont( M_MESSAGE_MULTI_DICT.GetText( label ) );
	}

	public void SetTextWaitFont( string text )
	{
		m_WaitFontText = text;
		// Null or empty text disables the component, which stops the refresh in Update.
		if( !string.IsNullOrEmpty(m_WaitFontText) ){
			this.enabled = true;
			UpdateWaitFont();
		}else{
			this.enabled = false;
		}
	}

	public void UpdateWaitFont()
	{
		SetText( m_WaitFontText+WaitFontTimer.GetText() );
	}

	public void SetLabel( string label ){
		SetTextWaitFont(null);
		SetText( M_MESSAGE_MULTI_DICT.GetText( label ) );
	}

	public void SetLabelValue( int value )
	{
		if( !string.IsNullOrEmpty(m_Label) ){
			SetTextWaitFont(null);
			// m_Label's text is used as a format string, with value as its argument.
			SetText( string.Format(
				M_MESSAGE_MULTI_DICT.UI.FindText( m_Label ),
				value
			));
		}
	}

	public void SetLabel_PlusValue( int value )
	{
		if( !string.IsNullOrEmpty(m_Label) ){
			SetTextWaitFont(null);
			SetText( M_MESSAGE_MULTI_DICT.UI.FindText( m_Label ) + value.ToString() );
		}
	}

}
