using System.Collections;

namespace SimpleSync
{
    /// <summary>
    /// Runs coroutines on the synced ticks instead of Unity's frames. Every UpdateAllCoroutines
    /// steps, in start order, each coroutine whose wait is over, so all peers resume them alike.
    /// A coroutine may yield null (next update), an int (that many ticks), or an IEnumerator or
    /// CoroutineNode (until that coroutine ends).
    /// </summary>
    public class CoroutineScheduler
    {
        SimpleSyncCore m_Core;
        CoroutineNode m_First;
        CoroutineNode m_Last;

        public CoroutineScheduler( SimpleSyncCore _core )
        {
            m_Core = _core;
        }

        public CoroutineNode StartCoroutine( IEnumerator _fiber )
        {
            CoroutineNode _node = new CoroutineNode( _fiber );
            _node.m_ListPrevious = m_Last;
            if( m_Last != null )
            {
                m_Last.m_ListNext = _node;
            }
            else
            {
                m_First = _node;
            }
            m_Last = _node;
            return _node;
        }

        public void UpdateAllCoroutines()
        {
            int _tick = m_Core.Ticks;
            CoroutineNode _node = m_First;
            // Coroutines started during this pass are appended and get their first step in it too.
            while( _node != null )
            {
                if( _node.m_WaitForCoroutine != null && _node.m_WaitForCoroutine.m_Finished )
                {
                    _node.m_WaitForCoroutine = null;
                }
                if( _node.m_WaitForCoroutine == null && _node.m_WaitForFrame <= _tick )
                {
                    UpdateCoroutine( _node, _tick );
                }
                CoroutineNode _next = _node.m_ListNext;
                if( _node.m_Finished )
                {
                    Remove( _node );
                }
                _node = _next;
            }
        }

        void UpdateCoroutine( CoroutineNode _node, int _tick )
        {
            _node.m_WaitForFrame = -1;
            if( !_node.m_Fiber.MoveNext() )
            {
                _node.m_Finished = true;
                return;
            }
            object _yield = _node.m_Fiber.Current;
            if( _yield is int )
            {
                _node.m_WaitForFrame = _tick + (int)_yield;
            }
            else if( _yield is IEnumerator )
            {
                _node.m_WaitForCoroutine = StartCoroutine( (IEnumerator)_yield );
            }
            else if( _yield is CoroutineNode )
            {
                _node.m_WaitForCoroutine = (CoroutineNode)_yield;
            }
        }

        void Remove( CoroutineNode _node )
        {
            if( _node.m_ListPrevious != null ) { _node.m_ListPrevious.m_ListNext = _node.m_ListNext; }
            else { m_First = _node.m_ListNext; }
            if( _node.m_ListNext != null ) { _node.m_ListNext.m_ListPrevious = _node.m_ListPrevious; }
            else { m_Last = _node.m_ListPrevious; }
            _node.m_ListPrevious = null;
            _node.m_ListNext = null;
        }
    }
}
