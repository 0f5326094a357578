/*
 * Runs the physics world. It is the broad phase's pair callback, so box overlaps create and
 * destroy contacts through PairAdded and PairRemoved. Bodies sit in a doubly linked list. Each
 * contact is in the world's list and in both bodies' edge lists. Update locks the world, refreshes
 * every contact and then calls Solve. Solve groups touching bodies into islands, solves each one
 * and syncs moved fixtures into the broad phase. Fixtures that leave the world freeze their body.
 * The closing Commit fires the pair callbacks while the world is still locked.
 */
using obroBex.Collision;

namespace obroBex.Dynamics
{
	/// <summary>
	/// 物理ワールド。剛体の生成・破棄、接触の検出と押し出しを行う
	/// </summary>
	public class braroToWorld : PairCallback
	{
		// 更新中はtrue（剛体・形状の追加削除を受け付けない）
		internal bool m_Lock;
		/// <summary>
		/// m_Lock makes CreateObject return null and DestroyBody do nothing until Update ends.
		/// </summary>
		internal BroadPhase m_BroadPhase;

		braroToObject m_ObjectList;
		/// <summary>
		/// The count sizes the Space and the traversal stack in Solve, so it must follow every
		/// insert and unlink.
		/// </summary>
		int m_ObjectCount;
		Contact m_ContactList;
		int m_ContactCount;

		/// <summary>
		/// 範囲外に出た形状の剛体は凍結される
		/// </summary>
		public braroToWorld(ceP2DAABB _worldAABB)
		{
			m_BroadPhase = new BroadPhase(_worldAABB, this);
		}

		public braroToObject CreateObject(braroToObjectDefine _def)
		{
			if (m_Lock) return null;

			braroToObject obj = new braroToObject(_def, this);

			// New bodies go to the head of the list.
			obj.m_Prev = null;
			obj.m_Next = m_ObjectList;
			if (m_ObjectList != null)
			{
				m_ObjectList.m_Prev = obj;
			}
			m_ObjectList = obj;
			++m_ObjectCount;

			return obj;
		}

		/// <summary>
		/// 残っている形状も削除する（その接触も消える）
		/// </summary>
		public void DestroyBody(braroToObject _object)
		{
			if (m_Lock) return;

			// The loop only ends when DestroyFixture unlinks the head fixture.
			while (_object.m_FixtureList != null)
			{
				_object.DestroyFixture(_object.m_FixtureList);
			}

			if (_object.m_Prev != null)
			{
				_object.m_Prev.m_Next = _object.m_Next;
			}
			if (_object.m_Next != null)
			{
				_object.m_Next.m_Prev = _object.m_Prev;
			}
			// The head pointer must move when the first body is removed.
			if (_object == m_ObjectList)
			{
				m_ObjectList = _object.m_Next;
			}
			_object.m_Prev = null;
			_object.m_Next = null;
			--m_ObjectCount;

			// Dispose runs after unlinking, so the list never reaches a disposed body.
			_object.Dispose();
		}

		/// <summary>
		/// 1ステップ進める。接触を更新し、重なった剛体を質量に応じて押し出す
		/// </summary>
		public void Update(float _dt, int _iterations)
		{
			TimeStep step;
			step.Dt = _dt;
			step.PositionIterations = _iterations;

			m_Lock = true;

			// Contacts are refreshed before islands are built, because Solve only follows contacts
			// flagged Touch.
			for (Contact c = m_ContactList; c != null; c = c.GetNext())
			{
				c.Update();
			}

			Solve(step);

			m_Lock = false;
		}

		/// <summary>
		/// 触れ合う剛体ごとにSpaceへまとめて解く。静的な剛体は動かさず、島をつながない
		/// </summary>
		void Solve(TimeStep _step)
		{
			// The capacity fits all bodies and contacts, enough for any island. Each body is
			// flagged when pushed, so it is pushed at most once per island, and the stack never
			// overflows.
			Space space = new Space(m_ObjectCount, m_ContactCount);
			braroToObject[] stack = new braroToObject[m_ObjectCount];

			for (braroToObject b = m_ObjectList; b != null; b = b.m_Next)
			{
				// Flags left over from the last step are cleared so that every body and contact
				// can join an island again.
				b.m_Flags &= ~braroToObject.ObjectFlags.Island;
			}
			for (Contact c = m_ContactList; c != null; c = c.GetNext())
			{
				c.m_Flags &= ~Contact.CollisionFlags.Island;
			}

			for (braroToObject seed = m_ObjectList; seed != null; seed = seed.m_Next)
			{
				// Islands start only from moving bodies that are neither frozen nor already
				// grouped, so groups made only of static bodies are never solved.
				if ((seed.m_Flags & (braroToObject.ObjectFlags.Island | braroToObject.ObjectFlags.Frozen)) != 0 || seed.IsStatic())
				{
					continue;
				}

				space.Clear();
				int stackCount = 0;
				stack[stackCount++] = seed;
				seed.m_Flags |= braroToObject.ObjectFlags.Island;

				while (stackCount > 0)
				{
					braroToObject b = stack[--stackCount];
					space.Add(b);

					// Static bodies join the island but are not expanded. Two boxes resting on the
					// same floor therefore form two islands.
					if (b.IsStatic())
					{
						continue;
					}

					for (ContactEdge ce = b.m_ContactList; ce != null; ce = ce.Next)
					{
						Contact c = ce.Contact;
						// A contact joins only once, and only when it is touching.
						if ((c.m_Flags & Contact.CollisionFlags.Island) != 0 || (c.m_Flags & Contact.CollisionFlags.Touch) == 0)
						{
							continue;
						}
						space.Add(c);
						c.m_Flags |= Contact.CollisionFlags.Island;

						braroToObject other = ce.Other;
						if ((other.m_Flags & braroToObject.ObjectFlags.Island) != 0)
						{
							continue;
						}
						stack[stackCount++] = other;
						other.m_Flags |= braroToObject.ObjectFlags.Island;
					}
				}

				space.Solve(_step);

				// 静的な剛体は他の島にも入れる
				for (int i = 0; i < space.ObjectCount; i++)
				{
					// The static flags are cleared so later islands can include the same static
					// body.
					if (space.ObjectList[i].IsStatic())
					{
						space.ObjectList[i].m_Flags &= ~braroToObject.ObjectFlags.Island;
					}
				}
			}

			// 動いた剛体の形状をブロードフェーズへ反映
			for (braroToObject b = m_ObjectList; b != null; b = b.m_Next)
			{
				if (b.IsStatic() || b.IsFrozen())
				{
					continue;
				}
				for (braroToFixture f = b.m_FixtureList; f != null; f = f.m_Next)
				{
					// A fixture that can no longer be synced freezes its body. The break skips
					// that body's remaining fixtures, and later steps skip the frozen body.
					if (!f.Synchronize(m_BroadPhase, b.m_Pos))
					{
						b.m_Flags |= braroToObject.ObjectFlags.Frozen;
						break;
					}
				}
			}
			m_BroadPhase.Commit();
		}

