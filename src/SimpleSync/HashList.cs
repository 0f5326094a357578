using System.Collections;
using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// A list in insertion order with a set beside it, so Contains and Remove do not search the
    /// list for absent items. Indexing and enumeration follow the list order. Items are told
    /// apart by reference (a destroyed Unity object equals null and any other destroyed one).
    /// </summary>
    public class HashList<T> : IEnumerable<T> where T : class
    {
        List<T> m_List = new List<T>();
        HashSet<T> m_Set = new HashSet<T>(ReferenceEqualityComparer.Instance);

        public int Count { get { return m_List.Count; } }

        public T this[int _index] { get { return m_List[_index]; } }

        public void Add(T _item)
        {
            if (m_Set.Add(_item))
            {
                m_List.Add(_item);
            }
        }

        public bool Remove(T _item)
        {
            if (!m_Set.Remove(_item))
            {
                return false;
            }
            m_List.RemoveAt(m_List.FindIndex(_x => ReferenceEquals(_x, _item)));
            return true;
        }

        public bool Contains(T _item)
        {
            return m_Set.Contains(_item);
        }

        public void Clear()
        {
            m_List.Clear();
            m_Set.Clear();
        }

        public IEnumerator<T> GetEnumerator() { return m_List.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Read-only view of a HashList: it can be enumerated but not changed through this object.
    /// </summary>
    public class ReadOnlyHashset<T> : IEnumerable<T> where T : class
    {
        HashList<T> m_Items;

        public ReadOnlyHashset(HashList<T> _items)
        {
            m_Items = _items;
        }

        public IEnumerator<T> GetEnumerator() { return m_Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
