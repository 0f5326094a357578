namespace SimpleSync
{
    /// <summary>
    /// A ring of m_Size items made up front. MoveNext steps to the next slot, wrapping to the
    /// first after the last, so the item there is the oldest one and is reused.
    /// </summary>
    public class GenericSyncBuffer<T> where T : new()
    {
        public T[] m_Buffer;
        public int m_Size;
        public int m_CurrentIndex;

        public GenericSyncBuffer(int _size)
        {
            m_Size = _size;
            m_Buffer = new T[_size];
            for (int i = 0; i < _size; i++)
            {
                m_Buffer[i] = new T();
            }
        }

        public void MoveNext()
        {
            m_CurrentIndex = (m_CurrentIndex + 1) % m_Size;
        }

        public T Current()
        {
            return m_Buffer[m_CurrentIndex];
        }
    }
}
