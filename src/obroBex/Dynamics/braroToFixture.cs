/*
 * Definition classes describe a fixture's shape type, density and geometry. Create turns a
 * definition into a circle or polygon shape and computes its bounding box at the body position. It
 * registers a broad-phase proxy only when that box is in range. A fixture left with NullProxy
 * makes Synchronize return false and RefilterProxy do nothing, and Destroy skips the broad phase
 * for it. ComputeMass derives mass data from the shape and density.
 */
using UnityEngine;
using obroBex.Collision;
using obroBex.Common;

namespace obroBex.Dynamics
{
	/// <summary>
	/// 形状情報
	/// </summary>
	public class braroToFixtureDef
	{
		public ShapeType m_Type;
		public float m_Density;

		public braroToFixtureDef()
		{
			m_Type = ShapeType.UnknownShape;
			m_Density = 0.0f;
		}
	};

	public class braroToCircleDef : braroToFixtureDef
	{
		public Vector2 m_LocalPos;
		public float m_Radius;

		public braroToCircleDef()
		{
			m_Type = ShapeType.CircleShape;
			m_LocalPos = Vector2.zero;
			m_Radius = 1;
		}
	};

	public class braroToPolygonDef : braroToFixtureDef
	{
		public int m_VertexCount;
		/// <summary>
		/// Fixed length MaxPolygonVertices. m_VertexCount marks how many entries are used.
		/// </summary>
		public Vector2[] m_Vertices = new Vector2[Settings.MaxPolygonVertices];

		public braroToPolygonDef()
		{
			m_Type = ShapeType.PolygonShape;
			m_VertexCount = 0;
		}

		/// <summary>
		/// Corners go around the rectangle in order. Example: (0,1,2,0) gives
		/// (0,1),(2,1),(2,0),(0,0).
		/// </summary>
		public void SetAsBox(float top_x, float top_y, float bottom_x, float botom_y)
		{
			m_VertexCount = 4;
			m_Vertices[0] = new Vector2(top_x, top_y);
			m_Vertices[1] = new Vector2(bottom_x, top_y);
			m_Vertices[2] = new Vector2(bottom_x, botom_y);
			m_Vertices[3] = new Vector2(top_x, botom_y);
		}
	};

	public class braroToFixture
	{
		public ShapeType m_Type;
		protected ushort m_ProxyId;
		public braroToObject m_Object;
		public braroToShape m_Shape;
		public braroToFixture m_Next;
		public float m_Density;

		#region Function

		public braroToFixture()
		{
			m_ProxyId = PairManager.NullProxy;
		}

		/// <summary>
		/// _def must be the subclass matching its m_Type (braroToCircleDef or braroToPolygonDef), since
		/// it is cast with as.
		/// </summary>
		public void Create(BroadPhase broadPhase, braroToObject _object, Vector2 _pos, braroToFixtureDef _def)
		{
			m_Density = _def.m_Density;

			m_Object = _object;
			m_Next = null;
			m_Type = _def.m_Type;
			// Only circle and polygon types build a shape, and the box computation below needs
			// m_Shape set.
			switch (m_Type)
			{
				case ShapeType.CircleShape:
					braroToCircleShape shape1 = new braroToCircleShape();
					braroToCircleDef def1 = _def as braroToCircleDef;
					shape1.m_Pos = def1.m_LocalPos;
					shape1.m_Radius = def1.m_Radius;
					this.m_Shape = shape1;
					break;

				case ShapeType.PolygonShape:
					braroToPolygonShape shape2 = new braroToPolygonShape();
					braroToPolygonDef def2 = _def as braroToPolygonDef;
					shape2.Set(def2.m_Vertices, def2.m_VertexCount);
					this.m_Shape = shape2;
					break;
			}

			ceP2DAABB aabb = m_Shape.ComputeAABB(_pos);
			m_ProxyId = broadPhase.InRange(aabb) ? broadPhase.CreateProxy(aabb, this) : PairManager.NullProxy;
		}

		/// <summary>
		/// The proxy id is reset even when broadPhase is null, so a repeated call does not touch
		/// the broad phase again.
		/// </summary>
		public void Destroy(BroadPhase broadPhase)
		{
			if (m_ProxyId != PairManager.NullProxy)
			{
				if (broadPhase != null)
				{
					broadPhase.DestroyProxy(m_ProxyId);
				}
				m_ProxyId = PairManager.NullProxy;
			}

			if (m_Shape != null)
			{
				m_Shape.Dispose();
			}

			m_Shape = null;
		}

		/// <summary>
		/// Returns false for a fixture with no proxy or one whose new box is out of range. In the
		/// second case the proxy is not moved.
		/// </summary>
		internal bool Synchronize(BroadPhase broadPhase, Vector2 pos)
		{
			if (m_ProxyId == PairManager.NullProxy)
			{
				return false;
			}

			ceP2DAABB aabb = m_Shape.ComputeAABB(pos);
			if (broadPhase.InRange(aabb))
			{
				broadPhase.MoveProxy(m_ProxyId, aabb);
				return true;
			}
			else
			{
				return false;
			}
		}

		internal void RefilterProxy(BroadPhase broadPhase, Vector2 pos)
		{
			if (m_ProxyId == PairManager.NullProxy)
			{
				return;
			}

			// The proxy is destroyed and recreated so the broad phase re-evaluates it. If the new
			// box is out of range, the fixture ends with NullProxy.
			broadPhase.DestroyProxy(m_ProxyId);

			ceP2DAABB aabb = m_Shape.ComputeAABB(pos);
			m_ProxyId = broadPhase.InRange(aabb) ? broadPhase.CreateProxy(aabb, this) : PairManager.NullProxy;
		}

		public virtual void Dispose()
		{

		}

		public MassData ComputeMass()
		{
			return m_Shape.ComputeMass(m_Density);
		}

		#endregion
	};
}
