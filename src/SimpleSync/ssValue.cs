/*
 * Holds a summed value and sample count; average is 0 with none.
 */
namespace SimpleSync
{
    public class ssValue
    {
        public float m_Value;
        public long m_Count;

        public float average()
        {
            return m_Count == 0 ? 0 : m_Value / m_Count;
        }
    }

}
