/*
 * Finds shapes whose axis-aligned boxes overlap and hands those pairs to a PairManager. Each
 * proxy's box and user data sit in a list indexed by proxy id, and freed ids are reused from a
 * stack. Creating, moving or destroying a proxy scans every live proxy and buffers each
 * overlapping one as a candidate pair. Pairs are only added or removed when Commit runs, and
 * DestroyProxy commits right away.
 */
using System.Collections.Generic;

namespace obroBex.Collision
{
	/// <summary>
	/// 大まかな当たり判定。AABBが重なる形状の組をPairManagerへ渡す
	/// </summary>
	public class BroadPhase
	{
		class Proxy
		{
			public ceP2DAABB m_AABB;
			/// <summary>
			/// In braroToWorld this is the fixture, which PairManager passes back through PairAdded
			/// and PairRemoved.
			/// </summary>
			public object m_UserData;
		}

		ceP2DAABB m_WorldAABB;
		// IDがそのまま添字。空きはnull
		List<Proxy> m_ProxyList = new List<Proxy>();
		/// <summary>
		/// Freed ids come back last in, first out, so the list never shrinks and a freed slot is
		/// reused before the list grows.
		/// </summary>
		Stack<ushort> m_FreeProxy = new Stack<ushort>();
		PairManager m_PairManager;

		public BroadPhase(ceP2DAABB _worldAABB, PairCallback _callback)
		{
			m_WorldAABB = _worldAABB;
			m_PairManager = new PairManager(this, _callback);
		}

		/// <summary>
		/// ワールドの範囲に掛かっているか
		/// </summary>
		public bool InRange(ceP2DAABB aabb)
		{
			return TestOverlap(aabb, m_WorldAABB);
		}

		public ushort CreateProxy(ceP2DAABB aabb, object userData)
		{
			ushort id;
			Proxy proxy = new Proxy();
			proxy.m_AABB = aabb;
			proxy.m_UserData = userData;
			if (m_FreeProxy.Count > 0)
			{
				id = m_FreeProxy.Pop();
				m_ProxyList[id] = proxy;
			}
			else
			{
				// A new id equals the list count, so the id and the index always match.
				id = (ushort)m_ProxyList.Count;
				m_ProxyList.Add(proxy);
			}

			// 重なる相手とのペアは次のCommitで作られる
			BufferOverlaps(id, aabb);
			return id;
		}

		/// <summary>
		/// ペアはここで消える（形状がまだ残っているうちに通知するため）
		/// </summary>
		public void DestroyProxy(int proxyId)
		{
			// The old overlaps are buffered before the slot is nulled. The overlap test then fails
			// for them, so Commit reports each one through PairRemoved.
			BufferOverlaps(proxyId, m_ProxyList[proxyId].m_AABB);
			m_ProxyList[proxyId] = null;
			m_PairManager.Commit();
			// The id becomes reusable only after the commit, so no pair still keyed on it is
			// re-tested against a new proxy.
			m_FreeProxy.Push((ushort)proxyId);
		}

		public void MoveProxy(int proxyId, ceP2DAABB aabb)
		{
			Proxy proxy = m_ProxyList[proxyId];
			// 移動前と移動後、どちらかで重なる相手を再判定
			BufferOverlaps(proxyId, proxy.m_AABB);
			proxy.m_AABB = aabb;
			BufferOverlaps(proxyId, aabb);
		}

		public void Commit()
		{
			m_PairManager.Commit();
		}

		internal object GetUserData(int proxyId)
		{
			return m_ProxyList[proxyId].m_UserData;
		}

		/// <summary>
		/// 両方が生きていてAABBが重なっているか
		/// </summary>
		internal bool TestOverlap(int proxyId1, int proxyId2)
		{
			Proxy p1 = m_ProxyList[proxyId1];
			Proxy p2 = m_ProxyList[proxyId2];
			// A destroyed proxy never overlaps anything, which is how its pairs end.
			return p1 != null && p2 != null && TestOverlap(p1.m_AABB, p2.m_AABB);
		}

		static bool TestOverlap(ceP2DAABB a, ceP2DAABB b)
		{
			// The comparisons are strict, so boxes that only share an edge count as overlapping.
			return !(a.m_LowerBound.x > b.m_UpperBound.x || a.m_LowerBound.y > b.m_UpperBound.y ||
				b.m_LowerBound.x > a.m_UpperBound.x || b.m_LowerBound.y > a.m_UpperBound.y);
		}

		void BufferOverlaps(int proxyId, ceP2DAABB aabb)
		{
			// Each change costs one pass over all slots, including null ones.
			for (int i = 0; i < m_ProxyList.Count; i++)
			{
				if (i != proxyId && m_ProxyList[i] != null && TestOverlap(aabb, m_ProxyList[i].m_AABB))
				{
					m_PairManager.AddBufferedPair(proxyId, i);
				}
			}
		}
	}
}
