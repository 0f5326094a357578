/*
 * Keeps named counters and running totals, each an ssValue created the first time its key is
 * touched.
 */
using System.Collections.Generic;

namespace SimpleSync
{
    public class ssStats
    {
        Dictionary<string, ssValue> m_Counts = new Dictionary<string, ssValue>();

        public void Clear()
        {
            m_Counts.Clear();
        }
        public void Increment(string _key)
        {
            if (!m_Counts.ContainsKey(_key))
            {
                m_Counts[_key] = new ssValue();
            }
            // cool! dictionary access is by reference so no need for redundant assignment
            m_Counts[_key].m_Count++;
        }

        public void AddValue(string _key, float _value)
        {
            // Counting each sample here lets ssValue.average() return the mean of all added
            // values.
            Increment(_key); // counts the amount of samples too!
            m_Counts[_key].m_Value += _value;
        }
        public void SetValue(string _key, float _value)
        {
            if (!m_Counts.ContainsKey(_key))
            {
                m_Counts[_key] = new ssValue();
            }
            // Overwrites both fields, so average() afterwards equals _value.
            m_Counts[_key].m_Count = 1;
            m_Counts[_key].m_Value = _value;
        }
        static private ssValue m_EmptyInfo = new ssValue();
        public ssValue GetValue(string _key)
        {
            if (m_Counts.ContainsKey(_key))
            {
                return m_Counts[_key];
            }
            // Every missing key gets the same static ssValue with count 0, so average() reads 0;
            // all such callers share this one instance.
            return m_EmptyInfo;
        }
    }

}
