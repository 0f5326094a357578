using System;
using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// One player's input for one tick. m_OwnerID is the id of the player it belongs to.
    /// The owner is not part of the written bytes; the reader sets it from the sender.
    /// </summary>
    [Serializable]
    public abstract class InputDataBase
    {
        public byte m_OwnerID;

        public abstract void Serialize(List<byte> _bytes);
        public abstract void Deserialize(byte[] _bytes, ref int _offset);
    }
}
