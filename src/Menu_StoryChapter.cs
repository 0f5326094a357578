/*
 * Builds and animates one story chapter page. SERVER_TASK_T_STORY_BATTLE fetches a chapter's
 * battle progress from the server. Menu_StoryChapter.Setup fills the page from master data and
 * either starts that request or chooses the player's local progress. Nothing is applied until
 * AnimStart. Update then applies the progress once through SetT_STORY_BATTLE, releases held
 * episode animations when the root animation ends, counts down an automatic move to the next
 * chapter and runs scrolling. It also finishes the chapter-opening sequence by calling back into
 * the owning Menu_Story. A static copy of the last applied progress lets a later page see which
 * episode states changed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SERVER_TASK_T_STORY_BATTLE : AppServerTask {
	public T_STORY_BATTLE m_T_STORY_BATTLE = null;

	/// <summary>
	/// Every request from this task carries the story section name and the battle mode parameter.
	/// </summary>
	public SERVER_TASK_T_STORY_BATTLE() : base( "Story" ) {
		SetParam( AppConfigParam.MODE, "Battle" );
	}

	public void RequestChapter( int chapter ) {
		SetParam( AppConfigParam.BTL_CHAPTER, chapter.ToString() );
		Request();
	}

	public override void ResponseJson( string json ) {
		// Overwrites the public fields of this task from the response, then has the progress
		// object build its arrays from the parsed data.
		JsonUtility.FromJsonOverwrite( json, this );
		m_T_STORY_BATTLE.JsonToArray();
	}
}

public class Menu_StoryChapter : MonoBehaviour {
	/// <summary>
	/// Frames to wait before applying local progress; Setup sets 1 for the local path, the server
	/// path waits on m_Task instead, and 0 means progress has been applied.
	/// </summary>
	private int					m_setupFrame = 2;
	/// <summary>
	/// Shared by all pages so the next page applied can compare its episode states with the ones
	/// shown last.
	/// </summary>
	static T_STORY_BATTLE		s_T_STORY_BATTLE = null;

	private Menu_Story			m_MenuStory = null;
	private int					m_chapter = 0;
	private SERVER_TASK_T_STORY_BATTLE	m_Task = null;

	enum eScroll {
		NONE = 0,
		IN,
		OUT,
	}
	private eScroll				m_Scroll = eScroll.NONE;
	private float				m_ScrollTimer;
	private float				m_ScrollTimerSpeed = 1;
	private float				m_PosFrom;
	private float				m_PosTo;

	/// <summary>
	/// Seconds left before an automatic move to the next chapter; a negative value means no
	/// countdown.
	/// </summary>
	private float				m_AutoNextTime = -1;
	/// <summary>
	/// Episode animators held with wait set; Update releases them together once the root animation
	/// finishes.
	/// </summary>
	private Animator			m_Animator_Next = null;
	private Animator			m_Animator_Wait = null;

	private bool				m_bOpen = false;
	private bool				m_bAnimStart = false;

	public int GetChapter() {
		return m_chapter;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Setup( Menu_Story menuStory, int chapter, bool open ) {
		m_MenuStory = menuStory;
		m_chapter = chapter;
		m_bOpen = open;

		M_STORY_BATTLE storyBattle = M_STORY_BATTLE_LIST.Instance.FindID( m_chapter, 0 );

		//背景.
		GameObject bg = gameObject.transform.Find( "root/bg_episode" ).gameObject;
		bg.GetComponent<Image>().sprite = AppManager.Resource.LoadScenarioSprite_TW( storyBattle.m_BG );

		//ステージ.
		bg = gameObject.transform.Find( "root/menu_icon" ).gameObject;
		Sprite[] spriteBtns = AppManager.Resource.LoadStoryEpisodes( m_chapter );
		for (int i=0; i<bg.transform.childCount; i++) {
			M_STORY_BATTLE storyBattle_n = M_STORY_BATTLE_LIST.Instance.FindID( m_chapter, i+1 );
			GameObject obj = bg.transform.GetChild( i ).gameObject;
			obj.transform.Find( "btn_episode" ).GetComponent<Image>().sprite = spriteBtns[i];
			// Only the first episode button accepts touches when the page is built.
			obj.transform.Find( "btn_episode" ).GetComponent<Image>().raycastTarget = ( i == 0 ) ? true : false;
			obj.transform.Find( "btn_episode_active" ).GetComponent<Image>().sprite = spriteBtns[i];
			obj.transform.Find( "menu_chapter_title/Text_chapter_title" ).GetComponent<Text>().text = storyBattle_n.GetTitle();
			obj.transform.Find( "menu_story_point/Text_pt" ).GetComponent<MessageLabel>().SetLabelValue( storyBattle_n.m_StoryPoint );
		}

		// The player's current chapter is already in local user data; any other chapter is
		// requested from the server.
		if( AppManager.UserData.m_T_STORY_BATTLE.m_Chapter == m_chapter ) {
			m_setupFrame = 1;
		} else {
			m_Task = new SERVER_TASK_T_STORY_BATTLE();
			m_Task.RequestChapter( m_chapter );
		}

		//表示したチャプターを保存.
		if( AppPlayerPrefs.Data.m_StoryChapter != m_chapter ) {
			AppPlayerPrefs.Data.m_StoryChapter = m_chapter;
			AppPlayerPrefs.SaveData();
		}
	}

	public void AnimStart() {
		m_bAnimStart = true;
	}

	/// <summary>
	/// T_STORY_BATTLEセット・
	/// </summary>
	private void SetT_STORY_BATTLE( T_STORY_BATTLE storyBattle ) {
		// With no earlier copy this is the first page applied, which the root animator receives as
		// atFirst.
		bool atFirst = ( s_T_STORY_BATTLE == null ) ? true : false;

		int[] epStateArray_old = new int[storyBattle.m_EpisodeStateArray.Length];
		// Old states come from the previous copy only for the same chapter; otherwise the new
		// states are copied, so every episode compares as unchanged.
		if( s_T_STORY_BATTLE != null && s_T_STORY_BATTLE.m_Chapter == storyBattle.m_Chapter ) {
			s_T_STORY_BATTLE.m_EpisodeStateArray.CopyTo( epStateArray_old, 0 );
		} else {
			storyBattle.m_EpisodeStateArray.CopyTo( epStateArray_old, 0 );
		}

		s_T_STORY_BATTLE = storyBattle.Clone();

		// Example: 5 episodes with episode 3 in progress gives progress 2; a clear chapter gives
		// 5.
		int progress = s_T_STORY_BATTLE.m_EpisodeStateArray.Length;
		if( !s_T_STORY_BATTLE.IsClear() ) {
			progress = s_T_STORY_BATTLE.GetProgressEpisode() - 1;
		}

		int i;
		//テキスト用の正しい並び順を参照してセットする.
		for( i=0; i<s_T_STORY_BATTLE.m_EpisodeStateArray.Length; i++ ) {
			M_STORY_BATTLE storyBattle_n = M_STORY_BATTLE_LIST.Instance.FindID( s_T_STORY_BATTLE.m_Chapter, i+1 );
			GameObject obj = gameObject.transform.Find( "root/menu_icon" ).GetChild( i ).gameObject;
			obj.transform.Find( "menu_chapter_title/Text_chapter_title" ).GetComponent<Text>().text = storyBattle_n.GetTitle();
		}
		bool wait = false;
		for( i=0; i<progress; i++ ) {
			Animator anim = gameObject.transform.Find( "root/menu_icon" ).GetChild( i ).GetComponent<Animator>();
			// A finished episode whose state changed sets wait, which holds the following episode
			// until the root animation ends.
			if( s_T_STORY_BATTLE.m_EpisodeStateArray[i] == 2 ) {
				if( s_T_STORY_BATTLE.m_EpisodeStateArray[i] == epStateArray_old[i] ) {
					anim.SetInteger( "EP_state", 8 );
				} else {
					wait = true;
					anim.SetInteger( "EP_state", 7 );
				}
			} else if( s_T_STORY_BATTLE.m_EpisodeStateArray[i] == epStateArray_old[i] ) {
				anim.SetInteger( "EP_state", 6 );
			} else if( epStateArray_old[i] == 2 ) {
				//古いデータがクリアの場合、古いデータを表示する.
				anim.SetInteger( "EP_state", 9 );
				anim.SetBool( "wait", true );
				m_Animator_Wait = anim;
			} else {
				wait = true;
				anim.SetInteger( "EP_state", 5 );
				anim.SetBool( "wait", true );
				m_Animator_Wait = anim;
			}
			anim.SetBool( "start", true );
		}
		// i now indexes the episode in progress, which exists only when the chapter is not clear.
		if( i < s_T_STORY_BATTLE.m_EpisodeStateArray.Length ) {
			Animator anim = gameObject.transform.Find( "root/menu_icon" ).GetChild( i ).GetComponent<Animator>();
			if( wait ) {
				m_Animator_Next = anim;
				anim.SetInteger( "EP_state", 1 );
				anim.SetBool( "wait", true );
			} else if( s_T_STORY_BATTLE.m_EpisodeStateArray[i] == 0 ) {
				M_STORY_BATTLE storyBattle_n = M_STORY_BATTLE_LIST.Instance.FindID( s_T_STORY_BATTLE.m_Chapter, i+1 );
				// A new episode with no story point uses the same animator state as an unchanged
				// one.
				if( storyBattle_n.m_StoryPoint == 0 ) {
					anim.SetInteger( "EP_state", 4 );
				} else {
					anim.SetInteger( "EP_state", 2 );
				}

			} else if( s_T_STORY_BATTLE.m_EpisodeStateArray[i] == epStateArray_old[i] ) {
				anim.SetInteger( "EP_state", 4 );
			} else {
				m_Animator_Wait = anim;
				anim.SetInteger( "EP_state", 3 );
				anim.SetBool( "wait", true );
			}
			anim.SetBool( "start", true );
		} else if( wait && s_T_STORY_BATTLE.m_Chapter < AppManager.UserData.m_T_STORY_BATTLE.m_Chapter ) {
			if( s_T_STORY_BATTLE.m_EpisodeStateArray[s_T_STORY_BATTLE.m_EpisodeStateArray.Length-1] == 2 ) {
				m_AutoNextTime = 2; //ステージ解放	2秒.
			} else {
				m_AutoNextTime = 4; //レベル解放	4秒.
			}
			m_MenuStory.SetMask( true );
		}
		// Skips the episode handled above; for a clear chapter i passes the array length and the
		// loop below does nothing.
		i += 1;
		for( ; i<s_T_STORY_BATTLE.m_EpisodeStateArray.Length; i++ ) {
			Animator anim = gameObject.transform.Find( "root/menu_icon" ).GetChild( i ).GetComponent<Animator>();
			anim.SetInteger( "EP_state", 0 );
			anim.SetBool( "start", true );
		}

		Animator root_a = gameObject.transform.Find( "root" ).GetComponent<Animator>();
		// For an opening, the title is written through TextFxWrapper and the plain Text is left
		// empty.
		if( m_bOpen ) {
			Text num = transform.Find( "root/bg_open/Text_num_large" ).GetComponent<Text>();
			Text chapter = transform.Find( "root/bg_open/Text_chapter" ).GetComponent<Text>();
			TextFxWrapper fxchapter = transform.Find( "root/bg_open/Text_chapter" ).GetComponent<TextFxWrapper>();
			Text num2 = transform.Find( "root/bg_open/Text_num_small" ).GetComponent<Text>();

			M_STORY_BATTLE storyBattle_n = M_STORY_BATTLE_LIST.Instance.FindID( m_chapter, 0 );
			num.text = string.Format( "{0:D2}", m_chapter );
			if( storyBattle_n != null ) {
				chapter.text = "";
				fxchapter.SetText( storyBattle_n.GetTitle() );
				num2.text = storyBattle_n.GetChapterText();
			} else {
				chapter.text = "";
				fxchapter.SetText( "CHAPTER " + m_chapter.ToString() );
				num2.text = "CHAPTER " + m_chapter.ToString();
			}

			transform.Find( "SE_slideChapter" ).gameObject.SetActive( true );
		}
		root_a.SetBool( "open", m_bOpen );
		root_a.SetBool( "open_wait", m_bOpen );
		root_a.SetBool( "atFirst", atFirst );
		root_a.SetBool( "start", true );
	}

	void Update() {
		if( !m_bAnimStart ) {
			return;
		}

		//起動時.
		if( m_setupFrame > 0 ) {
			//サーバからチャプターを取得.
			if( m_Task != null ) {
				if( m_Task.IsStateOK() ) {
					SetT_STORY_BATTLE( m_Task.m_T_STORY_BATTLE );
					m_setupFrame = 0;
					m_Task = null;
				}
			} else {
				// On the local path m_setupFrame is 1, so the first started frame applies the
				// user's progress.
				if( --m_setupFrame == 0 ) {
					SetT_STORY_BATTLE( AppManager.UserData.m_T_STORY_BATTLE );
				}
			}

		//アニメーション.
		} else if( m_Animator_Next != null || m_Animator_Wait != null ) {
			AnimatorStateInfo stateInfo = gameObject.transform.Find( "root" ).GetComponent<Animator>().GetCurrentAnimatorStateInfo( 0 );
			// Held episodes are released once layer 0 of the root animator has played its normal
			// or fade state to the end.
			if( stateInfo.IsName( "normal" )
			||  stateInfo.IsName( "fade" )
			) {
				if( stateInfo.normalizedTime >= 1f ) {
					if( m_Animator_Next != null ) {
						m_Animator_Next.SetBool( "wait", false );
						m_Animator_Next = null;
					}
					if( m_Animator_Wait != null ) {
						m_Animator_Wait.SetBool( "wait", false );
						m_Animator_Wait = null;
					}
				}
			}
		}

		//次のチャプターに飛び立つ.
		if( m_AutoNextTime > 0f ) {
			m_AutoNextTime -= Time.deltaTime;
			if( m_AutoNextTime <= 0f ) {
				m_AutoNextTime = -1;
				m_MenuStory.Open_Next();
			}
		}

		//スクロール.
		if( m_Scroll != eScroll.NONE ) {
			Vector3 position = gameObject.transform.localPosition;
			float time = 0.5f;
			// A scroll lasts 0.5 seconds divided by speed; the eased rate moves y from m_PosFrom
			// to m_PosTo.
			float rate = ( Time.time - m_ScrollTimer ) * m_ScrollTimerSpeed / time;
			if( rate >= 1f ) {
				if( m_Scroll == eScroll.OUT ) {
					// A page that scrolled out removes itself; Menu_Story already refers to the
					// new page.
					GameObject.Destroy( gameObject );
					return;
				} else {
					//スクロールが終了した.
					if( !m_bOpen ) {
						m_MenuStory.DisplayChapter( m_chapter );
					}
					m_Scroll = eScroll.NONE;
					position.y = m_PosTo;
				}
			} else {
				rate = Util.easeInOutQuad( rate, 0f, 1f, 1f );
				position.y = m_PosFrom + ( ( m_PosTo - m_PosFrom ) * rate );
			}
			gameObject.transform.localPosition = position;

		//チャプター開放演出.
		} else if( m_bOpen && m_setupFrame == 0 && m_Task == null ) {
			Animator anim = gameObject.transform.Find( "root" ).GetComponent<Animator>();
			//チャプター開放演出用のタイミングを待つ.
			if( anim.GetBool( "open_wait" ) ) {
				anim.SetBool( "open_wait", false );
				return;
			}

			AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo( 0 );
			if( stateInfo.IsName( "normal" )
			||  stateInfo.IsName( "fade" )
			) {
				if( stateInfo.normalizedTime >= 1f ) {
					transform.Find( "SE_slideChapter" ).gameObject.SetActive( false );

					m_MenuStory.DisplayChapter( m_chapter );
					m_bOpen = false;

					//ストーリー開放の演出Flagを落とすメッセージ.
					Scene_MenuCube.Instance.TagFind_SetActive( "BATCH_STORY", false );

					RequestStoreReview.Request( RequestStoreReview.eCheckType.STORY_CHAPTER_CLEAR );
				}
			}
		}
	}

	/// <summary>
	/// スクロールイン.
	/// </summary>
	public void Scroll_In( bool next_flag, float speed=1f ) {
		m_Scroll = eScroll.IN;
		m_ScrollTimer = Time.time;
		m_ScrollTimerSpeed = speed;

		// Example: with a page height of 1000, moving forward brings the new page in from y 1000
		// and sends the old one to y -1000; moving back reverses both signs.
		m_PosFrom = GetComponent<RectTransform>().sizeDelta.y;
		m_PosTo = 0;
		if( !next_flag ) {
			m_PosFrom = -m_PosFrom;
		}
	}

	/// <summary>
	/// スクロールアウト.
	/// </summary>
	public void Scroll_Out( bool next_flag, float speed=1f ) {
		m_Scroll = eScroll.OUT;
		m_ScrollTimer = Time.time;
		m_ScrollTimerSpeed = speed;

		m_PosFrom = 0;
		m_PosTo = GetComponent<RectTransform>().sizeDelta.y;
		if( next_flag ) {
			m_PosTo = -m_PosTo;
		}
	}

	/// <summary>
	/// ウインドウ表示.
	/// </summary>
	public void Click_Btn( int episode ) {
		AppManager.Audio.PlaySE(eResSE.SE_SELECT_SIMPLE);
		Scene_MenuCube.Instance.PopEpisodeWindow_TW( m_chapter, episode );
	}

	/// <summary>
	/// クリアしたエピソードをタップで再戦.
	/// </summary>
	public void Click_Story( int episode ) {
		AppManager.Audio.PlaySE(eResSE.SE_CLICK);
		Scene_Scenario.SetScenarioEpisode( 0, m_chapter, episode, -1, null );
	}
}
