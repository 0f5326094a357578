using System;
using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// The synced part of a replay: the random seed, the players and every input they gave, up
    /// to the last recorded tick. Played back from tick 0 with the same set-up, the game runs
    /// the same steps again.
    /// </summary>
    [Serializable]
    public class ReplayRecord
    {
        /// <summary>
        /// Replay mode of the running game (NO_REPLAY when none).
        /// </summary>
        public static ReplayMode m_ReplayMode = ReplayMode.NO_REPLAY;

        [Serializable]
        public class PlayerRecord
        {
            public byte m_ID;
            public string m_Name;
            public bool m_Local;
            // Inputs in the layout of SyncedData.Encode; ticks without an entry are empty.
            public byte[] m_Inputs;
        }

        public int m_Seed;
        public int m_LastTick;
        public List<PlayerRecord> m_Players = new List<PlayerRecord>();
    }
}
