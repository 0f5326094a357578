/*
 * Holds the shared state of the battle scene: multiplayer sync and rejoin flags, message codes,
 * story, tutorial, auto-battle and replay switches, and references to scene nodes and UI objects.
 * The static story chapter, episode and deck slot are set by the static setters before the scene
 * runs, and the instance getters read them during the battle. CreateBasePlayer builds
 * m_PlayerFromNo from the battle rule and, inside a Photon room, maps each slot to a network
 * player to choose m_MyPlayer. IsPlayer, GetPlayerNo and the parameterless GetTeamID all depend on
 * m_MyPlayer, so they only work after CreateBasePlayer. Sound helpers, touch-event helpers and
 * battle-report helpers route through AppManager or the scene's own SoundPlay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Diagnostics;
using EventCallback = SimpleSync.SimpleSyncClient.EventCallback;

//バトルシステムのスクリプト
public partial class Scene_Battle : SingletonSceneBase<Scene_Battle> {

	// 同期スタートしたかフラグ
	private bool	m_SyncStarted;

	//マルチプレイ用ルーム名
	private string	m_RoomName;
	private int		m_RoomOwnerID;
	private int		m_SelectSlot;
	private string	m_DeckUnitJson;
	private float	m_GroundHeightMax;

	//ユニット召喚フラグ
	private bool	m_DeckUnitSelect;

	//ガイド用
	private Event_Battle_Guide	m_Event_Battle_Guide;

	//チャンスシステム
	private Event_Chance_Base	m_Event_ChanceSystem;

	//初期化ステップ
	private BATTLE_INIT_STATE	m_InitStep;

	//イベント進行トリガー
	private bool	m_PlayIntroFlag;

	//送信済みフラグ
	private bool	m_SendEnd;
	//リセンドフラグ
	private bool	m_ReSendMode;
	
	//フェード開始フラグ
	private bool	m_FadeStartFlag;

	//マッチングステップ
	private int		m_MatchingStep;

	//マッチングタイムアウト時間
	private float	m_MatchingTimeoutTime;
	/// <summary>
	/// The limit is a constant, while m_MatchingTimeoutTime holds the running value and
	/// m_MatchingTimeoutFlag records the timeout state.
	/// </summary>
	private const float	m_MatchingTimeoutLimit = 30.0f;
	private bool	m_MatchingTimeoutFlag;

	// デバッグ用強制終了
	public bool m_DebugForceEnd;

	//通信断からの復帰処理ステップ
	private int		m_RejoinStep;
	//復帰用送受信フラグ
	private int		m_RejoinSetupFlag;

    /// <summary>
    /// Byte tags for the sync messages named in their comments. All the values in this list differ
    /// from one another, so a receiver can tell a message apart by its code alone. Adding a new
    /// code needs a value that is not already in use here.
    /// </summary>
    private const byte PLAYERINFO_CODE				= 10;	//プレイヤー情報が飛び交うイベント
	private const byte WATCH_REQUEST_PLAYERINFO_CODE= 11;	//観戦モード(要求)
	private const byte WATCH_PLAYERINFO_CODE		= 12;	//観戦モード(返答)
	private const byte WATCH_REQUEST_BATTLEMODE_CODE = 13;	//観戦モード(要求)
	private const byte WATCH_BATTLEMODE_CODE		= 14;	//観戦モード(返答)
	private const byte CHANGESCENEFINISH_CODE		= 15;	//シーン遷移リクエスト(切断対策)
	private const byte SETUPFINISH_CODE				= 16;	//セットアップ完了
	private const byte STARTSEQUENCESTEP_CODE		= 17;	//ステップ送信
	private const byte PUSHCHATSTAMP_CODE			= 18;	//チャットスタンプ
	private const byte BATTLE_MODE_CODE				= 19;	//バトルモード
	private const byte REJOINREQUESTDECK_CODE		= 20;	//ユニットデッキ情報(切断復帰要求)
	private const byte REJOINREQUESTUNIT_CODE		= 21;	//未取得情報(切断復帰要求)
	private const byte UNITDETAIL_CODE				= 22;	//ユニット情報
	private const byte SKILLDETAIL_CODE				= 23;	//スキル詳細
	private const byte STATUSDATA_CODE				= 24;	//ステータス情報
	private const byte REJOINSTART_CODE				= 25;	//再接続開始
	private const byte WATCHREQUESTDECK_CODE		= 30;	//観戦モード(デッキ情報要求)
	private const byte WATCHREQUESTUNIT_CODE		= 31;	//観戦モード(ユニット、スキル、ステータス情報要求)
	private const byte ALLCOMMANDREQUEST_CODE		= 33;	//一手前の行動記録要求
	private const byte ALLCOMMAND_CODE				= 34;	//一手前の行動記録
	private const byte WATCHSTART_CODE				= 35;	//バトル開始待機完了

	/// <summary>
	/// This code sits apart from the numbered message block above, and the shown code gives it no
	/// comment.
	/// </summary>
	private const byte VIEW_USER_CODE				= 45;

	//復帰トリガー
	private int		m_RejoinInstanceCount;	//生成ユニット数
	/// <summary>
	/// The three rejoin flags sit beside m_RejoinInstanceCount and are kept as separate booleans,
	/// so each one can be set on its own.
	/// </summary>
	private bool	m_RejoinUnitDetailEnd;
	private bool	m_RejoinSkillDetailEnd;
	private bool	m_RejoinStatusDataEnd;

	//リプレイバトル終了フラグ
	private bool	m_ReplayGameEnd;

	//切断エラー表示切替
	private bool	m_ErrorDisconnectMode;

	//CBT専用
	private int m_CBT_CharaWinUnlock;		//入手キャラクター


	/////////////////////////////////////////////////
	// 外部データセット

	//バトルデータ
	private M_STORY_BATTLE_STAGE		m_StoryBattleStage;
	/// <summary>
	/// Stage-definition records for the different battle kinds, kept as separate fields side by
	/// side.
	/// </summary>
	private M_TUTORIAL_BATTLE_STAGE		m_TutorialBattleStage;
	private M_TAG_MATCH_DATA			m_TagMatchData;
	private M_EVENT_SARA				m_EventSara;
	private M_BATTLE_USER_INFO			m_BattleUserInfo;

	//CPU用ユーザー情報
	private T_USER_PROFILE m_CPU_T_USER_PROFILE;


	public int		m_AIUserNo;


	//吹き出し
	// ストーリー戦闘に使ってるらしい
	private GameObject	m_Fukidashi;

	//ストーリー戦闘にて使っているバトル開始最初に送られるコードの受け取りフラグ
	public STROY_STATE		m_StoryState;

	//吹き出し用：しゃべり出すユニット
	public Battle_StageUnit			m_SerifTarget;

	//チャプター/エピソード
	private static int		s_StoryChapter;
	/// <summary>
	/// These fields are static, so they outlive the scene instance and keep the values from the
	/// last SetStory or SetHunt call until one of those is called again.
	/// </summary>
	private static int		s_StoryEpisode;
	private static int		s_StoryDeckSlot;

	//タッグマッチ観戦フラグ
	public bool	m_WatchTagMatchBattle;
	/// <summary>
	/// Public fields, so other components can read and change the tag-match mode directly without
	/// going through this class.
	/// </summary>
	public bool	m_TagMatchBattle;
	public int	m_TagMatchBattleLevel;
	public float m_WatchTagMatchBattleAILevel;
	
	//チャンスゾーンオブジェクト
	public CHANCE_DATA	m_WatchChanceData;

	private bool	m_IsViewHeaderL;


	// Setter

	public static void SetStory( int chapter, int episode, int deckSlot ) {
			// SetStory writes all three statics. SetHunt writes only chapter and episode, so after
			// a hunt setup s_StoryDeckSlot still holds whatever the last SetStory call stored.
			s_StoryChapter = chapter;
			s_StoryEpisode = episode;
			s_StoryDeckSlot = deckSlot;
	}

	//ストーリー専用　チャプター　エピソード　のゲッター
	public static int GetStoryChapter ()			{ return s_StoryChapter; }
	/// <summary>
	/// The static getters and the instance getters GetChapter and GetEpisode read the same two
	/// statics, so they always return the same values.
	/// </summary>
	public static int GetStoryEpisode()				{ return s_StoryEpisode; }


	//狩場専用　チャプター　シーケンス　のセッター
	public static void SetHunt(int chapter, int seq) {
		s_StoryChapter = chapter;
		// The hunt sequence number is stored in s_StoryEpisode, so GetStoryEpisode and GetEpisode
		// return the sequence while in hunt mode.
		s_StoryEpisode = seq;
	}


	//チャプター　ゲッター全般
	public int GetChapter()		{ return s_StoryChapter; }
	public int GetEpisode()		{ return s_StoryEpisode; }


	//バトルレポート用プレイヤー情報
	public void AddInfoPlayer( BattleInfoPlayer _player ){
		// Appends to the player list of the battle info stage owned by AppManager, so entries pile
		// up across calls until BattleInfoClear runs Init on that same object.
		SingletonMonoBehaviour<AppManager>.Instance.GetBattleInfoStage().m_Player.Add(_player);
	}

	//バトルレポート用前処理
	void BattleInfoClear(){
		SingletonMonoBehaviour<AppManager>.Instance.GetBattleInfoStage().Init();
	}
	//バトルレポート用情報終了処理
	void BattleInfoEnd( int winnerUserID ){
		// The winner ID is stored before m_EndFlg is raised on the shared battle info stage.
		SingletonMonoBehaviour<AppManager>.Instance.GetBattleInfoStage().m_WinnerUserID = winnerUserID;
		SingletonMonoBehaviour<AppManager>.Instance.GetBattleInfoStage().m_EndFlg = true;
	}



	void	PreloadCommon() {
		// Both preload helpers pass straight through to m_Preload. PreloadUnit hands back its
		// boolean result to the caller unchanged.
		m_Preload.PreloadGlobal_BattleCommon();
	}

	//プリロードユニット呼び出し
	public	bool	PreloadUnit( int unit_id ) {
		return	m_Preload.PreloadUnit( unit_id );

	}

	//バトル時間取得
	public float GetInfoBattleTime() {
		// Reads the battle time from the AppManager battle info stage, not from any timer field of
		// this scene.
		return SingletonMonoBehaviour<AppManager>.Instance.GetBattleInfoStage().m_BattleTime;
	}


	//ユニット召喚システム
	public bool IsDeckUnitSelect { get { return m_DeckUnitSelect;} }
    //召喚受付終了トリガー
	private bool	m_UnitRequestFlag;

	// 参加閉め切り定数
	private bool m_CloseAcceptanceFlag;						// 参加閉め切りフラグ
	private const int m_CloseAcceptanceTime = 30;			// 30秒で参加を閉め切る

	//チームステータス変化
	public Battle_PlayerTeam	MyTeam    {get{ return m_MyTeam;}}
	/// <summary>
	/// Read-only views of the two team objects, so outside code can use the teams but cannot
	/// replace them.
	/// </summary>
	public Battle_PlayerTeam	DefTeam    {get{ return m_DefTeam;}}

	private Battle_PlayerTeam	m_MyTeam;
	private Battle_PlayerTeam	m_DefTeam;


	// 共通SEバンク
	public AudioClip GetBM_SE( eBM_SE se )
	{
		// Casts the enum to an index into m_BM_SE, so every eBM_SE value used here must fall
		// inside that array, or the lookup throws IndexOutOfRangeException.
		return m_BM_SE[(int)se];
	}

	//スクリーン補正値
	public Vector3 GetScreenAdj() {
		// Negates the stage canvas world position and zeroes z, giving an offset that moves points
		// back by the canvas shift. Example: a canvas at (120, -40, 5) returns (-120, 40, 0).
		Vector3	_pos	= m_NodeCanvasStage.GetComponent<RectTransform>().position;
		_pos	*= -1f;
		_pos.z	= 0f;
		return _pos;
	}

	public bool EndOfTheMatch {
		// A public setter, so any caller can mark or clear the end-of-match state that is stored
		// in m_bEndOfTheMatch.
		get{ return m_bEndOfTheMatch; }
		set{ m_bEndOfTheMatch = value; }
	}

	//デバッグログを出すか
	public bool bDebugNetLog {
		get{ return m_bDebugNetLog; }
		set{ m_bDebugNetLog = value; }
	}

	//ダメージ数テキストを表示するか
	public bool bDebugDamageNum {
		get{ return m_bDebugDamageNum; }
		set{ m_bDebugDamageNum = value; }
	}

	//ユニットデバッグ用フラグ
	public bool bDebugUnitFlag{
		get{ return m_bDebugUnitFlag; }
		set{ m_bDebugUnitFlag = value; }
	}


//リアルタイムシナリオ用タッチデータ

public void AddMouseEvent( GameObject _object, EventCallback _up, EventCallback _down ) {
	
	// Reuses the object's existing EventTrigger or adds one, and creates the triggers list when it
	// is null. Each call appends new entries, so calling it twice on the same object makes each
	// callback fire twice per press. The lambdas ignore the event data and just call the given
	// delegates.
	EventTrigger	trigger		= _object.GetComponent<EventTrigger>();
	if( trigger == null ) {
		trigger	= _object.AddComponent<EventTrigger>();
	}
	if( trigger.triggers == null ) {
		trigger.triggers = new List<EventTrigger.Entry>();
	}

	//マウス押し
	var	entry			= new EventTrigger.Entry();
	entry.eventID       = EventTriggerType.PointerDown;
	entry.callback.AddListener((x)=>_down());
	trigger.triggers.Add(entry);

	//マウス離し
	entry               = new EventTrigger.Entry();
	// A fresh Entry is created for pointer-up. Reusing the first Entry would add the same object
	// to the list twice.
	entry.eventID       = EventTriggerType.PointerUp;
	entry.callback.AddListener((x)=>_up());
	trigger.triggers.Add(entry);
}

/// <summary>
/// Sets up the trigger the same way as AddMouseEvent, but registers a single click entry. The
/// returned value is always true.
/// </summary>
public bool AddMouseClickEvent( GameObject _object, EventCallback _click_func ) {
	
	EventTrigger	trigger		= _object.GetComponent<EventTrigger>();
	if( trigger == null ) {
		trigger	= _object.AddComponent<EventTrigger>();
	}
	if( trigger.triggers == null ) {
		trigger.triggers = new List<EventTrigger.Entry>();
	}

	//マウスクリック
	var	entry			= new EventTrigger.Entry();
	entry.eventID       = EventTriggerType.PointerClick;
	entry.callback.AddListener((x)=>_click_func());
	trigger.triggers.Add(entry);

	return true;
}

//--------------------------------------------------
// Getter
//--------------------------------------------------
	//ステージIDゲッター
	public int GetStageID()	{ return m_StageID; }

	//左右反転フラグゲッター
	public bool GetReverseFlg()	{ return m_ReverseFlg; }



	//SE一覧ゲッター
	public SoundDataXml SoundList() { return m_Preload.GetSoundList(); }

	//キングSE再生
	public void PlaySE( eBM_SE se ) {
		// The eBM_SE overload plays through the scene's own m_PlaySE component. PlaySystem plays
		// the same bank clip through the global AppManager.Audio instead.
		m_PlaySE.Play(GetBM_SE(se));
	}

	//SE再生
	public void PlaySE( string sound_id ) {
		// Looks up the clip by ID in the preloaded sound list and passes whatever Find returns to
		// m_PlaySE.
		m_PlaySE.Play( SoundList().Find(sound_id) );
	}


	//バトル共通SE再生
	public void PlayBTSE( eBTSEID _id ) {
		// Turns the battle SE ID into a name with GetBTSEName, then plays the clip through
		// AppManager.Audio instead of m_PlaySE.
		AppManager.Audio.PlaySE( SoundList().Find(GetBTSEName(_id) ) );
	}

	//バトル共通SE再生
	public SoundPlay PlayBTLoopSE( eBTSEID _id ) {
		// Returns the SoundPlay created by SoundLoopSE, so the caller holds the only handle to the
		// looping sound.
		return SoundLoopSE(GetBTSEName(_id));
	}



	public SoundPlay SoundLoopSE( string sound_id ) {
		// Each call spawns a new PlaySE prefab and parents it under this scene object, so the loop
		// goes away with the scene. Callers must keep the returned SoundPlay to control that
		// particular loop.
		SoundPlay	_play_se	= AppManager.Resource.Scene_Prefab( "PlaySE" ).GetComponent<SoundPlay>();
		_play_se.transform.SetParent( transform );
		_play_se.PlayLoop( SoundList().Find( sound_id) );
		return _play_se;
	}



	//System再生
	public void PlaySystem( eBM_SE se ) {
		AppManager.Audio.PlaySE( GetBM_SE( se ) );
	}


	/// <summary>
	/// These getters hand out the scene-assigned objects themselves, so changes made by callers act
	/// on the live scene nodes.
	/// </summary>
	public GameObject GetNode_BackGround()		{ return m_Node_BackGround; }
	public GameObject GetNode_Stage()			{ return m_Node_Stage; }
	public GameObject GetNode_Status()			{ return m_Node_Status; }
	public GameObject GetNode_Fukidashi()		{ return m_Node_Fukidashi; }
	public GameObject GetNode_StagePre()		{ return m_Node_Stage_Pre; }
	public GameObject GetNode_StageUnit()		{ return m_Node_Stage_Unit; }
	public GameObject GetNode_StageAfter()		{ return m_Node_Stage_After; }
	public GameObject GetNode_StageEffect()		{ return m_Node_Stage_Effect; }
	public GameObject GetNode_UI()				{ return m_Node_UI; }
	public GameObject GetNode_Chat()			{ return m_Node_Chat; }
	public GameObject GetNode_DeckFront()		{ return m_Node_DeckFront; }
	public GameObject GetNode_DeckBack()		{ return m_Node_DeckBack; }
	public GameObject GetNode_Guide()			{ return m_Node_Guide; }
	public GameObject GetNode_Zoom()			{ return m_NodeZoom; }
	public GameObject GetNode_MainCanvasUI()	{ return m_NodeCanvasUI; }
	public GameObject GetNode_StageSkill()		{ return m_Node_Stage_Skill; }

	public GameObject GetNode_UnitInfo()		{ return m_Node_UnitInfo; }

    public GameObject GetKingArea(){ return m_KingArea; }
    public GameObject GetItemArea(){ return m_ItemArea; }

	public GameObject GetKingMoveArea(){ return m_KingMoveArea; }

    public GameObject GetTutorialMask(){ return m_TutorialMask; }

	public GameObject GetDebugInfo()				{ return m_DebugInfo; }
	public GameObject GetDebugStartPosIcon()		{ return m_DebugStartPosIcon; }
	public GameObject GetDebugTargetPosIcon()		{ return m_DebugTargetPosIcon; }

	//通信不安定時wifi不良の表示
	public void		SetWifiStatus(bool _flg) {
		// 観戦者は無関係
		if( SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching() ) {
			return;
		}
		m_WifiLow.SetActive(_flg);
	}

	//自分の格納されているプレイヤーをゲット
	public Battle_Player GetGamePlayer() { return m_MyPlayer; }

	//自分のプレイヤー番号を取得
	public int GetPlayerNo() { return m_MyPlayer.GetPlayerNo(); }

	//自分のPlayerNoがプレイヤーか判定　ネットワーク耐性有り
	public bool IsPlayer() {
		// Reads the room's maximum user count and the rule's human player count.
		int		_total_player_num = SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().GetRoomMaxUserCount();
		int		_human			= AppManager.GameData.GetBattleRule().m_PlayerNum_Human;
		// The expression total - (total - human) reduces to human. Example: total 4 and human 2
		// gives 4-(4-2)=2, so only player numbers 0 and 1 count as players, and only when not
		// watching.
		return	(GetPlayerNo() < _total_player_num - (_total_player_num - _human)) &&
				!SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching();
	}


	//自分のPlayerNoからTeamIDを取得 0:Attack, 1:Deffence
	public int GetTeamID() {
		//自分のプレイヤーである場合において
		if( GetPlayerNo() < AppManager.GameData.GetBattleRule().m_PlayerNum_Team ) {
			return 0; //自分がAttackである場合
		}
		return 1; //自分がDeffenceである場合
	}

	//渡したプレイヤーNoからTeamIDを取得 0:Attack, 1:Deffence
	public int GetTeamID( int _playerNo ) {
		//対象がAttackチームである場合
		if( _playerNo < AppManager.GameData.GetBattleRule().m_PlayerNum_Team ) {
			// Same split as the parameterless overload, but for any player number. Nothing checks
			// the upper bound, so any number at or above the team size returns 1.
			return 0; //Attackである場合
		}
		return 1; //Deffenceである場合
	}


    //自分がプレイヤーである判定
	public bool IsPlayerAndBattlePlay() {
		// Each check returns false on its own, so the order only decides which test runs first.
		// IsPlayer already rejects spectators, so the later watching check repeats that test.
		if(!IsPlayer()){
			return false;
		}

		//リプレイ再生中である場合
		if( AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY ) {
			return false;
		}

		//観戦中である場合
		if( SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().IsWatching() ) {
			return false;
		}

		//ユニットデバッグ中である場合
		if(SingletonMonoBehaviour<AppManager>.Instance.isUnitDebugMode){
			return false;
		}

		return true;
	}

				
	//プレイヤーにモード情報を格納
	private void CreateBasePlayer() {
		//最大プレイヤー数を取得
		M_BATTLE_RULE	_battle_rule	= AppManager.GameData.GetBattleRule();
		// Builds a new list on each call, replacing any earlier player list.
		m_PlayerFromNo	= new List<Battle_Player>();

		//リプレイ再生中である場合
		if( AppGlobalParam.m_ReplayMode == SimpleSync.ReplayMode.LOAD_REPLAY ) {
			// In replay playback the player count is forced to 2 before the loop, so exactly two
			// Battle_Player objects are created.
			_battle_rule.m_PlayerNum_Total	= 2;
		}

		Battle_Player	_create_player;

		//プレイヤーSlot分のループを行う
		for (int i = 0; i < _battle_rule.m_PlayerNum_Total; i++) {
			// Each slot instantiates its own Player prefab.
			_create_player						= AppManager.Resource.Scene_Prefab( "battle/Player" ).GetComponent<Battle_Player>();

			//フリーバトル、フレンドバトル以外、またはシングルプレイの場合はCPUの指定を行う
			if( AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.FREE_MULTI && AppManager.GameData.GetBattleRoom().m_BattleType != eBattleType.FRIEND_MULTI || AppGlobalParam.m_SinglePlay ) {
				//メインプレイヤー以外はCPU指定
				if( _battle_rule.m_PlayerNum_Human <= i || AppGlobalParam.m_SinglePlay && i > 0) {
					_create_player.SetPlayerType(eGameMode.CPU);
				}
			}

			//プレイヤー番号順をセット
			_create_player.SetPlayerNo(i);
			//接続番号順をセット(プレイヤー番号+1)
			_create_player.m_NetworkPlayerID = i +1;
			//一応初期値を入れておく
			_create_player.m_StartBattleMode = - 2;

			//プレイヤーリストに登録
			m_PlayerFromNo.Add( _create_player );
		}

		//接続者とユーザー情報をマッピング

		int	_player_no	= 0;


		//接続依存データをチーム分ける
		if( PhotonNetwork.inRoom ) {
			//リストは強制的にプレイヤーIDソートされる
			List<PhotonPlayer> pluList = new List<PhotonPlayer>(PhotonNetwork.playerList);
			// The Photon list is copied and then sorted with the shared comparer, so slot indices
			// follow that sorted order, not the raw order of playerList.
			pluList.Sort(SimpleSync.ssUtils.m_PlayerComparer);

			//自分のネットワークIDを取得
			int _photon_id = SingletonMonoBehaviour<AppManager>.Instance.GetConnectManager().GetPlayerID();

			for( int i  =  0; i < pluList.Count; i ++) {
				// Extra room players beyond the slot count are skipped.
				if(i < m_PlayerFromNo.Count) {
					//ネットワークID順に代入する
					m_PlayerFromNo[i].m_NetworkPlayerID = pluList[i].ID;

					//その中自分を特定できれば
					if(m_PlayerFromNo[i].m_NetworkPlayerID == _photon_id){
						//playerIndexを代入
						_player_no = i;
					}
				}
			}
		}

		// If no slot matched the local Photon ID, or there is no room, _player_no stays 0 and slot
		// 0 becomes the local player. With zero slots this index throws.
		m_MyPlayer = m_PlayerFromNo[_player_no];
	}



    //カメラの変数
    [SerializeField]
    private Camera				m_StageCamera;
    [SerializeField]
    private Camera				m_UnitCamera;
	//エフェクト用ポストエフェクト
	[SerializeField]
	private PostProcessingBehaviour[]	m_PostEffects;

	[SerializeField]
	private GameObject		m_DebugText;

	private TSKT.Gauss		m_Gauss;


	//ゲームパレット //バトル用に拡張した物
	private List<Battle_Player>	m_PlayerFromNo;



	//ステージデータ
	private int			m_StageID;
	private M_STAGE		m_StageData;

	//BGM
	private StageBgm 	m_StageBgm;


/*ゲームステート*/

	//戦闘の流れ状態
	private eState		m_State;
	//戦闘状態時間
	private float		m_StateTime;

	//戦闘終了
	private float		m_BattleEndTime;


	//振動数
	private float		m_TremorFrame;

	//タッチエラー時間
	private float		m_TapErrorTime;

	//左右反転フラグ
	private bool		m_ReverseFlg;


	//送信用時間
	private float	m_SendCounter;

	//観戦モード タイムカウンタ
	private float	m_WatchAliveTime;

	//backデータ
	private GameData.eBattleResult m_BattleResult;

	//画像用
	public	bool			m_DeckUnitFlg;
	public	bool			m_TapUnitFlg;
	public	bool			m_TapGuardFlg;
	public	bool			m_TapHealerFlg;

	public	bool			m_isTutorialOn;						// チュートリアル用のController開放フラグ
	public	bool			m_TutorialSkipFlg;					// チュートリアルスキップしたかどうか

	public	float			m_TutorialFadeAlpha;				// フェードマスクのアルファ値
	public	float			m_TutorialFadeAlphaTarget;			// フェードマスクの目的アルファ値

	//About 対戦終了判定
	private bool			m_bEndOfTheMatch = false; // 対戦終了判定

	/// <summary>
	/// Debug switches default to off and are changed through the bDebug properties above.
	/// </summary>
	private bool	m_bDebugNetLog = false;
	private bool	m_bDebugDamageNum = false;
	private bool	m_bDebugUnitFlag = false;
	//バトル終了オブジェクト
	private GameObject		m_EventUI;


	private Animator		m_IntroAnim;    //バトル開始のイントロの演出アニメーション

	//タグマッチ用
	int m_EventPattern = 0;

	//ゲームゾーン
	private obroBex.Dynamics.braroToWorld	m_GroundWorld = null;
	private obroBex.Dynamics.braroToObject m_GroundEdge = null;
	private obroBex.Dynamics.braroToWorld	m_SkyWorld = null;
	private obroBex.Dynamics.braroToObject m_SkyEdge = null;

	private obroBex.Dynamics.braroToObject m_GroundEdge_MyHealer = null;
	private obroBex.Dynamics.braroToObject m_GroundEdge_MyGuard = null;

	private obroBex.Dynamics.braroToObject m_GroundEdge_OppHealer = null;
	private obroBex.Dynamics.braroToObject m_GroundEdge_OppGuard = null;

	private obroBex.Dynamics.braroToFixture m_GroundFixture_MyHealer = null;
	private obroBex.Dynamics.braroToFixture m_GroundFixture_MyGuard = null;

	private obroBex.Dynamics.braroToFixture m_GroundFixture_OppHealer = null;
	private obroBex.Dynamics.braroToFixture m_GroundFixture_OppGuard = null;
	//カメラconfig
	private Vector2 	m_CamPos;

	//ブラー効果強さ（距離）
	private float		m_BlurRate;

	public int m_AutoBattle;

	//UI要素

	//カウントダウン
	private GameObject	m_CountUI;
    // タップしてくだされUI
    private GameObject	m_TapUI_L;
    private GameObject	m_TapUI_C;
    private GameObject	m_TapUI_R;
	private float		m_StartTime;		//試合制限時間
	private float		m_EndTime;			//タイマー終了予想時間
	private float		m_NowDispTime;
	private bool		m_TimePause;
	private int			m_ReStartTick;
	private float		m_ReStartTime;
	private int			m_OldCountDownTime;
	private bool		m_bExtTime;
	private bool		m_bSpeed1_5Time;
	private bool		m_bSpeed2Time;
	private int			m_TimeCounter;

    //カメラ直線移動切断ブレ補正
    private bool		m_ZoomCameraKick;

	//ライブビュー人数制御
	[SerializeField]
	private GameObject		m_LiveView;
	[SerializeField]
	private GameObject		m_LiveViewNum;
	[SerializeField]
	private GameObject		m_AutoBattleBtnRoot;
	[SerializeField]
	private GameObject		m_AutoBattleBtn;
	// チャットボタン
	[SerializeField]
	private GameObject		m_ChatBtn;
	// タイム時間とエリアオープンクローズ
	[SerializeField]
	private GameObject		m_BackInfoOpenCloseBtn;
	[SerializeField]
	private GameObject		m_FrontInfoOpenCloseBtn;
	// リプレイ再生用自分表示オブジェクト
	[SerializeField]
	private GameObject		m_ReplayMyNamePlate;
	[SerializeField]
	private GameObject		m_ReplayMyEmblemObject;
	[SerializeField]
	private GameObject		m_ReplayMyTextPlayerName;

	// リプレイ再生用味方表示オブジェクト
	[SerializeField]
	private GameObject		m_ReplayPartnerNamePlate;
	[SerializeField]
	private GameObject		m_ReplayPartnerEmblemObject;
	[SerializeField]
	private GameObject		m_ReplayPartnerTextPlayerName;

	// OPPヘッダー
	[SerializeField]
	private GameObject		m_OppHeaderL;
	[SerializeField]
	private GameObject		m_OppHeaderL_Multi;
	[SerializeField]
	private GameObject		m_OppHeaderC;
	[SerializeField]
	private GameObject		m_OppHeaderR;
	// OPPヘッダー
	[SerializeField]
	private GameObject		m_OppEmblemObject;
	[SerializeField]
	private GameObject		m_OppTextPlayerName;
	[SerializeField]
	private GameObject[]	m_OppEmblemObject_Multi;
	[SerializeField]
	private GameObject[]	m_OppTextPlayerName_Multi;
	[SerializeField]
	private GameObject		m_OppTextWinPoint;
	// Wifi不安定表示
	[SerializeField]
	private GameObject		m_WifiLow;

    //テスト用チェックベリファイ前提
    [SerializeField]
    private GameObject		m_DebugInfo;
	//スタート地点テスト用
	[SerializeField]
	private GameObject		m_DebugStartPosIcon;
	//ターゲット地点テスト用
	[SerializeField]
	private GameObject		m_DebugTargetPosIcon;
	// 錬成の背景フィルター用
	[SerializeField]
	private RawImage		m_RawImage;

	// 背景景色たち
	[SerializeField]
	private GameObject		m_Node_BackGround;
	[SerializeField]
	private GameObject		m_Node_Stage;
	
	//バトルレポート用に取得
	[SerializeField]
	private GameObject m_Node_Status;

	//吹き出し
	[SerializeField]
	private GameObject m_Node_Fukidashi;

	[SerializeField]
	private GameObject		m_Node_Stage_Pre;
	[SerializeField]
	private GameObject		m_Node_Stage_Unit;
	[SerializeField]
	private GameObject		m_Node_Stage_After;
	[SerializeField]
	private GameObject		m_Node_Stage_Effect;
	[SerializeField]
	private GameObject		m_Node_Stage_Skill;
	[SerializeField]
	private GameObject		m_Node_Stage_Debug;
	[SerializeField]
	private GameObject		m_Node_UnitInfo;
	[SerializeField]
	private GameObject		m_Node_Info;
	[SerializeField]
	private GameObject		m_Node_Info_Footer;
	[SerializeField]
	private GameObject		m_Node_DeckFront;
	[SerializeField]
	private GameObject		m_Node_DeckBack;
	[SerializeField]
	private GameObject		m_Node_Guide;
	[SerializeField]
	private GameObject		m_Node_UI;
	[SerializeField]
	private GameObject		m_Node_Chat;

	[SerializeField]
	private GameObject		m_StageHitColl;

	//領土ゲージ全体
	[SerializeField]
	private GameObject		m_Node_Area_Guage;
	//領土ゲージ本体
	private GameObject		m_Area_Guage_Front;
	//領土ゲージ残り
	private GameObject		m_Area_Guage_Back;
	//領土ゲージパーセンテージ
	private GameObject		m_Area_Guage_Text;



	//バトル結果収録
	private GameObject m_ResultParent;

	//バトルチュートリアル黒景色
	[SerializeField]
	private GameObject		m_Node_Grid;


	//キング召喚可能ラインオブジェクト
	[SerializeField]
	private GameObject		m_KingArea;
	//バトルアイテム召喚可能ラインオブジェクト
	[SerializeField]
	private GameObject		m_ItemArea;

	//キング移動エリアオブジェクト	
	[SerializeField]
	private GameObject		m_KingMoveArea;
	
	//バトルチュートリアルマスクオブジェクト
	[SerializeField]
	private GameObject		m_TutorialMask;

	//セリフ発生
	private GameObject		m_EventCall;
	//セリフ吹き出し
	private GameObject		m_announcementUI;
	int						m_announcementStep;

	// 観戦時に出すもの
	[SerializeField]
	private GameObject		m_BattleWatchingMenu;
	//リプレイに出すもの
	[SerializeField]
	private GameObject		m_BattleReplayMenu;
	// 終了時のフラッシュ
	[SerializeField]
	private GameObject		m_BattleFlash;

	[SerializeField]
	private GameObject		m_NodeZoom;
	[SerializeField]
	private GameObject		m_NodeCanvasUI;
	[SerializeField]
	private GameObject		m_NodeCanvasStage;
	[SerializeField]
	private SoundPlay		m_PlaySE;

	//タイマーIcon
	[SerializeField]
	private GameObject		m_TimerIcon;
	//タイマーText
	[SerializeField]
	private GameObject		m_TimeText;

	private List<UnitDataManage>	m_UnitDataManageList;

	/// <summary>
	/// Read-only access to m_ScaleLookingDown, which the property only returns.
	/// </summary>
	public float				ScaleLookingDown {get{return m_ScaleLookingDown;}}

