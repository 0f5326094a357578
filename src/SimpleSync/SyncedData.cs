using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SimpleSync
{
    /// <summary>
    /// A player's input for one tick, as it is kept, sent and recorded.
    /// </summary>
    [Serializable]
    public class SyncedData
    {
        public int m_Tick;
        public InputDataBase m_InputData;

        public SyncedData(int _tick, InputDataBase _inputData)
        {
            m_Tick = _tick;
            m_InputData = _inputData;
        }

        /// <summary>
        /// Writes the 4-byte tick, then the input.
        /// </summary>
        public void Encode(List<byte> _bytes)
        {
            _bytes.AddRange(BitConverter.GetBytes(m_Tick));
            m_InputData.Serialize(_bytes);
        }

        /// <summary>
        /// Reads one entry written by Encode into _inputData, a new input of the receiving side.
        /// </summary>
        public static SyncedData Decode(byte[] _bytes, ref int _offset, InputDataBase _inputData)
        {
            int _tick = BitConverter.ToInt32(_bytes, _offset);
            _offset += 4;
            _inputData.Deserialize(_bytes, ref _offset);
            return new SyncedData(_tick, _inputData);
        }
    }

    /// <summary>
    /// A player's inputs by tick.
    /// </summary>
    [Serializable]
    public class SerializableDictionaryIntSyncedData : SerializableDictionary<int, SyncedData>
    {
        public SerializableDictionaryIntSyncedData() { }

        protected SerializableDictionaryIntSyncedData(SerializationInfo _info, StreamingContext _context) : base(_info, _context) { }
    }
}
