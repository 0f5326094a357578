/*
 * Posts a message through TwitterPost once, optionally waiting for a screenshot: Setup resolves
 * text keys and starts the capture, and Update posts as soon as the capture reports success, then
 * removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweetComponent : MonoBehaviour
{
	private string		m_Message;
	private string		m_URL;
	private string		m_ImagePath;
	private bool		m_IsErrorPop;
	private ScreenShot	m_ScreenShot;

	void	Update()
	{
		if( m_ScreenShot != null )
		{
			if( !m_ScreenShot.IsSuccess )
			{
				return;
			}
		}

		TwitterPost.Post( m_Message, m_URL, m_ScreenShot != null ? m_ScreenShot.ImagePath : null, m_IsErrorPop );

		Destroy( this );
	}

	public void Setup( string message, string url = null, string imagePth = null, bool errorPop = true )
	{
		m_Message	= message;
		// A message or URL that is a text key is replaced by the text M_MESSAGE_MULTI_DICT.UI
		// finds for it.
		if( M_MESSAGE_MULTI_DICT.IsText( message ) )
		{
			m_Message = M_MESSAGE_MULTI_DICT.UI.FindText( message );
		}

		m_URL		= url;
		if( m_URL != null && M_MESSAGE_MULTI_DICT.IsText( url ) )
		{
			m_URL = M_MESSAGE_MULTI_DICT.UI.FindText( url );
		}

		m_IsErrorPop= errorPop;
	
		// Without an image path nothing is captured, and Update posts on its first frame.
		if( string.IsNullOrEmpty( imagePth ) )
		{
			m_ScreenShot	= null;
			return;
		}

		m_ScreenShot = AppManager.Instance.GetComponent<ScreenShot>();
		m_ScreenShot.Capture( imagePth );
	}
}
