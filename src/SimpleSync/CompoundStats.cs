/*
 * Records named stats twice: into a running whole-run total, and into the current slot of a
 * ten-slot buffer that holds recent values apart from the totals. UpdateTime advances the buffer
 * each time accumulated time reaches 2.0 and clears the new slot.
 */
namespace SimpleSync
{
    public class CompoundStats
    {
        private const float BUFFER_LIFETIME = 2.0f;
        private const int BUFFER_SIZE = 10;

        public ssStats m_GlobalStats;
        public GenericSyncBuffer< ssStats > m_BufferStats;

        private float m_TimerAcc;

        public CompoundStats()
        {
            m_BufferStats = new GenericSyncBuffer<ssStats>(BUFFER_SIZE);
            m_GlobalStats = new ssStats();
            m_TimerAcc = 0.0f;
        }

        public void UpdateTime(float time)
        {
            // The accumulator is reset to zero rather than reduced by 2.0, so overshoot is
            // dropped. For example, 1.9 and then 0.3 gives 2.2, which advances once, and the extra
            // 0.2 is lost.
            m_TimerAcc += time;
            if (m_TimerAcc >= BUFFER_LIFETIME)
            {
                m_BufferStats.MoveNext();
                m_BufferStats.Current().Clear();
                m_TimerAcc = 0.0f;
            }
        }

        public void AddValue(string _key, float _value)
        {
            m_BufferStats.Current().AddValue(_key, _value);
            m_GlobalStats.AddValue(_key, _value);
        }

        public void SetValue(string _key, float _value)
        {
            m_BufferStats.Current().SetValue(_key, _value);
            m_GlobalStats.SetValue(_key, _value);
        }

        public void Increment(string _key)
        {
            m_BufferStats.Current().Increment(_key);
            m_GlobalStats.Increment(_key);
        }
    }
}
