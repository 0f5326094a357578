/*
 * Loads TB2 story progress from the "Story" server endpoint and shows one list row per reached
 * chapter. The task asks for "TB2Data", or for "TB2Clear" with a chapter number, and fills its
 * public fields from the JSON reply. The window steps through SERVER, INIT_WINDOW, CALC_LIST and
 * EXEC, one step per frame at most. It waits for the reply, sets every illustration to the next
 * chapter's background, builds the rows once the open animation ends, and then restores a scroll
 * position that is kept in a static field across windows.
 */
using UnityEngine;
using UnityEngine.UI;

public class SERVER_TASK_EPISODETB2_TITLE : AppServerTask
{
	public M_STORY_SCENARIO[]		m_StoryScenario;
	public T_SCENARIO_TB2			m_StoryData;
	public int						m_StoryChapterMax;
	
	public SERVER_TASK_EPISODETB2_TITLE() : base( "Story" )
	{
		SetParam( AppConfigParam.MODE, "TB2Data" );
	}

	public SERVER_TASK_EPISODETB2_TITLE(int chapter ) : base( "Story" )
	{
		SetParam( AppConfigParam.MODE, "TB2Clear" );
		SetParam( AppConfigParam.NUM, chapter.ToString() );
	}


	//--------------------------------
	override public void ResponseJson( string json )
	{
		// Public fields are overwritten by matching names from the reply.
		JsonUtility.FromJsonOverwrite( json, this );
	}

	//---------------------------------
	public M_STORY_SCENARIO ProgressStoryScenario()
	{
		// The next chapter after the cleared one; missing progress counts as 0, which gives
		// chapter 1.
		int chapter = ((m_StoryData != null)?(m_StoryData.m_Chapter):(0));
		return GetStoryScenario( chapter + 1 );
	}
	public M_STORY_SCENARIO GetStoryScenario( int chapter )
	{
		M_STORY_SCENARIO	scenario = null;
		foreach ( M_STORY_SCENARIO ary in m_StoryScenario )
		{
			if ( ary.m_Chapter == chapter )
			{
				scenario = ary;
				break;
			}
		}

		if ( scenario == null )
		{
			// An unknown chapter gets a placeholder scenario with that chapter number and fixed
			// text, so callers never receive null.
			scenario = new M_STORY_SCENARIO();
			scenario.m_Chapter = chapter;
			scenario.m_Text_JP = string.Format("未指定(Page={0:d})", 0);
		}

		return scenario;
	}
}

public class Menu_EpisodeTB2Window : Menu_PopupWindowBase
{
	[SerializeField] private GameObject _content;

	[SerializeField] private Image[] _illusts;

	[SerializeField] private GameObject _scrollView;
	[SerializeField] private GameObject _scrollContent;
	//--------------------------------

	private SERVER_TASK_EPISODETB2_TITLE	_serverTask;

	enum eMode
	{
		SERVER,
		INIT_WINDOW,
		CALC_LIST,
		EXEC,
	}
	eMode					_mode;

	/// <summary>
	/// Static, so the value outlives this window and is shared by later openings; the first opening
	/// gets 0, which is the bottom of a ScrollRect.
	/// </summary>
	private static float   _saveScrollPosition;
	private ScrollRect _scrollRect;

	//--------------------------------
	private void Start()
	{
		_mode = eMode.SERVER;
		_scrollRect = _scrollView.GetComponent<ScrollRect>();

		_serverTask = new SERVER_TASK_EPISODETB2_TITLE();
		_serverTask.Request();
	}

	//--------------------------------
	private void Update()
	{
		switch ( _mode )
		{
			case eMode.SERVER:
				{
					// Checked again each frame until the request reports OK.
					if ( _serverTask.IsStateOK() == false )
					{
						break;
					}

					//---------------------------------
					//　進行中のエピソード情報
					//---------------------------------
					M_STORY_SCENARIO	mCalc = _serverTask.ProgressStoryScenario();

					//背景初期化
					if ( string.IsNullOrEmpty(mCalc.m_BG) == false )
					{
						Sprite BGSprite = AppManager.Resource.LoadScenarioSprite_TB2( mCalc.m_BG );
						foreach(var ary in _illusts) {
							ary.sprite = BGSprite;
						}
					}

					_mode = eMode.INIT_WINDOW;
				}
				break;

			case eMode.INIT_WINDOW:
				{
					if ( IsOpenEnd() == false )
					{
						break;
					}
	
					int	storyChapterMax = _serverTask.m_StoryChapterMax;
					// Rows are built for the cleared chapters plus the next one, capped at
					// storyChapterMax. For example, with 3 cleared of 4 there are rows 1 to 4,
					// rows 1 to 3 are cleared, and row 4 is a battle row because only the last
					// chapter is one.
					int chapterMax = ( _serverTask.m_StoryData != null ) ? (_serverTask.m_StoryData.m_Chapter) : (0);
					for ( int i=0; i<chapterMax+1; i++ )
					{
						if ( i < storyChapterMax )
						{
							GameObject	GO = Util.CreateInstance( _content );
							GO.transform.SetParent( _scrollContent.transform );
							// Scale is reset after the row is given its new parent.
							GO.transform.localScale = Vector3.one;

							Menu_EpisodeTB2Content Content = GO.GetComponent<Menu_EpisodeTB2Content>();
							//表示する進行中
							bool isClear = ( i < chapterMax )?(true):(false);
							bool isEpisode = ( i < storyChapterMax-1 )?(true):(false);
							Content.Setup(_serverTask.GetStoryScenario(i + 1), isClear, isEpisode );
						}
					}
					_mode = eMode.CALC_LIST;
				}
				break;

			case eMode.CALC_LIST:
				//スクロールを保持する
				_scrollRect.verticalNormalizedPosition = _saveScrollPosition;
				_mode = eMode.EXEC;
				break;
		}
	}
	
	//---------------------------------
	private void OnDestroy()
	{
		//スクロール値保存
		_saveScrollPosition = _scrollRect.verticalNormalizedPosition;
	}
}
