using System;

namespace SimpleSync
{
    /// <summary>
    /// A player's id and name as the behaviours see them (m_Owner, m_LocalOwner).
    /// </summary>
    [Serializable]
    public class SimpleSyncPlayerInfo
    {
        public byte m_ID;
        public string m_Name;

        public byte Id { get { return m_ID; } }

        public SimpleSyncPlayerInfo(byte _id, string _name)
        {
            m_ID = _id;
            m_Name = _name;
        }
    }
}
