/*
 * Drives the story chapter screen. Setup works out the highest chapter the player may view from
 * master data and player progress. It reconciles the chapter and open count kept in
 * AppPlayerPrefs, detects a newly opened chapter and builds a Menu_StoryChapter page. CurrentExec
 * starts that page's animation once and rebuilds everything when the monitored start time is
 * reached. Flicks and next/back clicks go through ChangeChapter, which scrolls the old page out
 * and a new one in. SetMask blocks input during these transitions, and the page calls back into
 * DisplayChapter and Open_Next when its animation ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_Story : Menu_CubeBase {
	[SerializeField]
	private GameObject		m_NodePrefb = null;
	[SerializeField]
	private GameObject		m_NodeCtrl = null;
	[SerializeField]
	private Image			m_Mask = null;

	//管理変数.
	private int				m_OpenMax_Data = 1;
	private int				m_OpenMax_User = 1;
	/// <summary>
	/// 1 while this menu holds a pushed click mask, so SetMask pushes and pops it at most once
	/// each.
	/// </summary>
	private int				m_ClickMaskPush = 0;

	//メニュー変数.
	private GameObject		m_story_prefb = null;
	private StartTimeMonitoring	m_StartTimeMonitoring = new StartTimeMonitoring();
	private bool 			m_AnimStart = false;

	/// <summary>
	/// Set when Setup finds more chapters viewable than the open count saved last time; the page
	/// then plays its opening sequence.
	/// </summary>
	private bool			m_New_open = false;

	/// <summary>
	/// ハイソUFO.
	/// </summary>
	public override void HisoUFO( Menu_HisoUFO ufo ) {
	}

	private void Awake() {
		AppManager.IsSetup();

		Util.GameObjectChildDestroy( m_NodePrefb );
	}

	//画面表示を無くす時、一緒にアニメーションを停止可能にする.
	public void AnimatorResumeAll() {
		if( this.gameObject.GetActive() ) {
			AnimatorResume.SaveAll( gameObject );
		}
	}

	/// <summary>
	/// Setup.
	/// </summary>
	public override void Setup() {
		if( !AssetBundleSystem.IsComplete() ) {
			return;
		}
		m_StartTimeMonitoring.Reset();
		// Watches the start time of the player's current chapter so CurrentExec can rebuild the
		// menu when Check reports it.
		M_STORY_BATTLE storyBattle = M_STORY_BATTLE_LIST.Instance.FindID( AppManager.UserData.m_T_STORY_BATTLE.m_Chapter, 0 );
		if( storyBattle != null ) {
			m_StartTimeMonitoring.Collection( storyBattle.m_StartDatetime );
		}

		m_OpenMax_Data = M_STORY_BATTLE_LIST.Instance.GetOpenMax();
		m_OpenMax_User = m_OpenMax_Data;
		// Example: master data has 5 chapters and the player is on chapter 3, so m_OpenMax_User
		// becomes 3.
		if( AppManager.UserData.m_T_STORY_BATTLE.m_Chapter < m_OpenMax_User ) {
			m_OpenMax_User = AppManager.UserData.m_T_STORY_BATTLE.m_Chapter;
		}

		if( m_story_prefb != null ) {
			GameObject.Destroy( m_story_prefb );
		}

		//保存しておいたチャプターがセーブデータを超える場合はセーブデータ位置にリセットする.
		if( AppPlayerPrefs.Data.m_StoryChapter == 0 ) {
			AppPlayerPrefs.Data.m_StoryChapter = m_OpenMax_User;

		} else if( AppPlayerPrefs.Data.m_StoryChapter > m_OpenMax_User ) {
			AppPlayerPrefs.Data.m_StoryChapter = m_OpenMax_User;
		}

		if( AppPlayerPrefs.Data.m_StoryOpenMax != m_OpenMax_Data ) {
			// On a first run the stored count is set to the master value, which is never below
			// m_OpenMax_User, so no opening sequence plays.
			if( AppPlayerPrefs.Data.m_StoryOpenMax == 0 ) {
				AppPlayerPrefs.Data.m_StoryOpenMax = m_OpenMax_Data;
			}
			// Example: stored count 3, master data 5, player on chapter 5 gives 3 < 5, so the
			// opening is flagged and the display jumps to chapter 5.
			if( AppPlayerPrefs.Data.m_StoryOpenMax < m_OpenMax_User ) {
				m_New_open = true;

				AppPlayerPrefs.Data.m_StoryOpenMax = m_OpenMax_Data;
				//解放させるチャプターを先に次のチャプターへ進めておく.
				AppPlayerPrefs.Data.m_StoryChapter = m_OpenMax_User;

			} else {
				AppPlayerPrefs.Data.m_StoryOpenMax = m_OpenMax_Data;
			}
			AppPlayerPrefs.SaveData();
		}

		//ストーリー開放の演出Flagを設定.
		Scene_MenuCube.Instance.TagFind_SetActive( "BATCH_STORY", m_New_open );

		//チャプター演出中のマスクをかける.
		SetMask( true );

		//チャプター初期化.
		m_story_prefb = AppManager.Resource.Scene_Prefab( "UI_Menu_Story" );
		Util.SetParentAndLayer( m_story_prefb, m_NodePrefb );
		m_story_prefb.transform.localPosition = Vector3.zero;
		m_story_prefb.GetComponent<Menu_StoryChapter>().Setup( this, AppPlayerPrefs.Data.m_StoryChapter, m_New_open );
	}

	/// <summary>
	/// Current Activity.
	/// </summary>
	public override void CurrentExec() {
		if( !AssetBundleSystem.IsComplete() ) {
			return;
		}
		// When the monitored time is reached the screen is hidden and rebuilt. If the animation
		// had already started, the new page is started too, because it loads nothing until
		// AnimStart.
		if( m_StartTimeMonitoring.Check() ) {
			DisplayControl( false );
			Setup();

			//演出中に日付が経過した.
			if( m_AnimStart ) {
				m_story_prefb.GetComponent<Menu_StoryChapter>().AnimStart();
				if( !m_New_open ) {
					DisplayChapter( m_story_prefb.GetComponent<Menu_StoryChapter>().GetChapter() );
				}
			}
			return;
		}

		// Runs once per menu. During an opening the header waits for the page to call
		// DisplayChapter.
		if( !m_AnimStart ) {
			m_AnimStart = true;
			m_story_prefb.GetComponent<Menu_StoryChapter>().AnimStart();
			//新開放の時は開放演出が終わるまで表示させない.
			if( !m_New_open ) {
				DisplayChapter( m_story_prefb.GetComponent<Menu_StoryChapter>().GetChapter() );
			}
		}
	}

	/// <summary>
	/// 画面表示を変更.
	/// </summary>
	public void DisplayChapter( int chapter ) {
		Text num = m_NodeCtrl.transform.Find( "menu_titl/menu_chapter/Text_num_large" ).GetComponent<Text>();
		Text text = m_NodeCtrl.transform.Find( "menu_titl/menu_chapter/Text_chapter" ).GetComponent<Text>();
		Text num2 = m_NodeCtrl.transform.Find( "menu_titl/menu_chapter/Text_num_small" ).GetComponent<Text>();

		M_STORY_BATTLE storyBattle = M_STORY_BATTLE_LIST.Instance.FindID( chapter, 0 );
		// Example: chapter 3 is shown as 03.
		num.text = string.Format( "{0:D2}", chapter );
		if( storyBattle != null ) {
			text.text = storyBattle.GetTitle();
			num2.text = storyBattle.GetChapterText();
		} else {
			text.text = "CHAPTER " + chapter.ToString();
			num2.text = "CHAPTER " + chapter.ToString();
		}
		Animator anim = m_NodeCtrl.transform.Find( "btn_nb" ).GetComponent<Animator>();
		anim.SetBool( "display_all", true );
		// The next and back arrows appear only when a neighbouring chapter lies within 1 to
		// m_OpenMax_User.
		if( chapter < m_OpenMax_User ) {
			anim.SetBool( "next", true );
		} else {
			anim.SetBool( "next", false );
		}
		if( chapter > 1 ) {
			anim.SetBool( "back", true );
		} else {
			anim.SetBool( "back", false );
		}
		// Showing the header ends a transition, so the input mask is lifted here.
		DisplayControl( true );
		SetMask( false );
	}

	/// <summary>
	/// 画面表示.
	/// </summary>
	private void DisplayControl( bool visible ) {
		m_NodeCtrl.transform.Find( "menu_titl" ).GetComponent<Animator>().SetBool( "display_all", visible );
		m_NodeCtrl.transform.Find( "btn_nb" ).GetComponent<Animator>().SetBool( "display_all", visible );
	}

	void Start () {
		AppManager.IsSetup();
	}

	void Update () {
		if ( m_story_prefb == null ) {
			return;
		}
		if ( Scene_MenuCube.Instance.IsClickMode()
		&& Scene_MenuCube.Instance.IsMenuTab( Scene_MenuCube.eMenu.STORY )
		&& !IsMask()
		&& AppManager.Input.IsFlick() ) {
			AppInput.eDirection dir = AppManager.Input.GetFlick();

			// A flick up goes back a chapter and a flick down goes forward, ignored while the mask
			// is on.
			if (dir == AppInput.eDirection.UP) {
				Click_Back();
			} else if (dir == AppInput.eDirection.DOWN) {
				Click_Next();
			}
		}
	}

	/// <summary>
	/// Called by the page when its auto-advance timer ends. It jumps to the newest viewable chapter
	/// with the opening sequence, or only lifts the mask if that chapter is already shown.
	/// </summary>
	public void Open_Next() {
		int next = m_story_prefb.GetComponent<Menu_StoryChapter>().GetChapter();
		if( next != m_OpenMax_User ) {
			ChangeChapter( m_OpenMax_User, true, true );
		} else {
			SetMask( false );
		}
	}

	/// <summary>
	/// クリック次へ.
	/// </summary>
	public void Click_Next() {
		int next = m_story_prefb.GetComponent<Menu_StoryChapter>().GetChapter();
		if( next < m_OpenMax_User ) {
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			ChangeChapter( next+1, true, false );
		}
	}

	/// <summary>
	/// クリック戻る.
	/// </summary>
	public void Click_Back() {
		int back = m_story_prefb.GetComponent<Menu_StoryChapter>().GetChapter();
		if( back > 1 ) {
			AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
			ChangeChapter( back-1, false, false );
		}
	}

	/// <summary>
	/// チャプター変更.
	/// </summary>
	/// <param name="chapter">変更先.</param>
	/// <param name="scroll_next">スクロール方向.</param>
	public void ChangeChapter( int chapter, bool scroll_next, bool open ) {
		SetMask( true );
		DisplayControl( false );

		float speed = 1f;
		// Opening transitions run at 0.4 speed, stretching the 0.5 second scroll to 1.25 seconds.
		if( open ) speed *= 0.4f;

		//古いルートを表示から外す.
		m_story_prefb.GetComponent<Menu_StoryChapter>().Scroll_Out( scroll_next, speed );
		
		m_story_prefb = AppManager.Resource.Scene_Prefab( "UI_Menu_Story" );
		Util.SetParentAndLayer( m_story_prefb, m_NodePrefb );
		m_story_prefb.transform.localPosition = Vector3.zero;

		m_story_prefb.GetComponent<Menu_StoryChapter>().Setup( this, chapter, open );
		m_story_prefb.GetComponent<Menu_StoryChapter>().AnimStart();

		//エピソードオープンの時は新表示刷新の演出を見せたい為、Y軸スクロールを遅くする為に代入.
		m_story_prefb.GetComponent<Menu_StoryChapter>().Scroll_In( scroll_next, speed );
	}

	//マスク更新.
	public void SetMask( bool enable ) {
		// Acts only on a change of state, so repeated calls with the same value do not push or pop
		// the global click mask again.
		if( m_Mask.raycastTarget != enable ) {
			m_Mask.raycastTarget = enable;
			if( enable ) {
				if( m_ClickMaskPush == 0 ) {
					m_ClickMaskPush = 1;
					Scene_MenuCube.Instance.SetDragStop( true );
					AppManager.Instance.PushClickMask();
				}

			} else if( m_ClickMaskPush > 0 ) {
				m_ClickMaskPush = 0;
				AppManager.Instance.PopClickMask();
				Scene_MenuCube.Instance.SetDragStop( false );
			}
		}
	}
	public bool IsMask() {
		return m_Mask.raycastTarget;
	}
}