		/// <summary>
		/// 形状のAABBが重なった。静的同士・同じ剛体・ポリゴン同士は接触を作らない
		/// </summary>
		public override object PairAdded(object proxyUserData1, object proxyUserData2)
		{
			braroToFixture fixtureA = (braroToFixture)proxyUserData1;
			braroToFixture fixtureB = (braroToFixture)proxyUserData2;
			braroToObject objectA = fixtureA.m_Object;
			braroToObject objectB = fixtureB.m_Object;

			// Returning null is stored as the pair's user data, and PairRemoved then ignores that
			// pair.
			if (objectA == objectB || (objectA.IsStatic() && objectB.IsStatic()) ||
				(fixtureA.m_Type == ShapeType.PolygonShape && fixtureB.m_Type == ShapeType.PolygonShape))
			{
				return null;
			}

			// Createで順番が入れ替わることがある
			Contact c = Contact.Create(fixtureA, fixtureB);
			// Contact.Create may swap the fixtures, so the bodies are read again from the contact.
			objectA = c.m_FixtureA.m_Object;
			objectB = c.m_FixtureB.m_Object;

			c.m_Prev = null;
			c.m_Next = m_ContactList;
			if (m_ContactList != null)
			{
				m_ContactList.m_Prev = c;
			}
			m_ContactList = c;

			// Each contact has two edges: NodeA in A's list pointing to B, and NodeB in B's list
			// pointing to A.
			c.m_NodeA.Contact = c;
			c.m_NodeA.Other = objectB;
			c.m_NodeA.Prev = null;
			c.m_NodeA.Next = objectA.m_ContactList;
			if (objectA.m_ContactList != null)
			{
				objectA.m_ContactList.Prev = c.m_NodeA;
			}
			objectA.m_ContactList = c.m_NodeA;

			c.m_NodeB.Contact = c;
			c.m_NodeB.Other = objectA;
			c.m_NodeB.Prev = null;
			c.m_NodeB.Next = objectB.m_ContactList;
			if (objectB.m_ContactList != null)
			{
				objectB.m_ContactList.Prev = c.m_NodeB;
			}
			objectB.m_ContactList = c.m_NodeB;

			++m_ContactCount;
			return c;
		}

		/// <summary>
		/// AABBが離れた（または形状が消えた）。接触を外して破棄する
		/// </summary>
		public override void PairRemoved(object proxyUserData1, object proxyUserData2, object pairUserData)
		{
			// A null here is a pair that PairAdded declined.
			Contact c = pairUserData as Contact;
			if (c == null)
			{
				return;
			}

			if (c.m_Prev != null)
			{
				c.m_Prev.m_Next = c.m_Next;
			}
			if (c.m_Next != null)
			{
				c.m_Next.m_Prev = c.m_Prev;
			}
			if (c == m_ContactList)
			{
				m_ContactList = c.m_Next;
			}

			// NodeB.Other is body A, which owns NodeA, and the reverse holds for the second call.
			RemoveEdge(c.m_NodeB.Other, c.m_NodeA);
			RemoveEdge(c.m_NodeA.Other, c.m_NodeB);

			--m_ContactCount;
			Contact.Destroy(ref c);
		}

		static void RemoveEdge(braroToObject _object, ContactEdge _edge)
		{
			if (_edge.Prev != null)
			{
				_edge.Prev.Next = _edge.Next;
			}
			if (_edge.Next != null)
			{
				_edge.Next.Prev = _edge.Prev;
			}
			// When the edge is the head of the list, the body's head pointer moves to the next
			// edge.
			if (_edge == _object.m_ContactList)
			{
				_object.m_ContactList = _edge.Next;
			}
		}
	}
}
