using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleSync
{
    /// <summary>
    /// The lockstep engine under SimpleSyncManager. Each tick every player has one input: the
    /// inputs made here are taken from the behaviours (through the input callback) for the tick
    /// m_Delay ahead of the current one and sent to the other clients; a tick is stepped only
    /// when the input of every player it waits for is known, with the players always in the
    /// order they were added, so every client runs the same steps from the same inputs.
    /// A step hands the inputs to the update callback, then steps the SimpleSyncWorld.
    /// Every m_CheckSumTickLimit ticks the world is cloned with its checksum and the checksums of
    /// the clients are compared. A player whose input does not come for TIME_OUT seconds is
    /// given up (its input is empty from then on) until it is back.
    /// In replay playback the players and their inputs come from the ReplayRecord.
    /// </summary>
    public class SimpleSyncCore
    {
        enum eState
        {
            NONE,
            RUNNING,
            PAUSED,
            STOPPED,
            ENDED,
        }

        // 入力待ちがこの秒数続いたらそのプレイヤーをタイムアウトにする
        const float TIME_OUT = 10.0f;
        // 入力待ちがこの秒数続いたら回線不安定とみなす
        const float UNSTABLE_TIME = 0.5f;
        // 入力待ちの間、この回数ごとに自分の入力を送り直す
        const int RESEND_COUNT = 15;

        /// <summary>
        /// Null when the game is not played over the network (offline, single play, replay).
        /// </summary>
        internal ICommunicator m_Communicator;
        public CompoundStats m_CompoundStats = new CompoundStats();
        public bool m_ChecksumOk = true;
        /// <summary>
        /// Ticks are stepped only while every checker added here answers true.
        /// </summary>
        public SimpleSyncIsReady m_GameIsReady;

        float m_FrameTimeStep;
        int m_Delay;
        int m_PanicCountLimit;
        int m_ResentReliableLimit;
        int m_CheckSumTickLimit;

        SimpleSyncEventCallback m_OnGameStarted;
        SimpleSyncEventCallback m_OnGamePaused;
        SimpleSyncEventCallback m_OnGameUnPaused;
        SimpleSyncEventCallback m_OnGameEnded;
        SimpleSyncPlayerDisconnectionCallback m_OnPlayerDisconnection;
        SimpleSyncUpdateCallback m_OnStepUpdate;
        SimpleSyncAlwaysUpdateCallback m_OnAlwaysUpdate;
        SimpleSyncInputCallback m_GetLocalData;
        SimpleSyncInputDataProvider m_ProvideInputData;
        SimpleSyncInfoCallback m_InfoCallback;
        SimpleSyncInfoCallback m_InfoDisconnectCallback;
        SimpleSyncInfoCallback m_TimeOutCallback;

        Dictionary<byte, SimpleSyncPlayer> m_Players = new Dictionary<byte, SimpleSyncPlayer>();
        List<SimpleSyncPlayer> m_PlayerList = new List<SimpleSyncPlayer>();
        SimpleSyncPlayer m_LocalPlayer;

        eState m_State = eState.NONE;
        bool m_Started;
        bool m_StepOnce;
        int m_Ticks;
        int m_LastSafeTick = -1;
        bool m_InStep;
        List<SimpleSyncObject> m_DestroyQueue = new List<SimpleSyncObject>();

        bool m_WatchMode;
        bool m_Rejoin;
        bool m_RejoinCatchUp;
        bool m_Late;
        bool m_ErrorPlayer;
        bool m_CallbackDisabled;
        float m_WaitTime;
        int m_WaitCount;
        int m_RecordEndTick = -1;

        WorldClone m_WorldClone;
        Dictionary<int, string> m_LocalChecksums = new Dictionary<int, string>();
        Dictionary<int, string> m_RemoteChecksums = new Dictionary<int, string>();

        /// <summary>
        /// The game is played over the network when the communicator is online and it is not a
        /// single play; only then is there an input delay (_syncBufferSize ticks). The rollback
        /// buffer size is not used: the engine never redoes a step.
        /// </summary>
        public static SimpleSyncCore NewInstance(float _frameTimeStep, ICommunicator _communicator, int _syncBufferSize, int _panicCountLimit, int _rollbackBufferSize, int _resentReliableLimit, int _checkSumTickLimit,
            SimpleSyncEventCallback _onGameStarted, SimpleSyncEventCallback _onGamePaused, SimpleSyncEventCallback _onGameUnPaused, SimpleSyncEventCallback _onGameEnded,
            SimpleSyncPlayerDisconnectionCallback _onPlayerDisconnection, SimpleSyncUpdateCallback _onStepUpdate, SimpleSyncAlwaysUpdateCallback _onAlwaysUpdate,
            SimpleSyncInputCallback _getLocalData, SimpleSyncInputDataProvider _provideInputData)
        {
            SimpleSyncCore _core = new SimpleSyncCore();
            _core.m_FrameTimeStep = _frameTimeStep;
            if (_communicator != null && _communicator.IsOnline() && !AppGlobalParam.m_SinglePlay)
            {
                _core.m_Communicator = _communicator;
                _core.m_Delay = _syncBufferSize;
            }
            _core.m_PanicCountLimit = _panicCountLimit;
            _core.m_ResentReliableLimit = _resentReliableLimit;
            _core.m_CheckSumTickLimit = _checkSumTickLimit;
            _core.m_OnGameStarted = _onGameStarted;
            _core.m_OnGamePaused = _onGamePaused;
            _core.m_OnGameUnPaused = _onGameUnPaused;
            _core.m_OnGameEnded = _onGameEnded;
            _core.m_OnPlayerDisconnection = _onPlayerDisconnection;
            _core.m_OnStepUpdate = _onStepUpdate;
            _core.m_OnAlwaysUpdate = _onAlwaysUpdate;
            _core.m_GetLocalData = _getLocalData;
            _core.m_ProvideInputData = _provideInputData;
            return _core;
        }

        /// <summary>
        /// The tick to be stepped next; while a tick is stepped, that tick.
        /// </summary>
        public int Ticks { get { return m_Ticks; } }
        /// <summary>
        /// The last tick stepped: every input up to it was known.
        /// </summary>
        public int LastSafeTick { get { return m_LastSafeTick; } }
        public Dictionary<byte, SimpleSyncPlayer> Players { get { return m_Players; } }
        public SimpleSyncPlayer LocalPlayer { get { return m_LocalPlayer; } }

        /// <summary>
        /// The players that did not leave, in player order.
        /// </summary>
        public List<SimpleSyncPlayer> ActivePlayers
        {
            get
            {
                List<SimpleSyncPlayer> _list = new List<SimpleSyncPlayer>();
                for (int i = 0; i < m_PlayerList.Count; i++)
                {
                    if (!m_PlayerList[i].m_Dropped)
                    {
                        _list.Add(m_PlayerList[i]);
                    }
                }
                return _list;
            }
        }

        /// <summary>
        /// The player at _index in player order, or null.
        /// </summary>
        public SimpleSyncPlayer GetPlayer(int _index)
        {
            return (_index >= 0 && _index < m_PlayerList.Count) ? m_PlayerList[_index] : null;
        }

        /// <summary>
        /// Every client must add the same players in the same order. Inputs of a player are made
        /// here for the local player; in an offline game for every player; when watching, only
        /// for the places no one in the room plays (their input stays empty).
        /// </summary>
        public void AddPlayer(byte _id, string _name, bool _local)
        {
            SimpleSyncPlayer _player = NewPlayer(_id, _name, _local);
            if (m_Communicator == null)
            {
                _player.m_Produced = true;
            }
            else if (m_WatchMode)
            {
                _player.m_Produced = !Array.Exists(PhotonNetwork.playerList, _p => _p.ID == _id);
            }
            else
            {
                _player.m_Produced = _local;
            }
        }

        SimpleSyncPlayer NewPlayer(byte _id, string _name, bool _local)
        {
            SimpleSyncPlayer _player = new SimpleSyncPlayer(_id, _name, m_Delay - 1);
            m_Players[_id] = _player;
            m_PlayerList.Add(_player);
            if (_local)
            {
                m_LocalPlayer = _player;
            }
            return _player;
        }

        /// <summary>
        /// Replay playback: the players and their inputs are the recorded ones and the random
        /// numbers start again from the recorded seed. Nothing is sent or made here.
        /// </summary>
        public ReplayRecord ReplayRecord
        {
            set
            {
                m_Communicator = null;
                m_Delay = 0;
                ssRandom.rand_init((uint)value.m_Seed);
                for (int i = 0; i < value.m_Players.Count; i++)
                {
                    ReplayRecord.PlayerRecord _record = value.m_Players[i];
                    SimpleSyncPlayer _player = NewPlayer(_record.m_ID, _record.m_Name, _record.m_Local);
                    AddInputs(_player, _record.m_Inputs);
                    // Every tick counts as known: those after the record are empty, so the game
                    // plays on to its result.
                    _player.SetLastTick(int.MaxValue);
                }
            }
        }

        public void SetWatchMode(bool _watchMode)
        {
            m_WatchMode = _watchMode;
        }

        public void SetInfoCallback(SimpleSyncInfoCallback _func) { m_InfoCallback = _func; }
        public void SetInfoDisconnectCallback(SimpleSyncInfoCallback _func) { m_InfoDisconnectCallback = _func; }
        public void SetTimeOutCallback(SimpleSyncInfoCallback _func) { m_TimeOutCallback = _func; }

        void CallInfo(SimpleSyncInfoCallback _func)
        {
            if (!m_CallbackDisabled && _func != null)
            {
                _func();
            }
        }

        //------------------------------------------------------------------
        // 進行
        //------------------------------------------------------------------

        /// <summary>
        /// _start is the start of the game (OnGameStarted); otherwise the game goes on after a
        /// pause or stop. Ticks are stepped only once the game has started.
        /// </summary>
        public void RunSync(bool _start)
        {
            if (m_State == eState.ENDED) { return; }
            eState _old = m_State;
            m_State = eState.RUNNING;
            if (_start && !m_Started)
            {
                m_Started = true;
                m_OnGameStarted();
            }
            else if (_old == eState.PAUSED && m_Started)
            {
                m_OnGameUnPaused();
            }
        }

        public void PauseSync()
        {
            if (m_State != eState.RUNNING) { return; }
            m_State = eState.PAUSED;
            if (m_Started)
            {
                m_OnGamePaused();
            }
        }

        /// <summary>
        /// Halts the steps, without the pause callbacks.
        /// </summary>
        public void StopSync()
        {
            if (m_State != eState.ENDED)
            {
                m_State = eState.STOPPED;
            }
        }

        /// <summary>
        /// While paused, steps one tick on the next Update.
        /// </summary>
        public void PauseStep()
        {
            if (m_State == eState.PAUSED)
            {
                m_StepOnce = true;
            }
        }

        public void EndSync()
        {
            if (m_State == eState.ENDED) { return; }
            m_State = eState.ENDED;
            if (m_Started)
            {
                m_OnGameEnded();
            }
        }

        public bool IsPaused() { return m_State == eState.PAUSED; }

        public int GetTick() { return m_Ticks; }

        /// <summary>
        /// Continues from _tick (a rejoining player or a watcher takes over a running game):
        /// inputs before it are no longer needed.
        /// </summary>
        public void ForceTickChange(int _tick)
        {
            m_Ticks = _tick;
            m_LastSafeTick = _tick - 1;
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                m_PlayerList[i].SetLastTick(_tick - 1);
            }
        }

        /// <summary>
        /// One fixed update: makes the inputs due, steps the next tick if its inputs are known,
        /// and always ends with the always-update callback.
        /// </summary>
        public void Update()
        {
            if (!m_Started || m_State == eState.ENDED) { return; }

            m_CompoundStats.UpdateTime(m_FrameTimeStep);

            // 再送回数が上限に達したら通信エラー
            if (m_Communicator != null && !m_ErrorPlayer && m_Communicator.CommandRepeatedCount() >= m_ResentReliableLimit)
            {
                m_ErrorPlayer = true;
                CallInfo(m_InfoDisconnectCallback);
            }

            if ((m_State == eState.RUNNING || (m_State == eState.PAUSED && m_StepOnce)) && IsGameReady())
            {
                m_StepOnce = false;
                ProduceInputs();
                if (IsInputReady())
                {
                    Step();
                }
                else
                {
                    WaitInput();
                }
            }

            m_OnAlwaysUpdate();
        }

        bool IsGameReady()
        {
            if (m_GameIsReady != null)
            {
                foreach (SimpleSyncIsReady _isReady in m_GameIsReady.GetInvocationList())
                {
                    if (!_isReady()) { return false; }
                }
            }
            return true;
        }

        bool IsInputReady()
        {
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                SimpleSyncPlayer _player = m_PlayerList[i];
                if (_player.m_LastTick < m_Ticks && _player.IsWaitedFor())
                {
                    return false;
                }
            }
            return true;
        }

        InputDataBase NewInput(byte _ownerID)
        {
            InputDataBase _input = m_ProvideInputData();
            _input.m_OwnerID = _ownerID;
            return _input;
        }

        /// <summary>
        /// Takes the inputs of the players made here up to m_Delay ticks ahead and, over the
        /// network, sends them in one event.
        /// </summary>
        void ProduceInputs()
        {
            List<byte> _bytes = null;
            int _upTo = m_Ticks + m_Delay;
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                SimpleSyncPlayer _player = m_PlayerList[i];
                if (!_player.m_Produced) { continue; }
                while (_player.m_LastTick < _upTo)
                {
                    int _tick = _player.m_LastTick + 1;
                    InputDataBase _input = NewInput(_player.ID);
                    m_GetLocalData(_input);
                    _player.AddInput(_tick, _input);
                    if (m_Communicator != null && !m_WatchMode)
                    {
                        if (_bytes == null) { _bytes = new List<byte>(); }
                        new SyncedData(_tick, _input).Encode(_bytes);
                    }
                }
            }
            if (_bytes != null)
            {
                Raise(SimpleSyncManager.EventCode.SYNC_INPUT, _bytes.ToArray());
            }
        }

        /// <summary>
        /// While this client waits, the others may be waiting for inputs of it that they did
        /// not get (sent before their game had started, for one). They can be up to m_Delay + 1
        /// ticks behind, so every input made here from there on is sent again; ticks they
        /// already know are ignored on their side.
        /// </summary>
        void ResendInputs()
        {
            if (m_Communicator == null || m_WatchMode) { return; }
            List<byte> _bytes = new List<byte>();
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                SimpleSyncPlayer _player = m_PlayerList[i];
                if (_player.m_Produced)
                {
                    _player.EncodeInputs(m_Ticks - m_Delay - 1, _player.m_LastTick, _bytes);
                }
            }
            if (_bytes.Count > 0)
            {
                Raise(SimpleSyncManager.EventCode.SYNC_INPUT, _bytes.ToArray());
            }
        }

        void Step()
        {
            int _tick = m_Ticks;
            List<InputDataBase> _inputs = new List<InputDataBase>();
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                SimpleSyncPlayer _player = m_PlayerList[i];
                if (_player.m_LastTick < _tick)
                {
                    // 待たないプレイヤー(退出、タイムアウト)は空の入力で進める
                    _player.AddInput(_tick, NewInput(_player.ID));
                }
                _inputs.Add(_player.GetInput(_tick) ?? NewInput(_player.ID));
            }

            m_LastSafeTick = _tick;
            m_InStep = true;
            m_OnStepUpdate(_inputs);
            SimpleSyncWorldManager.GetInstance().UpdateStep();
            m_InStep = false;
            for (int i = 0; i < m_DestroyQueue.Count; i++)
            {
                DestroyNow(m_DestroyQueue[i]);
            }
            m_DestroyQueue.Clear();
            m_Ticks = _tick + 1;

            m_WaitTime = 0.0f;
            m_WaitCount = 0;
            m_CompoundStats.Increment("synced_frames");
            if (m_Communicator != null)
            {
                m_CompoundStats.AddValue("ping", m_Communicator.RoundTripTime());
                Checksum(_tick);
            }
        }

        void WaitInput()
        {
            m_WaitTime += m_FrameTimeStep;
            m_WaitCount++;
            m_CompoundStats.Increment("missed_frames");
            if (m_WaitCount > m_PanicCountLimit)
            {
                m_CompoundStats.Increment("panic");
            }
            if (m_WaitCount % RESEND_COUNT == 0)
            {
                ResendInputs();
            }

            if (m_WaitTime < TIME_OUT || m_Communicator == null || m_WatchMode || m_RejoinCatchUp) { return; }
            m_WaitTime = 0.0f;

            bool _timeOut = false;
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                SimpleSyncPlayer _player = m_PlayerList[i];
                if (_player.m_LastTick < m_Ticks && _player.IsWaitedFor())
                {
                    _player.m_TimeOutFlag = true;
                    _timeOut = true;
                }
            }
            if (_timeOut)
            {
                CallInfo(m_InfoDisconnectCallback);
                CallInfo(m_TimeOutCallback);
            }
        }

        /// <summary>
        /// How many ticks the most advanced other player is ahead of this client, judged from
        /// the last input received from it.
        /// </summary>
        public int LatenessTick()
        {
            // A replay (no communicator) receives nothing, so it is never behind.
            if (m_Communicator == null) { return 0; }
            int _ahead = m_Ticks;
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                SimpleSyncPlayer _player = m_PlayerList[i];
                if (!_player.m_Produced && _player.IsWaitedFor())
                {
                    _ahead = Math.Max(_ahead, _player.m_RecvTick - m_Delay);
                }
            }
            return _ahead - m_Ticks;
        }

        public void SetLatenss(bool _late) { m_Late = _late; }

        public bool IsUnstable() { return m_Late || m_WaitTime >= UNSTABLE_TIME; }

        public bool IsErrorPlayer() { return m_ErrorPlayer; }

        public bool IsOpponentTimeOut()
        {
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                if (m_PlayerList[i] != m_LocalPlayer && m_PlayerList[i].m_TimeOutFlag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// true: the players given up are waited for again (they are back in the room).
        /// </summary>
        public void ResumeTimeOut(bool _flag)
        {
            if (!_flag) { return; }
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                m_PlayerList[i].m_TimeOutFlag = false;
            }
        }

        /// <summary>
        /// Reports a sync problem (for example a watcher far behind) to the info callback.
        /// </summary>
        public void SetErrorInfo()
        {
            CallInfo(m_InfoCallback);
        }

        //------------------------------------------------------------------
        // オブジェクト
        //------------------------------------------------------------------

        /// <summary>
        /// Takes the object out of the world (which destroys its GameObject). During a step this
        /// waits until the step is over, so the world is not changed while it is stepped.
        /// </summary>
        public void Destroy(SimpleSyncObject _object)
        {
            if (m_InStep)
            {
                m_DestroyQueue.Add(_object);
            }
            else
            {
                DestroyNow(_object);
            }
        }

        void DestroyNow(SimpleSyncObject _object)
        {
            if (SimpleSyncWorldManager.GetInstance().GetWorld().RemoveObject(_object))
            {
                _object.DestroyObject();
            }
        }

        //------------------------------------------------------------------
        // 通信
        //------------------------------------------------------------------

        void Raise(SimpleSyncManager.EventCode _code, object _message)
        {
            if (m_Communicator != null)
            {
                m_Communicator.OpRaiseEvent((byte)_code, _message, true, null);
            }
        }

        public void OnEventDataReceived(byte _eventCode, object _content, int _senderId)
        {
            SimpleSyncPlayer _player;
            m_Players.TryGetValue((byte)_senderId, out _player);
            switch ((SimpleSyncManager.EventCode)_eventCode)
            {
                case SimpleSyncManager.EventCode.SYNC_INPUT:
                    if (_player != null && !_player.m_Produced)
                    {
                        AddInputs(_player, (byte[])_content);
                    }
                    break;

                case SimpleSyncManager.EventCode.SYNC_CHECKSUM:
                    {
                        SyncedInfo _info = SyncedInfo.Decode((byte[])_content);
                        if (!CompareChecksum(_info.m_Tick, _info.m_Checksum) && !m_RemoteChecksums.ContainsKey(_info.m_Tick))
                        {
                            m_RemoteChecksums[_info.m_Tick] = _info.m_Checksum;
                        }
                    }
                    break;

                case SimpleSyncManager.EventCode.SYNC_EXIT:
                    if (_player != null && !_player.m_Dropped)
                    {
                        _player.m_Dropped = true;
                        m_OnPlayerDisconnection(_player.ID);
                    }
                    break;

                case SimpleSyncManager.EventCode.SYNC_HISTORY:
                    // 途中参加、観戦者のみ受け取る
                    if (m_Rejoin)
                    {
                        var _history = azSerializer.Deserialize<SerializableDictionary<int, SerializableDictionaryIntSyncedData>>(Assets.SimpleZip.Zip.Decompress((string)_content));
                        foreach (var _pair in _history)
                        {
                            SimpleSyncPlayer _target;
                            if (m_Players.TryGetValue((byte)_pair.Key, out _target))
                            {
                                _target.SetAllCommand(_pair.Value);
                            }
                        }
                    }
                    break;
            }
        }

        void AddInputs(SimpleSyncPlayer _player, byte[] _bytes)
        {
            int _offset = 0;
            while (_offset < _bytes.Length)
            {
                SyncedData _data = SyncedData.Decode(_bytes, ref _offset, NewInput(_player.ID));
                _player.AddInput(_data.m_Tick, _data.m_InputData);
            }
        }

        /// <summary>
        /// Every player's inputs so far, for watchers and rejoining players; the master client
        /// sends them.
        /// </summary>
        void SendHistory()
        {
            if (m_Communicator == null || m_WatchMode || !PhotonNetwork.isMasterClient) { return; }
            var _history = new SerializableDictionary<int, SerializableDictionaryIntSyncedData>();
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                _history[m_PlayerList[i].ID] = m_PlayerList[i].GetAllCommand();
            }
            Raise(SimpleSyncManager.EventCode.SYNC_HISTORY, Assets.SimpleZip.Zip.CompressToString(azSerializer.Serialize(_history)));
        }

        /// <summary>
        /// Tells the others this client leaves the game, so they no longer wait for its inputs.
        /// _disableCallback turns the info, disconnect and time-out callbacks off from here on.
        /// </summary>
        public void SendExitNotice(bool _disableCallback)
        {
            if (!m_WatchMode)
            {
                Raise(SimpleSyncManager.EventCode.SYNC_EXIT, 0);
            }
            if (_disableCallback)
            {
                m_CallbackDisabled = true;
            }
        }

        //------------------------------------------------------------------
        // チェックサム
        //------------------------------------------------------------------

        void Checksum(int _tick)
        {
            if (m_CheckSumTickLimit <= 0 || _tick == 0 || _tick % m_CheckSumTickLimit != 0) { return; }

            SimpleSyncWorldManager _worldManager = SimpleSyncWorldManager.GetInstance();
            if (m_WorldClone == null)
            {
                m_WorldClone = _worldManager.GetWorldClone();
            }
            m_WorldClone.Clone(_worldManager.GetWorld(), true);
            string _checksum = m_WorldClone.checksum;
            m_LocalChecksums[_tick] = _checksum;
            if (!m_WatchMode)
            {
                Raise(SimpleSyncManager.EventCode.SYNC_CHECKSUM, SyncedInfo.Encode(new SyncedInfo(m_LocalPlayer.ID, _tick, _checksum)));
            }

            string _remote;
            if (m_RemoteChecksums.TryGetValue(_tick, out _remote))
            {
                m_RemoteChecksums.Remove(_tick);
                CompareChecksum(_tick, _remote);
            }
        }

        /// <summary>
        /// False when this client has no checksum for the tick yet. A mismatch means the game has
        /// gone out of sync; it is reported to the info callback.
        /// </summary>
        bool CompareChecksum(int _tick, string _checksum)
        {
            string _local;
            if (!m_LocalChecksums.TryGetValue(_tick, out _local)) { return false; }
            if (_local != _checksum)
            {
                m_ChecksumOk = false;
                Debug.LogWarning("SimpleSync: checksum mismatch at tick " + _tick);
                CallInfo(m_InfoCallback);
            }
            return true;
        }

        //------------------------------------------------------------------
        // 途中参加、観戦
        //------------------------------------------------------------------

        /// <summary>
        /// This client joins a running game (rejoin or watch) and takes the inputs the master
        /// client sends for it.
        /// </summary>
        public void SetRejoinFlag()
        {
            m_Rejoin = true;
        }

        /// <summary>
        /// While a rejoining client catches up, it gives no one up for lateness.
        /// </summary>
        public void RejoinCompleteFlag(bool _flag)
        {
            m_RejoinCatchUp = _flag;
        }

        /// <summary>
        /// Another client has rejoined or started watching: the players given up are waited for
        /// again, and the master client sends every input so far.
        /// </summary>
        public void RejoinComplete()
        {
            ResumeTimeOut(true);
            SendHistory();
        }

        /// <summary>
        /// The watchers get every input so far again.
        /// </summary>
        public void UpdateSpectator()
        {
            SendHistory();
        }

        /// <summary>
        /// Sends the stage units of the world to _playerId under _commandId, serialized and zipped
        /// as Scene_Battle reads them.
        /// </summary>
        public void SendUnitDetailList(int _playerId, byte _commandId)
        {
            if (m_Communicator == null) { return; }
            SendUnitDataList _list = new SendUnitDataList();
            List<SimpleSyncObject> _objects = SimpleSyncWorldManager.GetInstance().GetWorld().GetObjectList();
            for (int i = 0; i < _objects.Count; i++)
            {
                Battle_StageUnit _unit = _objects[i] as Battle_StageUnit;
                if (_unit != null)
                {
                    _list.AddUnit(_unit);
                }
            }
            string _data = Assets.SimpleZip.Zip.CompressToString(azSerializer.Serialize(_list));
            m_Communicator.OpRaiseEvent(_commandId, _data, true, new int[] { _playerId });
        }

        //------------------------------------------------------------------
        // リプレイ
        //------------------------------------------------------------------

        /// <summary>
        /// The replay ends with the last tick stepped now.
        /// </summary>
        public void EndRecord()
        {
            if (m_RecordEndTick < 0)
            {
                m_RecordEndTick = m_LastSafeTick;
            }
        }

        /// <summary>
        /// The replay text of this game (see ReplayUtils.SaveData).
        /// </summary>
        public string GetSaveRecord()
        {
            ReplayRecord _record = new ReplayRecord();
            _record.m_Seed = AppManager.GameData.GetBattleRoom().m_Seed;
            _record.m_LastTick = (m_RecordEndTick >= 0) ? m_RecordEndTick : m_LastSafeTick;
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                SimpleSyncPlayer _player = m_PlayerList[i];
                ReplayRecord.PlayerRecord _playerRecord = new ReplayRecord.PlayerRecord();
                _playerRecord.m_ID = _player.ID;
                _playerRecord.m_Name = _player.m_PlayerInfo.m_Name;
                _playerRecord.m_Local = (_player == m_LocalPlayer);
                List<byte> _bytes = new List<byte>();
                _player.EncodeInputs(0, _record.m_LastTick, _bytes);
                _playerRecord.m_Inputs = _bytes.ToArray();
                _record.m_Players.Add(_playerRecord);
            }
            return ReplayUtils.SaveData(_record);
        }
    }
}
