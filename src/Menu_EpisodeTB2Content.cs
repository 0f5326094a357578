/*
 * Shows one chapter row in the TB2 episode list, either as a story episode or as a battle episode,
 * with a plate image chosen by clear state. Setup stores the chapter and episode and fills the
 * subtitle of the matching panel. Start applies the plate and the panel visibility. The two click
 * handlers start the story scenario or the battle and pass "Pop:EpisodeWindow_TB2" to the menu
 * cube.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_EpisodeTB2Content : MonoBehaviour
{
	[SerializeField] private Image_Change _imageChangePlate;

	[SerializeField] private GameObject _episodeGameObject;
	[SerializeField] private Text _episodeSubTitleText;

	[SerializeField] private GameObject _battleEpisodeGameObject;
	[SerializeField] private Text _battleEpisodeSubTitleText;
	[SerializeField] private GameObject _saraGetIcon;

	//--------------------------------
	private bool _isEpisode = true;
	private bool _isClear;

	private int _scenarioType;
	private int _chapterNo;
	private int _episodeNo;


	//--------------------------------
	// Start is called before the first frame update
	void Start()
	{
		// Plate index 0 means cleared and 1 means not cleared; it is read from whatever Setup
		// stored before Start runs.
		_imageChangePlate.ChangeIndex(_isClear ? 0 : 1 );

		_episodeGameObject.SetActive(_isEpisode);
		_battleEpisodeGameObject.SetActive(!_isEpisode);
	}

	//--------------------------------
	// Update is called once per frame
	void Update()
	{

	}

	public void Setup(M_STORY_SCENARIO mStory, bool isClear, bool isEpisode )
	{
		_scenarioType = 1;	// 1: TB2
		_chapterNo = mStory.m_Chapter;
		_episodeNo = mStory.m_Episode;
		_isEpisode = isEpisode;
		_isClear = isClear;

		if( _isEpisode )
		{
			_episodeSubTitleText.text = string.Format(mStory.GetText());
			_episodeGameObject.SetActive(true);
			_battleEpisodeGameObject.SetActive(false);

			_isEpisode = true;
		}
		else
		{
			_battleEpisodeSubTitleText.text = string.Format(mStory.GetText());
			_episodeGameObject.SetActive(false);
			_battleEpisodeGameObject.SetActive(true);

			// Only cleared battle rows show _saraGetIcon; story rows leave it as it is.
			_saraGetIcon.SetActive(isClear);

			_isEpisode = false;
		}
	}

	public void ClickEpisodeStart()
	{
		AppManager.Audio.PlaySE(eResSE.SE_CLICK);

		// This row's type, chapter and episode are recorded before the boot menu is pushed.
		Scene_Scenario.SetScenarioEpisode( _scenarioType, _chapterNo, _episodeNo, -1, "MenuCube" );

		//	ストーリー画面遷移
		if ( Scene_MenuCube.IsInstance() == true )
		{
			Scene_MenuCube.Instance.PushBootMenu( "Pop:EpisodeWindow_TB2" );
		}
	}

	public void ClickBattleStart()
	{
		AppManager.Audio.PlaySE(eResSE.SE_CLICK);

		// Without a menu cube instance, the click only plays the sound.
		if ( Scene_MenuCube.IsInstance() == true )
		{
			Scene_MenuCube.Instance.FuncBattleStart( 20, "Pop:EpisodeWindow_TB2" ); // タイニーバトルのメニュー番号
		}
	}
}
