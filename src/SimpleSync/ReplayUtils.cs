using System;
using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// The replay of a battle: the set-up the battle scene needs to build the same battle (stage,
    /// tag match, chance, each player's user data) and the ReplayRecord of the synced inputs.
    /// While recording, the battle sets the parts as it gets them and SimpleSyncCore.GetSaveRecord
    /// writes it all as one text; LoadData reads that text back for playback.
    /// </summary>
    public static class ReplayUtils
    {
        [Serializable]
        class ReplayData
        {
            public int m_Version;
            public int m_StageID;
            public bool m_TagMatchBattle;
            public int m_TagMatchBattleLevel;
            public M_TAG_MATCH_DATA m_TagMatchData;
            public CHANCE_DATA m_ChanceData;
            // Indexed by player number; null where a number has no data.
            public List<SetupUserData> m_UserData = new List<SetupUserData>();
            public ReplayRecord m_Record;
        }

        // Replay version of this build; a replay of another version does not play.
        static int s_Version;
        static ReplayData s_Data = new ReplayData();

        public static void SetReplayVersion(int _version)
        {
            s_Version = _version;
        }

        /// <summary>
        /// Start of a battle with a replay mode. When recording, what an earlier battle left is
        /// dropped; the stage set for this battle just before stays. A loaded replay is kept.
        /// </summary>
        public static void Init()
        {
            if (AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY)
            {
                int _stageID = s_Data.m_StageID;
                s_Data = new ReplayData();
                s_Data.m_StageID = _stageID;
            }
        }

        public static void SetStageID(int _stageID)
        {
            s_Data.m_StageID = _stageID;
        }

        public static int LoadReplayStageID()
        {
            return s_Data.m_StageID;
        }

        public static void SetTagMatchData(bool _tagMatchBattle, int _tagMatchBattleLevel, M_TAG_MATCH_DATA _tagMatchData)
        {
            s_Data.m_TagMatchBattle = _tagMatchBattle;
            s_Data.m_TagMatchBattleLevel = _tagMatchBattleLevel;
            s_Data.m_TagMatchData = _tagMatchData;
        }

        public static bool GetTagMatchBattle() { return s_Data.m_TagMatchBattle; }
        public static int GetTagMatchBattleLevel() { return s_Data.m_TagMatchBattleLevel; }
        public static M_TAG_MATCH_DATA GetTagMatchData() { return s_Data.m_TagMatchData; }

        public static void SetChanceData(CHANCE_DATA _chanceData)
        {
            s_Data.m_ChanceData = _chanceData;
        }

        public static CHANCE_DATA GetChanceData()
        {
            return s_Data.m_ChanceData;
        }

        /// <summary>
        /// _userData is keyed by player number.
        /// </summary>
        public static void SetUserData(IDictionary<int, SetupUserData> _userData)
        {
            s_Data.m_UserData = new List<SetupUserData>();
            foreach (var _pair in _userData)
            {
                while (s_Data.m_UserData.Count <= _pair.Key)
                {
                    s_Data.m_UserData.Add(null);
                }
                s_Data.m_UserData[_pair.Key] = _pair.Value;
            }
        }

        public static int GetReplayUserDataNum()
        {
            return s_Data.m_UserData.Count;
        }

        public static SetupUserData GetReplayUserData(int _playerNo)
        {
            return s_Data.m_UserData[_playerNo];
        }

        /// <summary>
        /// The replay as text (serialized, zipped, Base64Url), with _record as its synced part.
        /// </summary>
        public static string SaveData(ReplayRecord _record)
        {
            s_Data.m_Version = s_Version;
            s_Data.m_Record = _record;
            return Assets.SimpleZip.Zip.CompressToString(azSerializer.Serialize(s_Data));
        }

        /// <summary>
        /// Reads a text written by SaveData.
        /// </summary>
        public static void LoadData(string _text)
        {
            s_Data = azSerializer.Deserialize<ReplayData>(Assets.SimpleZip.Zip.Decompress(_text));
        }

        /// <summary>
        /// Null when the loaded replay has no record or was written by another replay version.
        /// </summary>
        public static ReplayRecord LoadReplayRecord()
        {
            return (s_Data.m_Version == s_Version) ? s_Data.m_Record : null;
        }
    }
}
