/*
 * Provides an in-game debug panel for a battle scene, drawn with immediate-mode GUI. It keeps a
 * list of per-unit debug entries that load from and save to player prefs, two king settings (one
 * per field side), and a master unit parameter record that the page methods edit in place. GUI
 * buttons mostly set request flags; OnSyncedUpdate reads them on the synced frame and spawns,
 * removes or resets units through the battle scene. Pointer callbacks on two position icons set
 * drag flags, and while one is held its entry's position follows the input. The row methods read
 * the shared field y as the top of their row and advance it by _row_plus, so rows stack in call
 * order after DrawPlayWindowGUI resets y.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;
using SimpleSync;
using EventCallback = SimpleSync.SimpleSyncClient.EventCallback;

/// <summary>
/// UNIT_DEBUG_DATA must be a class, because the code assigns fields through the List indexer, for
/// example m_UnitDebug[ m_UnitIndex ].m_StartPosX, and C# rejects that for a struct element.
/// </summary>
public class Scene_UnitSettingSub : SimpleSyncBehaviour
{
    /// <summary>
    /// Filters for the log section: when one of these is false, PageUnitDebugMain leaves out log
    /// entries of the matching LogType (DAMAGE, SE, SKILL, EFFECT). All four start true, so every
    /// type shows until a toggle is cleared.
    /// </summary>
    public bool m_DamageLogFlag = true;
	public bool m_SELogFlag = true;
	public bool m_SkillLogFlag = true;
	public bool m_EffectLogFlag = true;


	//SimpleSync
	bool m_InitFlg = true;

        /// <summary>
        /// Vertical step in GUI design units that each row method adds to y after drawing its row.
        /// DrawPlayWindowGUI sets it back to 20 on every call.
        /// </summary>
        int _row_plus = 20;
	/// <summary>
	/// x is passed by ref to the edit helpers from PageUnitTapSkill and PageUnitSecondSkill; the
	/// helpers never write it, so it stays at its start value. y is the running row cursor shared
	/// by every row method.
	/// </summary>
	int x = 10;
	int y = 20;
	/// <summary>
	/// Index of the first log line shown, as a float because it is driven by GUI.VerticalScrollbar;
	/// the log section truncates it to int when choosing the start line.
	/// </summary>
	public float m_ScrollPos;

	/// <summary>
	/// Fold state of the collapsible sections in PageUnitDebugMain; each header button flips one of
	/// these, and a section's rows are drawn only while its flag is true.
	/// </summary>
	public bool m_KingInfoView = false;
	public bool m_UnitInfoView = false;
	public bool m_ControlView = false;
	public bool m_DebugView = false;
	public bool m_LogView   = false;

	enum eState {
		INIT,
		MAIN,
		END,
	};	
	/// <summary>
	/// Starts at INIT. Update (without a sync manager) or OnSyncedUpdate (with one) moves it to
	/// MAIN, and DrawPlayWindowGUI returns early unless it is MAIN.
	/// </summary>
	eState m_State = eState.INIT;

	bool m_View = false;
	float m_SystemTime = 0.0f;

	/// <summary>
	/// Which side the king section edits, 0 or 1. It indexes m_KingDebug and is cast to eFieldSide
	/// when the code looks up that side's team.
	/// </summary>
	int m_KingIndex = 0;
	/// <summary>
	/// Index into m_UnitDebug of the entry the panel shows and that ADD, the drag flags and the
	/// icon positions use. PageUnitDebugMain clamps it after a delete so it stays inside the list,
	/// or 0 when the list is empty.
	/// </summary>
	int m_UnitIndex = 0;

	/// <summary>
	/// Last value sent to SetStageGrid. The grid toggle compares against it, so the scene call
	/// happens only on the pass where the toggle changes.
	/// </summary>
	bool m_GridFlag = false;
	/// <summary>
	/// Whether the battle scene's debug info object is shown. Awake applies it once, and the
	/// position cursor toggle reapplies it only when it changes.
	/// </summary>
	bool m_DebugInfoView = false;

	int setup_unit_page = 0;
	/// <summary>
	/// Selection shown by PageUnitHeader; its buttons keep it in 0 to unit_num - 1, wrapping at
	/// both ends.
	/// </summary>
	int unit_index = 0;

	/// <summary>
	/// Numeric skill type that PageUnit04 searches for across the master table; 0 turns the search
	/// off.
	/// </summary>
	int m_SelectSkill = 0;

	void Start()
	{
		// Arms the one-time teardown in Update that runs the first time the app is not in unit
		// debug mode.
		m_InitFlg = true;
	}

	/// <summary>
	/// Wires pointer down and pointer up on _object to the two callbacks, adding an EventTrigger
	/// component and its trigger list if they are missing. Each call appends two new entries and
	/// never removes old ones, so registering the same object twice makes each callback run twice
	/// per press.
	/// </summary>
	public void AddEventDebugIcon( GameObject _object , EventCallback _up , EventCallback _down )
	{
		EventTrigger trigger = _object.GetComponent<EventTrigger>();
		if( trigger == null )
		{
			trigger = _object.AddComponent<EventTrigger>();
		}
		if( trigger.triggers == null )
		{
			trigger.triggers = new List<EventTrigger.Entry>();
		}

		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerDown;
		// The listener ignores the event data and calls the callback with no arguments; the
		// lambda's x is its own parameter and does not touch the field x.
		entry.callback.AddListener( ( x ) => 
			{
				_down();
			});
		trigger.triggers.Add( entry );

		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerUp;
		entry.callback.AddListener( ( x ) => 
			{
				_up();
			});
		trigger.triggers.Add( entry );
	}

	/// <summary>
	/// Used by the control buttons just before they set a request flag. If a sync manager exists
	/// and is paused, RunSync resumes it; OnSyncedUpdate is where those flags are read.
	/// </summary>
	void ForcePlay()
	{
		if( SimpleSyncManager.IsInstance() == true && SimpleSyncManager.Instance.IsPaused() == true )
		{
			SimpleSyncManager.Instance.RunSync();
		}
	}

	/// <summary>
	/// Returns one uniform scale for both axes: the smaller of screen width over design width and
	/// screen height over design height, so the design area fits the screen with no stretching.
	/// With a design size of 400×800 on a 1200×1800 screen the ratios are 3 and 2.25, so both axes
	/// get 2.25.
	/// </summary>
	public static Vector2 GetGuiScaler()
	{
		Vector2 guiScaler = new Vector2( ( float )Screen.width / AppManager.GUI_SCREEN_SIZE.x , ( float )Screen.height / AppManager.GUI_SCREEN_SIZE.y );
		float sc = ( guiScaler.x < guiScaler.y ) ? guiScaler.x : guiScaler.y;
		guiScaler.x = sc;
		guiScaler.y = sc;
		return guiScaler;
	}

	/// <summary>
	/// Maps a rectangle in design coordinates to one that stays centred when the GUI matrix is
	/// scaled by GetGuiScaler. The offset is the half-margin on the axis with spare room, divided
	/// by the scale. With a 400×800 design on a 1000×3000 screen, guiAspect is 0.667 and the scale
	/// is 2.5. The top margin is 0.1667 × 3000 / 2.5 = 200 design units, which scales to 500
	/// pixels. That equals half of 3000 − 800 × 2.5.
	/// </summary>
	public static Rect GetGuiRect( float x , float y , float w , float h )
	{
		Vector2 minPos = new Vector2( 0 , 0 );

		Vector2 guiScaler = GetGuiScaler();

		float guiScreenWidth = AppManager.GUI_SCREEN_SIZE.x;
		float guiScreenHeight = AppManager.GUI_SCREEN_SIZE.y;
		float aspect_gui = guiScreenWidth / guiScreenHeight;



		// Screen aspect divided by design aspect: below 1 the screen is relatively taller than the
		// design, so the spare room is vertical; otherwise it is horizontal.
		float guiAspect = ( ( float )Screen.width / ( float )Screen.height ) / aspect_gui;
		
		float w_scale = 0.0f;
		float h_scale = 0.0f;


		Rect ofs = new Rect( 0.0f , 0.0f , 1.0f , 1.0f );

		// Taller screen: the design fills the width and the unused height is split evenly above
		// and below, so ofs.y is half of (1 − guiAspect).
		if( 1.0f > guiAspect )
		{
			ofs.x = 0.0f;
			ofs.width = 1.0f;
			ofs.y = ( 1.0f - guiAspect ) / 2.0f;
			ofs.height = guiAspect;
			w_scale = guiAspect;
			h_scale = 1.0f;
		}
		else
		{
			// Wider screen: the ratio is inverted so it is at most 1 and means the fraction of the
			// width that is used. For a 400×800 design on a 2000×2000 screen, 2 becomes 0.5, ofs.x
			// is 0.25 and minPos.x is 0.25 × 2000 / 2.5 = 200.
			guiAspect = 1.0f / guiAspect;
			ofs.x = ( 1.0f - guiAspect ) / 2.0f;
			ofs.width = guiAspect;
			ofs.y = 0.0f;
			ofs.height = 1.0f;
			w_scale = guiAspect;
			h_scale = 1.0f;
		}
		// The fractional offset times the screen size is in pixels. Dividing by the scale turns it
		// back into design units, because the GUI matrix multiplies by the scale again.
		minPos.x = ofs.x * ( Screen.width ) / guiScaler.x;
		minPos.y = ofs.y * ( Screen.height ) / guiScaler.y;
		
		// Width, height and position pass through at a factor of 1, so the returned rect differs
		// from the input only by the minPos offset.
		w_scale = 1.0f;
		h_scale = 1.0f;
		return new Rect( minPos.x + x * w_scale , minPos.y + y * h_scale , w * w_scale , h * h_scale );
	}


    /// <summary>
    /// Draws one row: _name at x 10, the value at 160, and "&lt;" and "&gt;" buttons at 290 and
    /// 340. The buttons keep _param in _min to _max − 1 and wrap. With _min 0 and _max 3, "&lt;" at
    /// 0 gives −1 and wraps to 2, and "&gt;" at 2 gives 3 and wraps to 0. With _offset true the
    /// value is shown 1-based, so 0 displays as "1".
    /// </summary>
    public void GUISelectNum(ref int x, ref int y, int _switch_x, string _name, ref int _param, int _min, int _max, bool _offset)
    {
		string str;
		if( _offset == false )
		{
			str = _param.ToString();
		}
		else
		{
			str = ( _param + 1 ).ToString();
		}

		// 以下可変パラメータ
		GUILayout.BeginArea( GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( _name );
		GUILayout.EndArea();
		GUILayout.BeginArea( GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<" ) ) {
			_param = _param - 1;
			if ( _param < _min ){
				_param = _max - 1;
			}
		}
		GUILayout.EndArea();


		GUILayout.BeginArea( GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">" ) ) {
			_param = _param + 1;
			if ( _param >= _max ){
				_param = _min;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
    }

	/// <summary>
	/// Draws a single label at (x, y) in design units and leaves the row cursor alone; unlike the
	/// other helpers it takes x and y by value.
	/// </summary>
	public void GUILabel(int x, int y, string _name)
	{
		GUILayout.BeginArea( GetGuiRect( x , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label(_name);
		GUILayout.EndArea();
	}

	/// <summary>
	/// Label at x 10 and an editable field at _edit_x, 120 wide, capped at 25 characters. The field
	/// text is rebuilt from _param on every pass, so the field always shows the stored value.
	/// </summary>
	public void GUIIntEdit( ref int x, ref int y, int _edit_x, string _name, ref int _param )
	{
		// 以下可変パラメータ
		GUILayout.BeginArea( GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( _name );
		GUILayout.EndArea();
		GUILayout.BeginArea( GetGuiRect( _edit_x , y , 120.0f , 20.0f ) );
		// An empty or non-numeric entry, for example while the field has just been cleared, keeps
		// the previous value. Other Parse calls on a TextField in this file still throw on such
		// entries, which interrupts the rest of that GUI pass.
		int _val;
		if( int.TryParse( GUILayout.TextField( _param.ToString() , 25 ) , out _val ) )
		{
			_param = _val;
		}
		GUILayout.EndArea();
		y += _row_plus;
	}

	/// <summary>
	/// Same layout as GUIIntEdit, but the text goes through float.Parse, which reads it with the
	/// current culture's number format. A value that parses is shown on the next pass in its own
	/// ToString form, not as it was typed.
	/// </summary>
	public void GUIFloatEdit( ref int x, ref int y, int _edit_x, string _name, ref float _param )
	{
		// 以下可変パラメータ
		GUILayout.BeginArea( GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( _name );
		GUILayout.EndArea();
		GUILayout.BeginArea( GetGuiRect( _edit_x , y , 120.0f , 20.0f ) );
		_param = float.Parse( GUILayout.TextField( _param.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;
	}

	/// <summary>
	/// Both buttons flip the language between JP and EN, because there are only two choices and
	/// either direction lands on the other one. The value label shows the language chosen at the
	/// start of this pass.
	/// </summary>
	public void GUISelectLang( ref int x, ref int y, int _switch_x , string _name )
    {
		// 以下可変パラメータ
		GUILayout.BeginArea( GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( _name );
		GUILayout.EndArea();
		string str = "日本語";
		if ( SingletonMonoBehaviour<AppManager>.Instance.Language == eLanguage.JP ) {
			str = "日本語";
		}
		else{
			str = "英語";
		}
		GUILayout.BeginArea( GetGuiRect( _switch_x , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str );
		GUILayout.EndArea();


		GUILayout.BeginArea( GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<" ) ) {
			if ( SingletonMonoBehaviour<AppManager>.Instance.Language == eLanguage.JP ) {
				SingletonMonoBehaviour<AppManager>.Instance.Language = eLanguage.EN;
			}
			else {
				SingletonMonoBehaviour<AppManager>.Instance.Language = eLanguage.JP;
			}
		}
		GUILayout.EndArea();

		GUILayout.BeginArea( GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">" ) ) {
			if ( SingletonMonoBehaviour<AppManager>.Instance.Language == eLanguage.JP ) {
				SingletonMonoBehaviour<AppManager>.Instance.Language = eLanguage.EN;
			}
			else{
				SingletonMonoBehaviour<AppManager>.Instance.Language = eLanguage.JP;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
	}


	/// <summary>
	/// The "&gt;" button cycles _param through 0 to _item.Length − 1. With the label's one-item
	/// shift, three items {A, B, C} give _param 0, 1 and 2 the labels B, C and A.
	/// </summary>
	public void GUISelectDefItem( ref int x , ref int y, int _switch_x , string _name , ref int _param , string[] _item )
	{
		// 以下可変パラメータ
		GUILayout.BeginArea( GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( _name );
		GUILayout.EndArea();
		// The label reads _param + 1; a _param of _item.Length - 1 or more falls back to item 0.
		// The "<" button can also set _param to _item.Length, which falls back the same way.
		string tag = _item[ 0 ];
		if( _param + 1 < _item.Length )
		{
			tag = _item[ _param + 1 ];
		}
		GUILayout.BeginArea( GetGuiRect( _switch_x , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( tag );
		GUILayout.EndArea();




		GUILayout.BeginArea( GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<" ) ) {
			if( _param == 0 )
			{
				_param = _item.Length;
			}
			else
			{
				_param = _param - 1;
			}
		}
		GUILayout.EndArea();

		GUILayout.BeginArea( GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">" ) ) {
			if( _param == _item.Length - 1 )
			{
				_param = 0;
			}
			else{
				_param = _param + 1;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
	}	

	/// <summary>
	/// Shows _item[_param] directly, with the out-of-range text when _param is Length or more; both
	/// buttons wrap within 0 to Length − 1. _param must not be negative, because a negative index
	/// passes the bound check and fails on the array read.
	/// </summary>
	public void GUISelectItem( ref int x , ref int y, int _switch_x , string _name , ref int _param , string[] _item )
    {
		// 以下可変パラメータ
GUILayout.BeginArea( GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( _name );
		GUILayout.EndArea();
		// The fallback label covers values above the list, for example an enum value that has no
		// entry in the label array passed by PageUnitSkill.
		string tag = "範囲外";
		if( _param < _item.Length )
		{
			tag = _item[ _param ];
		}
		GUILayout.BeginArea( GetGuiRect( _switch_x , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( tag );
		GUILayout.EndArea();




		GUILayout.BeginArea( GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<" ) ) {
			if( _param == 0 )
			{
				_param = _item.Length - 1;
			}
			else
			{
				_param = _param - 1;
			}
		}
		GUILayout.EndArea();

		GUILayout.BeginArea( GetGuiRect( 340.0f , y , 40.0f , 20.0f )  );
		if ( GUILayout.Button( ">" ) ) {
			if( _param == _item.Length - 1 )
			{
				_param = 0;
			}
			else{
				_param = _param + 1;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
	}

	/// <summary>
	/// Both arrow buttons toggle the flag, so either one flips TRUE and FALSE. The label is
	/// computed before the buttons, so a press shows its new value on the next pass.
	/// </summary>
	public void GUISelectTrueFalse( ref int x , ref int y, int _switch_x , string _name , ref bool _param )
	{
		// 以下可変パラメータ
		GUILayout.BeginArea( GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( _name );
		GUILayout.EndArea();
		
		string tag = "TRUE";
		if( _param == true )
		{
			tag = "TRUE";
		}
		if( _param == false )
		{
			tag = "FALSE";
		}
		

		GUILayout.BeginArea( GetGuiRect( _switch_x , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( tag );
		GUILayout.EndArea();

		GUILayout.BeginArea( GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<" ) ) {
			if( _param == true )
			{
				_param = false;
			}
			else
			{
				_param = true;
			}
		}
		
		GUILayout.EndArea();

		GUILayout.BeginArea( GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">" ) ) {
			if( _param == true )
			{
				_param = false;
			}
			else{
				_param = true;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
	}


	/// <summary>
	/// Same two-state toggle as GUISelectTrueFalse, labelled ON and OFF.
	/// </summary>
	public void GUISelectOnOff(ref int x, ref int y, int _switch_x, string _name, ref bool _param)
	{
		// 以下可変パラメータ
		GUILayout.BeginArea( GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( _name );
		GUILayout.EndArea();

		string tag = "ON";
		if (_param == true)
		{
			tag = "ON";
		}
		if (_param == false)
		{
			tag = "OFF";
		}

		GUILayout.BeginArea( GetGuiRect( _switch_x , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( tag );
		GUILayout.EndArea();
		GUILayout.BeginArea( GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<" ) ) {
			if (_param == true)
			{
				_param = false;
			}
			else
			{
				_param = true;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">" ) ) {
			if (_param == true)
			{
				_param = false;
			}
			else
			{
				_param = true;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
	}

    void Awake()
    {
        m_SystemTime = 0.0f;
		// One king setting per side, indexed by the eFieldSide value: king only, attacking and not
		// invincible by default. SetupKing and the king section read these by side number.
		m_KingDebug = new KING_DEBUG_DATA[ 2 ];
		m_KingDebug[ 0 ].m_KingOnly = true;
		m_KingDebug[ 1 ].m_KingOnly = true;
		m_KingDebug[ 0 ].m_Attack = true;
		m_KingDebug[ 1 ].m_Attack = true;
		m_KingDebug[ 0 ].m_Invincible = false;
		m_KingDebug[ 1 ].m_Invincible = false;
		m_UnitDebug = new List<UNIT_DEBUG_DATA>();
		// Restores the unit entry list that the save button wrote. A null or empty stored string
		// keeps the new empty list, so the panel starts with no entries.
		string save_data = AppPlayerPrefs.Data.d_SET_DATA_KEY;
		if( string.IsNullOrEmpty( save_data ) == false )
		{
			m_UnitDebug = azSerializer.Deserialize<List<UNIT_DEBUG_DATA>>( save_data );
		}
		// Battle scene wiring happens only when that scene exists. The start and target icons get
		// drag callbacks that drive the drag flags, the debug info object is set to
		// m_DebugInfoView (false at this point), and both icons are made visible.
		if( SingletonSceneBase<Scene_Battle>.IsInstance() == true )
		{
			SingletonSceneBase<Scene_Battle>.Instance.AddMouseEvent( SingletonSceneBase<Scene_Battle>.Instance.GetDebugStartPosIcon() , DebugStartIconDragUp , DebugStartIconDragDown );
			SingletonSceneBase<Scene_Battle>.Instance.AddMouseEvent( SingletonSceneBase<Scene_Battle>.Instance.GetDebugTargetPosIcon() , DebugTargetIconDragUp , DebugTargetIconDragDown );
			SingletonSceneBase<Scene_Battle>.Instance.GetDebugInfo().SetActive( m_DebugInfoView );
			SingletonSceneBase<Scene_Battle>.Instance.GetDebugStartPosIcon().SetActive( true );
			SingletonSceneBase<Scene_Battle>.Instance.GetDebugTargetPosIcon().SetActive( true );
			// With saved entries, the icons start at entry m_UnitIndex, which is 0 here. With
			// none, they keep their scene positions.
			if( m_UnitDebug.Count > 0 )
			{
				Vector3 start_pos = new Vector3( m_UnitDebug[ m_UnitIndex ].m_StartPosX , m_UnitDebug[ m_UnitIndex ].m_StartPosY , 0.0f );
				SingletonSceneBase<Scene_Battle>.Instance.GetDebugStartPosIcon().transform.position = start_pos;
				Vector3 target_pos = new Vector3( m_UnitDebug[ m_UnitIndex ].m_TargetPosX , m_UnitDebug[ m_UnitIndex ].m_TargetPosY , 0.0f );
				SingletonSceneBase<Scene_Battle>.Instance.GetDebugTargetPosIcon().transform.position = target_pos;
			}
		}
    }


    // Update is called once per frame

    KING_DEBUG_DATA[] m_KingDebug;
	/// <summary>
	/// The unit debug entries edited by the panel; each holds a unit ID (−1 means none), a side,
	/// levels, a state mode, flags, start and target positions, and the spawned unit's unique
	/// number.
	/// </summary>
	List<UNIT_DEBUG_DATA> m_UnitDebug;
	/// <summary>
	/// Upper bound for the master table index selectors; the unit and sub-unit selectors wrap to
	/// unit_num − 1 and to −1 around it.
	/// </summary>
	int unit_num;
	/// <summary>
	/// Master parameter record that PageUnitHeader and the PageUnit* methods read and write field
	/// by field.
	/// </summary>
	M_UNIT_PARAM _unit;
	void Update()
    {

		// Runs every frame before any early return, so it keeps counting in every mode.
		m_SystemTime += Time.deltaTime;
		// Everything below runs only when no sync manager exists; with one, OnSyncedUpdate does
		// the state change instead.
		if( SimpleSyncManager.IsInstance() == true )
		{
			return;
		}


		// One-time teardown outside unit debug mode: hide the debug info object, clear the log and
		// stop log collection. Clearing m_InitFlg keeps it from repeating every frame.
		if( SingletonMonoBehaviour<AppManager>.Instance.isUnitDebugMode == false && m_InitFlg )
		{
			SingletonSceneBase<Scene_Battle>.Instance.GetDebugInfo().SetActive( false );
			if( SimpleSyncManager.IsInstance() == true && SimpleSyncManager.Instance.IsPaused() == true )
			{
				SimpleSyncManager.Instance.RunSync();
			}


			SingletonMonoBehaviour<AppManager>.Instance.ClearLog();
			AppGlobalParam.m_DebugLogEnable = false;


			m_InitFlg = false;
			return;
		}

		// Only INIT falls through to the change below; MAIN and END return, so the state is set
		// once.
		switch( m_State )
		{
		case eState.INIT:
			break;
		case eState.MAIN:
			return;
		case eState.END:
			return;
		}
		m_State = eState.MAIN;
	}


	/// <summary>
	/// SimpleSyncのフレーム単位同期で動くUpdate相当の処理。
	/// 画面描画以外の処理を入れます。
	/// UpdateをオーバーライドしないようにOnSyncedUpdate()を使います。
	/// </summary>
	public override void OnSyncedUpdate()
    {
		// Same INIT to MAIN change as in Update, but on the synced frame, which is the path taken
		// when a sync manager exists.
		switch (m_State)
		{
		case eState.INIT:
			m_State = eState.MAIN;
			break;
		case eState.MAIN:
			break;
		case eState.END:
			break;
		}


		// While the start icon is held, each synced frame copies the UI-space input position into
		// the selected entry's start position. The Count check stops an empty list from being
		// indexed.
		if( m_StartIconDragFlg )
		{
			if( m_UnitDebug.Count > 0 )
			{
				Vector3 pos = AppManager.Input.GetPos_UI();
				m_UnitDebug[ m_UnitIndex ].m_StartPosX = pos.x;
				m_UnitDebug[ m_UnitIndex ].m_StartPosY = pos.y;
			}
		}
		// Target drags also push the position to the live unit spawned from this entry. The unit
		// is found by the entry's m_UniqNo on the team's first player, and the null check skips
		// entries whose unit is not on the field.
		if( m_TargetIconDragFlg )
		{
			if( m_UnitDebug.Count > 0 )
			{
				Vector3 pos = AppManager.Input.GetPos_UI();
				m_UnitDebug[ m_UnitIndex ].m_TargetPosX = pos.x;
				m_UnitDebug[ m_UnitIndex ].m_TargetPosY = pos.y;
				Battle_PlayerTeam team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( m_UnitDebug[ m_UnitIndex ].m_Side );
				int player_no = team.GetPlayerNoFromIndex( 0 );
				Battle_StageUnit _target = team.FindPlayer( player_no ).GetBattleUnitFromUniqNo( m_UnitDebug[ m_UnitIndex ].m_UniqNo );
				if( _target != null ) {
					_target.m_DebugTargetPos = pos;
				}
			}
		}
		// In unit debug mode the icons follow the selected entry every synced frame, so edits made
		// in the position text fields or by switching entries move the icons too.
		if( SingletonMonoBehaviour<AppManager>.Instance.isUnitDebugMode == true )
		{
			if( m_UnitDebug.Count > 0 )
			{
				SingletonSceneBase<Scene_Battle>.Instance.GetDebugStartPosIcon().transform.position = new Vector3 ( m_UnitDebug[ m_UnitIndex ].m_StartPosX , m_UnitDebug[ m_UnitIndex ].m_StartPosY , 0.0f );
				SingletonSceneBase<Scene_Battle>.Instance.GetDebugTargetPosIcon().transform.position = new Vector3 ( m_UnitDebug[ m_UnitIndex ].m_TargetPosX , m_UnitDebug[ m_UnitIndex ].m_TargetPosY , 0.0f );
			}
		}


		// Spawns every entry that has a unit ID in one pass, then clears the request. Entries with
		// ID −1 are skipped. Each spawn goes to the first player of the entry's side, at the
		// entry's start position.
		if( m_AllAddFlag )
		{
			for( int i = 0 ; i < m_UnitDebug.Count ; i++ )
			{
				if( m_UnitDebug[ i ].m_ID != -1 )
				{
					Battle_PlayerTeam team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( m_UnitDebug[ i ].m_Side );
					int player_no = team.GetPlayerNoFromIndex( 0 );
					Battle_Player player = team.FindPlayer( player_no );
					T_UNIT_DATA _data = new T_UNIT_DATA();
					_data.m_UnitID = m_UnitDebug[ i ].m_ID;
					UNIT_INFO _info = new UNIT_INFO();
					_info.SetDataParam( _data );
					// Class level, level and skill level come from the entry; the unit data
					// carries only the ID, so the stats are computed from these three values.
					_info.BattleCalcSetupLevel( m_UnitDebug[ i ].m_ClassLV , m_UnitDebug[ i ].m_Level , m_UnitDebug[ i ].m_SkillLV );
					// SetEntryUnit runs only when IsEntrySubUnit returns false for this info, so
					// spawning a second unit of the same ID does not register it twice.
					if( player.IsEntrySubUnit( _info ) == false )
					{
						player.SetEntryUnit( _info );
					}
					Vector3 st_pos = new Vector3 ( m_UnitDebug[ i ].m_StartPosX , m_UnitDebug[ i ].m_StartPosY , 0.0f );
					Vector3 tg_pos = new Vector3 ( m_UnitDebug[ i ].m_TargetPosX , m_UnitDebug[ i ].m_TargetPosY , 0.0f );
					Battle_StageUnit unit = player.CmdPartyAddStageUnit( _info , st_pos );
					// Writing the spawned unit's unique number back into the entry lets the target
					// drag in OnSyncedUpdate find this unit later.
					m_UnitDebug[ i ].m_UniqNo = unit.m_UniqNo;
					// The entry's state mode, attack and invincible flags, and both positions are
					// applied to the new unit here, so editing those fields later has no effect
					// until the unit is spawned again.
					unit.SetupDebugInfo( m_UnitDebug[ i ].m_StateMode , m_UnitDebug[ i ].m_Attack , m_UnitDebug[ i ].m_Invincible , st_pos , tg_pos );
					// Each of the four sub-unit ID fields that is non-zero gets a sub-unit info
					// built from the spawned unit's info by field name, and it is registered under
					// the same check as the main unit.
					if( _info.ParamCalc.m_SubUnitID != 0 ) {
						UNIT_INFO _sub_ut = unit.GetUnitInfo().CreateSubUnitInfo( "m_SubUnitID" );
						if( player.IsEntrySubUnit( _sub_ut ) == false )
						{
							player.SetEntryUnit( _sub_ut );
						}
					}
					if( _info.ParamCalc.m_TapSkillSubUnitID != 0 ) {
						UNIT_INFO _sub_ut = unit.GetUnitInfo().CreateSubUnitInfo( "m_TapSkillSubUnitID" );
						if( player.IsEntrySubUnit( _sub_ut ) == false )
						{
							player.SetEntryUnit( _sub_ut );
						}
					}
					if( _info.ParamCalc.m_SecondAttackSubUnitID != 0 ) {
						UNIT_INFO _sub_ut = unit.GetUnitInfo().CreateSubUnitInfo( "m_SecondAttackSubUnitID" );
						if( player.IsEntrySubUnit( _sub_ut ) == false )
						{
							player.SetEntryUnit( _sub_ut );
						}
					}
					if( _info.ParamCalc.m_DeadSkillSubUnitID != 0 ) {
						UNIT_INFO _sub_ut = unit.GetUnitInfo().CreateSubUnitInfo( "m_DeadSkillSubUnitID" );
						if( player.IsEntrySubUnit( _sub_ut ) == false )
						{
							player.SetEntryUnit( _sub_ut );
						}
					}
				}
			}
			m_AllAddFlag = false;
		}
		// Runs once both teams' unit lists are empty. Until then the flag stays set and the check
		// repeats each synced frame, so a reset that follows a clear waits for the deletions to
		// finish.
		if( m_AllResetFlag )
		{
			bool _flag = true;
			Battle_PlayerTeam front_team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( eFieldSide.FRONT );
			int front_player_no = front_team.GetPlayerNoFromIndex( 0 );
			Battle_Player front_player = front_team.FindPlayer( front_player_no );
			List<Battle_StageUnit> front = front_team.GetBattleUnitList();
			if( front.Count > 0 )
			{
				_flag = false;
			}
			Battle_PlayerTeam back_team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( eFieldSide.BACK );
			int back_player_no = back_team.GetPlayerNoFromIndex( 0 );
			Battle_Player back_player = back_team.FindPlayer( back_player_no );
			List<Battle_StageUnit> back = back_team.GetBattleUnitList();
			if( back.Count > 0 )
			{
				_flag = false;
			}
			// With the field empty, both kings are rebuilt from m_KingDebug and the end-of-match
			// flag is cleared, so the battle can go on after every unit is gone.
			if( _flag == true )
			{
				SetupKing( 0 );
				SetupKing( 1 );
				SingletonSceneBase<Scene_Battle>.Instance.EndOfTheMatch = false;
				m_AllResetFlag = false;
			}
		}
		// SelfDelete is called on every unit of both sides. The reset flag it sets then restores
		// the kings once the lists are empty.
		if( m_AllClearFlag )
		{
			Battle_PlayerTeam front_team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( eFieldSide.FRONT );
			int front_player_no = front_team.GetPlayerNoFromIndex( 0 );
			Battle_Player front_player = front_team.FindPlayer( front_player_no );
			List<Battle_StageUnit> front = front_team.GetBattleUnitList();
			for( int i = 0 ; i < front.Count ; i++ )
			{
				front[ i ].SelfDelete();
			}
			Battle_PlayerTeam back_team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( eFieldSide.BACK );
			int back_player_no = back_team.GetPlayerNoFromIndex( 0 );
			Battle_Player back_player = back_team.FindPlayer( back_player_no );
			List<Battle_StageUnit> back = back_team.GetBattleUnitList();
			for( int i = 0 ; i < back.Count ; i++ )
			{
				back[ i ].SelfDelete();
			}
			m_AllClearFlag = false;
			m_AllResetFlag = true;
		}
		// Spawns only the selected entry, in the same steps as one pass of the ALL ADD loop. The
		// ADD button sets this flag only when the list is non-empty and the entry's ID is not −1,
		// so the index and ID are valid here.
		if( m_AddFlag )
		{
			Battle_PlayerTeam team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( m_UnitDebug[ m_UnitIndex ].m_Side );
			int player_no = team.GetPlayerNoFromIndex( 0 );
			Battle_Player player = team.FindPlayer( player_no );
			T_UNIT_DATA _data = new T_UNIT_DATA();
			_data.m_UnitID = m_UnitDebug[ m_UnitIndex ].m_ID;
			UNIT_INFO _info = new UNIT_INFO();
			_info.SetDataParam( _data );
			_info.BattleCalcSetupLevel( m_UnitDebug[ m_UnitIndex ].m_ClassLV , m_UnitDebug[ m_UnitIndex ].m_Level , m_UnitDebug[ m_UnitIndex ].m_SkillLV );
			if( player.IsEntrySubUnit( _info ) == false )
			{
				player.SetEntryUnit( _info );
			}
			Vector3 st_pos = new Vector3 ( m_UnitDebug[ m_UnitIndex ].m_StartPosX , m_UnitDebug[ m_UnitIndex ].m_StartPosY , 0.0f );
			Vector3 tg_pos = new Vector3 ( m_UnitDebug[ m_UnitIndex ].m_TargetPosX , m_UnitDebug[ m_UnitIndex ].m_TargetPosY , 0.0f );
			Battle_StageUnit unit = player.CmdPartyAddStageUnit( _info , st_pos );
			m_UnitDebug[ m_UnitIndex ].m_UniqNo = unit.m_UniqNo;
			unit.SetupDebugInfo( m_UnitDebug[ m_UnitIndex ].m_StateMode , m_UnitDebug[ m_UnitIndex ].m_Attack , m_UnitDebug[ m_UnitIndex ].m_Invincible , st_pos , tg_pos );
			if( _info.ParamCalc.m_SubUnitID != 0 ) {
				UNIT_INFO _sub_ut = unit.GetUnitInfo().CreateSubUnitInfo( "m_SubUnitID" );
				if( player.IsEntrySubUnit( _sub_ut ) == false )
				{
					player.SetEntryUnit( _sub_ut );
				}
			}
			if( _info.ParamCalc.m_TapSkillSubUnitID != 0 ) {
				UNIT_INFO _sub_ut = unit.GetUnitInfo().CreateSubUnitInfo( "m_TapSkillSubUnitID" );
				if( player.IsEntrySubUnit( _sub_ut ) == false )
				{
					player.SetEntryUnit( _sub_ut );
				}
			}
			if( _info.ParamCalc.m_SecondAttackSubUnitID != 0 ) {
				UNIT_INFO _sub_ut = unit.GetUnitInfo().CreateSubUnitInfo( "m_SecondAttackSubUnitID" );
				if( player.IsEntrySubUnit( _sub_ut ) == false )
				{
					player.SetEntryUnit( _sub_ut );
				}
			}
			if( _info.ParamCalc.m_DeadSkillSubUnitID != 0 ) {
				UNIT_INFO _sub_ut = unit.GetUnitInfo().CreateSubUnitInfo( "m_DeadSkillSubUnitID" );
				if( player.IsEntrySubUnit( _sub_ut ) == false )
				{
					player.SetEntryUnit( _sub_ut );
				}
			}
			m_AddFlag = false;
		}
		// Set by the king-only buttons; SetupKing adds or removes that side's healer and guard to
		// match the new setting.
		if( m_KingFlag )
		{
			SetupKing( m_KingIndex );
			m_KingFlag = false;
		}
    }

    /// <summary>
    /// The index buttons wrap unit_index within 0 to unit_num − 1. The ID and name rows use
    /// TextField but discard its return value, so typing into them changes nothing.
    /// </summary>
    public void PageUnitHeader()
    {
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ユニットIndex" );
		GUILayout.EndArea();


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( unit_index.ToString() );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if( GUILayout.Button( "<" ) )
		{
			unit_index--;
			if ( unit_index < 0 ){
				unit_index = unit_num - 1;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">" ) ) {
			unit_index++;
			if ( unit_index >= unit_num ){
				unit_index = 0;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

		// IDから指定している
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ユニットID" );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		GUILayout.TextField( _unit.m_UnitID.ToString() , 25 );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ユニット名" );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		GUILayout.TextField( _unit.GetName() , 25 );
		GUILayout.EndArea();
		y += _row_plus;
	}

	/// <summary>
	/// Rebuilds one side's king group: king, healer and guard. _team_no is both the index into
	/// m_KingDebug and the eFieldSide value. Missing members are spawned and existing ones are
	/// moved back to their fixed positions. With king-only set, the healer and guard are deleted,
	/// not placed.
	/// </summary>
	public void SetupKing( int _team_no )
	{
		Battle_PlayerTeam team = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( ( eFieldSide )_team_no );
		KING_DEBUG_DATA king = m_KingDebug[ _team_no ];
		int player_no = team.GetPlayerNoFromIndex( 0 );
		// One scan finds the king, healer and guard. If a role appears more than once, the last
		// match in list order is the one kept.
		List<Battle_StageUnit> grp = team.GetBattleUnitList();
		Battle_StageUnit king1 = null;
		Battle_StageUnit healer = null;
		Battle_StageUnit guard = null;
		for( int i = 0 ; i < grp.Count ; i++ )
		{
			Battle_StageUnit unit = grp[ i ];
			if( unit.IsKing() == true ) {
				king1 = unit;
			}
			if( unit.IsHealer() == true ) {
				healer = unit;
			}
			if( unit.IsGuard() == true ) {
				guard = unit;
			}
		}
		Battle_Player player = team.FindPlayer( player_no );

		// The king's unit ID depends on the stage ID. The info is built even when a king already
		// exists, but it is used only to spawn a missing one.
		T_UNIT_DATA _data = new T_UNIT_DATA();
		if( SingletonSceneBase<Scene_Battle>.Instance.GetStageID() != 4 ) {
			_data.m_UnitID = 1;
		}
		else{
			_data.m_UnitID = 11;
		}
		UNIT_INFO _info = new UNIT_INFO();
		_info.SetDataParam( _data );
		_info.BattleCalcSetup( 0 );
		// Positions come from fixed position IDs. For the BACK side x and y are both negated,
		// which mirrors the point through the origin so the two sides face each other.
		Vector3 pos = ( Vector3 )SingletonSceneBase<Scene_Battle>.Instance.GetPosFromPosID( 7 );
		if( player.GetFieldSide() == eFieldSide.BACK ) {
			pos.x *= -1;
			pos.y *= -1;
		}
		// Spawn if missing, otherwise move. Either way the king gets this side's debug settings,
		// with its own position as both start and target.
		if( king1 == null ) {
			Battle_StageUnit unit = player.CmdAddStageUnit( _info , pos );
			unit.SetupDebugInfo( king.m_StateMode , king.m_Attack , king.m_Invincible , pos , pos );
		}
		else{
			king1.m_Pos = pos;
			king1.SetupDebugInfo( king.m_StateMode , king.m_Attack , king.m_Invincible , pos , pos );
		}
		_data = new T_UNIT_DATA();
		_data.m_UnitID = 3;
		_info = new UNIT_INFO();
		_info.SetDataParam( _data );
		_info.BattleCalcSetup( 0 );
		Vector3 pos2 = ( Vector3 )SingletonSceneBase<Scene_Battle>.Instance.GetPosFromPosID( 8 );
		if( player.GetFieldSide() == eFieldSide.BACK ) {
			pos2.x *= -1;
			pos2.y *= -1;
		}
		// King-only removes an existing healer and never spawns one. Otherwise the healer is
		// spawned if missing or moved back to pos2 if present.
		if( m_KingDebug[ _team_no ].m_KingOnly == true ) {
			if( healer != null )
			{
				healer.SelfDelete();
			}
		}
		else if( healer == null ) {
			Battle_StageUnit unit = player.CmdAddStageUnit( _info , pos2 );
			unit.SetupDebugInfo( king.m_StateMode , king.m_Attack , king.m_Invincible , pos2 , pos2 );
		}
		else{
			healer.m_Pos = pos2;
			healer.SetupDebugInfo( king.m_StateMode , king.m_Attack , king.m_Invincible , pos2 , pos2 );
		}
		_data = new T_UNIT_DATA();
		_data.m_UnitID = 5;
		_info = new UNIT_INFO();
		_info.SetDataParam( _data );
		_info.BattleCalcSetup( 0 );
		Vector3 pos3 = ( Vector3 )SingletonSceneBase<Scene_Battle>.Instance.GetPosFromPosID( 6 );
		if( player.GetFieldSide() == eFieldSide.BACK ) {
			pos3.x *= -1;
			pos3.y *= -1;
		}
		// Guard handling mirrors the healer: delete under king-only, otherwise spawn at pos3 or
		// move back to it.
		if( m_KingDebug[ _team_no ].m_KingOnly == true ) {
			if( guard != null ) {
				guard.SelfDelete();
			}
		}
		else {
			if( guard == null ) {
				Battle_StageUnit unit = player.CmdAddStageUnit( _info , pos3 );
				unit.SetupDebugInfo( king.m_StateMode , king.m_Attack , king.m_Invincible , pos3 , pos3 );
			}
			else{
				guard.m_Pos = pos3;
				guard.SetupDebugInfo( king.m_StateMode , king.m_Attack , king.m_Invincible , pos3 , pos3 );
			}
		}
	}

	/// <summary>
	/// Draws up to five collapsible sections in order: debug, king, unit, control and log. Each has
	/// a header button that flips its fold flag. Everything it draws moves down with y, so an open
	/// section pushes the later headers down.
	/// </summary>
	public void PageUnitDebugMain()
	{
		string tag = "";
		tag = "▶ デバッグ情報";
		if( m_DebugView == true )
		{
			tag = "▼ デバッグ情報";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 0.0f , y , 140.0f , 20.0f ) );
		if ( GUILayout.Button( tag ) ) {
		if( m_DebugView == true ) {
			m_DebugView = false;
		}
		else{
			m_DebugView = true;
		}
		}
		GUILayout.EndArea();
		y += _row_plus;

		if( m_DebugView == true ) {
			// The old value is kept so SetStageGrid is called only on the pass where the toggle
			// changes, not on every GUI pass.
			bool old_flag = m_GridFlag;

			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , 140.0f , 20.0f ) );
			m_GridFlag = GUILayout.Toggle( m_GridFlag , "グリッド" );
			GUILayout.EndArea();
			y += _row_plus;
			if( m_GridFlag != old_flag )
			{
				SingletonSceneBase<Scene_Battle>.Instance.SetStageGrid( m_GridFlag );
			}


			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , 140.0f , 20.0f ) );
			// These toggles write global flags directly. The four range and collision toggles are
			// drawn only while the main debug info flag is on, but their values stay as they were
			// while hidden.
			AppGlobalParam.m_DebugInfo = GUILayout.Toggle( AppGlobalParam.m_DebugInfo , "デバッグ情報" );
			GUILayout.EndArea();
			y += _row_plus;
			if( AppGlobalParam.m_DebugInfo == true )
			{
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 20.0f , y , 200.0f , 20.0f ) );
				AppGlobalParam.m_DebugAttakRange = GUILayout.Toggle( AppGlobalParam.m_DebugAttakRange , "攻撃範囲" );
				GUILayout.EndArea();
				y += _row_plus;
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 20.0f , y , 200.0f , 20.0f ) );
				AppGlobalParam.m_DebugAttakSearchRange = GUILayout.Toggle( AppGlobalParam.m_DebugAttakSearchRange , "索敵範囲" );
				GUILayout.EndArea();
				y += _row_plus;
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 20.0f , y , 200.0f , 20.0f ) );
				AppGlobalParam.m_DebugCollisionSize = GUILayout.Toggle( AppGlobalParam.m_DebugCollisionSize , "コリジョンサイズ" );
				GUILayout.EndArea();
				y += _row_plus;
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 20.0f , y , 200.0f , 20.0f ) );
				AppGlobalParam.m_DebughitCollisionSize = GUILayout.Toggle( AppGlobalParam.m_DebughitCollisionSize , "ヒットコリジョンサイズ" );
				GUILayout.EndArea();
				y += _row_plus;
			}


			// Shows or hides the battle scene's debug info object only when the toggle changes,
			// the same way as the grid flag.
			old_flag = m_DebugInfoView;
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , 140.0f , 20.0f ) );
			m_DebugInfoView = GUILayout.Toggle( m_DebugInfoView , "位置カーソル" );
			GUILayout.EndArea();
			y += _row_plus;
			if( m_DebugInfoView != old_flag )
			{
				SingletonSceneBase<Scene_Battle>.Instance.GetDebugInfo().SetActive( m_DebugInfoView );
			}


			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , 140.0f , 20.0f ) );
			AppGlobalParam.m_DebugTap = GUILayout.Toggle( AppGlobalParam.m_DebugTap , "タップスキル無限" );
			GUILayout.EndArea();
			y += _row_plus;
		}

		tag = "▶ キング設定　";
		if( m_KingInfoView == true )
		{
			tag = "▼ キング設定　";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 0.0f , y , 140.0f , 20.0f ) );
		if ( GUILayout.Button( tag ) ) {
			if( m_KingInfoView == true )
			{
				m_KingInfoView = false;
			}
			else{
				m_KingInfoView = true;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
		// King section: both team buttons flip m_KingIndex between 0 and 1, and every row below
		// edits m_KingDebug[m_KingIndex].
		if( m_KingInfoView == true ) {
			string[] str = { "フロント" , "バック" };
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( "チーム" );
			GUILayout.EndArea();

			// チーム
			string side_str = str[ m_KingIndex ];
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( side_str ) ;
			GUILayout.EndArea();

			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
			if ( GUILayout.Button( "<" ) ) {
				if( m_KingIndex == 1 )
				{
					m_KingIndex = 0;
				}
				else{
					m_KingIndex = 1;
				}
			}
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
			if ( GUILayout.Button( ">" ) ) {

				if( m_KingIndex == 1 )
				{
					m_KingIndex = 0;
				}
				else{
					m_KingIndex = 1;
				}
			}
			GUILayout.EndArea();
			y += _row_plus;

			// キング
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( "キングのみ" );
			GUILayout.EndArea();
			str = new string[]{ "OFF" , "ON" };
			// The boolean picks index 1 or 0 of the two-item array, so ON and OFF map straight
			// from true and false.
			string strr = str[ m_KingDebug[ m_KingIndex ].m_KingOnly == true ? 1 : 0 ];
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( strr ) ;
			GUILayout.EndArea();

			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
			if ( GUILayout.Button( "<" ) ) {
				if( m_KingDebug[ m_KingIndex ].m_KingOnly == true )
				{
					m_KingDebug[ m_KingIndex ].m_KingOnly = false;
				}
				else{
					m_KingDebug[ m_KingIndex ].m_KingOnly = true;
				}
				// The toggle changes only the stored setting; m_KingFlag makes OnSyncedUpdate call
				// SetupKing so healer and guard are added or removed on the next synced frame.
				m_KingFlag = true;
			}
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
			if ( GUILayout.Button( ">" ) ) {

				if( m_KingDebug[ m_KingIndex ].m_KingOnly == true )
				{
					m_KingDebug[ m_KingIndex ].m_KingOnly = false;
				}
				else{
					m_KingDebug[ m_KingIndex ].m_KingOnly = true;
				}
				m_KingFlag = true;
			}
			GUILayout.EndArea();
			y += _row_plus;



			// 無敵
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( "無敵" );
			GUILayout.EndArea();
			str = new string[]{ "OFF" , "ON" };
			string aaa = str[ m_KingDebug[ m_KingIndex ].m_Invincible  ? 1 : 0 ];
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( aaa ) ;
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
			if ( GUILayout.Button( "<" ) ) {
				if( m_KingDebug[ m_KingIndex ].m_Invincible == true )
				{
					m_KingDebug[ m_KingIndex ].m_Invincible = false;
				}
				else{
					m_KingDebug[ m_KingIndex ].m_Invincible = true;
				}
				// The new invincible value is pushed at once to the live king units of the
				// selected side. Units spawned later get it through SetupKing.
				List<Battle_StageUnit> units = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( ( eFieldSide )m_KingIndex ).GetBattleUnitList();
				for( int i = 0 ; i < units.Count ; i++ )
				{
					if( units[ i ].IsKing() == true )
					{
						units[ i ].m_DebugInvincible = m_KingDebug[ m_KingIndex ].m_Invincible;
					}
				}
			}
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
			if ( GUILayout.Button( ">" ) ) {

				if( m_KingDebug[ m_KingIndex ].m_Invincible == true )
				{
					m_KingDebug[ m_KingIndex ].m_Invincible = false;
				}
				else{
					m_KingDebug[ m_KingIndex ].m_Invincible = true;
				}
				// The ">" button pushes the value to kings, guards and healers on the selected
				// side, while the "<" button above pushes it only to kings.
				List<Battle_StageUnit> units = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( ( eFieldSide )m_KingIndex ).GetBattleUnitList();
				for( int i = 0 ; i < units.Count ; i++ )
				{
					if( units[ i ].IsKing() == true || units[ i ].IsGuard() == true || units[ i ].IsHealer() == true )
					{
						units[ i ].m_DebugInvincible = m_KingDebug[ m_KingIndex ].m_Invincible;
					}
				}
			}
			GUILayout.EndArea();
			y += _row_plus;

			// 攻撃
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( "攻撃" );
			GUILayout.EndArea();
			string bbb = str[ m_KingDebug[ m_KingIndex ].m_Attack  ? 1 : 0 ];
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( bbb ) ;
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
			if ( GUILayout.Button( "<" ) ) {
				if( m_KingDebug[ m_KingIndex ].m_Attack == true )
				{
					m_KingDebug[ m_KingIndex ].m_Attack = false;
				}
				else{
					m_KingDebug[ m_KingIndex ].m_Attack = true;
				}
				// Along with the attack flag, king, guard and healer units are put into the MOVE
				// state, so they pick up the new setting from that state.
				List<Battle_StageUnit> units = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( ( eFieldSide )m_KingIndex ).GetBattleUnitList();
				for( int i = 0 ; i < units.Count ; i++ )
				{
					if( units[ i ].IsKing() == true || units[ i ].IsGuard() == true || units[ i ].IsHealer() == true )
					{
						units[ i ].m_DebugAttack = m_KingDebug[ m_KingIndex ].m_Attack;
						units[ i ].m_State = Battle_StageUnit.eState.MOVE;
					}
				}
			}
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
			if ( GUILayout.Button( ">" ) ) {

				if( m_KingDebug[ m_KingIndex ].m_Attack == true )
				{
					m_KingDebug[ m_KingIndex ].m_Attack = false;
				}
				else{
					m_KingDebug[ m_KingIndex ].m_Attack = true;
				}
				List<Battle_StageUnit> units = SingletonSceneBase<Scene_Battle>.Instance.GetTeamFromSide( ( eFieldSide )m_KingIndex ).GetBattleUnitList();
				for( int i = 0 ; i < units.Count ; i++ )
				{
					if( units[ i ].IsKing() == true || units[ i ].IsGuard() == true || units[ i ].IsHealer() == true )
					{
						units[ i ].m_DebugAttack = m_KingDebug[ m_KingIndex ].m_Attack;
						units[ i ].m_State = Battle_StageUnit.eState.MOVE;
					}
				}
			}
			GUILayout.EndArea();
			y += _row_plus;


		}

		tag = "▶ ユニット設定";
		if( m_UnitInfoView == true )
		{
			tag = "▼ ユニット設定";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 0.0f , y , 140.0f , 20.0f ) );
		if ( GUILayout.Button( tag ) ) {
			if( m_UnitInfoView == true )
			{
				m_UnitInfoView = false;
			}
			else{
				m_UnitInfoView = true;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
		if( m_UnitInfoView == true ) {
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( "ユニット総数" );
			GUILayout.EndArea();
			// Unit section: the total count, then add, delete and save buttons on one row, then
			// the fields of the selected entry.
			string num_str = m_UnitDebug.Count.ToString();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( num_str ) ;
			GUILayout.EndArea();
			// ADD
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 240.0f , y , 40.0f , 20.0f ) );
			if ( GUILayout.Button( "追加" ) ) {

				UNIT_DEBUG_DATA _data = new UNIT_DEBUG_DATA();
				// The first entry gets defaults with ID −1 (no unit), FRONT side and level 1
				// values. Later entries copy the selected one.
				if( m_UnitDebug.Count == 0 )
				{
					_data.m_ID = -1;
					_data.m_Side = eFieldSide.FRONT;
					_data.m_ClassLV = 1;
					_data.m_Level = 1;
					_data.m_SkillLV = 1;
					_data.m_Attack = true;
					_data.m_Invincible = false;
					_data.m_StateMode = 0;
					_data.m_StartPosX = 0.0f;
					_data.m_StartPosY = 0.0f;
					_data.m_TargetPosX = 0.0f;
					_data.m_TargetPosY = 0.0f;
				}
				else
				{
					// The copy is made field by field into a new object, so editing the new entry
					// does not change its source; m_UniqNo is not copied, because it belongs to a
					// spawned unit.
					_data.m_ID = m_UnitDebug[ m_UnitIndex ].m_ID;
					_data.m_Side = m_UnitDebug[ m_UnitIndex ].m_Side;
					_data.m_ClassLV = m_UnitDebug[ m_UnitIndex ].m_ClassLV;
					_data.m_Level = m_UnitDebug[ m_UnitIndex ].m_Level;
					_data.m_SkillLV = m_UnitDebug[ m_UnitIndex ].m_SkillLV;
					_data.m_Attack = m_UnitDebug[ m_UnitIndex ].m_Attack;
					_data.m_Invincible = m_UnitDebug[ m_UnitIndex ].m_Invincible;
					_data.m_StateMode = m_UnitDebug[ m_UnitIndex ].m_StateMode;
					_data.m_StartPosX = m_UnitDebug[ m_UnitIndex ].m_StartPosX;
					_data.m_StartPosY = m_UnitDebug[ m_UnitIndex ].m_StartPosY;
					_data.m_TargetPosX = m_UnitDebug[ m_UnitIndex ].m_TargetPosX;
					_data.m_TargetPosY = m_UnitDebug[ m_UnitIndex ].m_TargetPosY;
				}
				m_UnitDebug.Add( _data );
				// The new entry becomes the selected one.
				m_UnitIndex = m_UnitDebug.Count - 1;
			}
			GUILayout.EndArea();
			if( m_UnitDebug.Count > 0 )
			{
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
				// Removes the selected entry object. m_UnitIndex is left as it is and is clamped a
				// few rows below, before anything indexes the list again.
				if ( GUILayout.Button( "削除"  ) ) {
					UNIT_DEBUG_DATA data = m_UnitDebug[ m_UnitIndex ];
					m_UnitDebug.Remove( data );
				}
				GUILayout.EndArea();
			}
			// SAVE
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
			// Writes the whole list to the player prefs key that Awake reads, then calls SaveData.
			// Unsaved edits stay in memory only.
			if ( GUILayout.Button( "保存"  ) ) {
					AppPlayerPrefs.Data.d_SET_DATA_KEY = azSerializer.Serialize<List<UNIT_DEBUG_DATA>>( m_UnitDebug );
					AppPlayerPrefs.SaveData();
				}
			GUILayout.EndArea();
			y += _row_plus;


			// Clamp after a delete: with 3 entries and index 2, deleting leaves 2 entries and the
			// index becomes 1. Emptying the list gives −1, which is raised to 0, and the Count
			// check below skips the entry fields.
			if( m_UnitIndex >= m_UnitDebug.Count )
			{
				m_UnitIndex = m_UnitDebug.Count - 1;
				if( m_UnitIndex < 0 )
				{
					m_UnitIndex = 0;
				}
			}

			if( m_UnitDebug.Count > 0 )
			{
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( "ユニットIndex" );
				GUILayout.EndArea();
				num_str = m_UnitIndex.ToString();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( num_str ) ;
				GUILayout.EndArea();
				// PREV
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( "<"  ) ) {
					m_UnitIndex--;
					if ( m_UnitIndex < 0 ){
						m_UnitIndex = m_UnitDebug.Count - 1;
					}
				}
				GUILayout.EndArea();
				// NEXT
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( ">"  ) ) {

					m_UnitIndex++;
					if ( m_UnitIndex >= m_UnitDebug.Count ){
						m_UnitIndex = 0;
					}
				}
				GUILayout.EndArea();
				y += _row_plus;



				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( "チーム" );
				GUILayout.EndArea();

				// チーム
				string[] str = new string[]{ "フロント" , "バック" };
				// The side label is indexed by the enum's integer value, so FRONT and BACK must be
				// 0 and 1 to match the two labels.
				string side_str = str[ ( int )m_UnitDebug[ m_UnitIndex ].m_Side ];
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( side_str ) ;
				GUILayout.EndArea();

				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( "<"  ) ) {
					if( m_UnitDebug[ m_UnitIndex ].m_Side == eFieldSide.FRONT )
					{
						m_UnitDebug[ m_UnitIndex ].m_Side = eFieldSide.BACK;
					}
					else
					{
						m_UnitDebug[ m_UnitIndex ].m_Side = eFieldSide.FRONT;
					}
				}
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( ">"  ) ) {
					if( m_UnitDebug[ m_UnitIndex ].m_Side == eFieldSide.FRONT )
					{
						m_UnitDebug[ m_UnitIndex ].m_Side = eFieldSide.BACK;
					}
					else
					{
						m_UnitDebug[ m_UnitIndex ].m_Side = eFieldSide.FRONT;
					}
				}
				GUILayout.EndArea();
				y += _row_plus;

				// ユニット名
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( "ユニット名"  );
				GUILayout.EndArea();
				string uniy_name = "無し";
				string id = "-";
				// IDs of 0 or more are looked up in the master table. An ID that is not found is
				// replaced with the ID at master index 0, so drawing this row can change the
				// entry. ID −1 shows the "none" label and "-".
				if( m_UnitDebug[ m_UnitIndex ].m_ID >= 0 )
				{
					M_UNIT_PARAM m_UnitParam = M_UNIT_PARAM_DICT.Instance.Find( m_UnitDebug[ m_UnitIndex ].m_ID );
					if( m_UnitParam == null ) {
						m_UnitDebug[ m_UnitIndex ].m_ID = M_UNIT_PARAM_DICT.Instance.FindIndex( 0 ).m_UnitID;
						m_UnitParam = M_UNIT_PARAM_DICT.Instance.Find( m_UnitDebug[ m_UnitIndex ].m_ID );
					}

					uniy_name = m_UnitParam.GetName();
					id = m_UnitParam.m_UnitID.ToString();
				}
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( uniy_name ) ;
				GUILayout.EndArea();

				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( "<"  ) ) {
					// Steps through master table order, not ID order: the ID is turned into an
					// index, moved by one and turned back into an ID. Index −1 stands for no unit;
					// going below −1 wraps to unit_num − 1.
					int unit_id = M_UNIT_PARAM_DICT.Instance.FindIdToIndex( m_UnitDebug[ m_UnitIndex ].m_ID );
					unit_id--;
					if( unit_id < -1 ) {
						unit_id = unit_num - 1;
					}
					if( unit_id == -1 ) {
						m_UnitDebug[ m_UnitIndex ].m_ID = unit_id;
					}
					else {
						m_UnitDebug[ m_UnitIndex ].m_ID = M_UNIT_PARAM_DICT.Instance.FindIndex( unit_id ).m_UnitID;
					}
				}
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( ">"  ) ) {

					// Going up past the last index selects no unit: with unit_num 3, index 2
					// becomes 3, which is not below 3, so −1 is stored.
					int unit_id = M_UNIT_PARAM_DICT.Instance.FindIdToIndex( m_UnitDebug[ m_UnitIndex ].m_ID );
					unit_id++;
					if( unit_id >= unit_num ) {
						unit_id = -1;
					}
					if( unit_id == -1 ) {
						m_UnitDebug[ m_UnitIndex ].m_ID = unit_id;
					}
					else {
						m_UnitDebug[ m_UnitIndex ].m_ID = M_UNIT_PARAM_DICT.Instance.FindIndex( unit_id ).m_UnitID;
					}
				}
				GUILayout.EndArea();
				y += _row_plus;


				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( "ユニットID" );
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( id ) ;
				GUILayout.EndArea();
				y += _row_plus;

				// クラス
				if( m_UnitDebug[ m_UnitIndex ].m_ID != -1 )
				{
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( "クラス"  );
					GUILayout.EndArea();
					// Shown only for entries with a unit. m_ClassLV indexes this label array
					// directly; the buttons keep it in 1 to 5 and wrap, so index 0's label is used
					// only by a stored 0.
					string[] kind_str = { "-" , "A" , "S" , "SS" , "Z" , "ZZ" };
					string kind_str_com = kind_str[ m_UnitDebug[ m_UnitIndex ].m_ClassLV ];
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( kind_str_com ) ;
					GUILayout.EndArea();

					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
					if ( GUILayout.Button( "<"  ) ) {
						m_UnitDebug[ m_UnitIndex ].m_ClassLV--;
						if ( m_UnitDebug[ m_UnitIndex ].m_ClassLV < 1 ){
							m_UnitDebug[ m_UnitIndex ].m_ClassLV = 5;
						}
					}
					GUILayout.EndArea();
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
					if ( GUILayout.Button( ">"  ) ) {
						m_UnitDebug[ m_UnitIndex ].m_ClassLV++;
						if ( m_UnitDebug[ m_UnitIndex ].m_ClassLV > 5 ){
							m_UnitDebug[ m_UnitIndex ].m_ClassLV = 1;
						}
					}
					GUILayout.EndArea();
					y += _row_plus;

					// Level
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( "レベル"  );
					GUILayout.EndArea();
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 90.0f , 20.0f ) );
					// Level and skill level are parsed from their text fields on every pass and
					// used the next time the entry is spawned.
					m_UnitDebug[ m_UnitIndex ].m_Level = int.Parse( GUILayout.TextField( m_UnitDebug[ m_UnitIndex ].m_Level.ToString() , 25 ) );
					GUILayout.EndArea();
					y += _row_plus;

					// SkillLevel
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( "スキルレベル"  );
					GUILayout.EndArea();

					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 90.0f , 20.0f ) );
					m_UnitDebug[ m_UnitIndex ].m_SkillLV = int.Parse( GUILayout.TextField( m_UnitDebug[ m_UnitIndex ].m_SkillLV.ToString() , 25 ) );
					GUILayout.EndArea();

					y += _row_plus;

					// Skill
					M_UNIT_PARAM m_UnitParam = M_UNIT_PARAM_DICT.Instance.Find( m_UnitDebug[ m_UnitIndex ].m_ID );
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( "スキルタイプ"  );
					GUILayout.EndArea();

					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 120.0f , 20.0f ) );
					// The skill type is written through the record returned by Find, so it changes
					// the master table data, not the debug entry. The field beside it shows the
					// enum name of the current value.
					m_UnitParam.m_SkillType = ( SkillType )int.Parse( GUILayout.TextField( ( ( int )m_UnitParam.m_SkillType ).ToString() , 25 ) );
					GUILayout.EndArea();

									GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 90.0f , 20.0f ) );
									GUILayout.TextField( m_UnitParam.m_SkillType.ToString() , 25 );
									GUILayout.EndArea();

					y += _row_plus;

					// TapSkill
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( "タップスキルタイプ"  );
					GUILayout.EndArea();
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 120.0f , 20.0f ) );
					m_UnitParam.m_TapSkillType = ( TapSkillType )int.Parse( GUILayout.TextField( ( ( int )m_UnitParam.m_TapSkillType ).ToString() , 25 ) );
					GUILayout.EndArea();

									GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 90.0f , 20.0f ) );
									GUILayout.TextField( m_UnitParam.m_TapSkillType.ToString() , 25 );
									GUILayout.EndArea();

					y += _row_plus;


				}


				// State
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( "行動"  );
				GUILayout.EndArea();
				// State mode is an index into these four labels; the buttons keep it in 0 to 3 and
				// wrap. SetupDebugInfo receives the number when the entry is spawned.
				string[] state_str = { "通常" , "停止" , "ターゲット移動" , "直進" };
				string state_str_com = state_str[ m_UnitDebug[ m_UnitIndex ].m_StateMode ];
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( state_str_com ) ;
				GUILayout.EndArea();

				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( "<"  ) ) {
					m_UnitDebug[ m_UnitIndex ].m_StateMode--;
					if ( m_UnitDebug[ m_UnitIndex ].m_StateMode < 0 ){
						m_UnitDebug[ m_UnitIndex ].m_StateMode = 3;
					}
				}
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( ">"  ) ) {

					m_UnitDebug[ m_UnitIndex ].m_StateMode++;
					if ( m_UnitDebug[ m_UnitIndex ].m_StateMode > 3 ){
						m_UnitDebug[ m_UnitIndex ].m_StateMode = 0;
					}
				}
				GUILayout.EndArea();
				y += _row_plus;

				// 無敵
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( "無敵"  );
				GUILayout.EndArea();
				// These flags are stored on the entry only; a unit already on the field keeps what
				// it got from SetupDebugInfo until the entry is spawned again.
				str = new string[]{ "OFF" , "ON" };
				string strr = str[ m_UnitDebug[ m_UnitIndex ].m_Invincible  ? 1 : 0 ];
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( strr ) ;
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( "<"  ) ) {
					if( m_UnitDebug[ m_UnitIndex ].m_Invincible == true )
					{
						m_UnitDebug[ m_UnitIndex ].m_Invincible = false;
					}
					else{
						m_UnitDebug[ m_UnitIndex ].m_Invincible = true;
					}
				}
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( ">"  ) ) {

					if( m_UnitDebug[ m_UnitIndex ].m_Invincible == true )
					{
						m_UnitDebug[ m_UnitIndex ].m_Invincible = false;
					}
					else{
						m_UnitDebug[ m_UnitIndex ].m_Invincible = true;
					}
				}
				GUILayout.EndArea();
				y += _row_plus;

				// 攻撃
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( "攻撃"  );
				GUILayout.EndArea();
				str = new string[]{ "OFF" , "ON" };
				strr = str[ m_UnitDebug[ m_UnitIndex ].m_Attack ? 1 : 0 ];
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( strr ) ;
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( "<"  ) ) {
					if( m_UnitDebug[ m_UnitIndex ].m_Attack == true )
					{
						m_UnitDebug[ m_UnitIndex ].m_Attack = false;
					}
					else{
						m_UnitDebug[ m_UnitIndex ].m_Attack = true;
					}
				}
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
				if ( GUILayout.Button( ">"  ) ) {

					if( m_UnitDebug[ m_UnitIndex ].m_Attack == true )
					{
						m_UnitDebug[ m_UnitIndex ].m_Attack = false;
					}
					else{
						m_UnitDebug[ m_UnitIndex ].m_Attack = true;
					}
				}
				GUILayout.EndArea();
				y += _row_plus;

				// スタート位置
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( "　スタート位置"  );
				GUILayout.EndArea();


				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
				// Start and target fields edit the same values the icon drags write. During a
				// drag, OnSyncedUpdate overwrites them every synced frame.
				m_UnitDebug[ m_UnitIndex ].m_StartPosX = float.Parse( GUILayout.TextField( m_UnitDebug[ m_UnitIndex ].m_StartPosX.ToString() , 25 ) );
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
				m_UnitDebug[ m_UnitIndex ].m_StartPosY = float.Parse( GUILayout.TextField( m_UnitDebug[ m_UnitIndex ].m_StartPosY.ToString() , 25 ) );
				GUILayout.EndArea();
				y += _row_plus;




				// ターゲット位置
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
				GUILayout.Label( "ターゲット位置"  );
				GUILayout.EndArea();

				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
				m_UnitDebug[ m_UnitIndex ].m_TargetPosX = float.Parse( GUILayout.TextField( m_UnitDebug[ m_UnitIndex ].m_TargetPosX.ToString() , 25 ) );
				GUILayout.EndArea();
				GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
				m_UnitDebug[ m_UnitIndex ].m_TargetPosY = float.Parse( GUILayout.TextField( m_UnitDebug[ m_UnitIndex ].m_TargetPosY.ToString() , 25 ) );
				GUILayout.EndArea();
				y += _row_plus;
			}
		}

		tag = "▶ コントロール";
		if( m_ControlView == true )
		{
			tag = "▼ コントロール";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 0.0f , y , 140.0f , 20.0f ) );
		if ( GUILayout.Button( tag ) ) {
		if( m_ControlView == true ) {
			m_ControlView = false;
		}
		else{
			m_ControlView = true;
		}
		}
		GUILayout.EndArea();
		y += _row_plus;
		// Control section: the three buttons resume a paused sync through ForcePlay and then set a
		// request flag for OnSyncedUpdate.
		if( m_ControlView == true ) {
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 20.0f , y , 120.0f , 20.0f ) );
			if ( GUILayout.Button( "ALL ADD" ) ) {
				ForcePlay();
			m_AllAddFlag = true;
			}
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 140.0f , y , 120.0f , 20.0f ) );
			if ( GUILayout.Button( "ADD" ) ) {
				ForcePlay();
				// ADD is requested only when an entry is selected and has a unit ID, which is the
				// precondition the m_AddFlag block in OnSyncedUpdate relies on.
				if( m_UnitDebug.Count > 0 && m_UnitDebug[ m_UnitIndex ].m_ID != -1 )
				{
					m_AddFlag = true;
				}
			}
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 260.0f , y , 120.0f , 20.0f ) );
			if ( GUILayout.Button( "ALL UNIT CLEAR" ) ) {
				ForcePlay();
				m_AllClearFlag = true;
			}
			GUILayout.EndArea();
			y += _row_plus;


			y += _row_plus;
			tag = "PAUSE";
			// The label shows PLAY while the sync manager is paused and PAUSE otherwise, so it
			// names what a press will do.
			if( SimpleSyncManager.IsInstance() == true && SimpleSyncManager.Instance.IsPaused() == true )
			{
				tag = "PLAY";
			}

			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 40.0f , y , 140.0f , 40.0f ) );
			// The button is drawn first and the manager check runs only after a press, so the
			// button still appears when no sync manager exists and does nothing then.
			if ( GUILayout.Button( tag , GUILayout.Width( 140 ), GUILayout.Height( 40 ) ) && SimpleSyncManager.IsInstance() == true ) {
				SimpleSyncManager.Instance.TogglePause();
			}
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 220.0f , y , 140.0f , 40.0f ) );
			// STEP calls PauseStep under the same check; what a step does is decided by the sync
			// manager.
			if ( GUILayout.Button( "STEP" , GUILayout.Width( 140 ), GUILayout.Height( 40 ) ) && SimpleSyncManager.IsInstance() == true ) {
				SimpleSyncManager.Instance.PauseStep();
			}
			GUILayout.EndArea();
			y += _row_plus;

			y += _row_plus;
			y += _row_plus;
		}


		tag = "▶ ログ　　　　";
		if( m_LogView == true )
		{
			tag = "▼ ログ　　　　";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 0.0f , y , 140.0f , 20.0f ) );
		if ( GUILayout.Button( tag ) ) {
			if( m_LogView == true ) {
				m_LogView = false;
			}
			else{
				m_LogView = true;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
		// Log section: one toggle turns log collection on or off, and four toggles filter by type.
		// Up to 20 of the kept entries are shown as frame:text lines under a vertical scrollbar.
		if( m_LogView == true ) {
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , 140.0f , 20.0f ) );
			AppGlobalParam.m_DebugLogEnable = GUILayout.Toggle( AppGlobalParam.m_DebugLogEnable , "ログ収集" );
			GUILayout.EndArea();
			y += _row_plus;


			y += _row_plus / 2;
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , 140.0f , 20.0f ) );
			m_DamageLogFlag = GUILayout.Toggle( m_DamageLogFlag , "ダメージ" );
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 150.0f , y , 140.0f , 20.0f ) );
			m_SELogFlag = GUILayout.Toggle( m_SELogFlag , "SE" );
			GUILayout.EndArea();
			y += _row_plus;

			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , 140.0f , 20.0f ) );
			m_SkillLogFlag = GUILayout.Toggle( m_SkillLogFlag , "スキル" );
			GUILayout.EndArea();
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 150.0f , y , 140.0f , 20.0f ) );
			m_EffectLogFlag = GUILayout.Toggle( m_EffectLogFlag , "エフェクト" );
			GUILayout.EndArea();
			y += _row_plus;

			// The scrollbar is 15 × 20 = 300 design units tall, the height of 20 lines at 15 units
			// each.
			int MAX_DISP_NUM = 20;
			int MAX_FLAME = 15;
			float syoutLength = MAX_FLAME * MAX_DISP_NUM;
			List<DebugLogData> logList = SingletonMonoBehaviour<AppManager>.Instance.GetLogList();
			Rect syoutRange = new Rect( 5.0f , y , 30.0f , syoutLength );
			List<DebugLogData> disp_log = new List<DebugLogData>();
			for( int i = 0 ; i < logList.Count ; i++ )
			{
				DebugLogData _log = logList[ i ];
				if( _log.m_Type == LogType.DAMAGE && m_DamageLogFlag == false )
				{
					continue;
				}
				if( _log.m_Type == LogType.SE && m_SELogFlag == false )
				{
					continue;
				}
				if( _log.m_Type == LogType.SKILL && m_SkillLogFlag == false )
				{
					continue;
				}
				if( _log.m_Type == LogType.EFFECT && m_EffectLogFlag == false )
				{
					continue;
				}
				disp_log.Add( _log );
			}
			// size is at least 1, so the scrollbar's range is never empty. m_ScrollPos is held
			// below size before the call and raised to 0 after, so it stays between 0 and size −
			// 1.
			float size = ( disp_log.Count > 0 ) ? disp_log.Count : 1;
			if( m_ScrollPos >= size )
			{
				m_ScrollPos = size - 1.0f;
			}
			m_ScrollPos = GUI.VerticalScrollbar( syoutRange , m_ScrollPos , 1.0f , 0.0f , ( float )( size ) );
			if ( m_ScrollPos < 0 ){
				m_ScrollPos = 0;
			}
			string aaa = "";
			int cnt = 0;
			for( int i = ( int )m_ScrollPos ; i < disp_log.Count ; i++ ){
				if( cnt < MAX_DISP_NUM )
				{
					DebugLogData _log = disp_log[ i ];
					if( _log.m_Type == LogType.DAMAGE && m_DamageLogFlag == false )
					{
						continue;
					}
					if( _log.m_Type == LogType.SE && m_SELogFlag == false )
					{
						continue;
					}
					if( _log.m_Type == LogType.SKILL && m_SkillLogFlag == false )
					{
						continue;
					}
					if( _log.m_Type == LogType.EFFECT && m_EffectLogFlag == false )
					{
						continue;
					}
					// Each line is the frame number, a colon, then the log text, and lines end
					// with a newline inside one label.
					aaa += _log.m_Frame + ":" + _log.m_Log + "\n";
					cnt++;
				}
			}
			GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 20.0f , y , 800.0f , AppManager.GUI_SCREEN_SIZE.y ) );
			GUILayout.Label( aaa ) ;
			GUILayout.EndArea();
			y += _row_plus;
		}
    }

    public void PageUnitSkill()
    {
        // The helpers need an x by ref but do not use it, so a local is passed.
        int x2 = 10;

		// TypeSkill
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "スキルタイプ"  );
		GUILayout.EndArea();


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 120.0f , 20.0f ) );
		_unit.m_SkillType = ( SkillType )int.Parse( GUILayout.TextField( ( ( int )_unit.m_SkillType ).ToString() , 25 ) );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 90.0f , 20.0f ) );
		GUILayout.TextField( _unit.m_SkillType.ToString() , 25 );
		GUILayout.EndArea();

		y += _row_plus;

		GUIFloatEdit( ref x2, ref y, 260, "m_SkillReactionValue", ref _unit.m_SkillReactionValue );


		GUIFloatEdit( ref x2, ref y, 260, "m_SkillReactionTime", ref _unit.m_SkillReactionTime );


		GUIFloatEdit( ref x2, ref y, 260, "m_SkillContinuationTime", ref _unit.m_SkillContinuationTime );


		GUIFloatEdit( ref x2, ref y, 260, "m_SkillDamageTiming", ref _unit.m_SkillDamageTiming );


		GUIFloatEdit( ref x2, ref y, 260, "m_SkillDamageValue", ref _unit.m_SkillDamageValue );




		// AttackType goes through an int so GUISelectItem can edit it by ref. The four labels line
		// up with enum values 0 to 3, and a higher value shows the out-of-range label.
		int param = ( int )_unit.m_AttackType;
		GUISelectItem( ref x2, ref y, 260, "m_AttackType", ref param, new string[] { "地上" , "地上/空中" , "タワー" , "味方" } );
		_unit.m_AttackType = ( AttackType )param;


		GUIIntEdit( ref x2, ref y, 260, "m_AttackPower", ref _unit.m_AttackPower );


		GUIFloatEdit(ref x2, ref y, 260, "m_AttackSpeed", ref _unit.m_AttackSpeed);




		GUIFloatEdit( ref x2 , ref y , 260 , "m_AttackAnimTime" , ref _unit.m_AttackAnimTime );


		GUIFloatEdit( ref x2 , ref y , 260 , "m_AttackSearchRange" , ref _unit.m_AttackSearchRange );


		GUIFloatEdit( ref x2 , ref y , 260 , "m_AttackRange" , ref _unit.m_AttackRange );


		GUIFloatEdit( ref x2 , ref y , 260 , "m_AttackDamageRange" , ref _unit.m_AttackDamageRange );


		GUIFloatEdit( ref x2 , ref y , 260 , "m_AttackThrowSpeed" , ref _unit.m_AttackThrowSpeed );


		GUIFloatEdit( ref x2 , ref y , 260 , "m_AttackNockBackPower" , ref _unit.m_AttackNockBackPower );

    }

    /// <summary>
    /// The tap skill type is typed as a number; the field on the right shows its enum name. The
    /// remaining rows write straight into _unit through the int and float edit helpers.
    /// </summary>
    public void PageUnitTapSkill()
    {
		// TypeSkill
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "スキルタイプ"  );
		GUILayout.EndArea();


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 120.0f , 20.0f ) );
		_unit.m_TapSkillType = ( TapSkillType )int.Parse( GUILayout.TextField( ( ( int )_unit.m_TapSkillType ).ToString() , 25 ) );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 90.0f , 20.0f ) );
		GUILayout.TextField( _unit.m_TapSkillType.ToString() , 25 );
		GUILayout.EndArea();
		y += _row_plus;

		int param = ( int )_unit.m_TapSkillAttackType;
		GUISelectItem( ref x, ref y, 260, "m_TapSkillAttackType", ref param, new string[] { "地上" , "地上/空中" , "タワー" , "味方" } );
		_unit.m_TapSkillAttackType = ( AttackType )param;


		GUIIntEdit( ref x, ref y, 260, "m_TapSkillMax", ref _unit.m_TapSkillMax );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillDelayTime", ref _unit.m_TapSkillDelayTime );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillTapTiming", ref _unit.m_TapSkillTapTiming );


		GUIFloatEdit( ref x , ref y , 260 , "m_TapSkillAttackDamageRange" , ref _unit.m_TapSkillAttackDamageRange );


		GUIFloatEdit( ref x , ref y , 260 , "m_TapSkillAttackDamageWidth" , ref _unit.m_TapSkillAttackDamageWidth );


		GUIFloatEdit( ref x , ref y , 260 , "m_TapSkillAttackThrowSpeed" , ref _unit.m_TapSkillAttackThrowSpeed );


		GUIFloatEdit( ref x , ref y , 260 , "m_TapSkillAttackNockBackPower" , ref _unit.m_TapSkillAttackNockBackPower );


		GUIFloatEdit( ref x , ref y , 260 , "m_TapSkillAttackThrowRange" , ref _unit.m_TapSkillAttackThrowRange );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillReactionValue", ref _unit.m_TapSkillReactionValue );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillReactionTime", ref _unit.m_TapSkillReactionTime );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillContinuationTime", ref _unit.m_TapSkillContinuationTime );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillDamageTiming", ref _unit.m_TapSkillDamageTiming );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillDamageValue", ref _unit.m_TapSkillDamageValue );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillRange", ref _unit.m_TapSkillRange );


		GUIIntEdit( ref x, ref y, 260, "m_TapSkillSubUnitID", ref _unit.m_TapSkillSubUnitID );


		GUIIntEdit( ref x, ref y, 260, "m_TapSkillSubUnitCount", ref _unit.m_TapSkillSubUnitCount );

		GUIIntEdit( ref x, ref y, 260, "m_TapSkillBombCount", ref _unit.m_TapSkillBombCount );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillBombAreaAng", ref _unit.m_TapSkillBombAreaAng );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillBombLength", ref _unit.m_TapSkillBombLength );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillBombRange", ref _unit.m_TapSkillBombRange );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillBombAliveTime", ref _unit.m_TapSkillBombAliveTime );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillBombDamage", ref _unit.m_TapSkillBombDamage );


		GUIFloatEdit( ref x, ref y, 260, "m_TapSkillBombThrowSpeed", ref _unit.m_TapSkillBombThrowSpeed );

    }

    /// <summary>
    /// Second attack parameters: the type is typed as a number and shown by name, then each field
    /// is edited through the shared helpers.
    /// </summary>
    public void PageUnitSecondSkill()
    {
		// TypeSkill
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "スキルタイプ"  );
		GUILayout.EndArea();


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 120.0f , 20.0f ) );
		_unit.m_SecondAttackType = ( SecondAttackType )int.Parse( GUILayout.TextField( ( ( int )_unit.m_SecondAttackType ).ToString() , 25 ) );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 90.0f , 20.0f ) );
		GUILayout.TextField( _unit.m_SecondAttackType.ToString() , 25 );
		GUILayout.EndArea();
		y += _row_plus;

		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackReactionValue", ref _unit.m_SecondAttackReactionValue );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackReactionTime", ref _unit.m_SecondAttackReactionTime );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackDamageTiming", ref _unit.m_SecondAttackDamageTiming );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackDamageValue", ref _unit.m_SecondAttackDamageValue );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackRange", ref _unit.m_SecondAttackRange );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackThreshold", ref _unit.m_SecondAttackThreshold );
	

		GUIIntEdit( ref x, ref y, 260, "m_SecondAttackAttribute", ref _unit.m_SecondAttackAttribute );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackDeadSpeed", ref _unit.m_SecondAttackDeadSpeed );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackLifeSub", ref _unit.m_SecondAttackLifeSub );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackReturnHealValue", ref _unit.m_SecondAttackReturnHealValue );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackReturnHealTime", ref _unit.m_SecondAttackReturnHealTime );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackReturnHealTiming", ref _unit.m_SecondAttackReturnHealTiming );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackReturnPowerupValue", ref _unit.m_SecondAttackReturnPowerupValue );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackReturnPowerupTime", ref _unit.m_SecondAttackReturnPowerupTime );


		GUIIntEdit( ref x, ref y, 260, "m_SecondAttackBombCount", ref _unit.m_SecondAttackBombCount );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackBombTimming", ref _unit.m_SecondAttackBombTimming );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackBombAreaAng", ref _unit.m_SecondAttackBombAreaAng );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackBombLength", ref _unit.m_SecondAttackBombLength );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackBombRange", ref _unit.m_SecondAttackBombRange );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackBombAliveTime", ref _unit.m_SecondAttackBombAliveTime );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackBombDamage", ref _unit.m_SecondAttackBombDamage );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackTiming", ref _unit.m_SecondAttackTiming );


		GUIFloatEdit( ref x, ref y, 260, "m_SecondAttackSpeedValue", ref _unit.m_SecondAttackSpeedValue );


		GUIIntEdit( ref x, ref y, 260, "m_SecondAttackSubUnitID", ref _unit.m_SecondAttackSubUnitID );


		GUIIntEdit( ref x, ref y, 260, "m_SecondAttackSubUnitCount", ref _unit.m_SecondAttackSubUnitCount );

    }

    public void PageUnit00()
    {
     	// Type
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ユニットタイプ"  );
		GUILayout.EndArea();
		string[] kind_str = { "ユニット" , "スキル" , "支援ユニット" };
		// The label array is indexed by the enum's integer, so only values 0 to 2 have a label.
		// The buttons wrap only between UNIT and SKILL.
		string kind_str_com = kind_str[ ( int )_unit.m_UnitType ];
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( kind_str_com ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			// Enum arithmetic: going below 0 wraps to SKILL and going above SKILL wraps to UNIT,
			// so the buttons never reach values past SKILL.
			_unit.m_UnitType--;
			if ( _unit.m_UnitType < 0 ){
				_unit.m_UnitType = UnitType.SKILL;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {
			_unit.m_UnitType++;
			if ( _unit.m_UnitType > UnitType.SKILL ){
				_unit.m_UnitType = UnitType.UNIT;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

		// Dispose
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "配置種別"  );
		GUILayout.EndArea();
		// Same pattern for the placement kind: three labels, with the buttons wrapping between
		// DECK and PROGRAM.
		string[] kind_str2 = { "デッキ" , "プログラム" , "キング" };
		string kind_str_com2 = kind_str2[ ( int )_unit.m_DisposeType ];
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( kind_str_com2 ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			_unit.m_DisposeType--;
			if ( _unit.m_DisposeType < 0 ){
				_unit.m_DisposeType = DisposeType.PROGRAM;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {
			_unit.m_DisposeType++;
			if ( _unit.m_DisposeType > DisposeType.PROGRAM ){
				_unit.m_DisposeType = DisposeType.DECK;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

		// サブユニット
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "サブユニット"  );
		GUILayout.EndArea();
		string uniy_name = "無し";
		// A name is looked up only for a positive sub-unit ID; 0 and −1 both show the "none"
		// label.
		if( _unit.m_SubUnitID > 0 )
		{
			uniy_name = M_UNIT_PARAM_DICT.Instance.Find( _unit.m_SubUnitID ).GetName();
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( uniy_name ) ;
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			// Same master-order stepping as the entry's unit selector: −1 stands for no sub-unit,
			// and going below it wraps to unit_num − 1.
			int unit_id = M_UNIT_PARAM_DICT.Instance.FindIdToIndex( _unit.m_SubUnitID );
			unit_id--;
			if( unit_id < -1 ) {
				unit_id = unit_num - 1;
			}
			if( unit_id == -1 ) {
				_unit.m_SubUnitID = unit_id;
			}
			else {
				_unit.m_SubUnitID = M_UNIT_PARAM_DICT.Instance.FindIndex( unit_id ).m_UnitID;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {
			// Going up past the last master index selects no sub-unit (−1).
			int unit_id = M_UNIT_PARAM_DICT.Instance.FindIdToIndex( _unit.m_SubUnitID );
			unit_id++;
			if( unit_id >= unit_num ) {
				unit_id = -1;
			}
			if( unit_id == -1 ) {
				_unit.m_SubUnitID = unit_id;
			}
			else {
				_unit.m_SubUnitID = M_UNIT_PARAM_DICT.Instance.FindIndex( unit_id ).m_UnitID;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;




		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "HP"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_HPMaster = int.Parse( GUILayout.TextField( _unit.m_HPMaster.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "密度(体重)"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_Weight = float.Parse( GUILayout.TextField( _unit.m_Weight.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "攻撃力"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_AttackPower = int.Parse( GUILayout.TextField( _unit.m_AttackPower.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "攻撃スピード"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_AttackSpeed = float.Parse( GUILayout.TextField( _unit.m_AttackSpeed.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "攻撃アニメスピード"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_AttackAnimTime = float.Parse( GUILayout.TextField( _unit.m_AttackAnimTime.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		// Type
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "攻撃タイプ"  );
		GUILayout.EndArea();
		string str;
		// Each AttackType value has its own label, and any other value shows the unset label. The
		// buttons wrap between GROUND and HEAL.
		if ( _unit.m_AttackType == AttackType.GROUND ) {
			str = "地上";
		}
		else if ( _unit.m_AttackType == AttackType.ALL ) {
			str = "地上/空中";
		}
		else if ( _unit.m_AttackType == AttackType.KING ) {
			str = "キング";
		}
		else if ( _unit.m_AttackType == AttackType.HEAL ) {
			str = "味方";
		}
		else {
			str = "未設定";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			_unit.m_AttackType--;
			if ( _unit.m_AttackType < 0 ){
				_unit.m_AttackType = AttackType.HEAL;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {
			_unit.m_AttackType++;
			if ( _unit.m_AttackType > AttackType.HEAL ){
				_unit.m_AttackType = AttackType.GROUND;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "検索範囲"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		// The search range may not go below the attack range times the grid size. With an attack
		// range of 2 and a grid size of 0.5, typing 0.3 stores 1.0. The attack range row comes
		// after this one, so the check uses the attack range from before this pass's edit.
		float fVal = float.Parse( GUILayout.TextField( _unit.m_AttackSearchRange.ToString() , 25 ) );
		if ( fVal < _unit.m_AttackRange * SingletonMonoBehaviour<AppManager>.Instance.OneGridSize ){
			fVal = _unit.m_AttackRange * SingletonMonoBehaviour<AppManager>.Instance.OneGridSize;
		}
		_unit.m_AttackSearchRange = fVal;
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "攻撃範囲"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		// The attack range may not go below 0.86 times the unit size; with a size of 1.5, anything
		// under 1.29 is stored as 1.29.
		float searchRangeVal = float.Parse( GUILayout.TextField( _unit.m_AttackRange.ToString() , 25 ) );
		if ( searchRangeVal < 0.86f * _unit.m_Size ){
			searchRangeVal = 0.86f * _unit.m_Size;
		}
		_unit.m_AttackRange = searchRangeVal;
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "攻撃ダメージ範囲"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_AttackDamageRange = float.Parse( GUILayout.TextField( _unit.m_AttackDamageRange.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "投擲スピード"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_AttackThrowSpeed = float.Parse( GUILayout.TextField( _unit.m_AttackThrowSpeed.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "移動タイプ"  );
		GUILayout.EndArea();
		string str2;
		if ( _unit.m_MoveType == MoveType.GROUND ) {
			str2 = "地上";
		}
		else {
			str2 = "空中";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str2 ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		// Two move types, so both buttons alternate GROUND and SKY through the wrap checks.
		if ( GUILayout.Button( "<"  ) ) {
			_unit.m_MoveType--;
			if ( _unit.m_MoveType < 0 ){
				_unit.m_MoveType = MoveType.SKY;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {
			_unit.m_MoveType++;
			if ( _unit.m_MoveType > MoveType.SKY ){
				_unit.m_MoveType = MoveType.GROUND;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "タワーフラグ"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		// These type fields are plain integers or numeric casts of enums, typed as numbers with no
		// range check.
		_unit.m_TowerUnit = int.Parse( GUILayout.TextField( _unit.m_TowerUnit.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "コスト"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_Cost = int.Parse( GUILayout.TextField( _unit.m_Cost.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "移動スピード"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_MoveSpeed = float.Parse( GUILayout.TextField( _unit.m_MoveSpeed.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "移動待機時間"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_MoveWaitTime = float.Parse( GUILayout.TextField( _unit.m_MoveWaitTime.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		// TypeSkill
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "スキルタイプ"  );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_SkillType = ( SkillType )int.Parse( GUILayout.TextField( ( ( int )_unit.m_SkillType ).ToString() , 25 ) );
		GUILayout.EndArea();

		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "タップスキルタイプ"  );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_TapSkillType = ( TapSkillType )int.Parse( GUILayout.TextField( ( ( int )_unit.m_TapSkillType ).ToString() , 25 ) );
		GUILayout.EndArea();

		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "サブスキルタイプ"  );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_SubSkillType = ( SubSkillType )int.Parse( GUILayout.TextField( ( ( int )_unit.m_SubSkillType ).ToString() , 25 ) );
		GUILayout.EndArea();

		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "セカンドスキルタイプ"  );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_SecondAttackType = ( SecondAttackType )int.Parse( GUILayout.TextField( ( ( int )_unit.m_SecondAttackType ).ToString() , 25 ) );
		GUILayout.EndArea();

		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "死亡スキルタイプ"  );
		GUILayout.EndArea();

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_DeadSkillType = ( DeadSkillType )int.Parse( GUILayout.TextField( ( ( int )_unit.m_DeadSkillType ).ToString() , 25 ) );
		GUILayout.EndArea();

		y += _row_plus;

	}

    /// <summary>
    /// Sizes and counts are typed into text fields. The attack type row names the current skill
    /// type and steps through every SkillType value.
    /// </summary>
    public void PageUnit01()
    {
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "設置数"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_PutCount = int.Parse( GUILayout.TextField( _unit.m_PutCount.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "サイズ"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_Size = float.Parse( GUILayout.TextField( _unit.m_Size.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "コリジョンサイズ"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_CollisionSize = float.Parse( GUILayout.TextField( _unit.m_CollisionSize.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ヒットコリジョンサイズ"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_HitCollisionSize = float.Parse( GUILayout.TextField( _unit.m_HitCollisionSize.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "攻撃タイプ"  );
		GUILayout.EndArea();
		string str3 = "なし";
		// Each check is separate, so the last match wins. Skill types not in this list keep the
		// "none" label while still holding their own value.
		if( _unit.m_SkillType == SkillType.NONE         ){ str3 = "なし"; }
		if( _unit.m_SkillType == SkillType.ATTACK_SWORD ){ str3 = "剣（単体）"; }
		if( _unit.m_SkillType == SkillType.ATTACK_SWORD_RANGE ){ str3 = "剣（範囲）"; }
		if( _unit.m_SkillType == SkillType.ATTACK_BOW   ){ str3 = "弓（単体）"; }
		if( _unit.m_SkillType == SkillType.ATTACK_BOW_RANGE ){ str3 = "弓（範囲）"; }
		if( _unit.m_SkillType == SkillType.ATTACK_SPEAR    ){ str3 = "槍（単体）"; }
		if( _unit.m_SkillType == SkillType.ATTACK_SPEAR_RANGE ){ str3 = "槍（範囲）"; }
		if( _unit.m_SkillType == SkillType.ATTACK_BOMB   ){ str3 = "ボム"; }
		if( _unit.m_SkillType == SkillType.SPECIAL_DIVE  ){ str3 = "飛び込み"; }
		if( _unit.m_SkillType == SkillType.SPECIAL_HIDING ){ str3 = "地下移動"; }
		if( _unit.m_SkillType == SkillType.ATTACK_ELECTRIC_RANGE ){ str3 = "電気"; }
		if( _unit.m_SkillType == SkillType.ATTACK_ACHRO_RANGE ){ str3 = "無属性"; }
		if( _unit.m_SkillType == SkillType.ATTACK_ICE_RANGE ){ str3 = "氷"; }
		if( _unit.m_SkillType == SkillType.ATTACK_HEAL_RANGE ){ str3 = "回復"; }
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str3 ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			// Going below 0 wraps to EF_GIMMICK_FLOOR_DAMAGE_D, so "<" can reach values that have
			// no label here.
			_unit.m_SkillType--;
			if ( _unit.m_SkillType < 0 ){
				_unit.m_SkillType = SkillType.EF_GIMMICK_FLOOR_DAMAGE_D;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {
			// Going up stops at the SKILL_LAST value: landing on it wraps to NONE, so SKILL_LAST
			// itself is never stored by this button.
			_unit.m_SkillType++;
			if ( _unit.m_SkillType == SkillType.SKILL_LAST ){
				_unit.m_SkillType = SkillType.NONE;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

    }

    /// <summary>
    /// Second attack settings: a named type selector, then the range and bomb fields as text
    /// fields.
    /// </summary>
    public void PageUnit02()
    {
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "自己周辺影響攻撃"  );
		GUILayout.EndArea();
		string str3 = "なし";
		if( _unit.m_SecondAttackType == SecondAttackType.EF_NONE ){ str3 = "なし"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_HEAL ){ str3 = "回復"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_POISON ){ str3 = "毒"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_SLEEP ){ str3 = "睡眠"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_PARALYSIS_HEAL ){ str3 = "麻痺＆回復"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_SUBSTITUTION ){ str3 = "身代わり"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_BOMB ){ str3 = "ばらまきボム"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_ATTACKPOWERUP_ALL ){ str3 = "攻撃力UP"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_PARALYSIS ){ str3 = "麻痺"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_CONFUSION ){ str3 = "混乱"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_SPEEDDOWN ){ str3 = "スピードダウン"; }
		if( _unit.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_ATTACKPOWERUP_ATTR ){ str3 = "攻撃力UP(同武器)"; }
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str3 ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			// The selector cycles EF_NONE to EF_SECOND_ATTACK_ATTACKPOWERUP_ATTR and wraps at both
			// ends, so values past that last one are never reached from here.
			_unit.m_SecondAttackType--;
			if ( _unit.m_SecondAttackType < 0 ){
				_unit.m_SecondAttackType = SecondAttackType.EF_SECOND_ATTACK_ATTACKPOWERUP_ATTR;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {
			_unit.m_SecondAttackType++;
			if ( _unit.m_SecondAttackType > SecondAttackType.EF_SECOND_ATTACK_ATTACKPOWERUP_ATTR ){
				_unit.m_SecondAttackType = SecondAttackType.EF_NONE;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "自己周辺影響範囲"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_SecondAttackRange = float.Parse( GUILayout.TextField( _unit.m_SecondAttackRange.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ボム配置数"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_SecondAttackBombCount = int.Parse( GUILayout.TextField( _unit.m_SecondAttackBombCount.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ボム配置タイミング"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_SecondAttackBombTimming = float.Parse( GUILayout.TextField( _unit.m_SecondAttackBombTimming.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ボム配置範囲(角度)"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_SecondAttackBombAreaAng = float.Parse( GUILayout.TextField( _unit.m_SecondAttackBombAreaAng.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ボム投擲距離"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_SecondAttackBombLength = float.Parse( GUILayout.TextField( _unit.m_SecondAttackBombLength.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;


		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "ボム反応範囲"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		_unit.m_SecondAttackBombRange = float.Parse( GUILayout.TextField( _unit.m_SecondAttackBombRange.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

    }

    /// <summary>
    /// Five resistance rows, each showing and toggling one bit of m_ResistanceAttr; both arrows
    /// flip the bit.
    /// </summary>
    public void PageUnit03()
    {
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "耐性：麻痺"  );
		GUILayout.EndArea();
		string str = "ON";
		// A non-zero AND means the bit is set. The same test chooses the label and, in the
		// buttons, whether the bit is cleared or set.
		if( ( _unit.m_ResistanceAttr & ResistanceAttr.PARALYSIS ) != 0 )
		{
			str = "ON";
		}
		else
		{
			str = "OFF";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			if( ( _unit.m_ResistanceAttr & ResistanceAttr.PARALYSIS ) != 0 )
			{
				// Clearing with AND NOT and setting with OR touch only this bit. With PARALYSIS
				// and POISON set, toggling PARALYSIS leaves POISON alone.
				_unit.m_ResistanceAttr &= ~ResistanceAttr.PARALYSIS;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.PARALYSIS;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {

			if( ( _unit.m_ResistanceAttr & ResistanceAttr.PARALYSIS ) != 0 )
			{
				_unit.m_ResistanceAttr &= ~ResistanceAttr.PARALYSIS;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.PARALYSIS;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "耐性：混乱"  );
		GUILayout.EndArea();
		str = "ON";
		if( ( _unit.m_ResistanceAttr & ResistanceAttr.CONFUSION ) != 0 )
		{
			str = "ON";
		}
		else
		{
			str = "OFF";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			if( ( _unit.m_ResistanceAttr & ResistanceAttr.CONFUSION ) != 0 )
			{
				_unit.m_ResistanceAttr &= ~ResistanceAttr.CONFUSION;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.CONFUSION;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {

			if( ( _unit.m_ResistanceAttr & ResistanceAttr.CONFUSION ) != 0 )
			{
				_unit.m_ResistanceAttr &= ~ResistanceAttr.CONFUSION;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.CONFUSION;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "耐性：スピードダウン"  );
		GUILayout.EndArea();
		str = "ON";
		if( ( _unit.m_ResistanceAttr & ResistanceAttr.SPEEDDOWN ) != 0 )
		{
			str = "ON";
		}
		else
		{
			str = "OFF";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			if( ( _unit.m_ResistanceAttr & ResistanceAttr.SPEEDDOWN ) != 0 )
			{
				_unit.m_ResistanceAttr &= ~ResistanceAttr.SPEEDDOWN;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.SPEEDDOWN;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {

			if( ( _unit.m_ResistanceAttr & ResistanceAttr.SPEEDDOWN ) != 0 )
			{
				_unit.m_ResistanceAttr &= ~ResistanceAttr.SPEEDDOWN;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.SPEEDDOWN;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "耐性：毒"  );
		GUILayout.EndArea();
		str = "ON";
		if( ( _unit.m_ResistanceAttr & ResistanceAttr.POISON ) != 0 )
		{
			str = "ON";
		}
		else
		{
			str = "OFF";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			if( ( _unit.m_ResistanceAttr & ResistanceAttr.POISON ) != 0 )
			{
				_unit.m_ResistanceAttr &= ~ResistanceAttr.POISON;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.POISON;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {

			if( ( _unit.m_ResistanceAttr & ResistanceAttr.POISON ) != 0 )
			{
				_unit.m_ResistanceAttr &= ~ResistanceAttr.POISON;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.POISON;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;

		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "耐性：睡眠"  );
		GUILayout.EndArea();
		str = "ON";
		if( ( _unit.m_ResistanceAttr & ResistanceAttr.SLEEP ) != 0 )
		{
			str = "ON";
		}
		else
		{
			str = "OFF";
		}
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( str ) ;
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 290.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( "<"  ) ) {
			if( ( _unit.m_ResistanceAttr & ResistanceAttr.SLEEP ) != 0 )
			{
				_unit.m_ResistanceAttr &= ~ResistanceAttr.SLEEP;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.SLEEP;
			}
		}
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 340.0f , y , 40.0f , 20.0f ) );
		if ( GUILayout.Button( ">"  ) ) {

			if( ( _unit.m_ResistanceAttr & ResistanceAttr.SLEEP ) != 0 )
			{
				_unit.m_ResistanceAttr &= ~ResistanceAttr.SLEEP;
			}
			else
			{
				_unit.m_ResistanceAttr |= ResistanceAttr.SLEEP;
			}
		}
		GUILayout.EndArea();
		y += _row_plus;
    }
    /// <summary>
    /// Reverse lookup: lists every master unit whose skill, tap skill, sub skill, second attack or
    /// dead skill type equals the typed number.
    /// </summary>
    public void PageUnit04()
    {
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
		GUILayout.Label( "検索スキルタイプ"  );
		GUILayout.EndArea();
		GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 160.0f , y , 220.0f , 20.0f ) );
		// int.Parse runs on every pass; the result is kept in m_SelectSkill for the search below.
		m_SelectSkill = int.Parse( GUILayout.TextField( m_SelectSkill.ToString() , 25 ) );
		GUILayout.EndArea();
		y += _row_plus;

		y += _row_plus;

		// A search value of 0 skips the whole scan.
		if ( m_SelectSkill != 0 ) {
			int max = M_UNIT_PARAM_DICT.Instance.GetIndexMax();
			for ( int i = 0; i < max; i++ ) {
				M_UNIT_PARAM m_UnitParam = M_UNIT_PARAM_DICT.Instance.FindIndex(i);
				// Each of the five fields is compared separately after an int cast, so one unit
				// can add up to five rows, each labelled with the unit's name and the field that
				// matched.
				if( ( int )m_UnitParam.m_SkillType == m_SelectSkill)
				{
					string str1 = m_UnitParam.GetName() + ".m_SkillType";
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( str1 );
					GUILayout.EndArea();
					y += _row_plus;
				}
				if( ( int )m_UnitParam.m_TapSkillType == m_SelectSkill)
				{
					string str2 = m_UnitParam.GetName() + ".m_TapSkillType";
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( str2 );
					GUILayout.EndArea();
					y += _row_plus;
				}
				if( ( int )m_UnitParam.m_SubSkillType == m_SelectSkill)
				{
					string str2 = m_UnitParam.GetName() + ".m_SubSkillType";
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( str2 );
					GUILayout.EndArea();
					y += _row_plus;
				}
				if( ( int )m_UnitParam.m_SecondAttackType == m_SelectSkill)
				{
					string str2 = m_UnitParam.GetName() + ".m_SecondAttackType";
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( str2 );
					GUILayout.EndArea();
					y += _row_plus;
				}
				if( ( int )m_UnitParam.m_DeadSkillType == m_SelectSkill)
				{
					string str2 = m_UnitParam.GetName() + ".m_DeadSkillType";
					GUILayout.BeginArea( SingletonSceneBase<Scene_UnitSetting>.GetGuiRect( 10.0f , y , AppManager.GUI_SCREEN_SIZE.x , AppManager.GUI_SCREEN_SIZE.y ) );
					GUILayout.Label( str2 );
					GUILayout.EndArea();
					y += _row_plus;
				}
			}
		}
	}

    /// <summary>
    /// Resets the row step to 20 and the cursor to 20 on every call, so the rows start again from
    /// the top each GUI pass.
    /// </summary>
    public void DrawPlayWindowGUI(int _windowID)
    {
        _row_plus = 20;
        y = 20;

        // Nothing is drawn until the state reaches MAIN.
        if (m_State != eState.MAIN) return;


	// Scaling around the origin multiplies GUI.matrix by the uniform scaler, so later GUI calls in
	// the same pass use design units, as the GetGuiRect offsets expect.
	GUIUtility.ScaleAroundPivot(SingletonSceneBase<Scene_UnitSetting>.GetGuiScaler(), Vector2.zero);
    }
	/// <summary>
	/// Request flags set by panel buttons and read by OnSyncedUpdate, which clears each one after
	/// acting. The reset flag is cleared only once both teams are empty.
	/// </summary>
	bool m_AllAddFlag = false;
	bool m_AddFlag = false;
	bool m_AllClearFlag = false;
	bool m_AllResetFlag = false;
	bool m_KingFlag = false;
	/// <summary>
	/// Drag flags set and cleared by the pointer down and up callbacks that Awake registers on the
	/// two position icons. While one is true, OnSyncedUpdate copies the input position into the
	/// selected entry.
	/// </summary>
	bool m_StartIconDragFlg = false;
	bool m_TargetIconDragFlg = false;
	/// <summary>
	/// Pointer down on the start icon: the start position follows the input from the next synced
	/// frame until pointer up.
	/// </summary>
	public void DebugStartIconDragDown()
	{
		m_StartIconDragFlg = true;
	}
	public void DebugStartIconDragUp()
	{
		m_StartIconDragFlg = false;
	}

	/// <summary>
	/// Pointer down on the target icon: the target position and the live unit's debug target follow
	/// the input until pointer up.
	/// </summary>
	public void DebugTargetIconDragDown()
	{
		m_TargetIconDragFlg = true;
	}
	public void DebugTargetIconDragUp()
	{
		m_TargetIconDragFlg = false;
	}
}
