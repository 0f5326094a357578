using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// A player of the synced game and its inputs by tick. Inputs are kept for the whole game,
    /// for late watchers, rejoining players and the replay. m_LastTick is the last tick up to
    /// which every input of the player is known; a tick at or below it without an entry is an
    /// empty input (the first ticks of the input delay).
    /// </summary>
    public class SimpleSyncPlayer
    {
        public SimpleSyncPlayerInfo m_PlayerInfo;
        /// <summary>
        /// The player left the game (exit notice); it is no longer waited for.
        /// </summary>
        public bool m_Dropped;
        /// <summary>
        /// No input came from the player for too long; it is not waited for until it is back.
        /// </summary>
        public bool m_TimeOutFlag;
        /// <summary>
        /// eGameMode of the battle player bound to this player, set by the battle.
        /// </summary>
        public int m_PlayerType;
        /// <summary>
        /// Commands queued by the battle player; SyncPlayer moves them into the next input.
        /// </summary>
        public List<SyncCommand> m_CommandList = new List<SyncCommand>();

        // Inputs of this player are made on this client (the local player, or every player
        // of an offline game).
        internal bool m_Produced;
        internal int m_LastTick;
        // Highest tick received from the player, in order or not.
        internal int m_RecvTick;

        SerializableDictionaryIntSyncedData m_Inputs = new SerializableDictionaryIntSyncedData();

        public byte ID { get { return m_PlayerInfo.m_ID; } }

        internal SimpleSyncPlayer(byte _id, string _name, int _lastTick)
        {
            m_PlayerInfo = new SimpleSyncPlayerInfo(_id, _name);
            m_LastTick = _lastTick;
            m_RecvTick = _lastTick;
        }

        internal bool IsWaitedFor()
        {
            return !m_Dropped && !m_TimeOutFlag;
        }

        /// <summary>
        /// The first input given for a tick stays; later ones for the same tick are ignored.
        /// </summary>
        internal void AddInput(int _tick, InputDataBase _input)
        {
            if (_tick <= m_LastTick || m_Inputs.ContainsKey(_tick))
            {
                return;
            }
            m_Inputs[_tick] = new SyncedData(_tick, _input);
            SetKnownTick(_tick);
        }

        /// <summary>
        /// Null for an empty input.
        /// </summary>
        internal InputDataBase GetInput(int _tick)
        {
            SyncedData _data;
            return m_Inputs.TryGetValue(_tick, out _data) ? _data.m_InputData : null;
        }

        public SerializableDictionaryIntSyncedData GetAllCommand()
        {
            return m_Inputs;
        }

        /// <summary>
        /// Takes the inputs of another client as they are, over the ones held here, and counts
        /// every tick up to the last one given as known.
        /// </summary>
        public void SetAllCommand(SerializableDictionaryIntSyncedData _inputs)
        {
            if (_inputs == null)
            {
                return;
            }
            int _last = m_LastTick;
            foreach (var _pair in _inputs)
            {
                _pair.Value.m_InputData.m_OwnerID = ID;
                m_Inputs[_pair.Key] = _pair.Value;
                if (_pair.Key > _last)
                {
                    _last = _pair.Key;
                }
            }
            SetLastTick(_last);
        }

        /// <summary>
        /// Counts every tick up to _tick as known; ticks there without an entry are empty.
        /// </summary>
        internal void SetLastTick(int _tick)
        {
            if (_tick > m_LastTick)
            {
                m_LastTick = _tick;
            }
            SetKnownTick(_tick);
        }

        /// <summary>
        /// Writes the inputs from _fromTick to _toTick in the layout of SyncedData.Encode.
        /// </summary>
        internal void EncodeInputs(int _fromTick, int _toTick, List<byte> _bytes)
        {
            for (int _tick = _fromTick; _tick <= _toTick; _tick++)
            {
                SyncedData _data;
                if (m_Inputs.TryGetValue(_tick, out _data))
                {
                    _data.Encode(_bytes);
                }
            }
        }

        void SetKnownTick(int _tick)
        {
            if (_tick > m_RecvTick)
            {
                m_RecvTick = _tick;
            }
            while (m_Inputs.ContainsKey(m_LastTick + 1))
            {
                m_LastTick++;
            }
        }
    }
}
