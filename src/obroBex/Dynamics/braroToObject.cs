/*
 * A rigid body with a position, a mass and a singly linked fixture list. Mutating methods return
 * early while the world is locked. m_InvMass is set to 1 for positive mass and to 0 otherwise, and
 * the Static or Dynamic type is derived from it. A change of type refilters every fixture's proxy.
 * SetTransform moves the fixtures' proxies and marks the body Frozen when any of them cannot be
 * moved.
 */
using System;
using UnityEngine;
using obroBex.Collision;

namespace obroBex.Dynamics
{
	/// <summary>
	/// 剛体情報(braroToObject)
	/// </summary>
	public class braroToObject : IDisposable
	{
		#region Flag Enum

		[System.Flags] public enum ObjectFlags
		{
			Frozen = 0x0002,
			Island = 0x0004
		}

		public enum ObjectType
		{
			Static = 0,
			Dynamic = 1,
			MaxTypes
		}

		#endregion

		#region Global Variables

		internal ObjectFlags m_Flags;
		private ObjectType m_Type;
		internal Vector2 m_Pos;
		public Vector2 m_Center;
		private braroToWorld m_World;
		internal braroToObject m_Prev;
		internal braroToObject m_Next;
		internal braroToFixture m_FixtureList;
		internal int m_FixtureCount;
		internal ContactEdge m_ContactList;
		internal float m_Mass;
		internal float m_InvMass;
		public int m_ObjectID;

		/// <summary>
		/// Static counter shared by all bodies. Each construction takes the next id, and ids are
		/// not reused.
		/// </summary>
		private static int m_ObjectCount = 0;

		#endregion

		#region Function

		internal braroToObject(braroToObjectDefine _def, braroToWorld world)
		{
			m_Flags = 0;
			m_World = world;
			m_Pos = _def.m_Pos;
			m_Center = _def.m_MassData.m_Center;
			m_Mass = _def.m_MassData.m_Mass;

			// m_InvMass starts at 0, so zero or negative mass leaves the body Static.
			if (m_Mass > 0)
				m_InvMass = 1;
			m_Type = m_InvMass == 0 ? ObjectType.Static : ObjectType.Dynamic;
			m_ObjectID = m_ObjectCount++;
		}

		public void Dispose()
		{

		}

		public braroToFixture CreateFixture(braroToFixtureDef _def)
		{
			if (m_World.m_Lock) return null;

			BroadPhase broadPhase = m_World.m_BroadPhase;

			braroToFixture fixture = new braroToFixture();
			fixture.Create(broadPhase, this, m_Pos, _def);

			// New fixtures go to the head of the list, so the list runs newest first.
			fixture.m_Next = m_FixtureList;
			m_FixtureList = fixture;
			++m_FixtureCount;

			fixture.m_Object = this;

			return fixture;
		}

		public void DestroyFixture(braroToFixture _fixture)
		{
			if (m_World.m_Lock) return;

			// _fixture must be in this body's list. The steps after the search run whether or not
			// it was found.
			braroToFixture prev = null;
			for (braroToFixture fixture = m_FixtureList; fixture != null; fixture = fixture.m_Next)
			{
				if (fixture == _fixture)
				{
					if (prev == null)
						m_FixtureList = _fixture.m_Next;
					else
						prev.m_Next = _fixture.m_Next;
					break;
				}
				prev = fixture;
			}

			_fixture.Destroy(m_World.m_BroadPhase);
			_fixture.m_Object = null;
			_fixture.m_Next = null;

			--m_FixtureCount;
		}

		public void SetMass(float _density, bool _flg)
		{
			MassData massData = default(MassData);
			// Mass is the reciprocal of _density. Example: density 4 gives mass 0.25.
			massData.m_Mass = 1.0f / _density;
			massData.m_Center = this.m_Center;
			if (_flg)
				massData.m_Mass = 0.0f;
			SetMass(massData);

			// Keeps the body static with zero mass when the flag is set.
			if (_flg)
			{
				this.m_Type = ObjectType.Static;
				this.m_Mass = 0.0f;
				this.m_InvMass = 0.0f;
			}
		}

