/*
 * A contact holds a fixture pair, its collision manifold, links for the world's contact list and
 * per-body edges. A static registry maps each pair of shape types to a factory. Create fills the
 * registry on first use, looks up the pair and swaps the fixtures for a non-primary entry. Update
 * runs the narrow-phase routine chosen by the subclass and keeps the Touch flag in step with the
 * manifold's point count.
 */
using UnityEngine;
using obroBex.Collision;

namespace obroBex.Dynamics
{
	/// <summary>
	/// Node of a doubly linked per-body contact list. Other is the body on the far side of Contact.
	/// </summary>
	public class ContactEdge
	{
		public braroToObject Other;
		public Contact Contact;
		public ContactEdge Prev;
		public ContactEdge Next;
	}


	/// <summary>
	/// 衝突情報
	/// </summary>
	public abstract class Contact
	{
		[System.Flags]
		public enum CollisionFlags
		{
			Island = 0x4,
			Touch = 0x10
		}

		public static bool s_initialized;

		public CollisionFlags m_Flags;
		public Contact m_Prev;
		public Contact m_Next;
		public ContactEdge m_NodeA;
		public ContactEdge m_NodeB;
		public braroToFixture m_FixtureA;
		public braroToFixture m_FixtureB;
		public Manifold m_Manifold = new Manifold();
		public float m_Toi;
		internal CollideShapeDelegate CollideShapeFunction;

		/// <summary>
		/// Jagged table indexed [typeA][typeB]. Rows are allocated by AddType on demand, so a row
		/// that was never registered stays null.
		/// </summary>
		public static ContactRegister[][] s_registers = new ContactRegister[(int)ShapeType.ShapeTypeMax][];

		public Contact()
		{
		}

		public Contact(braroToFixture _fixtureA, braroToFixture _fixtureB)
		{
			m_Flags = 0;
			m_FixtureA = _fixtureA;
			m_FixtureB = _fixtureB;
			m_Manifold.m_PointCount = 0;
			m_Prev = null;
			m_Next = null;
			m_NodeA = new ContactEdge();
			m_NodeB = new ContactEdge();
		}

		/// <summary>
		/// Registers one factory pair for both orders of the two types. The reversed entry gets
		/// Primary false, which tells Create to swap its fixtures. Only the type1 row is allocated
		/// here, so when the types differ the type2 row must already exist.
		/// </summary>
		public static void AddType(ContactCreateFunc createFunc, ContactDestroyFunc destroyFunc, ShapeType type1, ShapeType type2)
		{
			if (Contact.s_registers[(int)type1] == null)
			{
				s_registers[(int)type1] = new ContactRegister[(int)ShapeType.ShapeTypeMax];
			}
			s_registers[(int)type1][(int)type2].createFunc = createFunc;
			s_registers[(int)type1][(int)type2].destroyFunc = destroyFunc;
			s_registers[(int)type1][(int)type2].Primary = true;
			if (type1 != type2)
			{
				s_registers[(int)type2][(int)type1].createFunc = createFunc;
				s_registers[(int)type2][(int)type1].destroyFunc = destroyFunc;
				s_registers[(int)type2][(int)type1].Primary = false;
			}
		}

		public static void InitializeRegisters()
		{
			// Circle–circle is registered first because that call allocates the circle row, which
			// the polygon–circle call then uses for its reversed entry.
			AddType(new ContactCreateFunc(CircleContact.Create), new ContactDestroyFunc(CircleContact.Destroy), ShapeType.CircleShape, ShapeType.CircleShape);
			AddType(new ContactCreateFunc(PolyAndCircleContact.Create), new ContactDestroyFunc(PolyAndCircleContact.Destroy), ShapeType.PolygonShape, ShapeType.CircleShape);
		}

		/// <summary>
		/// Example: for (circle, polygon) the [circle][polygon] entry is non-primary.
		/// PolyAndCircleContact.Create therefore receives (polygon, circle), and the new contact's
		/// fixture A is the polygon.
		/// </summary>
		public static Contact Create(braroToFixture _fixtureA, braroToFixture _fixtureB)
		{
			if (!s_initialized)
			{
				InitializeRegisters();
				s_initialized = true;
			}

			var type1 = _fixtureA.m_Type;
			var type2 = _fixtureB.m_Type;

			var createFunc = Contact.s_registers[(int)type1][(int)type2].createFunc;
			if (Contact.s_registers[(int)type1][(int)type2].Primary)
			{
				return createFunc(_fixtureA, _fixtureB);
			}
			else
			{
				return createFunc(_fixtureB, _fixtureA);
			}
		}

		public static void Destroy(ref Contact _contact)
		{

			// The stored fixtures are already in registered order, so this lookup reaches the
			// primary entry. Both destroy functions shown only null the caller's reference.
			ShapeType type1 = _contact.m_FixtureA.m_Type;
			ShapeType type2 = _contact.m_FixtureB.m_Type;

			ContactRegister reg = Contact.s_registers[(int)type1][(int)type2];
			var func = reg.destroyFunc;
			func(ref _contact);
		}

		public void Update()
		{
			// The copy is taken first because the collide delegate overwrites m_Manifold through
			// ref, and the old point count is needed to detect a change in touching.
			var oldManifold = m_Manifold.Clone();

			braroToObject bodyA = m_FixtureA.m_Object;
			braroToObject bodyB = m_FixtureB.m_Object;

			CollideShapeFunction(ref m_Manifold, m_FixtureA.m_Shape, bodyA.GetPosition(), m_FixtureB.m_Shape, bodyB.GetPosition());

			int oldCount = oldManifold.m_PointCount;
			int count = m_Manifold.m_PointCount;

			// Net effect of the three checks: Touch is set when the count goes from 0 to above 0
			// and cleared whenever it ends at 0. It is left unchanged while the count stays
			// positive.
			if (oldCount == 0 && count > 0)
			{
				this.m_Flags |= CollisionFlags.Touch;
			}

			if (oldCount > 0 && count == 0)
			{
				this.m_Flags &= ~CollisionFlags.Touch;
			}

			if (m_Manifold.m_PointCount == 0)
			{
				m_Flags &= ~CollisionFlags.Touch;
			}
		}

		public Contact GetNext()
		{
			return m_Next;
		}

		internal delegate void CollideShapeDelegate(ref Manifold manifold, braroToShape circle1, Vector2 _posA, braroToShape circle2, Vector2 _posB);
	};
}
