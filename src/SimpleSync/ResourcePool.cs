using System;
using System.Collections.Generic;

namespace SimpleSync
{
    /// <summary>
    /// Base of the object pools; every pool made is listed so CleanUpAll can empty them all.
    /// </summary>
    [Serializable]
    public abstract class ResourcePool
    {
        static List<ResourcePool> s_Pools = new List<ResourcePool>();

        protected ResourcePool()
        {
            s_Pools.Add(this);
        }

        protected abstract void CleanUp();

        /// <summary>
        /// Drops the free items of every pool; items handed out stay with their users.
        /// </summary>
        public static void CleanUpAll()
        {
            for (int i = 0; i < s_Pools.Count; i++)
            {
                s_Pools[i].CleanUp();
            }
        }
    }

    /// <summary>
    /// Hands out given-back items before making new ones. Items come back as they were given
    /// back; the user sets them up again.
    /// </summary>
    [Serializable]
    public abstract class ResourcePool<T> : ResourcePool
    {
        Stack<T> m_Free = new Stack<T>();

        protected abstract T NewInstance();

        public T GetNew()
        {
            return (m_Free.Count > 0) ? m_Free.Pop() : NewInstance();
        }

        public void GiveBack(T _item)
        {
            m_Free.Push(_item);
        }

        protected override void CleanUp()
        {
            m_Free.Clear();
        }
    }
}
