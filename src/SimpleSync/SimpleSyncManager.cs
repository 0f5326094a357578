/*
 * Runs a frame-step sync engine on top of a Photon room and feeds its callbacks to game
 * behaviours. AddEventListener must run first, because it is the only place the communicator is
 * created and SyncStart uses it. SyncInit sets the frame step and state tracking, and SyncStart
 * builds the core, adds players, and sorts behaviours into per-player lists and one general list.
 * FixedUpdate then advances the core, adding catch-up or speed-up steps. Each OnStepUpdate
 * dispatches inputs to behaviours in a fixed order. Objects spawned during a step are queued and
 * started at the end of that step.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using UnityEngine;
using SimpleSync;

namespace SimpleSync {

public class SimpleSyncManager : SingletonMonoBehaviour<SimpleSyncManager>{
    const float m_JitterTimeFactor = 0.001f;
    float m_DeltaTime;

    /// <summary>
    /// Objects spawned while Ticks was T are stored under key T+1. A step that starts with Ticks
    /// again at T finds that key and destroys them, and the key is dropped once LastSafeTick equals
    /// it. For example, a spawn at Ticks 10 goes under 11. It is destroyed if a step begins at
    /// Ticks 10 again, and kept once LastSafeTick reaches 11.
    /// </summary>
    Dictionary<int, List<GameObject>> m_GameOjectsSafeMap = new Dictionary<int, List<GameObject>>(); // 格納Tick = データ
    /// <summary>
    /// Behaviours with no owning player. They get pre-update, update and always-update calls every
    /// step, whatever inputs arrive.
    /// </summary>
    List<SimpleSyncManagedBehaviour> m_GeneralBehaviours = new List<SimpleSyncManagedBehaviour>();
    /// <summary>
    /// Behaviours registered during play wait here until CheckQueuedBehaviours moves them into the
    /// general list at the end of a step or at game start.
    /// </summary>
    List<SimpleSyncManagedBehaviour> m_QueuedBehaviours = new List<SimpleSyncManagedBehaviour>();
    /// <summary>
    /// Lookup from a behaviour to its managed wrapper, used to disable or re-own it later.
    /// NewManagedBehavior overwrites any earlier wrapper for the same behaviour.
    /// </summary>
    Dictionary<ISimpleSyncBehaviour, SimpleSyncManagedBehaviour> m_MapBehaviorToManagedBehavior = new Dictionary<ISimpleSyncBehaviour, SimpleSyncManagedBehaviour>();

    StartState m_StartState;
    
    public SimpleSyncConfig SimpleSyncGlobalConfig
    {
        // When the Inspector leaves the global config empty, a default SimpleSyncConfig is created
        // on first read and kept.
        get
        {
            if(m_SimpleSyncGlobalConfig == null)
            {
                m_SimpleSyncGlobalConfig = new SimpleSyncConfig();
            }
            return m_SimpleSyncGlobalConfig;
        }
    }

    public GameObject[] m_PlayerPrefabs;
    public SimpleSyncConfig m_SimpleSyncGlobalConfig;
    public SimpleSyncConfig m_SimpleSyncCustomConfig;

    // UnityエディタのInspectorから渡されたSimpleSyncConfigを保管し、利用する
    public SimpleSyncConfig m_CustomConfig;

    SimpleSyncCore m_Core;
    public float DeltaTime{ get{ return m_FrameTimeStep; } }
    float m_FrameTimeStep;
    
    /// <summary>
    /// Keyed by player ID. Each list holds the behaviours that only run when that player's input
    /// for the step is present.
    /// </summary>
    Dictionary<byte, List<SimpleSyncManagedBehaviour>> m_BehaviorsByPlayer;
    CoroutineScheduler m_Scheduler;
    /// <summary>
    /// Game time advanced by one frame step per synced step. SyncInit registers it with
    /// StateTracker by the string "m_Time", so that string must match the field name.
    /// </summary>
    float m_Time;

    public float Time{ get{ return m_Time; } }
    public int Ticks{ get{ if(m_Core == null){ return 0; } return m_Core.Ticks; } }
    public int LastSafeTick{ get{ if(m_Core == null){ return 0; } return m_Core.LastSafeTick; } }
    public List<SimpleSyncPlayerInfo> Players
    {
        // Builds a new list on every call and leaves out dropped players. Returns null before
        // SyncStart.
        get
        {
            if(m_Core == null)
            { return null; }
            List<SimpleSyncPlayerInfo> playerList = new List<SimpleSyncPlayerInfo>();
            foreach(var player in m_Core.Players.Values)
            {
                if(player.m_Dropped == false)
                {
                    playerList.Add(player.m_PlayerInfo);
                }
            }
            return playerList;
        }
    }
    public SimpleSyncPlayerInfo LocalPlayer { get{ if(m_Core == null){ return null; } return m_Core.LocalPlayer.m_PlayerInfo; } }
    SimpleSyncConfig ActiveConfig
    {
        // Reading this has a side effect. A pending m_SimpleSyncCustomConfig is moved into
        // m_CustomConfig once and cleared, and the custom config then wins over the global one.
        get
        {
            if(m_SimpleSyncCustomConfig != null)
            {
                m_CustomConfig = m_SimpleSyncCustomConfig;
                m_SimpleSyncCustomConfig = null;
            }
            return  (m_CustomConfig != null)
                ? m_CustomConfig
                : SimpleSyncGlobalConfig;
        }
    }
    ICommunicator m_Communicator;
    bool m_WatchMode;
    /// <summary>
    /// Countdown of FixedUpdates set to 10 by RejoinCompleteFlag. It only counts down on steps that
    /// need no catch-up, and at zero the core's rejoin flag is cleared.
    /// </summary>
    int m_RejoinCompFlag;

    public bool IsPaused() { return m_Core != null && m_Core.IsPaused(); }
    public bool IsUnstable() { return m_Core != null && m_Core.IsUnstable(); }
    public bool IsErrorPlayer() { return m_Core != null && m_Core.IsErrorPlayer(); }
    public bool IsOpponentTimeOut() { return m_Core != null && m_Core.IsOpponentTimeOut(); }
    public void SendExitNotice( bool _disableCallback ) { if (m_Core != null) {m_Core.SendExitNotice(_disableCallback); } }
    public void ResumeTimeOut(bool flag) { if (m_Core != null) { m_Core.ResumeTimeOut(flag); } }

    /// <summary>
    /// Lazily creates the communicator. SyncStart calls IsOnline on it, so this must be called
    /// before SyncStart.
    /// </summary>
    public void AddEventListener( OnEventReceived _onEventReceived ){
         if( m_Communicator == null )
            m_Communicator = new SimpleSyncCommunicator();
        if( m_Communicator != null )
            m_Communicator.AddEventListener( _onEventReceived );
    }
    /// <summary>
    /// Events are silently dropped while no communicator exists. A null _toPlayers is what the
    /// two-argument overload passes for "everyone else".
    /// </summary>
    public void RaiseEvent(byte _eventCode, object _message, bool _reliable, int[] _toPlayers){
        if(m_Communicator != null){
            m_Communicator.OpRaiseEvent( _eventCode, _message, _reliable, _toPlayers );
        }
    }
    // Sent reliably to every other player of the room.
    public void RaiseEvent(byte _eventCode, object _message){
        RaiseEvent( _eventCode, _message, true, null );
    }

    /// <summary>
    /// Event codes of the sync engine. The core's own codes are above 50, so they reach
    /// OnEventDataReceived; REJOIN and WATCH_REJOIN are battle event ids, handled by the battle
    /// scene, which calls RejoinComplete / WatchStart on the players already running.
    /// </summary>
    public enum EventCode : byte
    {
        /// <summary>
        /// Later members count up implicitly: SYNC_CHECKSUM is 52, SYNC_EXIT 53 and SYNC_HISTORY
        /// 54.
        /// </summary>
        SYNC_INPUT = 51,    // 入力(SyncedDataの列)
        SYNC_CHECKSUM,      // チェックサム(SyncedInfo)
        SYNC_EXIT,          // 退出連絡
        SYNC_HISTORY,       // 全プレイヤーの全入力(途中参加、観戦者向け)
        REJOIN = (byte)eBattleMultiEventID.CMD_REJOIN_COMPLETE,
        WATCH_REJOIN = (byte)eBattleMultiEventID.REQUEST_OBSERVER_START,
    }
    /// <summary>
    /// Events that arrive before SyncStart has created the core are ignored.
    /// </summary>
    public void OnEventDataReceived(byte _eventCode, object _content, int _senderId){
        if(m_Core != null)
            m_Core.OnEventDataReceived( _eventCode, _content, _senderId );
    }

    // SimpleSyncManager関連の処理開始
    // SimpleSyncのインスタンスが生成されていない場合
    // SimpleSyncCore、StateTracker、SimpleSyncWorldManagerなどのインスタンスを生成、初期化する。
    // 正常に処理が終了した場合、trueを返す
    public bool SyncInit()
    {
        // SimpleSyncConfigを読みだし、取得する
        SimpleSyncConfig _config = ActiveConfig;

        //Frame time setup
        m_FrameTimeStep = _config.m_FrameTimeStep;
        // SimpleSyncが動作しているゲーム時の各変数情報を扱うために必要な処理を初期化している。
        SingletonMonoBehaviour<StateTracker>.Instance.Init( _config.m_RollbackBufferSize ); //for state tracker in SimpleSyncBehaviors
        
        // START  クイックログ
        if(AppGlobalParam.m_ReplayMode != ReplayMode.NONE)
        {
            // Replay setup only runs when a replay mode is set. ReplayRecord.m_ReplayMode is
            // copied here and later read by SyncStart, RegisterObject and OnStepUpdate.
            ReplayUtils.SetReplayVersion(AppGlobalParam.m_ReplayVersion);
            ReplayUtils.Init();
            ReplayRecord.m_ReplayMode = AppGlobalParam.m_ReplayMode;
        }
        // END

        // START ゲーム中に使われる変数を管理するインスタンスの生成
        SimpleSyncWorldManager.CreateInstance(m_FrameTimeStep);
        // The world manager is created with the same frame step the core will use, so SyncInit
        // must run before SyncStart.
        SimpleSyncWorldManager.GetInstance().Init();
        // END 

        SingletonMonoBehaviour<StateTracker>.Instance.AddTracking( this, "m_Time" );
        // Always reports success; no step here returns false.
        return true;
    }

    public void SyncStart( int _maxPlayer, int _seed, bool _WatchMode = false)
    {
        // The seed is cast to uint, so a negative seed wraps, but it does so identically on every
        // client.
        ssRandom.rand_init((uint)_seed );
        m_WatchMode = _WatchMode;
        // Keeps the simulation stepping while the application is unfocused, so the client does not
        // fall behind the other players.
        Application.runInBackground = true;
        //Add Core
        SimpleSyncConfig _config = ActiveConfig;
        // The core calls back into this manager for lifecycle events, per-step updates, local
        // input and fresh input objects. Those callbacks rely on the lists and scheduler built
        // later in this method.
        m_Core = SimpleSyncCore.NewInstance( m_FrameTimeStep, m_Communicator, _config.m_SyncBufferSize, _config.m_PanicCountLimit, _config.m_RollbackBufferSize, _config.m_ResentReliableLimit, _config.m_CheckSumTickLimit,
            new SimpleSyncEventCallback(OnGameStarted),
            new SimpleSyncEventCallback(OnGamePaused),
            new SimpleSyncEventCallback(OnGameUnPaused),
            new SimpleSyncEventCallback(OnGameEnded),
            new SimpleSyncPlayerDisconnectionCallback(OnPlayerDisconnection),
            new SimpleSyncUpdateCallback(OnStepUpdate),
            new SimpleSyncAlwaysUpdateCallback( OnAlwaysUpdate ),
            new SimpleSyncInputCallback(GetLocalData),
            new SimpleSyncInputDataProvider(ProvideInputData)
            );

        //Load Replay Record
        if(ReplayRecord.m_ReplayMode == ReplayMode.LOAD_REPLAY)
        {
            // On a failed load the manager's GameObject is deactivated and start-up stops here, so
            // no players or behaviours are set up.
            ReplayRecord _replay = ReplayUtils.LoadReplayRecord();
            if(_replay == null)
            {
                Debug.LogError("Replay Record can't be loaded");
                this.gameObject.SetActive(false);
                return;
            }

            m_Core.ReplayRecord = _replay;
        }

        //Preset Stats :D
        gameObject.AddComponent<SimpleSyncStats>().Core = m_Core;

        //Setup Scheduler
        m_Scheduler = new CoroutineScheduler( m_Core );

        SimpleSyncBehaviour[] _behaviours;

        m_Core.SetWatchMode(m_WatchMode);

        // Players are only added here outside replay playback.
        if(ReplayRecord.m_ReplayMode != ReplayMode.LOAD_REPLAY)
        {
            if( m_Communicator.IsOnline() == true && AppGlobalParam.m_SinglePlay == false )
            {
                List<PhotonPlayer> _players = new List<PhotonPlayer>( PhotonNetwork.playerList );
                // Sorting with the shared comparer makes every client add players in the same
                // order, which the index-based owner mapping in initGeneralBehaviors depends on.
                _players.Sort( ssUtils.m_PlayerComparer );
                for( int _i = 0; _i < _players.Count; ++_i )
                {
                    PhotonPlayer _player = _players[_i];
                    // A spectator skips itself. The master client is then marked local, so the
                    // spectator sees the game from that player's side.
                    if( m_WatchMode == false || _player.IsLocal == false )
                    {
                        bool bLocalPlayer = _player.IsLocal;
                        if (m_WatchMode && _player.IsMasterClient ) { bLocalPlayer = true; } // 観戦者モードの場合、MasterClientをローカルプレイヤーで生成する
                        m_Core.AddPlayer( (byte)_player.ID, _player.NickName, bLocalPlayer);
                    }
                }

                // 観戦者モード時、プレイヤーの残り枠数分、Local_Player(参加しないプレイヤー)を生成する
                if( m_WatchMode )
                {
                    // Fills empty slots up to _maxPlayer with non-local placeholders whose IDs are
                    // the slot number plus one. For example, 2 real players and _maxPlayer 4 add
                    // IDs 3 and 4.
                    for( int i = m_Core.ActivePlayers.Count; i < _maxPlayer; i++ )
                    {
                        int j = i + 1;
                        m_Core.AddPlayer( (byte)( j ), "Local_Player" + j, false );
                    }
                }
            }
            else
            {
                // ReplayRecord.m_ReplayMode == ReplayMode.SAVE_REPLAYの場合はここを通る ※途中で切断はできない
                m_Core.AddPlayer( (byte)(1), "Local_Player1", true );

                for( int _i = 1; _i < _maxPlayer; ++_i )
                {
                    int j = _i + 1;
                    m_Core.AddPlayer( (byte)(j), "Local_Player" + j, false);
                }
            }
        }

        // Scene behaviours first all go into the general list. initGeneralBehaviors then moves the
        // ones with a valid owner into per-player lists. It must run after initBehaviors, because
        // it checks the keys of m_BehaviorsByPlayer.
        _behaviours = GameObject.FindObjectsOfType<SimpleSyncBehaviour>();
        for(int _i = 0, _i_cnt = _behaviours.Length; _i < _i_cnt; ++_i)
        {
            m_GeneralBehaviours.Add( NewManagedBehavior( _behaviours[_i] ) );
        }

        initBehaviors();
        initGeneralBehaviors( m_GeneralBehaviours, false );
        m_StartState = StartState.BEHAVIOR_INITIALIZED;
    }
    public void SetInfoCallback(SimpleSyncInfoCallback _func)
    {
        // Like the two setters below, this needs the core, so it must be called after SyncStart.
        m_Core.SetInfoCallback(_func);
    }
    public void SetInfoDisconnectCallback(SimpleSyncInfoCallback _func)
    {
        m_Core.SetInfoDisconnectCallback(_func);
    }
    public void SetTimeOutCallback(SimpleSyncInfoCallback _func)
    {
        m_Core.SetTimeOutCallback(_func);
    }

    SimpleSyncManagedBehaviour NewManagedBehavior( ISimpleSyncBehaviour _SimpleSyncBehavior )
    {
        SimpleSyncManagedBehaviour _SimpleSyncManagedBehaviour = new SimpleSyncManagedBehaviour( _SimpleSyncBehavior );
        // Registering the wrapper here lets SyncedDisableBehaviour and ForceSetInstance find it
        // later.
        m_MapBehaviorToManagedBehavior[_SimpleSyncBehavior] = _SimpleSyncManagedBehaviour;
        return _SimpleSyncManagedBehaviour;
    }

    void initBehaviors()
    {
        // Every prefab in m_PlayerPrefabs is instantiated once per player. For example, 2 players
        // and 4 prefabs give 8 instances. Each instance's child behaviours are owned by that
        // player and see the same local player.
        m_BehaviorsByPlayer = new Dictionary<byte, List<SimpleSyncManagedBehaviour>>();
        //
        // 参加プレイヤー全員分のGameObjectを生成する。
        //
        var _itrPlayers = m_Core.Players.GetEnumerator();
        while(_itrPlayers.MoveNext())
        {
            var _SimpleSyncPlayer = _itrPlayers.Current.Value;
            var _SimpleSyncBehaviors = new List<SimpleSyncManagedBehaviour>();
            //Player init GameObject Setup   ここで、PlayerYとEnemyYのオブジェクトが生成されている
            for(int _i = 0, _cnt = m_PlayerPrefabs.Length; _i < _cnt; ++_i)
            {
                // m_PlayerPrefabsはPlayer1、Player2、Enemy1、Enemy2が格納されたリストである    参加プレイヤー数以上は用意していない
                GameObject _GameObject = GameObject.Instantiate( m_PlayerPrefabs[_i] );
                // ユニットを生成した後、SimpleSyncObjectのインスタンスを生成し、ワールドへ登録する処理を行う
                InitializeGameObject( _GameObject, _GameObject.transform.position, _GameObject.transform.rotation );
                var _SimpleSyncBehaviours = _GameObject.GetComponentsInChildren<SimpleSyncBehaviour>();
                for(int _j = 0, _j_cnt = _SimpleSyncBehaviours.Length; _j < _j_cnt; ++_j)
                {
                    var _SimpleSyncBehaviour = _SimpleSyncBehaviours[_j];
                    _SimpleSyncBehaviour.m_Owner = _SimpleSyncPlayer.m_PlayerInfo;
                    _SimpleSyncBehaviour.m_LocalOwner = m_Core.LocalPlayer.m_PlayerInfo;
                    _SimpleSyncBehaviour.m_NumPlayers = m_Core.Players.Count;
                    var _SimpleSyncMB = NewManagedBehavior( _SimpleSyncBehaviour );
                    _SimpleSyncMB.m_Owner = _SimpleSyncBehaviour.m_Owner;
                    _SimpleSyncMB.m_LocalOwner = _SimpleSyncBehaviour.m_LocalOwner;
                    _SimpleSyncBehaviors.Add( _SimpleSyncMB );
                }
            }

            // プレイヤー毎にGameObjectをまとめたリストを作成
            m_BehaviorsByPlayer.Add( _SimpleSyncPlayer.ID, _SimpleSyncBehaviors );
        }
    }

    /// <summary>
    /// With _realOwnerId false, m_OwnerIndex is read as a zero-based position in Players.Values and
    /// turned into that player's ID. For example, index 1 with players [1, 2] becomes ID 2. With
    /// true, the owner's ID is taken directly. A resulting ID that has a per-player list moves the
    /// behaviour there. Otherwise m_OwnerIndex becomes -1 and the behaviour stays general.
    /// </summary>
    void initGeneralBehaviors( IEnumerable<SimpleSyncManagedBehaviour> _behaviours, bool _realOwnerId )
    {
        List<SimpleSyncPlayer> _players = new List<SimpleSyncPlayer>( m_Core.Players.Values );
        //頭だし済セットアップ
        var _removeList = new List<SimpleSyncManagedBehaviour>();

        //起動時に生成、登録したSimpleSyncBehaviourを初期化する処理が行われいる
        var _itrManagedBehaviors = _behaviours.GetEnumerator();
        while(_itrManagedBehaviors.MoveNext())
        {
            var _SimpleSyncManagedBehaviour = _itrManagedBehaviors.Current;
            if( _SimpleSyncManagedBehaviour.m_SimpleSyncBehavior is SimpleSyncBehaviour ) 
            {
                // キャストして扱いやすいインスタンスを持つ
                var _SBehaviour = ( SimpleSyncBehaviour ) _SimpleSyncManagedBehaviour.m_SimpleSyncBehavior;
                // 新規登録時、update処理を行った場合、m_OwnerIndexがPhotonPlayerのIdになることで、うまく動作していない
                if( _realOwnerId ){
                    _SBehaviour.m_OwnerIndex = _SBehaviour.m_Owner.Id;
                } else if( _SBehaviour.m_OwnerIndex >= 0 && _SBehaviour.m_OwnerIndex < _players.Count ){
                    _SBehaviour.m_OwnerIndex = _players[_SBehaviour.m_OwnerIndex].ID;
                }
                
                if( m_BehaviorsByPlayer.ContainsKey( (byte)_SBehaviour.m_OwnerIndex ) ){ // 書いてない可能性と、PhotonPlayerのIDになっている可能性
                    _SBehaviour.m_Owner = m_Core.Players[(byte)_SBehaviour.m_OwnerIndex].m_PlayerInfo;
                    m_BehaviorsByPlayer[(byte)_SBehaviour.m_OwnerIndex].Add( _SimpleSyncManagedBehaviour );
                    _removeList.Add( _SimpleSyncManagedBehaviour );
                } else {
                    _SBehaviour.m_OwnerIndex = -1;
                }
                _SBehaviour.m_LocalOwner = m_Core.LocalPlayer.m_PlayerInfo;
                _SBehaviour.m_NumPlayers = m_Core.Players.Count;
                _SimpleSyncManagedBehaviour.m_Owner = _SBehaviour.m_Owner;
                _SimpleSyncManagedBehaviour.m_LocalOwner = _SBehaviour.m_LocalOwner;
            }

        }

        // プレイヤー毎のリストへ移したものは汎用リストから外す
        for( int i = 0, i_cnt = _removeList.Count; i < i_cnt; ++i )
        {
            // Removal is done after the loop so the enumerated collection is never changed while
            // it is being iterated.
            m_GeneralBehaviours.Remove( _removeList[i] );
        }
    }

    void CheckQueuedBehaviours()
    {
        if ( m_QueuedBehaviours.Count > 0 )
        {
            // The queue is copied and cleared first, so behaviours registered during OnSyncedStart
            // wait for the next batch and do not change this loop.
            var _queued = new List<SimpleSyncManagedBehaviour>( m_QueuedBehaviours );
            m_QueuedBehaviours.Clear();
            // They are added to the general list before sorting, so initGeneralBehaviors can
            // remove the ones that receive an owner.
            m_GeneralBehaviours.AddRange( _queued );
            initGeneralBehaviors( _queued, true );
            for ( int _i = 0, _i_cnt = _queued.Count; _i < _i_cnt; ++_i )
            {
                var _SimpleSyncMB = _queued[_i];
                _SimpleSyncMB.SetGameInfo( m_Core.LocalPlayer.m_PlayerInfo, m_Core.Players.Count );
                _SimpleSyncMB.OnSyncedStart();
            }
        }
    }

    public class ssMouseInfo
    {
        /// <summary>
        /// Index 0 to 2 per button. The getters below do not check the index, so a value outside
        /// that range throws.
        /// </summary>
        public bool[] m_MouseButtonDown = new bool[3];
        public bool[] m_MouseButton = new bool[3];
        public bool[] m_MouseButtonUp = new bool[3];
        public Vector3 m_MousePosition;
    }
    ssMouseInfo m_MouseInfo = new ssMouseInfo();
    /// <summary>
    /// Runs in Update, once per rendered frame. Flags set here stay set until MouseClear runs after
    /// a core update in FixedUpdate, so a click between fixed steps is still seen by the next step.
    /// </summary>
    void MouseUpdate()
    {
        for (int _i = 0; _i < 3; ++_i)
        {
            if (Input.GetMouseButtonDown(_i))
            {
                m_MouseInfo.m_MouseButtonDown[_i] = true;
                m_MouseInfo.m_MouseButtonUp[_i] = false;
            }
            if (Input.GetMouseButton(_i))
            {
                m_MouseInfo.m_MouseButton[_i] = true;
            }
            if (Input.GetMouseButtonUp(_i))
            {
                m_MouseInfo.m_MouseButtonDown[_i] = false;
                m_MouseInfo.m_MouseButtonUp[_i] = true;
            }

        }
        m_MouseInfo.m_MousePosition = Input.mousePosition;
    }
    void MouseClear()
    {
        for (int _i = 0; _i < 3; ++_i)
        {
            m_MouseInfo.m_MouseButtonDown[_i] = false;
            m_MouseInfo.m_MouseButton[_i] = false;
            m_MouseInfo.m_MouseButtonUp[_i] = false;
        }
    }
    public bool GetMouseButtonDown(int _no) { return m_MouseInfo.m_MouseButtonDown[_no]; }
    public bool GetMouseButton(int _no) { return m_MouseInfo.m_MouseButton[_no]; }
    public bool GetMouseButtonUp(int _no) { return m_MouseInfo.m_MouseButtonUp[_no]; }
    public Vector3 GetMousePosition(){ return m_MouseInfo.m_MousePosition; }
    
    void Update()
    {
        MouseUpdate();
        // Starting is spread over two Update calls after SyncStart. The first only advances the
        // state, and the second starts the core with RunSync(true). Nothing happens until
        // SyncStart has created the core.
        if( m_Core != null && m_StartState != StartState.STARTED )
        {
            if( m_StartState == StartState.BEHAVIOR_INITIALIZED )
            {
                m_StartState = StartState.FIRST_UPDATE;
            }
            else if( m_StartState == StartState.FIRST_UPDATE )
            {
                m_Core.RunSync( true );
                m_StartState = StartState.STARTED;
            }
        }
    }


    enum StartState
    {
        BEHAVIOR_INITIALIZED,
        FIRST_UPDATE,
        STARTED
    }

    public void RunSync(){
        if(m_Core != null) 
            m_Core.RunSync( false );
    }
    public void PauseSync(){
        if(m_Core != null) 
            m_Core.PauseSync();
    }
    public void StopSync(){
        if(m_Core != null) 
            m_Core.StopSync();
    }
    public void TogglePause(){
        if(m_Core != null)
        {
            // When paused this resumes, otherwise it pauses.
            if( m_Core.IsPaused() )
                m_Core.RunSync( false );
            else
                m_Core.PauseSync();
        }
    }
    public void PauseStep(){
        if(m_Core != null)
        {
            // When already paused this advances a single step; when running it only pauses.
            if( m_Core.IsPaused() )
                m_Core.PauseStep();
            else
                m_Core.PauseSync();
        }
    }
    public void EndSync(){
        if(m_Core != null) 
            m_Core.EndSync();
    }
    public void ForceTickChange(int _tick){
        if(m_Core != null)
            m_Core.ForceTickChange(_tick);
    }
    public int GetTick()
    {
        int _ret = 0;
        if(m_Core != null)
        {
            _ret = m_Core.GetTick();
        }
        return _ret;
    }

    public int GetNowSyncedFrames()
    {
        if( m_Core != null )
            return (int)m_Core.m_CompoundStats.m_GlobalStats.GetValue("synced_frames").m_Count;
        return 0;
    }

    public void SetRejoinFlag()
    {
        if (m_Core != null)
            m_Core.SetRejoinFlag();
    }

    public void EndRecord()
    {
        if (m_Core != null)
            m_Core.EndRecord();
    }

    public string GetSaveRecord()
    {
        if (m_Core != null)
            return m_Core.GetSaveRecord();
        return null;
    }


    public void UpdateCoroutines()
    {
        if( m_Core != null )
        {
            // The scheduler is created together with the core, so the core check also guards it.
            m_Scheduler.UpdateAllCoroutines();
        }
    }
    public void SyncedStartCoroutine( IEnumerator coroutine )
    {
        if( m_Core != null )
        {
            m_Scheduler.StartCoroutine( coroutine );
        }
    }
    //Instantiates a synced object.
    public GameObject SyncedInstantiate( GameObject _prefab )
    {
        return SyncedInstantiate( _prefab, _prefab.transform.position, _prefab.transform.rotation );
    }
    //Instantiates a synced object.
    public GameObject SyncedInstantiate( GameObject _prefab, Vector3 _position, Quaternion _rotation )
    {
        // Returns null before SyncStart, and no object is created then.
        if( m_Core != null )
        {
            GameObject _obj = GameObject.Instantiate( _prefab, _position, _rotation );
            RegisterObject( _obj, _position, _rotation );
            return _obj;
        }
        return null;
    }

    public void RegisterObject( GameObject _obj, Vector3 _position, Quaternion _rotation )
    {
        // CheckGameObjectsSafeMapで参照される処理
        if(ReplayRecord.m_ReplayMode != ReplayMode.LOAD_REPLAY)
        {
            AddGameObjectOnSafeMap( _obj );
        }
        // The new object's behaviour is queued rather than started at once, so its OnSyncedStart
        // runs at the end of the current step. The object must carry a Battle_StageUnit.
        m_QueuedBehaviours.Add( NewManagedBehavior( _obj.GetComponent<Battle_StageUnit>() ) );
        InitializeGameObject( _obj, _position, _rotation );
    }

    //リジョインのためのInstance調整
    public void ForceSetInstance(int _ownerNo, int _localOwnerNo, Battle_StageUnit _unit,int _instance)
    {
        _unit.ForceSetInstance(_instance);
        // Placeholder owner kept when no player's ID equals _ownerNo.
        SimpleSyncPlayerInfo _owner = new SimpleSyncPlayerInfo(0,"");
        //オーナー情報のセット
        foreach(var player in m_Core.Players.Values)
        {
            if(player.m_PlayerInfo.Id == _ownerNo)
            {
                _owner = player.m_PlayerInfo;
                break;
            }
        }
        _unit.m_Owner = _owner;
        _unit.m_LocalOwner = m_Core.LocalPlayer.m_PlayerInfo;
        _unit.m_NumPlayers = m_Core.Players.Count;


        // The managed wrapper mirrors the owner fields, so it is updated only when this unit was
        // registered.
        if(m_MapBehaviorToManagedBehavior.ContainsKey( _unit ))
        {
            SimpleSyncManagedBehaviour _man_unit = m_MapBehaviorToManagedBehavior[_unit];
            _man_unit.m_Owner = _unit.m_Owner;
            _man_unit.m_LocalOwner = _unit.m_LocalOwner;
        }
    }

    //リジョインのためのInstanceカウンターのセット
    public void ForceSetInstanceCount(int _instance)
    {
        SimpleSyncObject.ForceSetInstanceCount(_instance);
    }

    //リジョイン用
    public int GetInstanceCount()
    {
        return SimpleSyncObject.GetInstanceCount();
    }
    
    // SimpleSync.Core.RejoinReciveUnitList
    // SimpleSyncCoreから呼ばれている。（リジョイン時、Masterが要求し返す情報を決めるときに呼ばれている）
    public void RejoinRequestUnit(int _playerId ,byte _commandId , bool _pauseFlag)
    {
        // Pausing first keeps the simulation from advancing while the unit list is being sent.
        if( _pauseFlag )
        {
            PauseSync();
        }
        m_Core.SendUnitDetailList(_playerId, _commandId);
    }

    // SimpleSync.Core.RejoinComplete
    public void RejoinComplete()
    {
        m_Core.RejoinComplete();
    }

    // SimpleSync.Core.RejoinCompleteFlag
    // SimpleSyncCoreから呼ばれている。
    public void RejoinCompleteFlag()
    {
        // Starts the countdown that FixedUpdate uses to run catch-up steps after a rejoin.
        m_RejoinCompFlag = 10;
        m_Core.RejoinCompleteFlag(true);
    }

    // 観戦者のCommandStackリストを更新する
    public void UpdateSpectator()
    {
        m_Core.UpdateSpectator();
    }

    public void RequestAllCmd(int _playerId ,byte _commandId)
    {
        List<SimpleSyncPlayer> _players = m_Core.ActivePlayers;
        AllCommandData _data = new AllCommandData();

        // Slot i holds the i-th active player's full command history. The array has four slots, so
        // more than four active players would index past it. The result is serialized, compressed
        // to a string and sent reliably to all other players.
        for(int i = 0;i < _players.Count; ++i)
        {
            SimpleSyncPlayer _player = _players[i];
            _data.data[i] = _player.GetAllCommand();
        }
        string _arg = Assets.SimpleZip.Zip.CompressToString(azSerializer.Serialize( _data ));
        RaiseEvent( _commandId , _arg , true , null);
    }

    // 観戦者向けにCommandStockを更新する
    public void SetAllCmd(string _data)
    {
        AllCommandData _arg = azSerializer.Deserialize<AllCommandData>(Assets.SimpleZip.Zip.Decompress(_data));
        List<SimpleSyncPlayer> _players = m_Core.ActivePlayers;

        // Slot i is applied to the i-th active player here, so the sender and the receiver must
        // list active players in the same order.
        for(int i = 0; i < _players.Count; ++i)
        {
            _players[i].SetAllCommand( _arg.data[i] );
        }

    }

    // 観戦者を同期状態にする
    // 観戦者向けにWatchingを行わせる
    public void WatchStart()
    {
        // Same core call as RejoinComplete. A spectator enters the synced state the same way a
        // rejoining player does.
        m_Core.RejoinComplete();
    }

    /// <summary>
    /// Below 1.0 FixedUpdate skips every other call. Above 1.0 it runs extra core updates, as
    /// traced there.
    /// </summary>
    public void SetGameSpeed(float _speed) { m_GameSpeed = _speed; }
    public float GetGameSpeed() { return m_GameSpeed; }
    float m_GameSpeed = 1.0f;


    // SimpleSync.Core.GetPlayer
    // SimpleSyncCoreから呼ばれている。
    public SimpleSyncPlayer GetPlayer( int _playerId )
    {
        // Passes _playerId minus one to the core, so for example ID 3 looks up entry 2.
        return m_Core.GetPlayer( _playerId - 1);
    }


    

    void AddGameObjectOnSafeMap( GameObject _obj )
    {
        var _map = m_GameOjectsSafeMap;
        // Keyed by the next tick; CheckGameObjectsSafeMap computes the same key when a step
        // begins.
        var _key = Ticks + 1;
        if( _map.ContainsKey( _key ) == false )
        {
            _map.Add( _key, new List<GameObject>() );
        }
        _map[_key].Add(_obj);
    }

    void CheckGameObjectsSafeMap()
    {
        var _map = m_GameOjectsSafeMap;

        var _key = Ticks + 1;
        if( _map.ContainsKey( _key ) == true )
        {
            var _lobj = _map[_key];
            for( int i = 0, i_cnt = _lobj.Count; i < i_cnt; ++i )
            {
                // 不可視化してから削除する
                GameObject _go = _lobj[i];
                if( _go != null )
                {
                    // The renderer is hidden first because Destroy only takes effect at the end of
                    // the frame, so the object would otherwise still be drawn once.
                    Renderer _renderer = _go.GetComponent<Renderer>();
                    if( _renderer != null )
                    {
                        _renderer.enabled = false;
                    }
                    GameObject.Destroy( _go );
                }
            }
            _lobj.Clear();
        }

        // Once a tick is safe its pending list is dropped, so objects spawned for that tick are
        // kept.
        _map.Remove(this.LastSafeTick);
    }

    // Behaviorの初期化
    void InitializeGameObject( GameObject _go, Vector3 _position, Quaternion _rotation )
    {
        if( SimpleSyncWorldManager.GetInstance() != null )
        {
            // SimpleSyncWorldManagerのインスタンスにSimpleSyncObject型のインスタンスを登録する
            var _syObj = _go.GetComponent<SimpleSyncObject>();
            if( _syObj != null )
            {
                SimpleSyncWorldManager.GetInstance().AddObject( _syObj );
            }
        }
    }
    // Instantiates a synced object.
    public GameObject SyncedInstantiate( GameObject _prefab, Vector2 _position, Quaternion _rotation ){
        // The 2D overload places the object at z = 0.
        return SyncedInstantiate( _prefab, new Vector3( _position.x, _position.y, 0.0f ), _rotation );
    }
    public void SyncedDestroy( SimpleSyncObject _object ){
        if( m_Core != null ){
            // Behaviours are disabled before the core is asked to destroy the object, so they stop
            // receiving callbacks at once, even if destruction happens later.
            SyncedDisableBehaviour( _object.gameObject );
            DestroyRequest( _object );
        }
    }

    public void SyncedDisableBehaviour( GameObject _object )
    {
        var _list = _object.GetComponentsInChildren<MonoBehaviour>();
        for(int i = 0, i_cnt = _list.Length; i < i_cnt; ++i)
        {
            MonoBehaviour _mb = _list[i];
            var _icompb = _mb as ISimpleSyncBehaviour;
            // Only behaviours that have a managed wrapper can be disabled; other components are
            // left alone.
            if( _icompb != null && m_MapBehaviorToManagedBehavior.ContainsKey( _icompb ) )
            {
                m_MapBehaviorToManagedBehavior[_icompb].m_Disabled = true;
            }
        }
    }

    static void DestroyRequest( SimpleSyncObject _object ){
        SingletonMonoBehaviour<SimpleSyncManager>.Instance.m_Core.Destroy( _object );
    }
    public void RegisterISimpleSyncBehaviour(ISimpleSyncBehaviour _SimpleSyncBehaviour)
    {
        if(m_Core != null)
        {
            // Registrations made before SyncStart are ignored.
            m_QueuedBehaviours.Add( NewManagedBehavior( _SimpleSyncBehaviour ) );
        }
    }

    public void RegisterIsReadyChecker( SimpleSyncIsReady _IsReadyChecker ) {
        if(m_Core != null)
            m_Core.m_GameIsReady += _IsReadyChecker;
    }

    public void RemovePlayer(int _playerId)
    {
        if(m_Core != null)
        {
            // The player's behaviours are only disabled, not removed from the dictionary. An
            // unknown ID throws a KeyNotFoundException.
            var _list = m_BehaviorsByPlayer[(byte)_playerId];
            for(int i = 0, i_cnt = _list.Count; i < i_cnt; ++ i)
            {
                _list[i].m_Disabled = true;
            }
        }
    }

    public int GetAllPayerNum()
    {
        int _ret = 0;
        if( m_Core != null ){
            // Counts every player, dropped ones included, unlike the Players property.
            _ret = m_Core.Players.Count;
        }
        return _ret;
    }

    /// <summary>
    /// Counts FixedUpdate calls, and its parity decides which calls are skipped at slow speed. With
    /// speed below 1.0, odd counts return early, so only every second call runs.
    /// </summary>
    public int _gameSpeedHalf = 0;

    void FixedUpdate()
    {
        ++_gameSpeedHalf;
        if ( m_GameSpeed < 1.0f && ( _gameSpeedHalf & 1 ) != 0 )
        {
            return;
        }
        if( m_Core != null )
        {
            m_DeltaTime = 0.0f;
            m_Scheduler.UpdateAllCoroutines();
            m_Core.Update();

            MouseClear();

            // A lateness of 5 or more is reported to the core as "late". The branches below run
            // extra updates depending on the mode.
            int _lateness = m_Core.LatenessTick();
            m_Core.SetLatenss( _lateness >= 5 );
            if(m_WatchMode)
            {
                // Spectators catch up only past 12 ticks of lateness, running lateness minus 11
                // extra updates, capped at 14. So 13 gives 2 extra updates and 14 or more gives 3.
                if(_lateness > 12)
                {
                    m_Core.SetErrorInfo();
                    //進みすぎ禁止
                    if(_lateness > 14)
                    {
                        _lateness = 14;
                    }
                    for( int _i = 0; _i < _lateness - 11; ++_i ) {
                        m_Scheduler.UpdateAllCoroutines();
                        m_Core.Update();
                    }
                    return;
                }
            }
            else if(m_RejoinCompFlag > 0)
            {
                // During the rejoin countdown, lateness above 2 runs lateness minus 1 extra
                // updates, capped at 5. So 3 gives 2 and 5 or more gives 4. The countdown only
                // moves on steps without catch-up.
                if( _lateness > 2 )
                {
                    //進みすぎ禁止
                    if( _lateness > 5 )
                    {
                        _lateness = 5;
                    }
                    for( int _i = 0; _i < _lateness - 1; ++_i ) {
                        m_Scheduler.UpdateAllCoroutines();
                        m_Core.Update();
                    }
                    return;
                }
                m_RejoinCompFlag--;
                if(m_RejoinCompFlag <= 0)
                {
                    m_Core.RejoinCompleteFlag(false);
                }
            }
            else
            {
                //次が空だったら1回余分に回す
                if( _lateness > 2 )
                {
                    m_Scheduler.UpdateAllCoroutines();
                    m_Core.Update();
                    return;
                }

                //高速化
                if( m_GameSpeed > 1.0f )
                {
                    // Extra updates are the number of integers below m_GameSpeed - 1. So 2.0 gives
                    // 1 extra and 2.5 gives 2.
                    for ( int _i = 0; _i < m_GameSpeed - 1.0f; ++_i ) {
                        m_Scheduler.UpdateAllCoroutines();
                        m_Core.Update();
                    }
                }
            }

            
        }
    }

    InputDataBase ProvideInputData()
    {
        // A new InputData is returned each call. GetLocalData and OnStepUpdate cast inputs back to
        // InputData, so inputs are expected to come from here.
        return new InputData();
    }
    void GetLocalData( InputDataBase _playerInputData )
    {
        // Only the owner's per-player behaviours read this input, and only while OnSyncedInput
        // runs; it is reset to null afterwards. General behaviours get no input callback.
        SimpleSyncInput.CurrentInputData = (InputData)_playerInputData;
        if( m_BehaviorsByPlayer.ContainsKey( _playerInputData.m_OwnerID ) )
        {
            var _playerBehaviours = m_BehaviorsByPlayer[_playerInputData.m_OwnerID];
            for( int _i = 0, _i_cnt = _playerBehaviours.Count; _i < _i_cnt; ++_i )
            {
                var _MB = _playerBehaviours[_i];
                if(_MB != null && _MB.m_Disabled == false)
                    _MB.OnSyncedInput();
            }
        }
        SimpleSyncInput.CurrentInputData = null;
    }
    void OnStepUpdate( List<InputDataBase> _allInputData )
    {
        // フレームの更新毎に、加算することでゲーム内での時間を進めている
        m_Time += m_FrameTimeStep;

        if(ReplayRecord.m_ReplayMode != ReplayMode.LOAD_REPLAY)
        {
            // Runs before any behaviour updates, so objects from an earlier run of this tick are
            // gone before the tick runs again.
            CheckGameObjectsSafeMap();
        }

        // 更新処理を行う前に、各プレイヤーから監視する対象を破棄する。
        // SimpleSyncInputではSimpleSyncManagerなどで保持しているInputDataの情報、つまりプレイヤーのキー入力を取得するために利用されており、
        // StageUnitの中で、攻撃コマンドを入力したかどうか判定するために使われている
        SimpleSyncInput.SetAllInputs( null );   // プレイヤーの入力情報を破棄し、次の監視に備えている

        // Pre-updates run while the inputs are cleared, first for general behaviours and then per
        // player in _allInputData order. Coroutines run after each behaviour call.
        for( int _i = 0, _i_cnt = m_GeneralBehaviours.Count; _i < _i_cnt; ++_i )
        {
            var _MB = m_GeneralBehaviours[_i];
            if(_MB != null && _MB.m_Disabled == false){
                _MB.OnPreSyncedUpdate();
                m_Scheduler.UpdateAllCoroutines();
            }
        }

        for( int _i = 0, _i_cnt = _allInputData.Count; _i < _i_cnt; ++_i )
        {
            var _playerInputData = _allInputData[_i]; // フレーム毎に、各プレイヤーのInputDataを取得する。
            // Behaviours of a player whose input is missing from this step get no calls at all
            // this step.
            if( m_BehaviorsByPlayer.ContainsKey( _playerInputData.m_OwnerID ) )
            {
                var _playerBehaviours = m_BehaviorsByPlayer[ _playerInputData.m_OwnerID ];
                for( int _j = 0, _j_cnt = _playerBehaviours.Count; _j < _j_cnt; ++_j )
                {
                    var _MB = _playerBehaviours[_j];
                    if(_MB != null && _MB.m_Disabled == false)
                    {
                        _MB.OnPreSyncedUpdate();
                        m_Scheduler.UpdateAllCoroutines();
                    }
                }
            }
        }

        SimpleSyncInput.SetAllInputs( _allInputData );          // プレイヤーの入力情報を監視対象として登録する
        // General behaviours update with no current player input and can only read the full set
        // registered above.
        SimpleSyncInput.CurrentSyncData = null;

        // SimpleSync対応クラスの入ったリストをループさせ、OnSyncedUpdate処理を呼んでいく
        for( int _i = 0, _i_cnt = m_GeneralBehaviours.Count; _i < _i_cnt; ++_i )
        {
            var _MB = m_GeneralBehaviours[_i];
            if(_MB != null && _MB.m_Disabled == false){
                _MB.OnSyncedUpdate();
                m_Scheduler.UpdateAllCoroutines();
            }
        }

        // このフレームで入力されたプレイヤーの情報を従事にする。
        for( int _i = 0, _i_cnt = _allInputData.Count; _i < _i_cnt; ++_i )
        {
            var _playerInputData = _allInputData[_i];
            if( m_BehaviorsByPlayer.ContainsKey( _playerInputData.m_OwnerID ) )
            {
                // Each player's behaviours see that player's input as CurrentSyncData during their
                // update, and it is reset after each player.
                SimpleSyncInput.CurrentSyncData = (InputData)_playerInputData;
                var _playerBehaviours = m_BehaviorsByPlayer[ _playerInputData.m_OwnerID ];
                for( int _j = 0, _j_cnt = _playerBehaviours.Count; _j < _j_cnt; ++_j )
                {
                    var _MB = _playerBehaviours[_j];
                    if(_MB != null && _MB.m_Disabled == false)
                    {
                        _MB.OnSyncedUpdate();
                        m_Scheduler.UpdateAllCoroutines();
                    }
                }
            }
            SimpleSyncInput.CurrentSyncData = null;
        }
        // Queued behaviours start last, after every update of this step.
        CheckQueuedBehaviours();
    }

    private void OnAlwaysUpdate()
    {
        // Only general behaviours get this call, and no coroutines are run here.
        for( int _i = 0, _i_cnt = m_GeneralBehaviours.Count; _i < _i_cnt; ++_i )
        {
            var _MB = m_GeneralBehaviours[_i];
            if(_MB != null && _MB.m_Disabled == false){
                _MB.OnAlwaysUpdate();
            }
        }
    }


    void RemoveFromTSMBList( List<SimpleSyncManagedBehaviour> _tsmbList, List<SimpleSyncBehaviour> _behaviours )
    {
        List<SimpleSyncManagedBehaviour> _removeList = new List<SimpleSyncManagedBehaviour>();

        for( int _i = 0, _i_cnt = _tsmbList.Count; _i < _i_cnt; ++_i )
        {
            var _tsmb = _tsmbList[_i];
            if( _tsmb.m_SimpleSyncBehavior is SimpleSyncBehaviour && _behaviours.Contains( (SimpleSyncBehaviour)_tsmb.m_SimpleSyncBehavior ) ){
                _removeList.Add( _tsmb );
            }
        }
        for( int _i = 0, _i_cnt = _removeList.Count; _i < _i_cnt; ++_i )
        {
            var _tsmb = _removeList[_i];
            _tsmbList.Remove( _tsmb );
        }
    }

    public void CleanUp()
    {
        // Empties the resource pool and the state tracker's data.
        ResourcePool.CleanUpAll();
        SingletonMonoBehaviour<StateTracker>.Instance.CleanUp();
    }

    void OnPlayerDisconnection( byte _playerId )
    {
        SimpleSyncManagedBehaviour.OnPlayerDisconnection( m_GeneralBehaviours, m_BehaviorsByPlayer, _playerId );
    }
    
    // SimpleSync.Core.GameStart
    void OnGameStarted()
    {
        // Besides dispatching the event, this starts behaviours queued before the game began, so
        // they are running from the first step.
        SimpleSyncManagedBehaviour.OnGameStarted( m_GeneralBehaviours, m_BehaviorsByPlayer );
        m_Scheduler.UpdateAllCoroutines();
        CheckQueuedBehaviours();
    }
    void OnGamePaused()
    {
        // Each lifecycle handler passes both the general and the per-player lists, then runs
        // coroutines once.
        SimpleSyncManagedBehaviour.OnGamePaused( m_GeneralBehaviours, m_BehaviorsByPlayer );
        m_Scheduler.UpdateAllCoroutines();
    }
    void OnGameUnPaused()
    {
        SimpleSyncManagedBehaviour.OnGameUnPaused( m_GeneralBehaviours, m_BehaviorsByPlayer );
        m_Scheduler.UpdateAllCoroutines();
    }
    void OnGameEnded()
    {
        SimpleSyncManagedBehaviour.OnGameEnded( m_GeneralBehaviours, m_BehaviorsByPlayer );
        m_Scheduler.UpdateAllCoroutines();
    }

    // アプリケーションがシャットダウンする時に呼ばれる。
    void OnApplicationQuit()
    {
        EndSync();
    }

    [Serializable]
    public class AllCommandData
    {
        /// <summary>
        /// Fixed at four slots, indexed by active-player position by RequestAllCmd and SetAllCmd.
        /// </summary>
        public SerializableDictionaryIntSyncedData[] data = new SerializableDictionaryIntSyncedData[4];
    }

}

}