		public void SetMass(MassData _massData)
		{
			if (m_World.m_Lock) return;

			this.m_InvMass = 0.0f;
			this.m_Mass = _massData.m_Mass;
			// Example: mass 3 gives m_InvMass 1, and mass 0 gives 0, making the body Static.
			if (this.m_Mass > 0.0f)
				this.m_InvMass = 1.0f;
			this.m_Center = _massData.m_Center;

			ObjectType oldType = m_Type;
			this.m_Type = m_InvMass == 0f ? ObjectType.Static : ObjectType.Dynamic;

			if (oldType != this.m_Type)
			{
				for (braroToFixture f = m_FixtureList; f != null; f = f.m_Next)
				{
					f.RefilterProxy(m_World.m_BroadPhase, this.m_Pos);
				}
			}
		}

		/// <summary>
		/// オブジェクトの重心がppShapeから算出されます
		/// </summary>
		public void SetMassFromShapes()
		{
			if (m_World.m_Lock) return;

			this.m_Mass = 0.0f;
			this.m_InvMass = 0.0f;

			Vector2 center = Vector2.zero;
			for (braroToFixture fixture = m_FixtureList; fixture != null; fixture = fixture.m_Next)
			{
				MassData massData = fixture.ComputeMass();
				m_Mass += massData.m_Mass;
				// The center is the mass-weighted average of fixture centers. Example: masses 1 at
				// (0,0) and 3 at (4,0) give a total of 4 and a center of (3,0). With no mass, the
				// center stays at zero.
				center += massData.m_Mass * massData.m_Center;
			}

			if (m_Mass > 0.0f)
			{
				m_InvMass = 1f;
				center *= 1.0f / m_Mass;
			}
			m_Center = center;

			ObjectType oldType = m_Type;
			m_Type = m_InvMass == 0f ? ObjectType.Static : ObjectType.Dynamic;
			
			if (oldType != m_Type)
			{
				for (braroToFixture fixture = m_FixtureList; fixture != null; fixture = fixture.m_Next)
				{
					fixture.RefilterProxy(m_World.m_BroadPhase, this.m_Pos);
				}
			}
		}

		public bool SetTransform(Vector2 _pos)
		{
			// Returns true under lock without moving the body. It returns false if the body is
			// already frozen or a fixture's box leaves the broad phase's range. In that last case
			// the position has already changed and earlier fixtures' proxies have moved. Commit
			// runs only on success.
			if (m_World.m_Lock) return true;

			if (IsFrozen())
			{
				return false;
			}

			this.m_Pos = _pos;

			bool freeze = false;
			for (braroToFixture f = m_FixtureList; f != null; f = f.m_Next)
			{
				if (!f.Synchronize(m_World.m_BroadPhase, this.m_Pos))
				{
					freeze = true;
					break;
				}
			}

			if (freeze)
			{
				this.m_Flags |= ObjectFlags.Frozen;
				return false;
			}

			m_World.m_BroadPhase.Commit();

			return true;
		}

		public Vector2 GetPosition()
		{
			return m_Pos;
		}

		/// <summary>
		/// No rotation: a local point maps to world space by adding the position.
		/// </summary>
		public Vector2 GetWorldPosition(Vector2 localPoint)
		{
			return m_Pos + localPoint;
		}

		public bool IsStatic()
		{
			return m_Type == ObjectType.Static;
		}

		public bool IsFrozen()
		{
			return ((m_Flags & ObjectFlags.Frozen) == ObjectFlags.Frozen);
		}

		public braroToFixture GetFixtureList()
		{
			return m_FixtureList;
		}

		public braroToWorld GetWorld()
		{
			return m_World;
		}

		#endregion
	};
}
