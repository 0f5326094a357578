/*
 * Keeps the pairs of proxies whose boxes overlap, in a dictionary keyed by both ids. BroadPhase
 * buffers candidate pairs. Commit sorts them, re-tests each one through BroadPhase, and calls
 * PairAdded or PairRemoved only when overlap starts or ends. The buffer is emptied after every
 * Commit.
 */
using System.Collections.Generic;
using obroBex.Common;

namespace obroBex.Collision
{
	/// <summary>
	/// 重なっている形状の組を管理し、成立・解消をPairCallbackへ知らせる
	/// </summary>
	public class PairManager
	{
		public static readonly ushort NullProxy = Math.USHRT_MAX;

		class Pair
		{
			public object m_UserData1;
			public object m_UserData2;
			/// <summary>
			/// This holds what PairAdded returned, which may be null, and is handed back unchanged
			/// to PairRemoved.
			/// </summary>
			public object m_PairUserData;
		}

		BroadPhase m_BroadPhase;
		PairCallback m_Callback;
		// キーは (小さいID << 16) | 大きいID
		Dictionary<uint, Pair> m_PairList = new Dictionary<uint, Pair>();
		// 次のCommitで再判定する組
		List<BufferedPair> m_PairBuffer = new List<BufferedPair>();

		public PairManager(BroadPhase _broadPhase, PairCallback _callback)
		{
			m_BroadPhase = _broadPhase;
			m_Callback = _callback;
		}

		public void AddBufferedPair(int proxyId1, int proxyId2)
		{
			// Ordering the ids makes (5,3) and (3,5) share one key.
			if (proxyId1 > proxyId2)
			{
				Math.Swap(ref proxyId1, ref proxyId2);
			}
			BufferedPair pair;
			pair.ProxyId1 = (ushort)proxyId1;
			pair.ProxyId2 = (ushort)proxyId2;
			m_PairBuffer.Add(pair);
		}

		/// <summary>
		/// 予約した組をID順に再判定し、重なり始めた組はPairAdded、離れた組はPairRemovedを呼ぶ
		/// </summary>
		public void Commit()
		{
			// Sorting puts duplicate candidates next to each other and sends callbacks in id
			// order. A duplicate does nothing, because the first copy already brought the
			// dictionary in line with the overlap.
			m_PairBuffer.Sort((a, b) => Key(a).CompareTo(Key(b)));

			for (int i = 0; i < m_PairBuffer.Count; i++)
			{
				BufferedPair bp = m_PairBuffer[i];
				uint key = Key(bp);
				Pair pair;
				bool exists = m_PairList.TryGetValue(key, out pair);
				// The pair is tested again now, since it may have been buffered from a box that
				// has since moved.
				bool overlap = m_BroadPhase.TestOverlap(bp.ProxyId1, bp.ProxyId2);

				if (overlap && !exists)
				{
					pair = new Pair();
					pair.m_UserData1 = m_BroadPhase.GetUserData(bp.ProxyId1);
					pair.m_UserData2 = m_BroadPhase.GetUserData(bp.ProxyId2);
					pair.m_PairUserData = m_Callback.PairAdded(pair.m_UserData1, pair.m_UserData2);
					m_PairList.Add(key, pair);
				}
				else if (!overlap && exists)
				{
					// The stored user data is used for the callback, so it still works after the
					// proxy slot has been nulled by DestroyProxy.
					m_PairList.Remove(key);
					m_Callback.PairRemoved(pair.m_UserData1, pair.m_UserData2, pair.m_PairUserData);
				}
			}

			m_PairBuffer.Clear();
		}

		static uint Key(BufferedPair pair)
		{
			// For ids 3 and 5 the key is 3 << 16 | 5 = 196613.
			return ((uint)pair.ProxyId1 << 16) | pair.ProxyId2;
		}
	}
}