////////////////////////////////
//チュートリアル
////////////////////////////////
	
	//マウスダウン保持フラグ
	public bool m_MouseDownFlg;
	//キングマウスダウン保持フラグ
	public bool m_MouseKingDownFlg;
	//オブジェクト生成カウンター
	public int m_GameObjectCount;
	//チュートリアルカウンタ
	public int TutorialCounter;
	//吹き出し調整用
	public float _adj;

	//チュートリアルシステム統合管理
	public int m_ScriptCounter;     //カウンター
	public int m_ScriptWaitCounter; //ウェイトカウンター

	//カード配置用
	public bool m_DeckPutEventFlg;
	public bool m_DeckSelectEventFlg;

	public int m_DeckPutNo;
	public int m_DeckSelectMaskNo;
	public float m_DeckSelectMaskX;
	public float m_DeckSelectMaskY;
	public int m_DeckSelectMaskTex1;
	public int m_DeckSelectMaskTex2;

	//汎用スイッチ系フラグ
	//ガード・ヒーラーのエリア外チェック
	public bool m_GuardAreaWaitFlg;
	//ガード・ヒーラーの体力チェック
	public bool m_GuardHealerDeadWaitFlg;
	//キング移動制限用フラグ
	public bool m_KingMoveWaitFlg;
	//キング初回の移動フラグ セリフ出力用
	public bool m_KingMoveFirstMoveFlg;

	//最初からやり直す用
	public bool m_RestartFlg;

	//吹き出し未処理用フラグ
	public bool m_NextWindowFlg;
	public string m_NextStr;

	//スワイプフラグ
	public bool m_SwipFlg;

	//マウスアップフラグ
	public bool m_MouseUpFlg;

	//ボスの消滅演出用
	public bool BossDeadAnimFlg;
	public Battle_StageUnit BossDeadUnit;
	//ボスのＩＤ
	public int BossDeadID;
	//ステップ
	public int BossDeadStep;

	//最終吹き出し処理
	public bool m_TutorialLastWaindowFlg;
	public bool m_TutorialLastForceTimerZeroFlg;
	public float m_TutorialLastWaindowCounter;

	public GameObject m_PosAdjustObj;
	public Vector3 m_PosAdjust;


	//チュートリアルバトル初期化フラグ
	public bool		m_TutorialInitFlg;

	//マスク用画像読み込み
	public Texture2D m_Mask01Tex;
	public Texture2D m_Mask02Tex;
	public Texture2D m_Mask03Tex;
	public Texture2D m_Mask04Tex;
	public Texture2D m_Mask05Tex;
	public Texture2D m_Mask06Tex;
	public Texture2D m_Mask07Tex;
	public Texture2D m_Mask08Tex;
	public Texture2D m_Mask09Tex;

	//オートバトル用
	public bool m_BattleEndWindowOpen;
	/// <summary>
	/// Pause and speed are stored as ints, unlike the bool flags near them.
	/// </summary>
	public int m_BattlePause;
	public int m_WatchingBattlePause;
	public GameObject m_WatchingBattleMessageWindow;
	public int m_BattleSpeed;
	public bool m_PauseSwitchFlg;

	/// <summary>
	/// Server task objects for battle start, result, AI user, watch and matching are held as
	/// separate fields.
	/// </summary>
	private SERVER_TASK_BATTLE_START	m_TaskBattleStart;
	private SERVER_TASK_BATTLE_RESULT	m_TaskBattleResult;
	private SERVER_TASK_AI_USER			m_TaskAIUser;


	private SERVER_TASK_BATTLE_WATCH	m_TaskBattleWatch;


	private SERVER_TASK_BATTLE_MATCHING	m_TaskBattleMatching;
	//CPU部屋フラグ
	public bool		m_MatchingAIUser;


private 	System.Diagnostics.Stopwatch	m_TestStopWatch;


}
