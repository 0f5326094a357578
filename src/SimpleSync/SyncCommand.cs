using System;

namespace SimpleSync
{
    /// <summary>
    /// One battle command sent through the input (see SyncPlayer). m_Data holds the command's
    /// arguments; vectors go in as PackVector2/PackVector3 so the list can be serialized.
    /// m_Flg set means the command is for the first player of the opposing team.
    /// </summary>
    [Serializable]
    public class SyncCommand
    {
        public eSyncCommand m_Command;
        public object[] m_Data;
        public bool m_Flg;
    }
}
