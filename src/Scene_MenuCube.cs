/*
 * Runs the main menu scene, which shows five menus as faces of a rotating cube. Each menu has its
 * own camera that renders into a texture. One RawImage shows either the current menu's texture or,
 * while the cube turns, the cube camera's texture. ExecScene drives a per-frame state machine held
 * in m_MenuDrag, covering cube drags, tab changes, unit drags and banners, and it feeds a string
 * command queue ("Tab:X", "Pop:Y") one entry at a time, only while no popup is open. Static boot
 * fields carry the menu and queued commands across scene loads: PushBootMenu fills them before
 * ChangeScene, and Awake consumes and clears them. InitScene finishes setup in stages over several
 * frames before the queue starts running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class Scene_MenuCube : SingletonSceneBase<Scene_MenuCube>
{
	/// <summary>
	/// Five menus, but m_cubeRoot has four face children, so only the current menu and its two
	/// neighbours are mapped onto faces at any time.
	/// </summary>
	const int			MENU_NUM				= (int)eMenu.NUM;			// メニュー数
	
	public enum eMenu
	{
		TEAM = 0,
		BATTLE,
		STORY,
		GACHA,
		SHOP,
		NUM,
	};

	/// <summary>
	/// Half the base screen width divided by 100. ExecDragCube divides the scaled drag distance by
	/// this, so a drag across half the screen counts as one full face turn.
	/// </summary>
	float				m_BaseDirX				= AppManager.BASE_SCREEN_SIZE.x / 2f / 100f;
	/// <summary>
	/// Caps the drag velocity below 1, so the rounded move direction stays within -1..1 and one
	/// drag can turn at most one face.
	/// </summary>
	float				m_MaxRootRate			= 0.98f;	//ルーレットが滑りすぎないように制約をつける

	/// <summary>
	/// Starts at -1 so that SetupMenuTab in Awake always sees a change and applies the boot menu.
	/// </summary>
	int					m_CubeMenuIndex			= -1;										// キューブのインデックス

	/// <summary>
	/// Stage counter for InitScene: 0 sets up the menus, 1 chooses between tutorial and SetupAfter,
	/// and 2 is the final pass.
	/// </summary>
	int					m_Setup					= 0;

	[SerializeField]	GameObject[]		m_CameraMenuList = new GameObject[MENU_NUM];	// キューブ面のカメラ
	[SerializeField]	GameObject[]		m_MenuTab = new GameObject[MENU_NUM];			// メニュータブ
			
	/// <summary>
	/// Command strings of the form "Tab:NAME", "Pop:NAME[:args]" or "Scene:NAME". Queue_Exec takes
	/// them out one at a time and Queue_Call runs them.
	/// </summary>
	Queue< string >				m_Queue			= new Queue<string>();			// メニュー操作用クエリー
	/// <summary>
	/// Caches FindGameObjectsWithTag results by tag. The lookup runs only on a tag's first use and
	/// is never refreshed, so objects created or activated later are not seen.
	/// </summary>
	Dictionary< string , GameObject [] > m_FindTagDict	= new Dictionary< string , GameObject [] >();

	/// <summary>
	/// Created once in InitScene to request the time bonus list. It stays null in auto-play mode,
	/// and ClickHisoChest acts only once it exists and has finished.
	/// </summary>
	SERVER_TASK_MENU		m_Task			= null;

	//----------------------------------------------
	// シーン間パラメータ
	//----------------------------------------------
	static eMenu		s_BootMenu		= eMenu.BATTLE;						// 起動メニュー
	/// <summary>
	/// Commands queued for the next load of this scene. Awake adopts this queue object and
	/// ClrBootMenu then swaps in a fresh one.
	/// </summary>
	static Queue< string >	s_BootQueue		= new Queue<string>();				// 起動後の文字列キュー
	/// <summary>
	/// When set, the final InitScene stage opens the option window instead of running the queue.
	/// ReloadOption sets it.
	/// </summary>
	static bool			s_BootOption	= false;								// オプション起動

	static int			s_StageListOpen = 0;
	static bool			s_ToastFriend	= false;								// フレンドに通知アイコンを付けるか
	public static bool	ToastFriend { set { s_ToastFriend = value; } get { return s_ToastFriend; } }
	public static int	StageListOpen { set { s_StageListOpen = value; } get { return s_StageListOpen; } }
	/// <summary>
	/// Also forces the boot menu to BATTLE, so the stage list value is used when the scene reopens
	/// on the battle face.
	/// </summary>
	public	static void	SetStageListOpen( int OpneStage )
	{
		SetBootMenu( eMenu.BATTLE );
		StageListOpen = OpneStage;
	}

	/// <summary>
	/// Resets the boot state to its defaults. It assigns a new queue rather than clearing the old
	/// one, because Awake has just taken the old queue as m_Queue.
	/// </summary>
	public	static			void	ClrBootMenu()			{	s_BootMenu = eMenu.BATTLE;	s_BootQueue = new Queue<string>(); }
	public	static			void	SetBootMenu( eMenu bootMenu )	{	s_BootMenu = bootMenu; }
	public	static			void	SetBootQueue_Push( string push_str )	{	s_BootQueue.Enqueue( push_str ); }

	public Menu_HisoUFO GetHisoUFO() { return m_HisoUFO; }

	/// <summary>
	/// Looks up a direct child of m_PopupNode by name and returns null when there is none.
	/// Transform.Find does not search deeper levels.
	/// </summary>
	public GameObject FindPopup( string name )
			{
				Transform			popupNodeTrans = m_PopupNode.transform.Find( name );
			
				if( popupNodeTrans != null )
				{
					return popupNodeTrans.gameObject;
				}
			
				return( null );
			}
	public int		GetCurrentStageID()		{	return m_CameraMenuList[(int)eMenu.BATTLE].GetComponent<Menu_Battle>().GetLoadStageID(); }
	/// <summary>
	/// Returns eMenu.NUM whenever any drag or animation state is active, so callers get a real menu
	/// only while the cube is at rest.
	/// </summary>
	public eMenu	GetCurrentMenu()		{	return eMenuDrag.NONE == m_MenuDrag ? (eMenu)m_CubeMenuIndex : eMenu.NUM; }

	/// <summary>
	/// Runs before the first frame: it points the cube at the boot menu, takes over the boot
	/// command queue, resets the static boot state, and turns the profile camera off.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Keeps the popup node reference taken at Awake. Queue_Exec and ExecScene test this node's
		// child count to decide whether a popup is blocking.
		m_PopupNode_Org			= m_PopupNode;

		SetupMenuTab( s_BootMenu );			// 描画前に、メニューの向きを初期化しておく

		// The queue must be taken before ClrBootMenu, which replaces s_BootQueue with an empty
		// queue.
		m_Queue = s_BootQueue;
		ClrBootMenu();

		// プロフィールカメラがすでに場に出ていた場合は、引かせる
		PopCameraProfile();
	}
	//セットされているすべてのポストエフェクを設定する
	public	void	SetPostEffect( bool enable )
	{
		// Turns every listed post-processing behaviour on or off together. Start turns them off,
		// and InitScene later applies the player's option.
		for( int i = 0; i < m_PostEffects.Length; ++i )
		{
			m_PostEffects[ i ].enabled = enable;
		}
	}
	// メニュータブ設定
	public void SetupMenuTab( eMenu menu )
	{
		// Does nothing when the menu is already selected. Otherwise it snaps the cube to 90
		// degrees times the index, moves the tab icon at once instead of easing it, and returns
		// the display to the flat per-menu texture.
		if( m_CubeMenuIndex != (int)menu )
		{
			m_CubeMenuIndex = (int)menu;
			SetChangeMenuTab_On( m_CubeMenuIndex );

			// Places the tab icon directly over the chosen tab. ExecScene otherwise only eases the
			// icon by 20% per frame.
			Vector3		selectPos = m_MenuTabSelect.transform.localPosition;
			selectPos.x = m_MenuTab[ m_MenuTabSelectIndex ].transform.localPosition.x;
			m_MenuTabSelect.transform.localPosition = selectPos;

			m_cubeRoot.transform.localEulerAngles = new Vector3( 0f , (float)( 90 * m_MenuTabSelectIndex ) , 0f );
			PopCubeRender();

			// 描画しているかどうか
			if( IsStepExec() )
			{
				ActiveCubeRender( m_CubeMenuIndex );
			}
		}
	}

	[SerializeField]	GameObject			m_CameraMain;
	[SerializeField]	GameObject			m_MenuImage;			// テクスチャで表示している絵
	[SerializeField]	Menu_HisoUFO		m_HisoUFO;
	[SerializeField]	GameObject			m_MenuTabSelect;		// メニュータブ選択アイコン
			int					m_MenuTabSelectIndex;

	[SerializeField]	PostProcessingBehaviour[]	m_PostEffects;			// ポストエフェクト

	//----------------------------------------------
	// メニュー共通用のレイヤーのカメラ
	//----------------------------------------------
	[SerializeField]	GameObject			m_CameraCube;			// キューブ用
	[SerializeField]	GameObject			m_CameraStage;			// ステージ選択用
	[SerializeField]	GameObject			m_CameraProfile;		// プロフィール用
	[SerializeField]	GameObject			m_CameraProfile_Image;	// プロフィール描画用
	[SerializeField]	GameObject			m_CameraProfile_Node;
	//----------------------------------------------
	// キューブの回転用 
	//----------------------------------------------
	[SerializeField]	GameObject			m_cubeRoot;				// キューブ全体のルート
	[SerializeField]	GameObject			m_EventSystem;			// キューブ用のイベントシステム

	//----------------------------------------------
	// ヘッダー・バッチ表示
	//----------------------------------------------
	[SerializeField]	GameObject			m_BattleStart;
	[SerializeField]	Menu_StarRecovery	m_StarRecavery;
	[SerializeField]	Menu_Team			m_MenuTeam;
	[SerializeField]	GameObject			m_MenuTeamBatch;
	[SerializeField]	GameObject			m_HeaderBatch_Social;
	[SerializeField]	GameObject			m_HeaderBatch_Emblem;
	[SerializeField]	GameObject			m_HeaderBatch_Profile;
	[SerializeField]	GameObject			m_HeaderBatch_Feature;
	[SerializeField]	GameObject			m_HeaderBatch_Option;
	[SerializeField]	GameObject			m_EmblemContent;


	GameObject						m_PopupNode_Org;

	Menu_Tutorial		m_MenuTutorial	= null;

	//------------------------------------------------

	bool			m_ToastStart			= false;
	GameObject		m_ToastContent			= null;
	bool			m_bTabRender			= false;

	// 入力を一時ストップ
	bool		m_bDragStop				= false;
	bool		m_bDragStart			= false;
	Vector2		m_bDragStartPos			= Vector2.zero;

	/// <summary>
	/// Post-login checks that queue popups and other actions. With check false, an incomplete asset
	/// bundle download sends the app back to the Boot scene, and the rest of this method does not
	/// run.
	/// </summary>
	public void	SetupAfter( bool check = true )
				{
					HisoHisoUFO();

					if( !check && !AssetBundleSystem.IsComplete() )
					{
						Scene_Boot.s_TutoralAfterDownload = true;
						SingletonMonoBehaviour<AppManager>.Instance.LoadLevel( "Boot" , 2.0f , false );
						return;
					}
					
					// Chackbox は、読み込み直後でない場合はポップアップが開いているかどうかを確認する
					// リバースを使ったリスタートの場合は、新着情報が溜まっても問題ないため、Trueで呼んで情報を流し込んでいる
					// 通常の起動時は、ポップアップを開かないので、Falseで呼んでいる。
					if( ( check == false || m_PopupNode.transform.childCount == 0 ) )
					{
						if(	AppManager.UserData.IsNewsFlag( 1 ) ||
							AppManager.UserData.IsNewsFlag( 2 ) ||
							AppManager.UserData.IsNewsFlag( 28 ) )
						{
							Queue_Push( "Pop:LoginBonus" );
						}
					}

					if( AppManager.UserData.m_T_ARENA_RANK.m_RankingRewardFlag != 0 )
					{
						Queue_Push( "Pop:RankingResult" );
					}
	
					// ハイタッチボーナス
					if( AppManager.UserData.IsNewsFlag( 7 ) )
					{
						Queue_Push( "Pop:HighTouch" );
					}

					// お知らせ取得
					if( AppManager.UserData.IsNewsFlag( 0 ) )
					{
						AppManager.UserData.SendNewsFlag( 0 , false );
						Queue_Push( "Pop:Information" );
					}

					{
						// 連戦数
						T_BATTLE battle = AppManager.UserData.GetBattleData( eBattleType.ARENA );
						// A winning streak of three or more arena wins triggers a store review
						// request.
						if ( battle != null && battle.m_WinningStreak >= 3 )
						{
							RequestStoreReview.Request( RequestStoreReview.eCheckType.ARENA_BATTLE_CONTINUOUS );
						}
					}

					// ユニットプロフィールウィンドウのタブを初期化
					Menu_Profile_UnitWindow.ResetCurrentTab();
				}

	public void ClickHisoChest()
				{
					// Acts only after the menu server task exists and has finished. The window is
					// built under the popup node and PlayOmake is called on it.
					if( m_Task != null && m_Task.IsExecEnd() )
					{
						PopTreasureCapsuleWindow().PlayOmake();
					}
				}
	public Event_Treasure_Capsule	PopTreasureCapsuleWindow()
				{
					// Loads the capsule prefab, routes its child audio to the SE mixer group, and
					// parents it to the popup node at the local origin.
					Event_Treasure_Capsule	treasure	= AppManager.Resource.Scene_EventPrefab( "event/event_treasure_chest" ).GetComponent<Event_Treasure_Capsule>();
					PresetAudioOutput.SetAudioMixerGroupChildrens( eAudio.AUDIO_SE , treasure.gameObject );
					Util.SetParentAndLayer( treasure.gameObject , GetPopupNode() );
					treasure.transform.localPosition = new Vector3( 0.0f , 0.0f , 0.0f );

					return( treasure );
				}

	//----------------------------------------------
	// キューブ回転
	//----------------------------------------------
	float			m_CubeChange_TimeStart;
	float			m_CubeChange_TimeExec;
	float			m_CubeChangeRot_From;
	float			m_CubeChangeRot_To;
	int				m_CubeMoveDir;

	void SetChangeMenuStart()
	{
		m_MenuDrag					= eMenuDrag.CHANGE;

		m_CubeChange_TimeStart		= Time.time;
		// Duration grows with the angle to turn: 0.1 s plus 0.2 s per 90 degrees. One face takes
		// 0.3 s and two faces take 0.5 s.
		m_CubeChange_TimeExec		= 0.1f + Mathf.Abs( m_CubeChangeRot_To - m_CubeChangeRot_From ) / 90.0f * 0.2f;

		// ユニットプロフィールウィンドウのタブを初期化
		Menu_Profile_UnitWindow.ResetCurrentTab();
	}
	/// <summary>
	/// Starts an animated turn to the given menu index along the shorter way around. It returns
	/// false and keeps the queue moving when the target is already selected.
	/// </summary>
	bool SetChangeMenuTab( int change )
	{
		int		selectTab	= m_CubeMenuIndex;
		
		if( selectTab == change )
		{
			// Nothing will animate, so the next queued command is run now. Otherwise a chain such
			// as Tab:SHOP then Pop:ShopCoin would stall.
			Queue_Exec();
			return( false );	//変わっていない
		}

		AppManager.Audio.PlaySE( eResSE.SE_SELECT_MENU );

		m_CubeChange_TimeStart		= Time.time;
		m_CubeMoveDir				= change - selectTab;		//差分

		// 遠回りの方は移動しない（逆から行ったほうが近い判定）
		int		MoveDir				= m_CubeMoveDir;
		// Builds the opposite-direction distance. From TEAM (0) to SHOP (4) the diff is 4 and the
		// alternative is -1, so the cube turns one face back. A diff of 2 against -3 keeps 2.
		if( m_CubeMoveDir > 0 )
		{
			MoveDir = m_CubeMoveDir - MENU_NUM; 
		}
		else
		{
			MoveDir = m_CubeMoveDir + MENU_NUM; 
		}

		if( Math.Abs( m_CubeMoveDir ) > Math.Abs( MoveDir ) )
		{
			m_CubeMoveDir = MoveDir;
		}

		// Angles are not wrapped. Going back from index 0 targets -90 degrees, and
		// ExecChangeMenuTab converts negative angles back into indices.
		m_CubeChangeRot_From		= 90 * selectTab;
		m_CubeChangeRot_To			= m_CubeChangeRot_From + 90 * m_CubeMoveDir;

		// Tells ExecChangeMenuTab to remap the face textures while the cube passes faces, because
		// a jump may cross menus that are not next to the start.
		m_bTabRender				= true;

		SetChangeMenuStart();

		// ヒソUFOのスタート位置と方向
		m_HisoUFO.SetMoveOut();

		// キューブの切り替えのページ
		PushCubeRender();

		// Wraps the destination into 0..MENU_NUM-1 so only its camera stays active. For example, 0
		// + (-1) = -1 becomes 4.
		int		nextTab	= selectTab + m_CubeMoveDir;
		if( nextTab < 0 )
		{
			nextTab += MENU_NUM;
		}
		else
		{
			nextTab %= MENU_NUM;
		}
		ActiveCubeRender( nextTab );

		return( true );

	}
	/// <summary>
	/// Runs one frame of the CHANGE state. It eases the cube angle from m_CubeChangeRot_From to
	/// m_CubeChangeRot_To over m_CubeChange_TimeExec, and when time is up it commits the new index.
	/// It returns true only on that last frame.
	/// </summary>
	bool ExecChangeMenuTab()
	{
		bool		ret					= false;
		int			selectTab			= m_CubeMenuIndex;

		float		speedRate			= (float)Mathf.Abs( m_CubeMoveDir );
		float		changeRate			= ( Time.time - m_CubeChange_TimeStart ) / m_CubeChange_TimeExec;
		
		if( changeRate < 1.0f )
		{
			Vector3	rootRot	= m_cubeRoot.transform.localEulerAngles;

			changeRate = Util.easeOutSine( changeRate , 0.0f , 1.0f , 1.0f );

			rootRot.y		= m_CubeChangeRot_From + ( m_CubeChangeRot_To - m_CubeChangeRot_From ) * changeRate;
			m_cubeRoot.transform.localEulerAngles = rootRot;
			
			// Derives the face now in front from the raw angle. -60 degrees rounds to -1, which
			// wraps to 4, so the highlighted tab follows the cube as it turns.
			int		rotateTo	= Mathf.RoundToInt( rootRot.y / 90.0f );
			if( rotateTo < 0 )
			{
				rotateTo += MENU_NUM;
			}
			else
			{
				rotateTo %= MENU_NUM;
			}
			SetChangeMenuTab_On( rotateTo , m_bTabRender );
		}
		else
		{
			// メニュー表示最終フレーム
			if( m_MenuDragSE )
			{
				AppManager.Audio.PlaySE( eResSE.SE_SELECT_MENU );
				m_MenuDragSE = false;
			}

			ret			= true;

			selectTab	+= m_CubeMoveDir;
			if( selectTab < 0 )
			{
				selectTab += MENU_NUM;
			}
			else
			{
				selectTab %= MENU_NUM;
			}
			// The selection changes only here, after the animation ends. During the turn,
			// m_CubeMenuIndex still holds the starting menu, which SetCubeRenderTarget and
			// ExecDragCube use as their base.
			m_CubeMenuIndex	= selectTab;

			// 押したメニューに設定
			SetChangeMenuTab_On( selectTab );					// 選択しているテクスチャをだす
			OneshotTutorial();									// チュートリアルボタンを起動
			PopCubeRender();									// キューブの描画を戻す
			ActiveCubeRender( m_CubeMenuIndex );
			m_CubeMoveDir	= 0;

			HisoHisoUFO();

			// Continues the command queue, so a queued Pop: runs only after the queued Tab:
			// rotation has finished.
			Queue_Exec();

			// レンダリングが始まっていた場合は終了フラグ
			m_bTabRender = false;
			// 完了フラグ
			m_MenuDrag = eMenuDrag.NONE;
		}

		return( ret );
	}

	/// <summary>
	/// Moves the highlight to one tab by setting its alpha to 1 and all others to 0. When render is
	/// true, it also remaps the cube faces around that menu.
	/// </summary>
	void SetChangeMenuTab_On( int change , bool render = true )
	{
		m_MenuTabSelectIndex = change;

		// 新しくレンダリング
		if( render )
		{
			SetCubeRenderTarget( m_MenuTabSelectIndex );
		}

		// すべてのタブをα0にして、選択のみをα1に
		for( int i = 0 ; i < MENU_NUM ; i++ )
		{
			Color	menuTabColor	= m_MenuTab[ i ].GetComponent<Image>().color;
			menuTabColor.a		= ( i == m_MenuTabSelectIndex ? 1.0f : 0.0f );

			m_MenuTab[ i ].GetComponent<Image>().color = menuTabColor;
		}
	}
	// 現在のキューブのレンダリングターゲットを選択されたメニューのターゲットのテクスチャにする
	void SetCubeRenderTarget( int select )
	{
		int		menu	= select;
		// Picks the face child in front from the current angle, rounded to the nearest quarter
		// turn. 180 degrees gives 225/90 = 2.5, truncated to 2. 350 degrees gives 4, and the %4
		// below turns that into 0.
		int		rot		= (int)( ( m_cubeRoot.transform.localEulerAngles.y + 45.0f ) / 90.0f );
		
		// The front face shows the selected menu, the face one step back shows the previous menu,
		// and the face one step ahead shows the next menu. Each index wraps modulo MENU_NUM, so
		// from TEAM (0) the back face shows SHOP (4).
		m_cubeRoot.transform.GetChild( ( rot + 0 ) % 4 ).GetChild( 0 ).GetComponent<Renderer>().material.mainTexture
			= m_CameraMenuList[ ( menu + 0 )					% MENU_NUM ].GetComponent<Camera>().targetTexture;

		m_cubeRoot.transform.GetChild( ( rot + 4 - 1 ) % 4 ).GetChild( 0 ).GetComponent<Renderer>().material.mainTexture
			= m_CameraMenuList[ ( menu + MENU_NUM - 1 )			% MENU_NUM ].GetComponent<Camera>().targetTexture;
			 
		m_cubeRoot.transform.GetChild( ( rot + 1 ) % 4 ).GetChild( 0 ).GetComponent<Renderer>().material.mainTexture
			= m_CameraMenuList[ ( menu + 1 )					% MENU_NUM ].GetComponent<Camera>().targetTexture;
	}

	//----------------------------------------------
	// 汎用ドラッグのテスト用
	//----------------------------------------------
	public void DragGameObject( GameObject gameObject )
	{
		if( gameObject != null )
		{
			return;
		}
		Debug.Log( gameObject.name );

		m_CameraMain.GetComponent<Camera>().eventMask = 0;
	}

	//----------------------------------------------
	// キューブ初期化
	//----------------------------------------------
	void PushCubeRender()
	{
		// キューブカメラ通常ON（描画のOFFのみで操作）
		m_CameraCube.SetActive( true );

		{
			// メニューイメージのプレイヤー位置を移動
			Vector3		cameraPos	= m_CameraMain.transform.localPosition;
			cameraPos.x	= m_CameraCube.transform.localPosition.x;
			cameraPos.y	= m_CameraCube.transform.localPosition.y - m_MenuImage.transform.localPosition.y;

			m_CameraMain.transform.localPosition	= cameraPos;
		}

		// キューブのイメージに切り替え
		m_MenuImage.GetComponent<RawImage>().texture = m_CameraCube.GetComponent<Camera>().targetTexture;

		// イベントをキューブ用に無効化
		m_EventSystem.SetActive( false );

		// キューブの各面にメニュー表示を渡す
		m_CubeChangeRot_From		= 90 * m_CubeMenuIndex;
		m_cubeRoot.transform.localEulerAngles = new Vector3( 0f , m_CubeChangeRot_From );

		// 選択されているメニュー画面をキューブの正面に
		SetCubeRenderTarget( m_CubeMenuIndex );
	}

	/// <summary>
	/// Reverses PushCubeRender for m_CubeMenuIndex. The main camera frames that menu's camera, the
	/// cube camera is turned off, the RawImage shows that menu's texture, and menu events are
	/// enabled again.
	/// </summary>
	void PopCubeRender()
	{
		// 切り替え先のレンダリングに戻る
		int		selectTab	= m_CubeMenuIndex;

		// メニューイメージのプレイヤー位置を移動
		Vector3		cameraPos	= m_CameraMain.transform.localPosition;
		// The y offset subtracts the menu image's own local y, which places the main camera
		// relative to the image in the same way PushCubeRender does for the cube camera.
		cameraPos.x	= m_CameraMenuList[selectTab].transform.localPosition.x;
		cameraPos.y	= m_CameraMenuList[selectTab].transform.localPosition.y - m_MenuImage.transform.localPosition.y;

		m_CameraMain.transform.localPosition	= cameraPos;

		// キューブカメラ通常OFF（描画のOFFのみで操作）
		m_CameraCube.SetActive( false );

		// メニュー切り替え
		m_MenuImage.GetComponent<RawImage>().texture = m_CameraMenuList[selectTab].GetComponent<Camera>().targetTexture;

		// イベントを元に戻す
		m_EventSystem.SetActive( true );
	}

	/// <summary>
	/// Camera.enabled stands for whether a menu is rendering. The GameObject stays active, so its
	/// menu scripts keep running.
	/// </summary>
	bool m_CameraMenuList_GetActive( int index )
	{
		return m_CameraMenuList[ index ].GetComponent<Camera>().enabled;
	}

	void m_CameraMenuList_SetActive( int index , bool enable )
	{
		m_CameraMenuList[ index ].GetComponent<Camera>().enabled = enable;
	}

	public Menu_Team GetMenuTeam()						{ return m_CameraMenuList[ (int)eMenu.TEAM  ].GetComponent<Menu_Team>();  }
	public Menu_Shop GetMenuShop()						{ return m_CameraMenuList[ (int)eMenu.SHOP  ].GetComponent<Menu_Shop>();  }

	/// <summary>
	/// Leaves only menuIndex's camera rendering. Passing -1 turns every menu camera off. The
	/// stage-select camera follows the BATTLE camera's state.
	/// </summary>
	void ActiveCubeRender( int menuIndex )
	{
		for( int i = 0; i < MENU_NUM; i++ ) 
		{
			if( menuIndex != i )
			{
				if( i == (int)eMenu.STORY )
				{
					// Every STORY face that is not selected gets AnimatorResumeAll on each call,
					// whether or not its camera is on.
					m_CameraMenuList[ i ].GetComponent<Menu_Story>().AnimatorResumeAll();
				}

				// カメラが起動中だったら、停止命令を出して終わったら停止する
				if( m_CameraMenuList_GetActive( i ) )
				{
					if( i == (int)eMenu.TEAM )
					{
						// TEAM cleanup runs only when its camera is being turned off, so it does
						// not repeat while the camera is already off.
						m_CameraMenuList[ i ].GetComponent<Menu_Team>().Cleanup();
					}
					m_CameraMenuList_SetActive( i , false );
				}
			}
			else
			{
				// まだ描画開始していなかったら開始
				if( !m_CameraMenuList_GetActive( i ) )
				{
					m_CameraMenuList_SetActive( i , true );
				}
			}
		}

		// ステージ選択起動
		m_CameraStage.SetActive( m_CameraMenuList_GetActive( (int)eMenu.BATTLE ) );
	}

	/// <summary>
	/// Called by the scene base until it returns true. Each call does at most one step, such as
	/// waiting on the server, requesting the time bonus, menu setup, waiting on asset bundles, or
	/// the tutorial choice, and returns false after each of these.
	/// </summary>
	protected override bool InitScene()
	{
		bool		ret	= true;
		
		if( !base.InitScene() )
		{
			return( false );
		}

		//----------------------------------------------
		// サーバー待機
		//----------------------------------------------
		if( !AppManager.Server.IsTaskEnd() )
		{
			return( false );
		}

		// The first pass through creates the task and returns false. Later passes skip this
		// because m_Task is no longer null, and in auto-play mode the request is never made.
		if( !SingletonMonoBehaviour<AppManager>.Instance.isAutoPlayMode && m_Task == null )
		{
			m_Task = new SERVER_TASK_MENU();
			m_Task.RequestTimeBonusList();
			return( false );
		}

		if( ret )
		{
			// 描画演出
			if( m_Setup == 0 )
			{
				SetPostEffect( AppPlayerPrefs.Data.m_Option_PostEffect );

				// セットアップをする
				for( int i = 0 ; i < MENU_NUM ; i++ )
				{
					m_CameraMenuList[ i ].GetComponent<Menu_CubeBase>().Setup();
				}

				// 未確認のタップしてあげる時のアイコン回数
				if( !ToastFriend && AppPlayerPrefs.CheckToastData() > 0 )
				{
					ToastFriend = true;
				}

				m_Setup = 1;
				ret		= false;
			}
			else if( AssetBundleSystem.IsBusy() )
			{
				ret		= false;
			}
			else if( m_Setup == 1 )
			{
				// A nonzero tutorial flag opens the tutorial popup, and SetupAfter then runs only
				// along the non-tutorial path.
				if( AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag != 0 )
				{
					m_MenuTutorial = PopupCreate( "Menu_Tutorial" ).GetComponent<Menu_Tutorial>();
					m_MenuTutorial.Setup( m_MenuTeam );
				}
				else
				{
					SingletonMonoBehaviour<AppManager>.Instance.SetAndroidBackEnable( true );
					SetupAfter();
				}

				m_Setup = 2;
				ret		= false;
			}
			else
			{
				UpdateUserInfo();

				// Turns all menu cameras off, because -1 matches no index, and then turns on only
				// the current menu's camera.
				ActiveCubeRender( -1 );
				ActiveCubeRender( m_CubeMenuIndex );

				// 初期起動時
				if( s_BootOption )
				{
					s_BootOption = false;
					PopOptionWindow();
				}	
				else
				{
					Queue_Exec();
				}
			}
		}

		return( ret );
	}

	/// <summary>
	/// Ceiling division of count by div, capped at 10 when max is positive. For example, count 25
	/// with div 10 becomes 35 and then 3, count 20 becomes 2, and count 0 or less gives 0.
	/// </summary>
	int FlayIconCalcNum( int count , int div , int max )
	{
		if( count > 0 )
		{
			if( count % div != 0 )
			{
				count += div;
			}
			count /= div;
			if( max > 0 && count > max )
			{
				count = 10;
			}
		}
		else
		{
			count	= 0;
		}

		return( count );
	}

	/// <summary>
	/// Pending reward amounts that decide how many fly-in icons FlayIcon spawns. FlayIcon resets
	/// them to zero on every call.
	/// </summary>
	public static int  s_Add_Coin			= 0;
	public static int  s_Add_Star			= 0;
	public static int  s_Add_ArenaPoint		= 0;
	public static int  s_Add_StoryPoint		= 0;

	/// <summary>
	/// Turns the pending rewards into icon counts and resets them. It spawns each icon under the
	/// global popup node, aimed at the matching header counter, and returns the total count, which
	/// is 0 when nothing is spawned.
	/// </summary>
	int FlayIcon()
	{
		int		coinNum	= FlayIconCalcNum( s_Add_Coin      , 10 , 10 );
		int		starNum	= FlayIconCalcNum( s_Add_Star      ,  1	, 0 );
		int		storyNum = FlayIconCalcNum( s_Add_StoryPoint , 10 , 10 );
		int		historyNum	= FlayIconCalcNum( s_Add_ArenaPoint, 10 , 10 );

		s_Add_Coin			= 0;
		s_Add_Star			= 0;
		s_Add_ArenaPoint	= 0;
		s_Add_StoryPoint	= 0;

		int		sum		= coinNum + starNum + storyNum + historyNum;
		if( sum == 0 )
		{
			return( sum );
		}

		// Each of these tags must match at least one object at this point, or index 0 is out of
		// range.
		Vector3		coinPos		= GameObject.FindGameObjectsWithTag( "ITEM_NUM_COIN" )[ 0 ].transform.position;
		Vector3		starPos		= GameObject.FindGameObjectsWithTag( "ITEM_NUM_STAR" )[ 0 ].transform.position;
		Vector3		historyPos	= GameObject.FindGameObjectsWithTag( "ITEM_NUM_ARENA_POINT" )[ 0 ].transform.position;
		// Away from BATTLE, the star and arena point icons target a point one unit above the
		// BATTLE tab. On BATTLE, their targets are made relative to the battle menu camera's
		// position.
		if( m_CubeMenuIndex != (int)eMenu.BATTLE )
		{
			starPos		= m_MenuTab[ (int)eMenu.BATTLE ].transform.position; starPos.y += 1.0f;
			historyPos	= starPos;
		}
		else
		{
			starPos		-= m_CameraMenuList[ (int)eMenu.BATTLE ].transform.position;
			historyPos	-= m_CameraMenuList[ (int)eMenu.BATTLE ].transform.position;
		}

		for( int i = 0 ; i < coinNum ; ++i )
		{
			GameObject	go	= AppManager.Resource.Scene_Prefab( "UI_icon_fly01a" );
			Util.SetParentAndLayer( go , AppManager.GetPopupNode() );
			go.GetComponent<Menu_IconFly>().Setup( 30 , Vector3.zero , coinPos , i , coinNum );
		}

		for( int i = 0 ; i < starNum ; ++i )
		{
			GameObject	go	= AppManager.Resource.Scene_Prefab( "UI_icon_fly01a" );
			Util.SetParentAndLayer( go , AppManager.GetPopupNode() );
			go.GetComponent<Menu_IconFly>().Setup( 40 , Vector3.zero , starPos , i , starNum );
		}

		for( int i = 0 ; i < historyNum ; ++i )
		{
			GameObject	go	= AppManager.Resource.Scene_Prefab( "UI_icon_fly01a" );
			Util.SetParentAndLayer( go , AppManager.GetPopupNode() );
			go.GetComponent<Menu_IconFly>().Setup( 10 , Vector3.zero , historyPos , i , historyNum );
		}
		
		return( sum );
	}
		

	public void Queue_Message( string message )
	{
		// Splits on dots. "Menu.TEAM.Option" closes all popups and then queues Tab:TEAM and
		// Pop:Option. "Web.<escaped url>" opens the unescaped text after "Web.".
		string[]		_s	= message.Split('.');

		// メッセージメニュー
		if( _s[0] == "Menu" )
		{
			// メニューポップアップは、すべて閉じる
			PopupNode_CloseAll();
			if( _s.Length >= 2 )
			{
				Queue_Push( "Tab:" + _s[ 1 ] );
			}
			if( _s.Length >= 3 )
			{
				Queue_Push( "Pop:" + _s[ 2 ] );
			}
		}
		else if( _s[0] == "Web" )
		{
			Util.OpenWeb( Uri.UnescapeDataString( message.Substring( _s[0].Length + 1 ) ) );
		}
	}

	public void Queue_GoJump( string jumpStr )
	{
		// Splits on '/' into separate queue entries. For example, "Tab:SHOP/Pop:ShopCoin" becomes
		// two commands that run in order.
		string[]		splits	= jumpStr.Split(new char[] { '/' });
		foreach( string str in splits )
		{
			Queue_Push( str );
		}
	}

	public void CBT_Forum_Questionnaire()
	{
		Util.OpenWeb( M_MESSAGE_MULTI_DICT.FindForum( "cbtForum_Questionnaire" ) );
	}

	public void CBT_Forum_Failure()
	{
		Util.OpenWeb( M_MESSAGE_MULTI_DICT.FindForum( "cbtForum_Failure" ) );
	}

	public void Click_Shortcut_Energy()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		// Plays the click sound now and queues the shop commands 0.05 s later through Invoke by
		// method name, so the method name must stay as it is.
		Invoke( "Shortcut_Energy" , 0.05f );
	}
	public void Shortcut_Energy()
	{
		Queue_Push( "Tab:SHOP" );
		Queue_Push( "Pop:ShopEnergy" );
	}

	public void Click_Shortcut_Coin()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		Invoke( "Shortcut_Coin" , 0.05f );
	}
	public void Shortcut_Coin()
	{
		Queue_Push( "Tab:SHOP" );
		Queue_Push( "Pop:ShopCoin" );
	}

	public void Queue_Push( string push_str )
	{
		m_Queue.Enqueue( push_str );
	}

	/// <summary>
	/// Returns false and allows toasts when the queue is empty. It returns true without dequeuing
	/// while a popup is open, so a command waits until every popup has closed. Otherwise it runs
	/// exactly one command.
	/// </summary>
	public bool Queue_Exec()
	{
		if( m_Queue.Count <= 0 )
		{
			m_ToastStart = true;
			return( false );
		}

		if( m_PopupNode_Org.transform.childCount > 0 )
		{
			return( true );
		}

		Queue_Call( m_Queue.Dequeue() );

		return( true );
	}

	//----------------------------------------------
	//遷移メッセージ
	//----------------------------------------------
	public void Queue_Call( string call )
	{
		// Splits on ':'. cs[0] picks the group and cs[1] picks the action, and any further parts
		// are arguments. Unknown actions call Queue_Exec so that the rest of the queue still runs.
		string[]		cs	= call.Split( ':' );
		if( cs[ 0 ] == "Tab" )
		{
			switch( cs[ 1 ] )
			{
				// MODE does not call Queue_Exec. It leaves any later commands to the per-frame
				// Queue_Exec in ExecScene.
				case "MODE":		break;
				case "SHOP":		SetChangeMenuTab( (int)eMenu.SHOP  );	break;
				case "BATTLE":		SetChangeMenuTab( (int)eMenu.BATTLE);	break;
				case "GACHA":		SetChangeMenuTab( (int)eMenu.GACHA );	break;
				case "TEAM":		SetChangeMenuTab( (int)eMenu.TEAM  );	break;
				case "STORY":		SetChangeMenuTab( (int)eMenu.STORY );	break;
				default:
					Queue_Exec();
					break;
			}
		}
		else if( cs[ 0 ] == "Pop" )
		{
			switch( cs[ 1 ] )
			{
				case "LoginBonus":		PopLoginBonusWindow();	break;
				case "HighTouch":		PopHighTouchWindow();	break;
				case "Information":		PopInformationWindow();	break;
				case "Option":			PopOptionWindow();		break;

				case "ProfileUser":
						if( cs.Length >= 3 )
						{
							// The id is parsed and turned back into a string, so a non-numeric
							// value becomes "-1" before it reaches the profile window.
							PopProfileUser( Util.IntTryParseDef( cs[ 2 ] , -1 ).ToString() );
						}
						else{	PopProfileUser( null );		}
						break;

				case "ProfileUnit":
				{
					// unitid
					// tab	0:ProfileTab 1:SkillTab 2:ItemTab
					int		unitid	=	Util.IntTryParseDef( cs[ 2 ] , 1 );
					int		tab		=	1;
					if( cs.Length >= 4 )
					{
						tab		= 	Util.IntTryParseDef( cs[ 3 ] , 1 );
					}
					PopProfileUnit( unitid , tab );
					break;
				}

				case "EmblemList":		PopEmblemList();						break;
				case "Present":			PopPresentBoxWindow();					break;
				case "Mission":			PopMissionListWindow();					break;
				case "Replay":			PopReplayWindow();						break;
				case "FriendWindow":	PopFriendWindow();						break;
				// Passes "<parsed cs[2] or -1>:<parsed cs[3] or 1>". PopRankingWindow reads the
				// first field to decide whether to play a sound.
				case "Ranking":			PopRankingWindow( Util.IntTryParseDef( cs[2] , -1 ).ToString() + ":" + Util.IntTryParseDef( cs[3] , 1 ).ToString() );	break;
				case "RankingResult":	PopRankingResultWindow();				break;
				case "EpisodeWindow_TW":		PopEpisodeWindow_TW( Util.IntTryParseDef( cs[2] , 1 ) , Util.IntTryParseDef( cs[3] , 1 ) );		break;
				case "EpisodeWindow_TB2":		PopEpisodeWindow_TB2();			break;
				case "Tournament":		PopTournamentWindow();				break;
				case "DynamicLinkTournament":	PopTournamentRegistWindow();				break;
				case "LimitedEventBattle":		PopLimitedEventBattleWindow();				break;
				case "SpecialWindow":	ClickSpecialWindowStart();				break;

				case "ShopEnergy":
					GetMenuShop().ShopWindowList( eShopType.ENERGY );
					break;
				case "ShopCoin":
					GetMenuShop().ShopWindowList( eShopType.COIN );
					break;
				case "ExchangeItem201":
					GetMenuShop().ShopWindowList( eShopType.CHIP );
					break;
				case "ShopSpecial":
					GetMenuShop().ShopWindowList( eShopType.SPECIAL );
					break;

				default:
					Queue_Exec();
					break;
			}
		}
		
		//----------------------------------------------
		// チュートリアル実行系
		//----------------------------------------------
		else if( cs[ 0 ] == "Scene" )
		{
			switch( cs[ 1 ] )
			{
				case "Scenario":
					SceneChangeScenarioStory();
					break;

				default:
					Queue_Exec();
					break;
			}
		}
		//----------------------------------------------
	}

	public void SceneChangeScenarioStory()
	{

	}

	//----------------------------------------------
	// データ更新
	//----------------------------------------------
	public void RefreshAll( bool isReload = false )
	{
		UpdateUserInfo();
		
		RefreshUnit( isReload );

		// 各種パラメータを更新
		foreach( Menu_PopupWindowBase hage in m_PopupNode.GetComponentsInChildren<Menu_PopupWindowBase>() )
		{
			hage.RefreshParameters();
		}

		// ステージ選択時の共有再設定
		m_CameraMenuList[ (int)eMenu.BATTLE ].GetComponent<Menu_Battle>().Setup();
	}



	/// <summary>
	/// Writes player data into every UI object tagged for it, such as name, rank icon, provisional
	/// ranking and item counts, and then updates badges and team info.
	/// </summary>
	public void UpdateUserInfo()
	{
		int			tutorialStep	= AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;
		bool		bTutorial		= ( tutorialStep == (int)eTutorial.ALL_END || tutorialStep == (int)eTutorial.OFF );

		T_USER_DATA	userData	= AppManager.GameData.GetUserData();

		// スタミナ報酬表示
		m_StarRecavery.Setup();

		// プレイヤー名
		TagFind_SetText( "PLAYER_NAME" , AppManager.GameData.PlayerName );

		// リストアップ
		m_EmblemContent.GetComponent<Menu_EmblemContent>().SetupForOpenList( userData.m_T_USER_PROFILE , null );

		// ランク
		if( userData.m_T_ARENA_RANK.m_RankingRewardFlag == 0 )
		{
			TagFind_SetImage( "PLAYER_RANK" , AppManager.Resource.GetResAtlasSpr( eAtlas.ARENA_RANK , userData.m_T_ARENA_RANK.m_RankID ) );
		}
		else
		{
			TagFind_SetImage( "PLAYER_RANK" , AppManager.Resource.GetResAtlasSpr( eAtlas.ARENA_RANK , userData.m_T_ARENA_RANK.m_LastSeasonRank ) );
		}

		// トップページでのみ、仮順位を表示する
		string		rankText	= "---";		// 順位を守る意味でダッシュを入れる
		// The provisional ranking is shown only during a season with no pending reward, a rank
		// above TRIDENT, and a nonzero arena point count. In every other case the text stays
		// "---".
		if( userData.m_T_ARENA_RANK.m_ProvisionalRankings > 0 && userData.m_T_ARENA_RANK.m_RankingRewardFlag == 0 )		// まだランク報酬リセットしていない状態（シーズン中の場合）
		{
			if( userData.m_T_ARENA_RANK.m_RankID > (int)eArenaRank.ARENA_RANK_TRIDENT )
			{
				if( AppManager.UserData.GetHaveItemNum( ITEM_ID.ARENA_POINT ) != 0 )
				{
					rankText	= userData.m_T_ARENA_RANK.m_ProvisionalRankings.ToString();
				}
			}
		}
		TagFind_SetText( "PLAYER_RANKING" , rankText );

		// ブーストアイコンを設定
		TagFind_ItemBoost( "ITEM_BOOST_COIN" , ITEM_ID.BOOST_COIN );
		
		TagFind_SetText( "ITEM_NUM_ARENA_POINT" , userData.GetHaveItemNum( ITEM_ID.ARENA_POINT ).ToString() );
		TagFind_SetText( "ITEM_NUM_STAR" , userData.GetHaveItemNum( ITEM_ID.STAR ).ToString() );
		TagFind_SetText( "ITEM_NUM_COIN" , userData.GetCoin().ToString() );
		TagFind_SetText( "ITEM_NUM_ENERGY" , userData.GetEnergy().ToString() );
		TagFind_SetText( "ITEM_NUM_ENERGY_PAY" , userData.GetEnergyPay().ToString() );
		TagFind_SetText( "ITEM_NUM_ENERGY_FREE" , userData.GetEnergyFree().ToString() );

		// お知らせの表示（途中回線対策、常時チェック）
		UpdateMenuBatch();

		// チーム情報
		GetMenuTeam().UpdateUserInfo();
	}

	/// <summary>
	/// Works out each notification badge from server news flags and local state, turns badges off
	/// during the tutorial, and applies them through tag lookups and the header badge objects.
	/// </summary>
	public void UpdateMenuBatch()
	{
		int			tutorialStep	= AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;
		bool		bTutorial		= ( tutorialStep != (int)eTutorial.ALL_END && tutorialStep != (int)eTutorial.OFF );

		// Order matters, because entries 0..3 drive the ENERGY, SPECIAL, COIN and EXCHANGE shop
		// badges below.
		bool[]		batch_Shop =
		{
			AppManager.UserData.IsNewsFlag( 16 ),
			AppManager.UserData.IsNewsFlag( 24 ),
			AppManager.UserData.IsNewsFlag( 17 ),
			AppManager.UserData.IsNewsFlag( 21 ),
		};
		bool		batch_Mission	=  AppManager.UserData.IsNewsFlag( 8 );
		bool		batch_Present	=  AppManager.UserData.IsNewsFlag( 9 );
		bool		batch_Ranking	= false;

		bool		batch_Friend	=  AppManager.UserData.m_FRIEND_INFO.m_NumPending > 0 || ToastFriend;
		bool		batch_Special	= AppPlayerPrefs.Data.m_SpecialBatch;
		bool		batch_Battle	= ( batch_Ranking || batch_Special );

		bool		batch_Emblem	=  false;			// 称号が押された場合は、必ず消える

		bool		batch_Profile	= false;

		bool		batch_Feature	= false;	// 発見した強さ一覧

		bool		batch_Option	= false;

		bool		batch_Information	= AppManager.UserData.IsNewsFlag( 0 );

		bool[]		batch_LoginBonus =
		{
			AppManager.UserData.IsNewsFlag( 1 ) ,
			AppManager.UserData.IsNewsFlag( 2 ) ,
			AppManager.UserData.IsNewsFlag( 28 ) ,
		};

		bool		batch_UserProfile		= false;
		bool		batch_UserFollow		= false;

		bool		batch_Exchange		= AppManager.UserData.IsNewsFlag( 3 );

		// While the tutorial is running, that is, the flag is neither ALL_END nor OFF, social,
		// mission, present, battle and exchange badges are turned off. The per-item shop badges
		// further down read the raw flags.
		if( bTutorial )
		{
			batch_Emblem	= false;
            batch_Profile	= false;
            batch_Battle	= false;
			batch_Special	= false;
            batch_Mission	= false;
            batch_Present	= false;
			batch_Friend	= false;

			batch_Feature	= false;

			batch_Exchange	= false;

			batch_UserProfile   = false;
			batch_UserFollow	= false;
		}

		// ログインボーナスがある場合は優先する
		TagFind_SetActive( "BATCH_LOGIN_BONUS" , Array.FindIndex( batch_LoginBonus, ( bool _b ) => { return _b; } ) != -1 );

		// お知らせがある場合は優先する
		TagFind_SetActive( "BATCH_INFORMATION" , batch_Information );

		// ユーザープロフィール通知問答
		TagFind_SetActive( "BATCH_USER_PROFILE", batch_UserProfile );
		TagFind_SetActive( "BATCH_USER_FOLLOW", batch_UserFollow );

		// ショップ
		TagFind_SetActive( "BATCH_SHOP" , !bTutorial && Array.FindIndex( batch_Shop, ( bool _b ) => { return _b; } ) != -1 );

		// ショップタグ～
		TagFind_SetActive( "BATCH_SHOP_ENERGY"		, batch_Shop[ 0 ] );
		TagFind_SetActive( "BATCH_SHOP_SPECIAL"		, batch_Shop[ 1 ] );
		TagFind_SetActive( "BATCH_SHOP_COIN"		, batch_Shop[ 2 ] );
		TagFind_SetActive( "BATCH_SHOP_EXCHANGE"	, batch_Shop[ 3 ] );
		TagFind_SetActive( "BATCH_BATTLE"			, batch_Battle );
		TagFind_SetActive( "BATCH_MISSION"			, batch_Mission );
		TagFind_SetActive( "BATCH_PRESENT"			, batch_Present );
		TagFind_SetActive( "BATCH_RANKING"			, batch_Ranking );
		TagFind_SetActive( "BATCH_SPECIAL"			, batch_Special );
		TagFind_SetActive( "BATCH_TEAM"				, batch_Exchange );

		m_HeaderBatch_Social.SetActive( batch_Friend );
		m_HeaderBatch_Emblem.SetActive( batch_Emblem );
		m_HeaderBatch_Profile.SetActive( batch_Profile );
		m_HeaderBatch_Feature.SetActive( batch_Feature );
		m_HeaderBatch_Option.SetActive( batch_Option );
	}

	/// <summary>
	/// Cached tag lookup shared by all TagFind_ helpers. Each helper applies its change to every
	/// tagged object and returns the number of objects it found, which can be 0.
	/// </summary>
	int TagFind_ItemBoost( string tag , ITEM_ID item_id )
	{
		if( !m_FindTagDict.ContainsKey( tag ) )
		{
			m_FindTagDict[ tag ] = GameObject.FindGameObjectsWithTag( tag );
		}
		foreach( GameObject obj in m_FindTagDict[ tag ] )
		{
			obj.GetComponent<Menu_ItemBoostContent>().Setup( item_id );
		}
		return( m_FindTagDict[ tag ].Length );
	}
	int TagFind_SetText( string tag , string text )
	{
		if( !m_FindTagDict.ContainsKey( tag ) )
		{
			m_FindTagDict[ tag ] = GameObject.FindGameObjectsWithTag( tag );
		}
		foreach( GameObject obj in m_FindTagDict[ tag ] )
		{
			obj.GetComponent<Text>().text = text;
		}
		return( m_FindTagDict[ tag ].Length );
	}
	int TagFind_SetImage( string tag , Sprite sprite )
	{
		if( !m_FindTagDict.ContainsKey( tag ) )
		{
			m_FindTagDict[ tag ] = GameObject.FindGameObjectsWithTag( tag );
		}
		foreach( GameObject obj in m_FindTagDict[ tag ] )
		{
			obj.GetComponent<Image>().sprite = sprite;
		}
		return( m_FindTagDict[ tag ].Length );
	}
	/// <summary>
	/// Toggles the children and not the tagged object itself. The tagged object stays active, so it
	/// can still be found by tag.
	/// </summary>
	public int TagFind_SetActive( string tag , bool active )
	{
		if( !m_FindTagDict.ContainsKey( tag ) )
		{
			m_FindTagDict[ tag ] = GameObject.FindGameObjectsWithTag( tag );
		}
		foreach( GameObject obj in m_FindTagDict[ tag ] )
		{
			foreach( Transform child in obj.transform )
			{
				child.gameObject.SetActive( active );
			}
		}
		return( m_FindTagDict[ tag ].Length );
	}
	/// <summary>
	/// Returns the first child (index 0) of the first tagged object whose child is active, or null.
	/// Each tagged object must have at least one child.
	/// </summary>
	GameObject TagFind_GetActive( string tag )
	{
		if( !m_FindTagDict.ContainsKey( tag ) )
		{
			m_FindTagDict[ tag ] = GameObject.FindGameObjectsWithTag( tag );
		}
		foreach( GameObject obj in m_FindTagDict[ tag ] )
		{
			GameObject	child	= obj.transform.GetChild( 0 ).gameObject;
			if( child.GetActive() )
			{
				return( child );
			}
		}
		return( null );
	}

	//----------------------------------------------
	// オーバーライド(拡張必)
	//----------------------------------------------
	protected override bool AndroidBack()
	{
		ClickTitle();

		return( true );
	}

	/// <summary>
	/// Turns off post effects until InitScene applies the saved option. It reloads user data if
	/// marked dirty and marks master data dirty.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		SetPostEffect( false );
		if( AppManager.GameData.UserData_Dirty )
		{
			// ユーザーデータ再取得
			AppManager.UserData.LoadUserData();

			AppManager.GameData.UserData_Dirty = false;
		}
		AppManager.GameData.MasterData_Dirty = true;

		// 後回しの起動案内を流す
		SingletonMonoBehaviour<AppManager>.Instance.Tips_PopMessage();
	}

	/// <summary>
	/// Per-frame update. It eases the tab icon, then stops during fades or while
	/// CheckUpdateCashCtrl returns true. Otherwise it may start a toast and then handles the
	/// current m_MenuDrag state.
	/// </summary>
	protected override void ExecScene()
	{
		// メニュータブ選択アイコンを選択タブへ寄せる
		Vector3		selectPos	= m_MenuTabSelect.transform.localPosition;
		Vector3		tabPos		= m_MenuTab[ m_MenuTabSelectIndex ].transform.localPosition;
		// Closes 20% of the remaining horizontal gap each frame. A 100-unit gap becomes 80, then
		// 64, and so on.
		selectPos.x	+= ( tabPos.x - selectPos.x ) * 0.2f;
		m_MenuTabSelect.transform.localPosition = selectPos;

		if( SingletonMonoBehaviour<AppManager>.Instance.IsFade() )
		{
			return;
		}

		if( CheckUpdateCashCtrl() )
		{
			return;
		}

		// トースト表示
		if( m_ToastStart && m_MenuTutorial == null && m_ToastContent == null && AppPlayerPrefs.GetToastNum() > 0 )
		{
			List< Menu_ToastData >	toastList	= AppPlayerPrefs.GetToastList();
			if( toastList.Count > 0 )
			{
				m_ToastContent = Menu_ToastContent.Create( AppManager.GetPopupNode() , toastList ).gameObject;
			}
		}

		if( m_MenuDrag == eMenuDrag.NONE )
		{
			// Nothing here runs while any popup or the tutorial is open. The touch tracking is
			// also reset, so a drag cannot carry across a popup.
			if( m_PopupNode_Org.transform.childCount == 0 && m_MenuTutorial == null )
			{
				// Queue_Exec returns false only when the queue is empty, so the current menu's
				// CurrentExec and touch handling run only once every queued command has been used.
				if( !Queue_Exec() && !m_bDragStop )
				{
					m_CameraMenuList[ m_CubeMenuIndex ].GetComponent<Menu_CubeBase>().CurrentExec();

					if( !m_bDragStart )
					{
						m_bDragStart = AppManager.Input.IsStart();
						if( m_bDragStart )
						{
							m_bDragStartPos = AppManager.Input.GetNowPos_UI();
						}
						else if( 0 < AppPlayerPrefs.TournamentID )
						{
							PopTournamentRegistWindow();
						}
						else
						{
							RequestStoreReview.CheckRequest( GetPopupNode() );
						}
					}
					else
					{
						m_bDragStart = AppManager.Input.IsDrag();
						if( m_bDragStart )
						{
							Vector2		dragMove	= AppManager.Input.GetDragMove_UI();
							// Once the drag passes 0.3 on this scale, a mostly horizontal drag
							// starts the cube drag. A mostly vertical one is dropped and left to
							// the menu.
							if( dragMove.magnitude > 0.3f )
							{
								m_bDragStart = false;

								// 横方向のドラッグならキューブ回転
								if( Mathf.Abs( dragMove.x ) > Mathf.Abs( dragMove.y ) )
								{
									AppManager.Input.SetStart();
									BeginDragCube();
								}
							}
						}
					}
				}
			}
			else
			{
				m_bDragStart = false;
			}
		}
		else if( m_MenuDrag == eMenuDrag.UNIT_LIST )
		{
			if( !AppManager.Input.IsDrag() )
			{
				// Reads the flick here so it is not handled again later.
				if( AppManager.Input.IsFlick() )
				{
					AppManager.Input.GetFlick();
				}
				m_MenuDrag = eMenuDrag.NONE;
			}
		}
		else if( m_MenuDrag == eMenuDrag.CHANGE )
		{
			ExecChangeMenuTab();
		}
		else if( m_MenuDrag == eMenuDrag.EXEC )
		{
			if( AppManager.Input.IsDrag() )
			{
				ExecDragCube();
			}
			else
			{
				if( AppManager.Input.IsFlick() )
				{
					AppInput.eDirection		flick	= AppManager.Input.GetFlick();
					// A flick sets the direction only when the drag distance rounded to no move.
					// Flick RIGHT goes to the previous menu and LEFT to the next one.
					if( m_CubeMoveDir == 0 )
					{
						if( flick == AppInput.eDirection.RIGHT )
						{
							m_CubeMoveDir = -1;
						}
						else if( flick == AppInput.eDirection.LEFT )
						{
							m_CubeMoveDir = 1;
						}
					}
				}
				FinishDragCube();
			}
		}
		else if( m_MenuDrag == eMenuDrag.OBJECT )
		{
			// Keeps the dragged unit following the pointer while the pointer is held, and releases
			// it as soon as the pointer is let go.
			if( AppManager.Input.IsDrag() || AppManager.Input.IsStart() )
			{
				ObjectDrag( true );
			}
			else
			{
				ReleaseObject();
			}
		}
	}

	//----------------------------------------------
	// 各動作
	//----------------------------------------------
	public void PushBootMenu( string que = null )
	{
		// Saves the current face and an optional command so that the next load of this scene
		// reopens on this menu and runs the command.
		SetBootMenu( (Scene_MenuCube.eMenu)m_CubeMenuIndex );
		if( !string.IsNullOrEmpty( que ) )
		{
			SetBootQueue_Push( que );
		}
	}

	public void ReloadOption()
	{
		PushBootMenu();
		s_BootOption	= true;
	}

	//----------------------------------------------
	// 　メニューカット
	//----------------------------------------------
	public bool IsMenuTab( eMenu menuTab )
	{
		//１つでもプロフィールが開かれていたら、何も処理しない
		if( m_PopupNode.transform.childCount == 0 )
		{
			// True only when no popup is open, the cube is at rest or only a unit is being
			// dragged, and the highlighted tab matches.
			if( m_MenuDrag == eMenuDrag.NONE || m_MenuDrag == eMenuDrag.OBJECT )
			{
				if( m_MenuTabSelectIndex == (int)menuTab)
				{
					return true;
				}
			}
		}

		return false;
	}
	public void ChangeMenuTab( int change )
	{
		if( m_MenuDrag == eMenuDrag.NONE )
		{
			SetChangeMenuTab( change );
		}
	}
	public bool IsMenuTabCechk( eMenu menuTab )
	{
		if( IsClickMode() && m_MenuTabSelectIndex == ( int )menuTab)
		{
			return true;
		}

		return false;
	}
	public bool IsClickMode()
	{
		return m_MenuDrag == Scene_MenuCube.eMenuDrag.NONE;
	}

	//バナーをクリックされているかどうか(バナー中のドラッグを抑止)
	public bool SetBanner( bool enable )
	{
		// Moves only between NONE and BANNER. It returns true when the state changed and false
		// otherwise, for example when turning on during another drag.
		if( enable )
		{
			if( m_MenuDrag == eMenuDrag.NONE )
			{
				m_MenuDrag = eMenuDrag.BANNER;
				return( true );
			}
		}
		else if( m_MenuDrag == eMenuDrag.BANNER)
		{
			m_MenuDrag = eMenuDrag.NONE;
			return( true );
		}

		return( false );
	}

	//----------------------------------------------

	// 汎用ドラッグを一時停止
	public void SetDragStop( bool enable )
	{
		// Resetting m_bDragStart also drops any touch that is half tracked, so resuming starts
		// from a fresh touch.
		m_bDragStop					= enable;
		m_bDragStart				= false;		// 汎用ドラッグの状態をもどしておく
	}

	//------------------------------------
	// うそUFO
	//------------------------------------
	public void HisoHisoUFO()
	{
		// 現在表示中のメニューを起動
		m_CameraMenuList[m_CubeMenuIndex].GetComponent<Menu_CubeBase>().HisoUFO( m_HisoUFO );
	}

	public void ClickSpecialWindowStart()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		PopupCreate( "Menu_SpecialWindow" );
	}
	//----------------------------------------------
	// 今、まさにストーリーを選択した時
	//----------------------------------------------
	// ステージスタート
	public void ClickStoryStart( int chapter , int episode , int stageID , int deckSlotNo , bool skip_flag , bool clear_flag )
	{
		AppManager.Audio.PlaySE( eResSE.SE_CLICK );

		PushBootMenu();

		//ストーリーに必要な情報設定
		AppManager.GameData.SetBattleRoomType( eBattleType.STORY );
		// Story battles skip matching and go through the scenario scene first, with "Battle" as
		// the scene to follow.
		Scene_Battle.SetStory( chapter , episode , deckSlotNo );
		AppManager.GameData.GetBattleRoom().m_GameStage = stageID;

		// シナリオ画面追加 (first half, then the battle; Scene_Battle plays the second half after a clear)
		Scene_Scenario.SetScenarioEpisode( 0 , chapter , episode , 0 , "Battle" );
	}

	public void ClickBattleStart( int battleType ) { FuncBattleStart( battleType ); }
	/// <summary>
	/// The battle type can be overridden to TUTORIAL, by a debug tutorial number or by the BATTLE_1
	/// or BATTLE_3 tutorial steps. Arena battles at the daily reward limit first show a
	/// confirmation popup, and its callback continues with ClickBattleStart_Core.
	/// </summary>
	public void FuncBattleStart( int battleType , string que = null )
	{
		eBattleType		bType = (eBattleType)battleType;

		// デバッグWindow等でチュートリアル起動時
		if( AppGlobalParam.m_TutorialDebugNo != -1 )
		{
			bType	= eBattleType.TUTORIAL;
		}
		else
		{
			// 通常のチュートリアルの場合
			eTutorial		tutorial	= (eTutorial)AppManager.UserData.m_T_USER_PROFILE.m_TutorialFlag;
			if( tutorial == eTutorial.BATTLE_1 || tutorial == eTutorial.BATTLE_3 )
			{
				bType	= eBattleType.TUTORIAL;
			}
		}
		// 報酬上限に達しているか
		if( bType == eBattleType.ARENA && AppManager.UserData.m_T_MATCHING.GetRewardDayCount() >= AppConfig.BATTLE_REWARD_LIMIT())
		{
			PopupCreate("Menu_RewardRestWindow").GetComponent<Menu_RewardRestWindow>()
				.Setup(bType, () => { ClickBattleStart_Core(bType, que); });
		}
		else
		{
			ClickBattleStart_Core(bType, que);
		}
	}

	void ClickBattleStart_Core(eBattleType bType, string que)
	{
		AppManager.Audio.PlaySE(eResSE.SE_BATTLE_START);


		PushBootMenu(que);

		AppManager.GameData.SetBattleRoomType(bType);

		// Online battle types take the stage chosen on the BATTLE menu. Other types keep whatever
		// stage was set earlier.
		switch( bType )
		{
		case eBattleType.ARENA:				// アリーナ
		case eBattleType.FREE_MULTI:		// フリーマッチ( フレンド対戦 )
		case eBattleType.TOURNAMENT:
		case eBattleType.LIMITED_EVENT:
			AppManager.GameData.GetBattleRoom().m_GameStage = GetCurrentStageID();
			break;
		}

		//--------------------------------------------------------
		// 単独プレイへ
		//--------------------------------------------------------
		if( bType == eBattleType.STORY || bType == eBattleType.TUTORIAL )
		{
			// マッチングを通さないスタート
			SingletonMonoBehaviour<AppManager>.Instance.ChangeScene( "Battle" , true );
		}
		else
		{
			// 対戦の可能性があるのでマッチング行き
			SingletonMonoBehaviour<AppManager>.Instance.ChangeScene( "Matching" , false );
		}
	}

	public void Click_FriendBattle( bool owner , T_TIME_LINE timeLint )
	{
		AppManager.Audio.PlaySE( eResSE.SE_BATTLE_START );
		// On return, the friend window reopens through the boot queue. The owner sends an arena
		// point value of 100 and the other player sends 0.
		PushBootMenu("Pop:FriendWindow");
		AppManager.GameData.SetBattleRoomType((eBattleType)timeLint.m_ReID);
		AppManager.GameData.GetBattleRoom().m_GameStage = GetCurrentStageID();
		AppManager.GameData.GetBattleRoom().m_GeneralID = timeLint.m_AutoID;
		AppManager.GameData.GetBattleRoom().m_ArenaPoint = (owner ? 100 : 0);
		SingletonMonoBehaviour<AppManager>.Instance.ChangeScene("Matching", false);
	}
	public void Click_TournamentBattle( int tournament_id )
	{
		AppManager.Audio.PlaySE( eResSE.SE_BATTLE_START );
		PushBootMenu();
		AppManager.GameData.SetBattleRoomType(eBattleType.TOURNAMENT);
		AppManager.GameData.GetBattleRoom().m_GameStage = GetCurrentStageID();
		AppManager.GameData.GetBattleRoom().m_GeneralID = tournament_id;
		SingletonMonoBehaviour<AppManager>.Instance.ChangeScene("Matching", false);
	}
	public void Click_LimitedEventBattle( int eventID )
	{
		AppManager.Audio.PlaySE( eResSE.SE_BATTLE_START );
		PushBootMenu();
		AppManager.GameData.SetBattleRoomType( eBattleType.LIMITED_EVENT );
		AppManager.GameData.GetBattleRoom().m_GameStage = GetCurrentStageID();
		AppManager.GameData.GetBattleRoom().m_GeneralID = eventID;
		SingletonMonoBehaviour<AppManager>.Instance.ChangeScene("Matching", false);
	}
	public void ClickPracticeBattle()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		GameObject go = AppManager.Resource.Global_Prefab("Menu_MessagePopup");
		go.name = "Menu_MessagePopup";
		go.transform.parent = m_PopupNode.transform;
		go.transform.localPosition = Vector3.zero;
		// The confirm button runs PracticeBattleYes, which starts battle type 0.
		go.GetComponent<Menu_MessagePopup>().SetFunc( PracticeBattleYes , true );
		go.GetComponent<Menu_MessagePopup>().AddMessage( M_MESSAGE_MULTI_DICT.UI.FindText( "messCstatus_PracticeBattleYesNo" ) );
		go.GetComponent<Menu_MessagePopup>().SetOk_SE(eResSE.SE_BATTLE_START);
		go.GetComponent<Menu_MessagePopup>().SetMode( Menu_MessagePopup.eMode.OK_CANCEL );
	}
	public void PracticeBattleYes()
	{
		ClickBattleStart( 0 );
	}

	//----------------------------------------------
	//編成ページ遷移
	//----------------------------------------------
	public void ClickUnitSetting()
	{
		// These scene changes reopen on TEAM when the player comes back, not on the current menu.
		SetBootMenu( eMenu.TEAM );
		SingletonMonoBehaviour<AppManager>.Instance.ChangeScene( "UnitSetting" , true );
	}
	//----------------------------------------------
	// システム設定画面ページ遷移
	//----------------------------------------------
	public void ClickSystemDebug()
	{
		SetBootMenu( eMenu.TEAM );
		SingletonMonoBehaviour<AppManager>.Instance.ChangeScene( "SystemSetting" , true );
	}

	//----------------------------------------------
	// タイトルに戻る
	//----------------------------------------------
	public void ClickTitle()
	{
		SetBootMenu( eMenu.TEAM );
		SingletonMonoBehaviour<AppManager>.Instance.ChangeScene( "LoginTitle" , true );
	}

	//----------------------------------------------
	// ドラッグ系(MENUカット)
	//----------------------------------------------
	// ユニットリストの開始
	public void BeginDragUnitList()
	{
		if( m_MenuDrag == eMenuDrag.NONE )
		{
			m_MenuDrag = eMenuDrag.UNIT_LIST;
		}
	}

	/// <summary>
	/// Interaction states, with exactly one active at a time. NONE accepts new input and runs the
	/// queue, and only NONE lets a drag, a banner or a unit drag begin.
	/// </summary>
	enum eMenuDrag
	{
		NONE = 0,
		EXEC,		// メニューセレクト
		FINISH,		// ドラッグの終了
		CHANGE,		// フリック
		OBJECT,		// ドラッグして移動させるやつ
		UNIT_LIST,	// ユニットリストの横フリック
		BANNER,		// ユニットリストをドラッグ開始したがバナーだった場合など
	};

	eMenuDrag		m_MenuDrag			= eMenuDrag.NONE;
	/// <summary>
	/// Set at drag start. It means the menu-change sound has not yet been handled for this drag.
	/// </summary>
	bool			m_MenuDragSE		= false;
	float			m_MenuDragTime		= 0.0f;

	/// <summary>
	/// Starts a cube drag when the cube is at rest and no tutorial is open. It turns on the current
	/// and neighbouring menu cameras so the side faces show live images, then switches to the cube
	/// display.
	/// </summary>
	void BeginDragCube()
	{
		if( ( m_MenuDrag == eMenuDrag.NONE ) && ( m_MenuTutorial == null ) )
		{
			m_MenuDragSE	= true;
			m_MenuDragTime	= Time.time;

			m_MenuDrag = eMenuDrag.EXEC;

			int			baseTab		= m_CubeMenuIndex;
			// leftTab is the next index and rightTab the previous one. From TEAM (0), these are 1
			// and 4.
			int			leftTab		= ( baseTab + 1			) % MENU_NUM; 
			int			rightTab	= ( baseTab + MENU_NUM - 1	) % MENU_NUM;

			// まだ描画開始していなかったら開始
			if( !m_CameraMenuList_GetActive( baseTab ) )
			{
				m_CameraMenuList_SetActive( baseTab , true );
			}

			if( !m_CameraMenuList_GetActive( leftTab ) )
			{
				m_CameraMenuList_SetActive( leftTab , true );
			}

			if( !m_CameraMenuList_GetActive( rightTab ) )
			{
				m_CameraMenuList_SetActive( rightTab , true );
			}

			m_CameraStage.SetActive( m_CameraMenuList_GetActive( (int)eMenu.BATTLE ) );

			// キューブカメラ切り替え
			PushCubeRender();

			ExecDragCube();

			// ヒソUFOのスタート位置と方向
			m_HisoUFO.SetMoveOut();
		}
	}

	void ExecDragCube()
	{
		// The drag is scaled by 0.01 and divided by m_BaseDirX. Dragging right gives a negative
		// velocity, which turns toward the previous menu, and the velocity is clamped to within
		// ±0.98 of a face.
		Vector2		dragMove	= AppManager.Input.GetDragMove() * 0.01f;

		// ベース表示インデックス
		int		menuIndex	= m_CubeMenuIndex;
		float	baseRot		= 90 * menuIndex;

		float	velocity	= - ( dragMove.x / m_BaseDirX );
				velocity	= Mathf.Clamp( velocity , -m_MaxRootRate , m_MaxRootRate );

		float	rotTo		= baseRot + 					90.0f * velocity;

		// 端末フレーム数に関係なくｿﾊﾟーする係数
		float	damp		= 0.0166666668f / Time.deltaTime;

		// Eases the angle toward the drag target. At a 60 fps frame time, damp is about 1,
		// Pow(0.1, 1) = 0.1, and each frame closes 10% of the gap.
		m_CubeChangeRot_From	+= ( rotTo - m_CubeChangeRot_From ) * Mathf.Pow( 0.1f , damp );

		Vector3	rootRot	= m_cubeRoot.transform.localEulerAngles;
		rootRot.y		= m_CubeChangeRot_From;
		m_cubeRoot.transform.localEulerAngles = rootRot;

		// With |velocity| at most 0.98, this rounds to -1, 0 or 1. Past half a face, the release
		// commits to the neighbour.
		m_CubeMoveDir = Mathf.RoundToInt( velocity );

		int		rotateTo	= Mathf.RoundToInt( rootRot.y / 90.0f );
		if( rotateTo < 0 )
		{
			rotateTo += MENU_NUM;
		}
		else
		{
			rotateTo %= MENU_NUM;
		}
		// Only the tab highlight follows the drag. Face textures were already assigned in
		// PushCubeRender around the current menu.
		SetChangeMenuTab_On( rotateTo , false );
	}

	void FinishDragCube()
	{
		int		selectTab	= m_CubeMenuIndex;
		float	baseRot		= 90 * selectTab;

		// ベース表示を考慮して演出に合わせる（終末ルートを変える）
		m_CubeChangeRot_To		= baseRot + 90 * m_CubeMoveDir;

		// 実際にメニューが切り替わった場合にSEを鳴らす
		if( Time.time - m_MenuDragTime < 1.0f && m_MenuDragSE )
		{
			if( m_CubeMoveDir != 0 )
			{
				AppManager.Audio.PlaySE( eResSE.SE_SELECT_MENU );
			}
			m_MenuDragSE = false;
		}
		SetChangeMenuStart();
	}

	//----------------------------------------------
	// アイテムドラッグ(名称、エムブレムチェンジ)
	//----------------------------------------------
	GameObject						m_DragObject		= null;
	GameObject						m_OverObject		= null;
	/// <summary>
	/// Only acts during an OBJECT drag. in_out 0 marks entering the target, which is scaled by 1.2.
	/// Any other value marks leaving, which restores the scale only if this was the object being
	/// hovered.
	/// </summary>
	public void OverObject( GameObject gameObject , int in_out , Vector3 baseScale )
	{
		if( m_MenuDrag == eMenuDrag.OBJECT)
		{
			//----------------------------------------------
			// 対象オブジェクトに入った時
			//----------------------------------------------
			if( in_out == 0 )
			{
				m_OverObject = gameObject;
				m_OverObject.transform.localScale = baseScale * 1.2f;

				Debug.Log( "OverName." + m_OverObject.name + "に入りました" );
			}
			//----------------------------------------------
			// 対象オブジェクトから外れた時
			//----------------------------------------------
			else if( m_OverObject == gameObject)
			{
				m_OverObject.transform.localScale = baseScale;

				Debug.Log( "OverName." + m_OverObject.name + "から外れました" );
				m_OverObject = null;
			}
		}
	}

	public void DragObject( GameObject gameObject)
	{
		// Only starts from NONE. The dragged unit stops taking raycasts so hover events reach the
		// units underneath it.
		if( m_MenuDrag == eMenuDrag.NONE )
		{
			AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

			//----------------------------------------------
			// ドラッグオブジェクトの取得
			//----------------------------------------------
			m_MenuDrag = eMenuDrag.OBJECT;
			m_DragObject = gameObject;
			m_DragObject.GetComponent< Menu_Team_Unit >().SetRaycastTarget( false );		// ドラッグ中は自分をパスする
			Debug.Log( "DragName." + m_DragObject.name + "が、選択されました！" );
			//----------------------------------------------
			//----------------------------------------------
			ObjectDrag( true );
		}
	}

	public void DropObject( GameObject gameObject)
	{
		if( m_MenuDrag == eMenuDrag.OBJECT && m_OverObject  == gameObject )
		{
			ReleaseObject();
		}
	}

	/// <summary>
	/// Converts the UI pointer position into the dragged object's parent space by subtracting the
	/// parent's local offset, with z fixed at 0.5. With abs true, the object moves only 30% of the
	/// way each call, which smooths its movement.
	/// </summary>
	public void ObjectDrag( bool abs )
	{
		Vector3			pos		= AppManager.Input.GetPos_UI();

		pos.z	= 0.5f;

		Vector3			offPos	= m_DragObject.transform.parent.localPosition;
		pos.x					-= offPos.x;
		pos.y					-= offPos.y;

		if( abs )
		{
			Vector3			srcPos	= m_DragObject.transform.localPosition;
			pos = srcPos + ( pos - srcPos ) * 0.3f;
		}

		m_DragObject.transform.localPosition = pos;
	}

	public void ReleaseObject()
	{
		if( m_MenuDrag == eMenuDrag.OBJECT)
		{
			m_MenuDrag = eMenuDrag.NONE;

			// コストが変更されることがあるのでコストループしておく
			m_CameraMenuList[ (int)eMenu.TEAM ].GetComponent<Menu_Team>().DeckChanageUnit_Pop();

			// A drop over another unit swaps the two units. A drop on empty space only plays a
			// sound.
			if( m_OverObject!= null )
			{
				DeckSwapUnit( m_DragObject.GetComponent<Menu_Team_Unit>() , m_OverObject.GetComponent<Menu_Team_Unit>() );

				m_OverObject = null;
			}
			else
			{
				AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
			}
		}
	}

	public void DeckSwapUnit( Menu_Team_Unit fromUnit , Menu_Team_Unit toUnit )
	{
		// Whichever unit is a DECK entry is the slot that gets written. If toUnit is in the deck,
		// its slot takes fromUnit's id; otherwise fromUnit's slot takes toUnit's id.
		Menu_Team_Unit			fromDst	= toUnit;
		Menu_Team_Unit			toDst	= fromUnit;

		if( fromDst.DispType != Menu_Team_Unit.eDispType.DECK )
		{
			fromDst	= fromUnit;
			toDst	= toUnit;
		}

		 int		unitid	= toDst.GetUnitParamCalc().m_UnitID;
		int		indexNo		= fromDst.IndexNo;
		
		AppManager.GameData.GetUserData().SendSelectedDeckUnitID( indexNo , unitid );

		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

		// リロールと同じ処理
		m_CameraMenuList[ (int)eMenu.TEAM ].GetComponent<Menu_Team>().SetupRoll( 0 );

		// ユニット描画更新
		RefreshUnit( true );
	}

	//----------------------------------------------
	// ポップアップのクリック
	//----------------------------------------------

	public void PopupNode_CloseAll()
	{
		// Starts the close animation on every popup window under the popup node. Until they are
		// destroyed, the node still has children, so the queue keeps waiting.
		Menu_PopupWindowBase[]		popup	= m_PopupNode.GetComponentsInChildren<Menu_PopupWindowBase>();
		
		foreach( Menu_PopupWindowBase win in popup )
		{
			win.AnimClose();
		}
	}

	// 自分のポップＡＰＩ
	public GameObject PopupCreate( string popup_name)
	{
		return( PopupWindow( popup_name , m_PopupNode ) );
	}

	// 自分のポップＡＰＩ
	public GameObject PopupWebView( string url , string title )
	{
		return( PopupWebViewCore( m_PopupNode , url , title ) );
	}

	public void PopBannerLink( M_EVENT_BANNER banner )
	{
		if( banner != null && !String.IsNullOrEmpty( banner.m_BannerLink ) )
		{
			// Links that contain ".html" open as pages under the news URL. Anything else is
			// treated as a queue command such as "Tab:SHOP". A missing link opens the information
			// window.
			if( banner.m_BannerLink.IndexOf( ".html" ) != -1 )
			{
				string url = M_MESSAGE_MULTI_DICT.FindUrl( "webView_News") + banner.m_BannerLink;
				PopupWebView( url , null );
			}
			else
			{
				Queue_Push( banner.m_BannerLink );
			}
		}
		else
		{
			PopInformationWindow();
		}
	}

	//----------------------------------------------
	// 強さ一覧ダイアグラム表示
	//----------------------------------------------
	public void PopFeatureDiagramWindow()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		// Created with a null parent rather than under m_PopupNode, so Queue_Exec's popup check
		// does not see this window.
		PopupWindow( "Menu_FeatureDiagramWindow" , null );
	}

	//----------------------------------------------
	// ポップアップ起動フック
	//----------------------------------------------
	public GameObject GetCameraProfileEffectNode()
	{
		return( m_CameraProfile_Node );
	}

	public GameObject	PushCameraProfile()
	{
		// プロフィールカメラON
		m_CameraProfile.SetActive( true );

		// カメラ演出用のエフェクト削除
		Util.GameObjectChildDestroy( m_CameraProfile_Node );

		return( m_CameraProfile );
	}
	public void PopCameraProfile()
	{
		// プロフィールカメラOFF
		m_CameraProfile.SetActive( false );

		// カメラ演出用のエフェクト削除
		Util.GameObjectChildDestroy( m_CameraProfile_Node );
	}

	//----------------------------------------------
	// プロフィールページ
	//----------------------------------------------
	public void PopProfileUser( string returnString )
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		PopProfileUserId( 0 , returnString );
	}

	public void PopProfileUserId( int user_id , string returnString = null )
	{
		GameObject		profileWin	= PopupCreate( "Menu_Profile_UserWindow" );
		if( user_id != 0 )
		{
			profileWin.GetComponent<Menu_Profile_UserWindow>().RequestUser( user_id );
		}
		if( returnString != null )
		{
			profileWin.GetComponent<Menu_Profile_UserWindow>().SetupReturn( returnString );
		}
	}

	public void PopProfileUnit( int unit_id , int tab )
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );

		// タブ切り替え
		if( tab >= 0 )
		{
			Menu_Profile_UnitWindow.SetCurrentTab( tab );
		}

		// 表示
		Menu_Profile_UnitWindow	unitWin = PopupCreate( "Menu_Profile_UnitWindow" ).GetComponent<Menu_Profile_UnitWindow>();

		// まずは、ユニット所持しているか否かに関わらず、所持ユニットを見る
		T_UNIT_DATA	unitData = AppManager.UserData.FindHaveUnitID( unit_id );
		if( unitData != null )
		{
			unitWin.SetUnitData( unitData , false );
		}
		// 所持しない場合は、マスターデータから表示用のデータを作る
		else
		{
			// For a unit the player does not own, a view-only copy is built from master data that
			// holds only the unit and class ids.
			M_UNIT_PARAM unitM = M_UNIT_PARAM_DICT.Instance.Find( unit_id );
			unitData = new T_UNIT_DATA();
			unitData.m_UnitID = unitM.m_UnitID;
			unitData.m_ClassID = unitM.m_ClassID;
			unitWin.SetUnitDataViewMode( unitData );
		}
	}

	public void PopItemListWindow()
	{
		PopupCreate( "Menu_ItemListWindow" ).GetComponent<Menu_ItemListWindow>().Setup( Menu_ItemListWindow.eListType.DISP );
	}

	public void PopDebugStroyListWindow( int type )
	{
	}

	// 名前変更
	public void PopNameChangePopup()
	{
		PopupCreate( "Menu_NameChangePopup" );
	}

	// エンブレムセットアップ
	public void PopEmblem( Menu_Profile_UserGroup_Profile profileWin )
	{
		PopEmblemList().GetComponent<Menu_EmblemListWindow>().SetProfileUserWindow( profileWin );
	}

	// エンブレム一覧起動
	public GameObject PopEmblemList()
	{
		return PopupCreate("Menu_EmblemListWindow");
	}

	//------------------------------------
	// フッター系
	//------------------------------------
	//----------------------------------------------
	// フレンド
	//----------------------------------------------
	public void PopFriendWindow()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		PopupCreate( "Menu_FriendWindow" );
	}

	//----------------------------------------------
	// プレゼントボックス
	//----------------------------------------------
	public void PopPresentBoxWindow()		
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		PopupCreate( "Menu_PresentBoxWindow" );
	}

	//------------------------------------
	// ランキング
	//------------------------------------
	public void PopRankingWindow( string returnString )
	{
		// Skips the click sound when the first field of the return string parses to 2.
		if( Util.IntTryParseDef( returnString.Split(new char[] { ':' })[ 0 ], -1 ) != 2 ){
			AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		
		}
		// もうあがりでしょ！！
		if( AppManager.UserData.m_T_ARENA_RANK.m_RankID <= 2 )
		{
			PopupCreate("Menu_PromotionRewardWindow").GetComponent<Menu_PromotionRewardWindow>().Setup();
		}
		else
		{
			PopupCreate( "Menu_RankingWindow" ).GetComponent< Menu_RankingWindow >().SetupReturn( returnString );
		}
	}
	public void PopRankingResultWindow()
	{
		PopupCreate( "Menu_RankingResultWindowBase" );
	}

	//------------------------------------
	// ミッションリスト
	//------------------------------------
	public void PopMissionListWindow()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		PopupCreate("Menu_MissionListWindow");
	}

	// リプレイ
	public void PopReplayWindow()
	{
		PopupCreate("Menu_ReplayWindow");
	}
	public void PopEpisodeWindow_TW( int chapter , int episode )		{	PopupCreate( "Menu_EpisodeWindow" ).GetComponent<Menu_EpisodeWindow>().Setup( chapter , episode );	}
	public void PopEpisodeWindow_TB2()									{	PopupCreate( "Menu_SpecialWindow" ); PopupCreate( "Menu_EpisodeTB2Window" );	}
	public void PopTournamentWindow()
	{
		PopupCreate("Menu_GameCompetitions_window");
	}
	public void PopTournamentRegistWindow()
	{
		PopupCreate( "Menu_GameCompetitions_window" ).GetComponent< Menu_GameCompetitions_window >().SetupDynamicLink( AppPlayerPrefs.TournamentID );
		// Clearing and saving the ID stops ExecScene from opening the registration window again on
		// later idle frames.
		AppPlayerPrefs.TournamentID = 0;		// リングページが開いたらIDはクリアしておく（別タブ起動は仕方がない）
		AppPlayerPrefs.SaveData();
	}
	public void PopLimitedEventBattleWindow()
	{
		PopupCreate("Menu_EventBattle_window");
	}
	public void PopInformationWindow()
	{
		// お知らせ見た（タブ切り替え不明もあるため）
		if( AppManager.UserData.IsNewsFlag( 0 ) )
		{
			AppManager.UserData.SendNewsFlag( 0 , false );
			UpdateUserInfo();
		}
		PopupWebView( null , null );
	}
	public void PopLoginBonusWindow()
	{
		PopupCreate( "Menu_LoginBonusContent" );
	}

	//----------------------------------------------
	// 更新
	//----------------------------------------------
	public void PopHighTouchWindow()
	{
		PopupCreate( "Menu_HighTouchWindow" );
	}

	public void PopOptionWindow()
	{
		AppManager.Audio.PlaySE( eResSE.SE_SELECT_SIMPLE );
		PopupCreate( "Menu_OptionWindow" );
	}

	// パーティリロード
	public void RefreshUnit( bool isReload = false )
	{
		m_CameraMenuList[ (int)eMenu.TEAM ].GetComponent<Menu_Team>().RefreshUnit( isReload );
	}

	public void UpdateUserRank()
	{
		T_USER_DATA	userData	= AppManager.GameData.GetUserData();
		TagFind_SetImage( "PLAYER_RANK" , AppManager.Resource.GetResAtlasSpr( eAtlas.ARENA_RANK , userData.m_T_ARENA_RANK.m_RankID ) );
	}

	public void	OneshotTutorial()
	{
		// Shows the one-shot tutorial for the newly selected tab. BATTLE has no message.
		switch( m_MenuTabSelectIndex )
		{
			case ( int )eMenu.TEAM:
				Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eTeam001);
				break;
			case ( int )eMenu.STORY:
				Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eStory001);
				break;
			case ( int )eMenu.GACHA:
				Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eGacha001);
				break;
			case ( int )eMenu.SHOP:
				Menu_OneshotTutorial.Create(Menu_OneshotTutorial.EMessageType.eShop001);
				break;
			case ( int )eMenu.BATTLE:
				break;
		}
	}
}
