/*
 * Runs a step-by-step menu tutorial as a state machine over the eStep enum, starting at the step
 * that matches the saved tutorial flag. Each step goes through three stages. Step_Set sets up
 * masks, guide animations and messages. Step_Exec polls every frame for the condition that
 * finishes the step. Step_End resets the shared UI and saves progress flags. Step_Next closes the
 * guide and raises m_bNextFlag, and Update then moves to the next enum value once the guide has
 * finished. UI events drive the deck-swap drag and the skip popup, and the skip popup changes the
 * scene once the saved finish flag's task reports OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_Tutorial : MonoBehaviour
{
	//進捗
	enum eStep
	{
		/// <summary>
		/// The order of these values is the tutorial script. Update advances with m_Step + 1,
		/// PlayMessage compares against FINISH_FADE_IN, and the tutorial_step event logs the
		/// numeric value. Inserting or moving a value therefore changes the flow, when the skip
		/// button appears, and the logged ids. NONE is m_Step's default until Start picks an entry
		/// step.
		/// </summary>
		NONE = 0,
		//デッキ編成チュートリアル
		DECK_FADE_IN,
		DECK_MESS,
		DECK_NAVI,
		//戦闘チュートリアル１
		BATTLE1_FADE_IN,
		BATTLE1_MESS,
		BATTLE1_TAB,
		BATTLE1_BTN,

		//ガチャチュートリアル
		CAPUSEL_FADE_IN,
		CAPUSEL_MESS_01,
		CAPUSEL_NAVI,
		CAPUSEL_OPEN,
		CAPUSEL_REWARD,
		CAPUSEL_MESS_02,
		CAPUSEL_TAB,

		//キャラ強化チュートリアル
		STEPUP_FADE_IN,
		STEPUP_MESS,
		STEPUP_CHAR,
		STEPUP_CHAR2,
		STEPUP_CHAR_OPEN_WAIT,
		STEPUP_MESS_02,
		STEPUP_LEVEL,
		STEPUP_OK,
		STEPUP_DEMO,
		STEPUP_DEMO_WAIT,
		STEPUP_MESS_03,
		STEPUP_CLOSE,

		//戦闘チュートリアル２
		BATTLE3_FADE_IN,
		BATTLE3_MESS,
		BATTLE3_TAB,
		BATTLE3_BTN,

		//スキルチュートリアル
		SKILLUP_FADE_IN,
		SKILLUP_MESS_01,
		SKILLUP_TAB,
		SKILLUP_MESS_02,
		SKILLUP_REWARD_REQEST,
		SKILLUP_REWARD,
		SKILLUP_REWARD_END,
		SKILLUP_MESS_03,
		SKILLUP_CHARA_SELECT,
		SKILLUP_GROWTH_SELECT,
		SKILLUP_CHAR_OPEN_WAIT,
		SKILLUP_MESS_04,
		SKILLUP_SKILL_SELECT,
		SKILLUP_OK,
		SKILLUP_DEMO,
		SKILLUP_DEMO_WAIT,
		SKILLUP_MESS_05,
		SKILLUP_CLOSE,

		//進化チュートリアル
		CLASSUP_MESS_01,
		CLASSUP_REWARD_REQEST,
		CLASSUP_REWARD,
		CLASSUP_REWARD_END,
		CLASSUP_CLASS_SELECT,
		CLASSUP_OK,
		CLASSUP_DEMO,
		CLASSUP_DEMO_WAIT,
		CLASSUP_MESS_02,
		CLASSUP_CLOSE,
		CHECKSTATUS_MESS_01,
		CHECKSTATUS_MESS_01B,
		CHECKSTATUS_WAIT,
		CHECKSTATUS_MESS_02,
		CHECKSTATUS_END,

		//チュートリアル終わり
		FINISH_FADE_IN,
		FINISH_MESS_01,
		FINISH_MESS_02,

		/// <summary>
		/// Stepping past FINISH_MESS_02 reaches END, where Step_Set tears the tutorial down;
		/// IsStep_End then blocks any further advance.
		/// </summary>
		END,
	};

	eStep m_Step;
	/// <summary>
	/// Set by Step_Next. While it is true, Update runs neither Step_Exec nor the skip check, and
	/// waits for the guide to close before moving exactly one step forward.
	/// </summary>
	bool m_bNextFlag;

	/// <summary>
	/// The live team entries (deck slot 1, list slot 0) that are hidden while clones of them are
	/// dragged on the swap node.
	/// </summary>
	private Menu_Team_Unit m_Swap_Deck_TeamUnit;
	private Menu_Team_Unit m_Swap_List_TeamUnit;
	private GameObject m_DeckObj;
	private GameObject m_ListObj;
	/// <summary>
	/// Where the list holder was when the drag began; SwapDragEnd snaps it back here when the drop
	/// misses the deck holder.
	/// </summary>
	private Vector3 m_ListPos;
	/// <summary>
	/// True only between SwapDragStart and SwapDragEnd; Swap_Enter and Swap_Exit ignore pointer
	/// events outside a drag.
	/// </summary>
	private bool m_Swap_Flag;
	/// <summary>
	/// True while the dragged item is over the deck holder; SwapDragEnd reads it to decide between
	/// advancing and snapping back.
	/// </summary>
	private bool m_Swap_Enter;
	private GameObject m_messageObj;
	/// <summary>
	/// Raised when the tutorial is finished by skipping or by CHECKSTATUS_MESS_02; from then on
	/// Update stops running steps and only waits for the saved flag before changing scene.
	/// </summary>
	private bool m_messageYes;
	[SerializeField]private Menu_Team m_MenuTeam;
	private Menu_TutorialCommon m_CommonObject;
	/// <summary>
	/// The menu tab that the tab steps wait for; NUM until BATTLE1_TAB, BATTLE3_TAB, CAPUSEL_TAB or
	/// SKILLUP_TAB sets it in Step_Set.
	/// </summary>
	private Scene_MenuCube.eMenu m_CheckMenu = Scene_MenuCube.eMenu.NUM;

	/// <summary>
	/// The reward request in flight between a *_REWARD_REQEST step and its *_REWARD step; it is set
	/// to null once its rewards are shown.
	/// </summary>
	private TUTORIAL_REWARD_TASK m_Task;
	/// <summary>
	/// Shared by the three DEMO_WAIT steps and CHECKSTATUS_WAIT; each path resets it to zero before
	/// its wait step starts, and only Step_Exec of the waiting step adds to it.
	/// </summary>
	private float m_Timer;								// タイマー
	/// <summary>
	/// Popup count taken right after the class-up reward window opens, so CLASSUP_REWARD_END can
	/// detect when exactly that window has closed.
	/// </summary>
	private int m_ChildCount;
	private const float cLevelUpWaitTime = 2.0f;		// レベルアップ表示完了までの待ち時間
	private const float cCheckStatusWaitTime = 3.0f;	// ステータス確認完了までの待ち時間

	public void Setup( Menu_Team menu_team )
	{
		// The component can start disabled; enabling it here lets Unity call Start and Update
		// afterwards.
		enabled = true;

		m_MenuTeam = menu_team;
		m_CommonObject = GetComponent<Menu_TutorialCommon>();
		m_CommonObject.Setup();
		// The Android back button stays off for the whole tutorial and is turned back on only in
		// the END step.
		AppManager.Instance.SetAndroidBackEnable(false);
	}


	// Use this for initialization
	void Start()
	{
		// Fetched again here so m_CommonObject is set even if Setup has not been called before
		// Start.
		m_CommonObject = GetComponent<Menu_TutorialCommon>();

		//現在のチュートリアルを確認
		int tutorialFlag = AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;

		//共通部分をスタート
		m_CommonObject.StartCommon( Click_Skip );
		// m_Text shows the current step name, written every frame in Update, but it is hidden
		// here.
		m_CommonObject.m_Text.gameObject.SetActive(false);

		// Maps the saved progress flag to an entry step. Later sections start mid-way: SKILLUP
		// begins at SKILLUP_MESS_03 and CLASSUP at CLASSUP_CLASS_SELECT. A flag not listed here
		// leaves m_Step at NONE, and Step_Exec does nothing for NONE.
		switch( (eTutorial)tutorialFlag )
		{
			case eTutorial.START:
				Step_Set( eStep.DECK_FADE_IN );
				break;
			case eTutorial.BATTLE_1:
				Step_Set( eStep.BATTLE1_FADE_IN );
				break;
			case eTutorial.CAPUSEL:
				Step_Set( eStep.CAPUSEL_FADE_IN );
				break;
			case eTutorial.STEPUP:
				Step_Set( eStep.STEPUP_FADE_IN );
				break;
			case eTutorial.BATTLE_3:
				Step_Set( eStep.BATTLE3_FADE_IN );
				break;
			case eTutorial.SKILLUP_REWARD:
				Step_Set( eStep.SKILLUP_FADE_IN );
				break;
			case eTutorial.SKILLUP:
				Step_Set( eStep.SKILLUP_MESS_03 );
				break;
			case eTutorial.CLASSUP_REWARD:
				Step_Set( eStep.CLASSUP_MESS_01 );
				break;
			case eTutorial.CLASSUP:
				Step_Set( eStep.CLASSUP_CLASS_SELECT );
				break;
			case eTutorial.CLASSUP_END:
				Step_Set( eStep.CHECKSTATUS_MESS_01 );
				break;
			case eTutorial.FINISH:
				Step_Set( eStep.FINISH_FADE_IN );
				break;
		}
		
	}

	//次のフラグを送信する
	void SendTutorialFlag( eTutorial flag )
	{
		//再起動時に戻ってくる用
		AppManager.UserData.SendTutorialFlag( (int)flag );
	}

	//見えない壁をセット
	void SetEventMask_Rect( Vector2 pos , Vector2 size )
	{
		// Uses the world position with z forced to 0, so the coordinates passed in below are world
		// units, not canvas pixels. Turning raycastTarget off stops the mask's own Image from
		// catching touches.
		m_CommonObject.m_EventMask.GetComponent<RectTransform>().position = new Vector3( pos.x , pos.y , 0 );
		m_CommonObject.m_EventMask.GetComponent<RectTransform>().sizeDelta = size;
		m_CommonObject.m_EventMask.GetComponent<Image>().raycastTarget = false;
	}

	void Start_SwapNode()
	{
		// Deck slot 1 and list slot 0 are the pair the user is asked to swap.
		m_Swap_Deck_TeamUnit = Scene_MenuCube.Instance.GetMenuTeam().GetDeckUnitTeam(1);
		m_Swap_List_TeamUnit = Scene_MenuCube.Instance.GetMenuTeam().GetListUnitTeam(0);

		m_DeckObj = m_CommonObject.m_SwapNode.transform.GetChild(0).gameObject;
		m_ListObj = m_CommonObject.m_SwapNode.transform.GetChild(1).gameObject;

		m_ListPos = m_ListObj.transform.localPosition;

		m_DeckObj.transform.localScale = Vector3.one;
		m_ListObj.transform.localScale = Vector3.one;

		// The clones are crossed over: the list unit's clone sits in the deck holder and the deck
		// unit's clone in the list holder. Each clone copies the scale of the original whose slot
		// it now fills.
		Menu_Team_Unit listUnit = Util.CreateInstance(m_Swap_List_TeamUnit.gameObject).GetComponent<Menu_Team_Unit>();
		Menu_Team_Unit deckUnit = Util.CreateInstance(m_Swap_Deck_TeamUnit.gameObject).GetComponent<Menu_Team_Unit>();

		Util.SetParentAndLayer( listUnit.gameObject , m_DeckObj );
		listUnit.SetRaycastTarget(false);
		listUnit.transform.localPosition = Vector3.zero;
		listUnit.transform.localScale = m_Swap_Deck_TeamUnit.transform.localScale;
		
		Util.SetParentAndLayer( deckUnit.gameObject , m_ListObj );
		deckUnit.SetRaycastTarget(false);
		deckUnit.transform.localPosition = Vector3.zero;
		deckUnit.transform.localScale = m_Swap_List_TeamUnit.transform.localScale;

		// Both holder Images become fully transparent. Alpha does not affect raycasts, so they
		// still receive the drag and enter/exit events.
		Color col = Color.white;
		col.a = 0.0f;

		m_DeckObj.GetComponent<Image>().color = col;
		m_ListObj.GetComponent<Image>().color = col;

		// The originals are hidden so only the clones on the swap node are visible; End_SwapNode
		// reverses this.
		m_Swap_Deck_TeamUnit.gameObject.SetActive( false );
		m_Swap_List_TeamUnit.gameObject.SetActive( false );
		m_CommonObject.m_SwapNode.SetActive( true );
	}

	void End_SwapNode()
	{
		// Only the clones under the holders are destroyed; the holders stay for any later use of
		// the swap node.
		Util.GameObjectChildDestroy(m_DeckObj);
		Util.GameObjectChildDestroy(m_ListObj);

		m_Swap_Deck_TeamUnit.gameObject.SetActive( true );
		m_Swap_List_TeamUnit.gameObject.SetActive( true );
		m_CommonObject.m_SwapNode.SetActive( false );
	}

	void Awake()
	{
		
	}

	void OnDestroy()
	{
		// On the END path EndCommon has already run before Destroy, so it is called a second time
		// here.
		if( m_CommonObject != null )
		{
			m_CommonObject.EndCommon();
		}
	}


	// Update is called once per frame
	void Update()
	{
		// Updated every frame even though Start hides the text.
		m_CommonObject.m_Text.text = m_Step.ToString();

		if( m_bNextFlag )
		{
			// The step only changes after the guide animation Step_Next closed has ended, or when
			// no guide was shown.
			if( m_CommonObject.m_EventGuide.gameObject.GetActive() == false || m_CommonObject.m_EventGuide.IsEnd() == true )
			{
				m_bNextFlag = false;
				
				// At END, m_bNextFlag is cleared without advancing, so the enum never runs past
				// END.
				if( IsStep_End() == false )
				{
					Step_Set( (eStep)((int)m_Step + 1) );
				}
			}
		
		}
		else
		{
			if( m_messageYes == true )
			{
				// The scene change waits until the user data reports its last task OK, normally
				// the FINISH flag just sent, so the flag is saved before the tutorial leaves.
				// Resetting m_Step to NONE makes any further Step_Exec do nothing.
				if( AppManager.UserData.IsLastTask_StateOK() )
				{
					m_CommonObject.EndCommon();
					AppManager.Instance.ChangeScene( "MenuCube" , true );
					m_messageYes = false;
					m_Step = eStep.NONE;
				}
			}
			else
			{
				Step_Exec( m_Step );
			}
		}
	}


	public bool IsStep_End()
	{
		return ( m_Step == eStep.END );
	}

	/// <summary>
	/// Used by both the polling in Step_Exec and UI callbacks. Masking all input here prevents
	/// further taps until Update moves the step forward.
	/// </summary>
	public void Step_Next()
	{
		if( IsStep_End() == false )
		{
			m_CommonObject.SetBlackMask_Layer(0 , -1 , 0 , 0 , 0 );
			m_CommonObject.SetEventMask_All();

			if( m_CommonObject.m_EventGuide.gameObject.GetActive() == true )
			{
				m_CommonObject.m_EventGuide.Close();
			}

			m_bNextFlag = true;
		}
	}


	//ステップの設定
	void Step_Set( eStep step )
	{
		//今と違うステップだったら終了させる
		if( m_Step != step )
		{
			// The outgoing step is finished first, so its flag saving and mask reset happen before
			// the new step sets up its own masks. Re-setting the current step skips Step_End and
			// only repeats the setup below.
			Step_End(m_Step);
			m_Step = step;
		}

		switch( m_Step )
		{
			case eStep.END :
				{
					// Destroy is deferred to the end of the frame, so the lines after it still
					// run. They save the END flag, restore the menu's popup node and setup, and
					// turn the back button on again.
					m_CommonObject.EndCommon();
					Destroy( this.gameObject );

					SendTutorialFlag( eTutorial.END );
					Scene_MenuCube.Instance.SetPopupNode( m_CommonObject.m_BackNode );
					Scene_MenuCube.Instance.SetupAfter( false );
					//戻るを有効化
					AppManager.Instance.SetAndroidBackEnable(true);
				}
				break;
			
			//デッキ編成チュートリアル
			case eStep.DECK_FADE_IN :
				{
					// Each FADE_IN step only switches the menu tab. Its Step_Exec then waits until
					// loading has finished before moving on.
					Scene_MenuCube.Instance.SetupMenuTab(Scene_MenuCube.eMenu.TEAM);
					Start_SwapNode();
				}
				break;
				
			//戦闘チュートリアル１
			case eStep.BATTLE1_FADE_IN :
			//キャラ強化チュートリアル
			case eStep.STEPUP_FADE_IN :
			//戦闘チュートリアル２
			case eStep.BATTLE3_FADE_IN :
				{
					Scene_MenuCube.Instance.SetupMenuTab(Scene_MenuCube.eMenu.TEAM);
				}
				break;

			//ガチャチュートリアル
			case eStep.CAPUSEL_FADE_IN :
				{
					Scene_MenuCube.Instance.SetupMenuTab(Scene_MenuCube.eMenu.BATTLE);
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_FADE_IN :
				{
					Scene_MenuCube.Instance.SetupMenuTab(Scene_MenuCube.eMenu.BATTLE);
				}
				break;

			//チュートリアル終わり
			case eStep.FINISH_FADE_IN :
				{
					// From here to END there is no skip button, and PlayMessage no longer turns it
					// on because these steps are at or after FINISH_FADE_IN.
					m_CommonObject.m_BtnSkip.SetActive(false);
					Scene_MenuCube.Instance.SetupMenuTab(Scene_MenuCube.eMenu.BATTLE);
				}
				break;

			//メッセージ
			//デッキ編成チュートリアル
			case eStep.DECK_MESS :
				{
					PlayMessage( "mesTutorial_000,mesTutorial_010" );
				}
				break;

			//戦闘チュートリアル１
			case eStep.BATTLE1_MESS :
				{
					PlayMessage( "mesTutorial_020" );
				}
				break;

			//戦闘チュートリアル２
			case eStep.BATTLE3_MESS :
				{
					PlayMessage( "mesTutorial_190" );
				}
				break;

			//ガチャチュートリアル
			case eStep.CAPUSEL_MESS_01 :
				{
					PlayMessage( "mesTutorial_170" );
				}
				break;

			case eStep.CAPUSEL_MESS_02 :
				{
					PlayMessage( "mesTutorial_175" );
				}
				break;

			//キャラ強化チュートリアル
			case eStep.STEPUP_MESS :
				{
					PlayMessage( "mesTutorial_180" );
				}
				break;

			case eStep.STEPUP_MESS_02 :
				{
					// The message steps that follow a selection keep a highlight on screen while
					// the text plays. Other message steps rely on the mask reset in Step_End.
					m_CommonObject.SetBlackMask_Layer(0 , 4 , 0 , -0.04f , 1.2f );
					PlayMessage( "mesTutorial_184" );
				}
				break;

			case eStep.STEPUP_MESS_03 :
				{
					PlayMessage( "mesTutorial_186" );
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_MESS_01 :
				{
					PlayMessage( "mesTutorial_300" );
				}
				break;

			case eStep.SKILLUP_MESS_02 :
				{
					PlayMessage( "mesTutorial_310" );
				}
				break;

			case eStep.SKILLUP_MESS_03 :
				{
					// SKILLUP_MESS_03 can be an entry step from Start, so it selects the TEAM tab
					// itself instead of relying on an earlier FADE_IN.
					Scene_MenuCube.Instance.SetupMenuTab(Scene_MenuCube.eMenu.TEAM);
					PlayMessage( "mesTutorial_320" );
				}
				break;

			case eStep.SKILLUP_MESS_04 :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 4 , 0 , 0.025f , 1.2f );
					PlayMessage( "mesTutorial_330" );
				}
				break;

			case eStep.SKILLUP_MESS_05 :
				{
					PlayMessage( "mesTutorial_340" );
				}
				break;

			//進化チュートリアル
			case eStep.CLASSUP_MESS_01 :
				{
					Scene_MenuCube.Instance.SetupMenuTab(Scene_MenuCube.eMenu.TEAM);
					PlayMessage( "mesTutorial_350" );
				}
				break;

			case eStep.CLASSUP_MESS_02 :
				{
					Scene_MenuCube.Instance.SetupMenuTab(Scene_MenuCube.eMenu.TEAM);
					PlayMessage( "mesTutorial_360" );
				}
				break;

			case eStep.CHECKSTATUS_MESS_01 :
				{
					// Resets the shared timer at the start of the status-check section;
					// CHECKSTATUS_WAIT is the step that adds to it.
					m_Timer = 0.0f;
					PlayMessage( "mesTutorial_365" );
				}
				break;

			case eStep.CHECKSTATUS_MESS_01B :
				{
					PlayMessage( "mesTutorial_366" );
				}
				break;

			case eStep.CHECKSTATUS_MESS_02 :
				{
					PlayMessage( "mesTutorial_370" );
				}
				break;

			//チュートリアル終わり
			case eStep.FINISH_MESS_01 :
				{
					PlayMessage( "mesTutorial_228" );
				}
				break;

			case eStep.FINISH_MESS_02 :
				{
					PlayMessage( "mesTutorial_230" );
				}
				break;


			//誘導系
			//デッキ編成チュートリアル
			case eStep.DECK_NAVI :
				{
					// Two highlighted areas are set: one for the deck slot and one for the list
					// slot. The swipe guide shows the drag; the drag itself is handled by the
					// Swap* callbacks and Step_Exec.
					m_CommonObject.SetBlackMask_Layer(0 , 0 , 0.07f , -0.19f , 1.1f );
					m_CommonObject.SetBlackMask_Layer(1 , 1 , -0.005f , -0.22f , 1.2f );
					PlaySwaip( new Vector2( 0.5f , 2.0f) );
				}
				break;

			//戦闘チュートリアル１
			case eStep.BATTLE1_TAB :
			//戦闘チュートリアル２
			case eStep.BATTLE3_TAB :
				{
					// m_CheckMenu records which tab Step_Exec should wait for. The mask rectangle
					// is centred at y -6.0, and the tap hand is drawn slightly lower at y -6.6;
					// the other steps use the same pattern.
					m_CheckMenu = Scene_MenuCube.eMenu.BATTLE;
					SetEventMask_Rect( new Vector2( -1.54f , -6.0f ) , new Vector2( 1.4f , 1.5f ) );
					m_CommonObject.SetBlackMask_Layer(0 , 0 , 0.076f , 0.30f , 1.1f );
					PlayTap( new Vector2( -1.5f , -6.6f ) );
				}
				break;

			case eStep.BATTLE1_BTN :
			//戦闘チュートリアル２
			case eStep.BATTLE3_BTN :
				{
					SetEventMask_Rect( new Vector2( 0.0f , -1.65f ) , new Vector2( 2.5f , 2.5f ) );
					m_CommonObject.SetBlackMask_Layer(0 , 2 , 0.001f , 0.077f , 1.15f );
					PlayTap( new Vector2( 0.0f , -2.1f ) );
				}
				break;

			//ガチャチュートリアル
			case eStep.CAPUSEL_TAB :
			case eStep.SKILLUP_TAB :
				{
					m_CheckMenu = Scene_MenuCube.eMenu.TEAM;
					SetEventMask_Rect( new Vector2( -3.05f , -6.0f ) , new Vector2( 1.4f , 1.5f ) );
					m_CommonObject.SetBlackMask_Layer(0 , 0 , 0.15f , 0.30f , 1.0f );
					PlayTap( new Vector2( -3.05f , -6.6f ) );
				}
				break;

			case eStep.CAPUSEL_NAVI :
				{
					SetEventMask_Rect( new Vector2( -2.8f , -4.3f ) , new Vector2( 1.0f , 1.0f ) );
					m_CommonObject.SetBlackMask_Layer(0 , 0 , 0.137f , 0.21f , 1.0f );
					PlayTap( new Vector2( -2.7f , -5.2f ) );
				}
				break;
				
			case eStep.CAPUSEL_OPEN :
				{
					// The skip button is hidden while the draw is opening and comes back when
					// CAPUSEL_REWARD ends.
					m_CommonObject.m_BtnSkip.SetActive(false);
					SetEventMask_Rect( new Vector2( -1.25f , -2.87f + 0.0f ) , new Vector2( 2.5f , 1.0f ) );
					m_CommonObject.SetBlackMask_Layer(0 , 3 , 0.064f , 0.14f , 1.0f );
					PlayTap( new Vector2( -1.2f , -2.87f - 0.93f + 0.0f ) );
				}
				break;

			case eStep.CAPUSEL_REWARD :
				{
					// A 20 by 20 rectangle covers the whole screen area, and the black mask is
					// turned off so the reward display can be seen in full.
					SetEventMask_Rect( new Vector2( 0.0f , 0.0f ) , new Vector2( 20.0f , 20.0f ) );
					m_CommonObject.SetBlackMask(false);
				}
				break;

			//キャラ強化チュートリアル
			case eStep.STEPUP_CHAR :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 0 , 0.146f , -0.015f , 1.0f );
					SetEventMask_Rect( new Vector2( -2.92f , 0.28f ) , new Vector2( 1.2f , 1.5f ) );
					PlayTap( new Vector2( -2.9f , 0.0f - 0.25f ) );
				}
				break;

			case eStep.STEPUP_CHAR2 :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 3 , 0.126f , 0.088f , 0.8f );
					SetEventMask_Rect( new Vector2( -2.59f , -1.92f ) , new Vector2( 1.62f , 0.6f ) );
					PlayTap( new Vector2( -2.56f , -2.7f ) );
				}
				break;

			case eStep.STEPUP_LEVEL :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 3 , -0.133f , 0.189f , 0.8f );
					SetEventMask_Rect( new Vector2( 2.69f , -3.88f ) , new Vector2( 1.8f , 0.7f ) );
					PlayTap( new Vector2( 2.64f , -4.64f ) );
				}
				break;

			// The step-up, skill and class-up confirmations share one button position.
			case eStep.STEPUP_OK :
			//スキルチュートリアル
			case eStep.SKILLUP_OK :
			//進化チュートリアル
			case eStep.CLASSUP_OK :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 3 , 0.0f , 0.259f , 1.0f );
					SetEventMask_Rect( new Vector2( 0.0f , -5.3f ) , new Vector2( 2.5f , 1.0f ) );
					PlayTap( new Vector2( 0.0f , -5.3f - 0.81f ) );
				}
				break;

			case eStep.STEPUP_DEMO :
			//スキルチュートリアル
			case eStep.SKILLUP_DEMO :
			//進化チュートリアル
			case eStep.CLASSUP_DEMO :
				{
					// The skip button stays hidden through the demo; Step_End of the DEMO step
					// turns it back on.
					SetEventMask_Rect( new Vector2( 0.0f , -5.34f ) , new Vector2( 2.5f , 1.0f ) );
					m_CommonObject.SetBlackMask(false);
					m_CommonObject.m_BtnSkip.SetActive(false);
				}
				break;

			case eStep.STEPUP_DEMO_WAIT :
			//スキルチュートリアル
			case eStep.SKILLUP_DEMO_WAIT :
			//進化チュートリアル
			case eStep.CLASSUP_DEMO_WAIT :
				{
					m_CommonObject.SetBlackMask(false);
				}
				break;

			case eStep.STEPUP_CLOSE :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 2 , -0.148f , 0.0f - 0.26f , 0.4f );
					SetEventMask_Rect( new Vector2( 3.0f , 0.0f + 5.32f ) , new Vector2( 1.0f , 1.0f ) );
					PlayTap( new Vector2( 3.0f , 4.6f ) );
				}
				break;

			case eStep.SKILLUP_CLOSE :
			//進化チュートリアル
			case eStep.CLASSUP_CLOSE :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 2 , 0.148f , 0.0f - 0.26f , 0.4f );
					SetEventMask_Rect( new Vector2( -3.0f , 0.0f + 5.32f ) , new Vector2( 1.0f , 1.0f ) );
					PlayTap( new Vector2( -3.0f , 4.6f ) );
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_REWARD_REQEST :
			//進化チュートリアル
			case eStep.CLASSUP_REWARD_REQEST :
				{
					// No skip is offered while the reward request is pending. The button comes
					// back when the matching DEMO step ends.
					m_CommonObject.m_BtnSkip.SetActive(false);
					m_CommonObject.SetBlackMask(false);
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_REWARD :
			//進化チュートリアル
			case eStep.CLASSUP_REWARD :
				{
					m_CommonObject.SetBlackMask(false);
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_REWARD_END :
			//進化チュートリアル
			case eStep.CLASSUP_REWARD_END :
				{
					m_CommonObject.SetBlackMask(false);
					SetEventMask_Rect( new Vector2( 0.0f , 0.0f) , new Vector2( 20.0f , 20.0f ) );
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_CHARA_SELECT :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 0 , 0.146f , 0.075f , 1.0f );
					SetEventMask_Rect( new Vector2( -2.92f , -1.475f ) , new Vector2( 1.2f , 1.5f ) );
					PlayTap( new Vector2( -2.9f , -2.3f ) );
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_GROWTH_SELECT :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 3 , 0.126f , 0.133f , 0.8f );
					SetEventMask_Rect( new Vector2( -2.59f , -2.875f ) , new Vector2( 1.62f , 0.6f ) );
					PlayTap( new Vector2( -2.56f , -3.655f ) );
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_SKILL_SELECT :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 3 , -0.133f , 0.252f , 0.8f );
					SetEventMask_Rect( new Vector2( 2.69f , -5.17f ) , new Vector2( 1.8f , 0.7f ) );
					PlayTap( new Vector2( 2.64f , -5.93f ) );
				}
				break;

			//進化チュートリアル
			case eStep.CLASSUP_CLASS_SELECT :
				{
					m_CommonObject.SetBlackMask_Layer(0 , 3 , -0.133f , 0.12f , 0.8f );
					SetEventMask_Rect( new Vector2( 2.69f , -2.59f ) , new Vector2( 1.8f , 0.7f ) );
					PlayTap( new Vector2( 2.64f , -3.35f ) );
				}
				break;

			//ステータス確認
			case eStep.CHECKSTATUS_WAIT :
				{
					m_CommonObject.SetBlackMask(false);
					// Half-size tap guide. Step_Exec only accepts the tap after
					// cCheckStatusWaitTime.
					PlayTapScale( new Vector2( 3.0f , -6.295f ) , new Vector2( 0.5f , 0.5f ) );
				}
				break;

			default:
				break;
		}

		// The begin event is tied to the first step of the first section, so entering later
		// sections does not log it again.
		if( m_Step == eStep.DECK_FADE_IN )
		{
			//初回開始イベント
			Firebase.Analytics.FirebaseAnalytics.LogEvent( Firebase.Analytics.FirebaseAnalytics.EventTutorialBegin );
		}

		//ステップ開始
		Firebase.Analytics.Parameter stepId = new Firebase.Analytics.Parameter ("id" , (int)m_Step );
		Firebase.Analytics.Parameter stepName = new Firebase.Analytics.Parameter ("name" , m_Step.ToString() );
		// Logged on every Step_Set, including a repeat of the current step. It uses the enum's
		// number and name, so reordering eStep changes the reported ids.
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("tutorial_step" ,
			stepId ,
			stepName
		);

		// A completion through the normal route logs id 0; Click_Yes logs id 1 for a skip.
		if( m_Step == eStep.CHECKSTATUS_END )
		{
			//チュートリアル終了イベント
			Firebase.Analytics.Parameter endId = new Firebase.Analytics.Parameter ("id" , 0 );
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("tutorial_complete" ,
				endId
			);
		}

	}

	void Step_End( eStep step )
	{
		eTutorial tutorialFlag;

		switch( step )
		{
			// NONE and END have nothing to finish and skip the shared reset at the bottom.
			case eStep.NONE :
				return;
			
			case eStep.END :
				return;

			//デッキ編成チュートリアル
			case eStep.DECK_NAVI :
				{
					// This case returns instead of breaking, so the shared mask and guide reset at
					// the bottom is not run when DECK_NAVI ends.
					End_SwapNode(); 

					//現在のチュートリアルを確認
					tutorialFlag = (eTutorial)AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;

					// BATTLE_1 is only sent while the saved flag is START or DECK; any other saved
					// flag is left as it is.
					if( tutorialFlag == eTutorial.START || tutorialFlag == eTutorial.DECK )
					{
						SendTutorialFlag( eTutorial.BATTLE_1 );
					}
				}
				return;

			//ガチャチュートリアル
			case eStep.CAPUSEL_OPEN :
				{
					//現在のチュートリアルを確認
					tutorialFlag = (eTutorial)AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;

					// The number is written straight into the local profile and is not passed
					// through SendTutorialFlag; the same applies to the STEPUP, SKILLUP and
					// CLASSUP cases below.
					if( tutorialFlag == eTutorial.CAPUSEL )
					{
						//仮に保存しておく
						//ガチャは回数をチェックするため……
						AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag = 50;
					}
				}
				break;
			
			//キャラ強化チュートリアル
			case eStep.STEPUP_OK :
				{
					//現在のチュートリアルを確認
					tutorialFlag = (eTutorial)AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;

					if( tutorialFlag == eTutorial.STEPUP )
					{
						AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag = 60;
					}

					// The OK steps can be left through Step_Set instead of Step_Next, which would
					// close the guide; the guide is stopped here instead.
					StopTap();
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_OK :
				{
					//現在のチュートリアルを確認
					tutorialFlag = (eTutorial)AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;

					if( tutorialFlag == eTutorial.SKILLUP )
					{
						AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag = 80;
					}

					StopTap();
				}
				break;

			//進化チュートリアル
			case eStep.CLASSUP_OK :
				{
					//現在のチュートリアルを確認
					tutorialFlag = (eTutorial)AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;

					if( tutorialFlag == eTutorial.CLASSUP )
					{
						AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag = 90;
					}

					StopTap();
				}
				break;

			//ガチャチュートリアル
			case eStep.CAPUSEL_REWARD :
			//キャラ強化チュートリアル
			case eStep.STEPUP_DEMO :
			//スキルチュートリアル
			case eStep.SKILLUP_DEMO :
			//進化チュートリアル
			case eStep.CLASSUP_DEMO :
				{
					//SkipタップをOn
					m_CommonObject.m_BtnSkip.SetActive(true);
				}
				break;
		}

		//初期化
		m_CommonObject.SetEventMask_All();
		// This reset is reached by every step except NONE, END and DECK_NAVI. The reward and demo
		// cases just above have already turned the skip button back on.
		m_CommonObject.SetBlackMask_All();
		m_CommonObject.m_EventGuide.gameObject.SetActive(false);
	}

	void Step_Exec( eStep step )
	{
		// Each case polls for the event that finishes the current step. The steps that only start
		// a request, check a timer or watch input need no setup here.
		switch( step )
		{
			//戦闘チュートリアル１
			case eStep.BATTLE1_TAB :
			//ガチャチュートリアル
			case eStep.CAPUSEL_TAB :
			//戦闘チュートリアル２
			case eStep.BATTLE3_TAB :
			//スキルチュートリアル
			case eStep.SKILLUP_TAB :
				{
					// Polled each frame until the user opens the tab named by m_CheckMenu; the tap
					// mask keeps other tabs unreachable.
					if( Scene_MenuCube.Instance.IsMenuTabCechk(m_CheckMenu) == true )
					{
						Step_Next();
					}
				}
				break;

			//デッキ編成チュートリアル
			case eStep.DECK_NAVI :
				{
					// While dragging, the list holder follows the pointer in UI coordinates. Drop
					// handling happens in SwapDragEnd, not here.
					if( m_Swap_Flag == true )
					{
						m_ListObj.transform.localPosition = AppManager.Input.GetPos_UI();
					}
				}
				break;

			//ガチャチュートリアル
			case eStep.CAPUSEL_NAVI :
				{
					// Any popup appearing under m_PopNode counts as the draw screen having opened.
					if( m_CommonObject.m_PopNode.transform.childCount > 0 )
					{
						Step_Next();
					}
				}
				break;

			//キャラ強化チュートリアル
			case eStep.STEPUP_CHAR :
			//スキルチュートリアル
			case eStep.SKILLUP_CHARA_SELECT :
				{
					// Advances once the team menu reports that its unit-change view is active.
					if( m_MenuTeam.IsActive_ChangeUnit() == true )
					{
						Step_Next();
					}
				}
				break;

			//キャラ強化チュートリアル
			case eStep.STEPUP_CHAR2 :
			//スキルチュートリアル
			case eStep.SKILLUP_GROWTH_SELECT :
				{
					if( m_CommonObject.m_PopNode.transform.childCount > 0 )
					{
						Step_Next();
					}
				}
				break;

			//キャラ強化チュートリアル
			case eStep.STEPUP_CHAR_OPEN_WAIT :
			//スキルチュートリアル
			case eStep.SKILLUP_CHAR_OPEN_WAIT :
				{
					//オープンされて、キャラが見えた時点で次
					if( m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>().IsOpenEnd() == true )
					{
						// This step only follows a step that waited for a popup, so child 0 is
						// expected to be the unit window; GetChild(0) throws if m_PopNode is
						// empty.
						Step_Next();
					}
				}
				break;

			//ガチャチュートリアル
			case eStep.CAPUSEL_OPEN :
				{
					// More than one child means a second popup has opened on top of the first.
					if( m_CommonObject.m_PopNode.transform.childCount > 1 )
					{
						Step_Next();
					}
				}
				break;

			case eStep.CAPUSEL_REWARD :
				{
					// Advances only when every popup has closed, for example once the reward
					// display is dismissed.
					if( m_CommonObject.m_PopNode.transform.childCount == 0 )
					{
						Step_Next();
					}
				}
				break;

			//キャラ強化チュートリアル
			case eStep.STEPUP_CLOSE :
				{
					// Step-up finishes when the unit window reports its opening has ended, while
					// skill and class-up wait for the window to return to MAIN mode.
					if( m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>().IsOpenEnd() == false )
					{
						Step_Next();
					}
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_CLOSE :
			//進化チュートリアル
			case eStep.CLASSUP_CLOSE :
				{
					if( m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>().GetCurrentMode() == Menu_Profile_UnitWindow.eMode.MAIN )
					{
						Step_Next();
					}
				}
				break;

			//キャラ強化チュートリアル
			case eStep.STEPUP_LEVEL :
			//スキルチュートリアル
			case eStep.SKILLUP_SKILL_SELECT :
			//進化チュートリアル
			case eStep.CLASSUP_CLASS_SELECT :
				{
					//進化チェックはウィンドウが閉じてるとき、次タブを開いておく
					if( step == eStep.CLASSUP_CLASS_SELECT )
					{
						// For class-up, the tutorial unit is opened again whenever no popup is
						// present, so the step can resume after a restart or after the window was
						// closed.
						if( m_CommonObject.m_PopNode.transform.childCount == 0 )
						{
							Scene_MenuCube.Instance.GetMenuTeam().OpenTutorialUnit();
						}
					}

					// All three selection steps advance when the unit window enters STEP mode.
					if( m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>().GetCurrentMode() == Menu_Profile_UnitWindow.eMode.STEP )
					{
						Step_Next();
					}
				}
				break;
			
			//キャラ強化チュートリアル
			case eStep.STEPUP_OK :
				{
					// Jumps to STEPUP_DEMO with Step_Set instead of Step_Next. The step changes in
					// this same frame, and the guide is stopped by Step_End, not closed and waited
					// on.
					if( m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>().GetCurrentDemo() != 0 )
					{
						Step_Set( eStep.STEPUP_DEMO );
					}
				}
				break;

			case eStep.STEPUP_DEMO :
				{
					Menu_Profile_UnitWindow unitWindow = m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>();
					
					// Two exits: if the window is back in MAIN with demo 0, the tutorial jumps
					// straight to STEPUP_CLOSE and skips DEMO_WAIT and MESS_03. Otherwise demo
					// value 5 starts the short wait.
					if( unitWindow.GetCurrentMode() == Menu_Profile_UnitWindow.eMode.MAIN )
					{
						if( unitWindow.GetCurrentDemo() == 0 )
						{
							Step_Set( eStep.STEPUP_CLOSE );
						}
					}
					else
					{
						//レベルアップが終了したら短めに待つ
						if( unitWindow.GetCurrentDemo() == 5 )
						{
							// The timer is reset here because STEPUP_DEMO_WAIT adds to it from
							// zero.
							m_Timer = 0.0f;
							Step_Set( eStep.STEPUP_DEMO_WAIT );
						}
					}
				}
				break;

			case eStep.STEPUP_DEMO_WAIT :
				{
					// With cLevelUpWaitTime at 2.0, frames of 0.016 s reach it after about 125
					// frames, and the tutorial then moves on to STEPUP_MESS_03.
					m_Timer += Time.deltaTime;
					if( m_Timer >= cLevelUpWaitTime )
					{
						Step_Next();
					}
				}
				break;

			//戦闘チュートリアル１
			case eStep.BATTLE1_BTN :
			//戦闘チュートリアル２
			case eStep.BATTLE3_BTN :
				{
					//操作ガイド一旦終了
					if( AppManager.Instance.IsLoadingGroup() == true )
					{
						// Once scene loading starts, the common guide is shut down. This step
						// never calls Step_Next itself, so what happens next depends on the scene
						// change.
						m_CommonObject.EndCommon();
					}
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_REWARD_REQEST :
				{
					// The request is sent once and the step advances immediately. SKILLUP_REWARD
					// then polls m_Task until it reports OK.
					m_Task = new TUTORIAL_REWARD_TASK( AppManager.UserData , "UserProfile" );
					m_Task.SetParam(AppConfigParam.MODE, "m_TutorialFlag");
					m_Task.SetParam(AppConfigParam.ID, (75).ToString());
					m_Task.Request();
					Step_Next();
				}
				break;
			//スキルチュートリアル
			case eStep.SKILLUP_REWARD :
				{
					// The null check guards against m_Task being missing, for example when no
					// request step ran before this one.
					if( m_Task != null && m_Task.IsStateOK() )
					{
						Scene_MenuCube.Instance.PopupCreate( "Battle_ResultRewardWindow" ).GetComponent<Battle_ResultRewardWindow>().SetupAll( m_Task.m_RewardList , "mesBattle_Rewards_Title" );
						m_Task = null;
						Step_Next();
					}
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_REWARD_END :
				{
					// Waits for every popup to close, which includes the reward window that was
					// just opened.
					if( m_CommonObject.m_PopNode.transform.childCount == 0 )
					{
						Step_Next();
					}
				}
				break;

			//進化チュートリアル
			case eStep.CLASSUP_REWARD_REQEST :
				{
					// Same request as the skill section with a different ID; CLASSUP_REWARD polls
					// it.
					m_Task = new TUTORIAL_REWARD_TASK( AppManager.UserData , "UserProfile" );
					m_Task.SetParam(AppConfigParam.MODE, "m_TutorialFlag");
					m_Task.SetParam(AppConfigParam.ID, (85).ToString());
					m_Task.Request();
					Step_Next();
				}
				break;
			case eStep.CLASSUP_REWARD :
				{
					if( m_Task != null && m_Task.IsStateOK() )
					{
						Scene_MenuCube.Instance.PopupCreate( "Battle_ResultRewardWindow" ).GetComponent<Battle_ResultRewardWindow>().SetupAll( m_Task.m_RewardList , "mesBattle_Rewards_Title" );
						m_Task = null;
						// In this section the tutorial unit window may already be open under the
						// reward window. Example: unit window plus reward window gives a count of
						// 2, and CLASSUP_REWARD_END advances when it drops to 1.
						m_ChildCount = m_CommonObject.m_PopNode.transform.childCount;
						Step_Next();
					}
				}
				break;

			//進化チュートリアル
			case eStep.CLASSUP_REWARD_END :
				{
					if( m_CommonObject.m_PopNode.transform.childCount == m_ChildCount - 1 )
					{
						Step_Next();
					}
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_OK :
				{
					// Like STEPUP_OK, these steps move to their DEMO step directly, in the same
					// frame, once the demo counter leaves 0.
					if( m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>().GetCurrentDemo() != 0 )
					{
						Step_Set( eStep.SKILLUP_DEMO );
					}
				}
				break;

			//進化チュートリアル
			case eStep.CLASSUP_OK :
				{
					if( m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>().GetCurrentDemo() != 0 )
					{
						Step_Set( eStep.CLASSUP_DEMO );
					}
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_DEMO :
				{
					//レベルアップが終了したら短めに待つ
					if( m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>().GetCurrentDemo() == 5 )
					{
						// Unlike STEPUP_DEMO, the skill and class-up demos have no early MAIN
						// exit; they only leave through demo value 5 and the wait step.
						m_Timer = 0.0f;
						Step_Set( eStep.SKILLUP_DEMO_WAIT );
					}
				}
				break;

			//進化チュートリアル
			case eStep.CLASSUP_DEMO :
				{
					//レベルアップが終了したら短めに待つ
					if( m_CommonObject.m_PopNode.transform.GetChild(0).GetComponent<Menu_Profile_UnitWindow>().GetCurrentDemo() == 5 )
					{
						m_Timer = 0.0f;
						Step_Set( eStep.CLASSUP_DEMO_WAIT );
					}
				}
				break;

			//スキルチュートリアル
			case eStep.SKILLUP_DEMO_WAIT :
			//進化チュートリアル
			case eStep.CLASSUP_DEMO_WAIT :
				{
					// Both waits use cLevelUpWaitTime, 2.0 seconds of accumulated frame time,
					// before Step_Next.
					m_Timer += Time.deltaTime;
					if( m_Timer >= cLevelUpWaitTime )
					{
						Step_Next();
					}
				}
				break;

			//ステータス確認
			case eStep.CHECKSTATUS_WAIT :
				{
					// Both conditions must hold. Example: a touch at 2.5 s is ignored, and the
					// first touch that starts after 3.0 s advances.
					m_Timer += Time.deltaTime;
					//一定時間後にタッチで次へ
					if( m_Timer >= cCheckStatusWaitTime && AppManager.Input.IsStart() == true )
					{
						Step_Next();
					}
				}
				break;

			//デッキ編成チュートリアル
			case eStep.DECK_FADE_IN :
			//戦闘チュートリアル１
			case eStep.BATTLE1_FADE_IN :
			//ガチャチュートリアル
			case eStep.CAPUSEL_FADE_IN :
			//キャラ強化チュートリアル
			case eStep.STEPUP_FADE_IN :
			//戦闘チュートリアル２
			case eStep.BATTLE3_FADE_IN :
			//スキルチュートリアル
			case eStep.SKILLUP_FADE_IN :
			//チュートリアル終わり
			case eStep.FINISH_FADE_IN :
				{
					// FADE_IN steps advance once the menu has finished loading the tab chosen in
					// Step_Set.
					if( AppManager.Instance.IsLoadingGroup() == false )
					{
						Step_Next();
					}
				}
				break;

			//デッキ編成チュートリアル
			case eStep.DECK_MESS :
			//戦闘チュートリアル１
			case eStep.BATTLE1_MESS :
			//ガチャチュートリアル
			case eStep.CAPUSEL_MESS_01 :
			case eStep.CAPUSEL_MESS_02 :
			//キャラ強化チュートリアル
			case eStep.STEPUP_MESS :
			case eStep.STEPUP_MESS_02 :
			case eStep.STEPUP_MESS_03 :
			//戦闘チュートリアル２
			case eStep.BATTLE3_MESS :
			//スキルチュートリアル
			case eStep.SKILLUP_MESS_01 :
			case eStep.SKILLUP_MESS_02 :
			case eStep.SKILLUP_MESS_03 :
			case eStep.SKILLUP_MESS_04 :
			case eStep.SKILLUP_MESS_05 :
			//進化チュートリアル
			case eStep.CLASSUP_MESS_01 :
			case eStep.CLASSUP_MESS_02 :
			case eStep.CHECKSTATUS_MESS_01 :
			case eStep.CHECKSTATUS_MESS_01B :
			//チュートリアル終わり
			case eStep.FINISH_MESS_01 :
			case eStep.FINISH_MESS_02 :
				{
					//進化チェックはウィンドウが閉じてるとき、次タブを開いておく
					if( step == eStep.CLASSUP_MESS_01 || step == eStep.CHECKSTATUS_MESS_01 )
					{
						// While their message plays, these two steps reopen the tutorial unit if
						// no popup is showing, so the unit window is ready for the steps that
						// follow.
						if( m_CommonObject.m_PopNode.transform.childCount == 0 )
						{
							Scene_MenuCube.Instance.GetMenuTeam().OpenTutorialUnit();
						}
					}

					// A message step ends when the common object reports that no message is
					// displayed.
					if( m_CommonObject.IsDispMessage() == false )
					{
						Step_Next();
					}
				}
				break;

			case eStep.CHECKSTATUS_MESS_02 :
				{
					if( m_CommonObject.IsDispMessage() == false )
					{
						// m_messageYes is raised before Step_Next, but Update handles m_bNextFlag
						// first. CHECKSTATUS_END is therefore set and logged before the
						// scene-change wait begins.
						m_messageYes = true;
						SendTutorialFlag( eTutorial.FINISH );
						m_CommonObject.SetEventMask_All();
						Step_Next();
					}
				}
				break;

			case eStep.NONE :
				break;

			case eStep.END :
				break;

			default:
				{
					// Of the listed steps, only CHECKSTATUS_END reaches this default case, and on
					// the normal route m_messageYes keeps Step_Exec from running for it.
					if( AppManager.Input.IsTouch() )
					{
						Step_Next();
					}
				}
				break;
		}
	}

	void PlaySwaip( Vector2 pos )
	{
		// The guide must be active before its swipe point and animation are set.
		m_CommonObject.m_EventGuide.gameObject.SetActive(true);
		m_CommonObject.m_EventGuide.SetSwipePoint( pos );
		m_CommonObject.m_EventGuide.PlaySwipAnim( 4 );
	}

	void PlayTap( Vector2 pos )
	{
		m_CommonObject.m_EventGuide.gameObject.SetActive(true);
		// PlayTap uses a fixed scale of 1; PlayTapScale lets the caller choose the scale.
		Vector2 scl = new Vector2( 1.0f , 1.0f );
		m_CommonObject.m_EventGuide.PlayTap( pos , scl );
	}

	void PlayTapScale( Vector2 pos , Vector2 scl )
	{
		m_CommonObject.m_EventGuide.gameObject.SetActive(true);
		m_CommonObject.m_EventGuide.PlayTap( pos , scl );
	}

	void StopTap()
	{
		// Close is only called on an active guide, so calling StopTap when no guide is shown does
		// nothing.
		if( m_CommonObject.m_EventGuide.gameObject.GetActive() == true )
		{
			m_CommonObject.m_EventGuide.Close();
		}
	}

	void PlayMessage( string label )
	{
		// Depends on enum order: every step declared before FINISH_FADE_IN shows the skip button
		// when its message starts.
		if( m_Step < eStep.FINISH_FADE_IN )
		{
			//ロード終わり、Skipタップをオン
			m_CommonObject.m_BtnSkip.SetActive(true);
		}

		m_CommonObject.PlayMessage( label );
	}

	public void SwapDragStart()
	{
		m_Swap_Flag = true;
		m_ListPos = m_ListObj.transform.localPosition;
		// Turning off raycasts on the dragged holder lets pointer events reach the deck holder
		// underneath, which drives Swap_Enter and Swap_Exit.
		m_ListObj.GetComponent<Image>().raycastTarget = false;
	}

	public void SwapDragEnd()
	{
		m_Swap_Flag = false;

		// Dropping on the deck holder completes the swap step, and Step_End(DECK_NAVI) then
		// restores the real units. A miss snaps the holder back and makes it draggable again.
		if( m_Swap_Enter == true )
		{
			Step_Next();
		}
		else
		{
			m_ListObj.transform.localPosition = m_ListPos;
			m_ListObj.GetComponent<Image>().raycastTarget = true;
		}
	}

	public void Swap_Enter()
	{
		if( m_Swap_Flag == true )
		{
			m_Swap_Enter = true;
			// Enlarges the deck holder to 1.1 to show the drop target while the pointer is over
			// it; Swap_Exit sets it back to 1.
			m_DeckObj.transform.localScale = new Vector3( 1.1f , 1.1f , 1.0f );
		}
	}

	public void Swap_Exit()
	{
		if( m_Swap_Flag == true )
		{
			m_Swap_Enter = false;
			m_DeckObj.transform.localScale = Vector3.one;
		}
	}

	public void Click_Skip()
	{
		// While m_messageObj holds a popup, further skip clicks do not open a second one.
		if( m_messageObj == null )
		{
			CreateYesNoWindow( "mesTutorial_Skip_200" );
		}
	}


	//----------------------------------------------------------
	// ポップアップの作成
	//----------------------------------------------------------
	void CreateYesNoWindow( string mesLabel )
	{
		// Cleared first so an earlier answer cannot end the tutorial before the user chooses. Only
		// the OK button is wired to Click_Yes.
		m_messageYes = false;

		//ポップアップ
		m_messageObj = AppManager.Resource.Global_Prefab( "Menu_MessagePopup" );
		m_messageObj.name ="Menu_MessagePopup";
		Util.SetParentAndLayer( m_messageObj , m_CommonObject.m_GuideNode );
		m_messageObj.transform.localPosition = Vector3.zero;
		m_messageObj.GetComponent<Menu_MessagePopup>().SetFunc( Click_Yes , true );
		m_messageObj.GetComponent<Menu_MessagePopup>().AddMessage( M_MESSAGE_MULTI_DICT.GetText( mesLabel ) );
		m_messageObj.GetComponent<Menu_MessagePopup>().SetMode( Menu_MessagePopup.eMode.OK_CANCEL );
	}

	void Click_Yes()
	{
		// Raising m_messageYes stops step execution in Update. Together with the FINISH flag sent
		// next, this makes Update change scene once that task reports OK, the same path as
		// finishing through CHECKSTATUS_MESS_02.
		m_messageYes = true;
		SendTutorialFlag( eTutorial.FINISH );
		m_CommonObject.SetEventMask_All();

		//スキップイベント
		Firebase.Analytics.FirebaseAnalytics.LogEvent( "tutorial_skip" );

		//チュートリアル終了イベント
		Firebase.Analytics.Parameter endId = new Firebase.Analytics.Parameter ("id" , 1 );
		// Id 1 marks a skipped completion, as opposed to id 0 logged at CHECKSTATUS_END.
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("tutorial_complete" ,
			endId
		);
	}
}
