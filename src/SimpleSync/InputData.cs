using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleSync
{
    /// <summary>
    /// Input values by key (see eInputKey). A key holds either a byte or a string.
    /// </summary>
    [Serializable]
    public class InputData : InputDataBase
    {
        const byte TYPE_BYTE = 0;
        const byte TYPE_STRING = 1;

        Dictionary<byte, object> m_Values = new Dictionary<byte, object>();

        public void SetByte(byte _key, byte _value)
        {
            m_Values[_key] = _value;
        }

        public void SetString(byte _key, string _value)
        {
            m_Values[_key] = _value;
        }

        /// <summary>
        /// Null when the key is missing or holds a byte.
        /// </summary>
        public string GetString(byte _key)
        {
            object _value;
            m_Values.TryGetValue(_key, out _value);
            return _value as string;
        }

        /// <summary>
        /// Layout: entry count, then per entry the key, a type byte and the value
        /// (one byte, or a 4-byte length and the UTF-8 text).
        /// </summary>
        public override void Serialize(List<byte> _bytes)
        {
            _bytes.Add((byte)m_Values.Count);
            foreach (var _pair in m_Values)
            {
                _bytes.Add(_pair.Key);
                string _str = _pair.Value as string;
                if (_str == null)
                {
                    _bytes.Add(TYPE_BYTE);
                    _bytes.Add((byte)_pair.Value);
                }
                else
                {
                    byte[] _text = Encoding.UTF8.GetBytes(_str);
                    _bytes.Add(TYPE_STRING);
                    _bytes.AddRange(BitConverter.GetBytes(_text.Length));
                    _bytes.AddRange(_text);
                }
            }
        }

        public override void Deserialize(byte[] _bytes, ref int _offset)
        {
            m_Values.Clear();
            int _count = _bytes[_offset++];
            for (int i = 0; i < _count; i++)
            {
                byte _key = _bytes[_offset++];
                if (_bytes[_offset++] == TYPE_BYTE)
                {
                    m_Values[_key] = _bytes[_offset++];
                }
                else
                {
                    int _length = BitConverter.ToInt32(_bytes, _offset);
                    _offset += 4;
                    m_Values[_key] = Encoding.UTF8.GetString(_bytes, _offset, _length);
                    _offset += _length;
                }
            }
        }
    }
}
