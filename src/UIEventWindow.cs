using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story scenario window: shows the pages handed to SetStoryScenario one at a time (background,
/// BGM and text) and turns to the next page on a touch. Scene_Scenario enables it once the pages
/// have arrived and leaves the scene on a touch after IsScenarioEnd.
/// </summary>
public class UIEventWindow : MonoBehaviour
{
	/// <summary>
	/// Whether the skip, back and forward buttons are offered (Scene_Scenario.SetScenarioSkip).
	/// </summary>
	public static bool IsEnablePageSkip = false;
	public static bool IsEnablePagePrev = false;
	public static bool IsEnablePageNext = false;

	[SerializeField] private Image		m_BG;
	[SerializeField] private Text		m_Text;
	[SerializeField] private GameObject	m_BtnSkip;
	[SerializeField] private GameObject	m_BtnPrev;
	[SerializeField] private GameObject	m_BtnNext;

	private M_STORY_SCENARIO[]	m_Scenario = new M_STORY_SCENARIO[0];
	private int					m_Page = 0;

	public void SetStoryScenario( M_STORY_SCENARIO[] scenario )
	{
		m_Scenario = scenario;
		SetPage( 0 );
	}

	/// <summary>
	/// True on the last page, and with no pages at all.
	/// </summary>
	public bool IsScenarioEnd()
	{
		return m_Page >= m_Scenario.Length - 1;
	}

	/// <summary>
	/// Pages turn in LateUpdate, so the touch that brings up the last page is not also taken by the
	/// scene as the touch that leaves it.
	/// </summary>
	void LateUpdate()
	{
		m_BtnSkip.SetActive( IsEnablePageSkip && !IsScenarioEnd() );
		m_BtnPrev.SetActive( IsEnablePagePrev && m_Page > 0 );
		m_BtnNext.SetActive( IsEnablePageNext && !IsScenarioEnd() );

		if( !IsScenarioEnd() && AppManager.Input.IsTouch() )
		{
			SetPage( m_Page + 1 );
		}
	}

	public void ClickSkip()
	{
		if( IsEnablePageSkip ) { SetPage( m_Scenario.Length - 1 ); }
	}

	public void ClickPrev()
	{
		if( IsEnablePagePrev ) { SetPage( m_Page - 1 ); }
	}

	public void ClickNext()
	{
		if( IsEnablePageNext ) { SetPage( m_Page + 1 ); }
	}

	private void SetPage( int page )
	{
		if( page < 0 || page >= m_Scenario.Length )
		{
			return;
		}
		m_Page = page;
		M_STORY_SCENARIO scenario = m_Scenario[page];

		if( !string.IsNullOrEmpty( scenario.m_BG ) )
		{
			m_BG.sprite = AppManager.Resource.LoadScenarioSprite( Scene_Scenario.GetBandleName(), scenario.m_BG );
		}
		// A page names its BGM; the track keeps playing across pages that name the same one.
		if( !string.IsNullOrEmpty( scenario.m_BGM ) && AppManager.Audio.GetNameBGM() != scenario.m_BGM )
		{
			AppManager.Audio.PlayBGM( AppManager.Resource.LoadAudioOnce( "Sound/BGM/" + scenario.m_BGM ) );
		}
		m_Text.text = scenario.GetText();
	}
}
