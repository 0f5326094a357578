/*
 * A node in a doubly linked coroutine list, holding an enumerator and what it waits on; wait
 * frame, wait time and player ID start at -1. On creation it takes the owner ID from
 * SimpleSyncInput.CurrentSyncData when that is not null.
 */
using System.Collections;
using UnityEngine;

namespace SimpleSync
{
    public class CoroutineNode
    {
        public IEnumerator m_Fiber;
        public bool m_Finished;
        public CoroutineNode m_WaitForCoroutine;
        public int m_WaitForFrame = -1;
        public float m_WaitForTime = -1f;
        public int m_PlayerId = -1;

        public CoroutineNode m_ListPrevious;
        public CoroutineNode m_ListNext;

        public CoroutineNode( IEnumerator _fiber )
        {
            m_Fiber = _fiber;
            if ( SimpleSyncInput.CurrentSyncData != null )
            {
                m_PlayerId = SimpleSyncInput.CurrentSyncData.m_OwnerID;
            }
        }
    }
}
