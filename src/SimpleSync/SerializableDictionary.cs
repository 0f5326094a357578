using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SimpleSync
{
    /// <summary>
    /// A Dictionary that the BinaryFormatter (azSerializer) can write and read back.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializableDictionary() { }

        protected SerializableDictionary(SerializationInfo _info, StreamingContext _context) : base(_info, _context) { }
    }
}
