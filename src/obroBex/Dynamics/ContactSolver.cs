/*
 * Builds one constraint per contact, caching the two bodies, the contact normal, the summed
 * radius, the manifold's local points and a per-point equalized mass. SolvePositionConstraints
 * then recomputes separations from the current body positions. It pushes each penetrating pair
 * apart along the normal, splitting the correction by mass. It reports whether the deepest
 * penetration is within tolerance.
 */
using System;
using UnityEngine;
using obroBex.Collision;
using obroBex.Common;

namespace obroBex.Dynamics
{

	public class ContactConstraintPoint
	{
		public Vector2 m_LocalPoint;
		public float m_EqualizedMass;
	};

	public class ContactConstraint
	{
		public Vector2 m_LocalPlaneNormal;
		public Vector2 m_LocalPoint;
		public Vector2 m_Normal;
		public braroToObject m_ObjectA;
		public braroToObject m_ObjectB;
		public ManifoldType m_Type;
		public float m_Radius;
		public int m_PointCount;
		/// <summary>
		/// Fixed capacity of MaxManifoldPoints. m_PointCount says how many entries are valid.
		/// </summary>
		public ContactConstraintPoint[] m_Points = new ContactConstraintPoint[Settings.MaxManifoldPoints];
		public Manifold m_Manifold;

		/// <summary>
		/// The points are preallocated so that setup and the solver write into existing objects.
		/// </summary>
		public ContactConstraint()
		{
			for (var i = 0; i < Settings.MaxManifoldPoints; i++)
				m_Points[i] = new ContactConstraintPoint();
		}
	};

	public class ContactSolver : IDisposable
	{
		public TimeStep m_Step;
		public ContactConstraint[] m_Constraints;
		public int m_ConstraintCount;

		/// <summary>
		/// _contacts must hold at least _contactCount entries. Contact i becomes constraint i.
		/// </summary>
		public ContactSolver(TimeStep _step, Contact[] _contacts, int _contactCount)
		{
			m_Step = _step;
			m_ConstraintCount = _contactCount;
			m_Constraints = new ContactConstraint[m_ConstraintCount];

			for (int i = 0; i < m_ConstraintCount; i++)
			{
				m_Constraints[i] = new ContactConstraint();
			}

			for (int i = 0; i < m_ConstraintCount; i++)
			{
				Contact contact = _contacts[i];
				braroToFixture fixtureA = contact.m_FixtureA;
				braroToFixture fixtureB = contact.m_FixtureB;
				braroToShape shapeA = fixtureA.m_Shape;
				braroToShape shapeB = fixtureB.m_Shape;
				float radiusA = shapeA.m_Radius;
				float radiusB = shapeB.m_Radius;
				braroToObject objectA = fixtureA.m_Object;
				braroToObject objectB = fixtureB.m_Object;
				Manifold manifold = contact.m_Manifold;
				WorldManifold worldManifold = new WorldManifold();
				worldManifold.Initialize(manifold, objectA.m_Pos, radiusA, objectB.m_Pos, radiusB);
				ContactConstraint cc = m_Constraints[i];
				cc.m_ObjectA = objectA;
				cc.m_ObjectB = objectB;
				cc.m_Manifold = manifold;
				cc.m_Normal = worldManifold.m_Normal;
				cc.m_PointCount = manifold.m_PointCount;
				cc.m_LocalPlaneNormal = manifold.m_LocalPlaneNormal;
				cc.m_LocalPoint = manifold.m_LocalPoint;
				// Summed radius, subtracted from measured distances when separations are computed.
				cc.m_Radius = radiusA + radiusB;
				cc.m_Type = manifold.m_Type;

				ContactSolverSetup(manifold, worldManifold, cc);
			}
		}

		internal void ContactSolverSetup(Manifold manifold, WorldManifold worldManifold, ContactConstraint cc)
		{
			braroToObject bodyA = cc.m_ObjectA;
			braroToObject bodyB = cc.m_ObjectB;
			ContactConstraintPoint[] cpoints = cc.m_Points;

			for(int j = 0; j < cc.m_PointCount; j++)
			{
				ManifoldPoint point = manifold.m_Points[j];
				ContactConstraintPoint cp = cpoints[j];

				cp.m_LocalPoint = point.m_LocalPoint;

				// m_InvMass is 1 for positive mass and 0 otherwise, so each product is the mass of
				// a dynamic body and 0 for a static one. Example: mass 2 against a static body
				// gives 2, so the equalized mass is 0.5.
				float mass = bodyA.m_Mass*bodyA.m_InvMass + bodyB.m_Mass*bodyB.m_InvMass;
				cp.m_EqualizedMass = 1.0f / mass;
			}
		}

		public void Dispose()
		{
			m_Constraints = null;
		}

		/// <summary>
		/// One instance is shared by every solver. Each Initialize call overwrites it, so its
		/// values hold only for the constraint just initialized.
		/// </summary>
		static PositionSolverManifold s_PositionSolverManifold = new PositionSolverManifold();

		public bool SolvePositionConstraints(float baumgarte)
		{
			float minSeparation = 0.0f;

			for(int i = 0; i < m_ConstraintCount; i++)
			{
				ContactConstraint pc = m_Constraints[i];
				braroToObject bodyA = pc.m_ObjectA;
				braroToObject bodyB = pc.m_ObjectB;
				float massA = bodyA.m_Mass * bodyA.m_InvMass;
				float massB = bodyB.m_Mass * bodyB.m_InvMass;
				s_PositionSolverManifold.Initialize(pc);
				Vector2 normal = s_PositionSolverManifold.m_Normal;

				// Separations come from positions before this loop. Corrections for several points
				// of one constraint therefore add up without re-measuring.
				for (int j = 0; j < pc.m_PointCount; j++)
				{
					float separation = s_PositionSolverManifold.m_Separations[j];
					minSeparation = Mathf.Min(minSeparation, separation);

					// Only penetration deeper than LinearSlop yields a nonzero C, and it is capped
					// at MaxLinearCorrection. Any separation at or above -LinearSlop gives 0.
					float C = baumgarte * Mathf.Clamp(separation + Settings.LinearSlop, -Settings.MaxLinearCorrection, 0.0f);

					// C is at most 0, so temp points along the normal. A moves back by mA/(mA+mB)
					// of |C| and B moves forward by the rest. Example: with masses 1 and 1 each
					// body moves |C|/2; with A mass 2 and B static, A moves all of |C|.
					Vector2 temp = -pc.m_Points[j].m_EqualizedMass * C * normal;
					bodyA.m_Pos = bodyA.m_Pos - (massA * temp);
					bodyB.m_Pos = bodyB.m_Pos + (massB * temp);
				}
			}

			// minSeparation starts at 0, so no constraints, or no penetration, returns true.
			return minSeparation >= -1.5f * Settings.LinearSlop;
		}

		internal class PositionSolverManifold
		{
			internal Vector2 m_Normal;
			internal Vector2[] m_Points = new Vector2[Settings.MaxManifoldPoints];
			internal float[] m_Separations = new float[Settings.MaxManifoldPoints];

			internal void Initialize(ContactConstraint cc)
			{
				switch (cc.m_Type)
				{
					case ManifoldType.Circles:
						{
							Vector2 pointA = cc.m_ObjectA.GetWorldPosition(cc.m_LocalPoint);
							Vector2 pointB = cc.m_ObjectB.GetWorldPosition(cc.m_Points[0].m_LocalPoint);

							// Coincident points give no direction, so a fixed +x normal is used.
							if ((pointA - pointB).sqrMagnitude > Mathf.Epsilon*Mathf.Epsilon)
							{
								m_Normal = pointB - pointA;
								m_Normal.Normalize();
							}
							else
							{
								m_Normal = new Vector2(1.0f, 0.0f);
							}

							m_Points[0] = 0.5f * (pointA + pointB);
							// Example: centers (0,0) and (1.5,0) with radii summing to 2 give
							// distance 1.5 and separation -0.5.
							m_Separations[0] = Vector2.Dot(pointB - pointA, m_Normal) - cc.m_Radius;
						}
						break;

					case ManifoldType.Face:
						{
							// Bodies are only translated by GetWorldPosition, so the local plane
							// normal is used as the world normal.
							m_Normal = cc.m_LocalPlaneNormal;

							Vector2 planePoint = cc.m_ObjectA.GetWorldPosition(cc.m_LocalPoint);

							for (int i = 0; i < cc.m_PointCount; i++)
							{
								Vector2 clipPoint = cc.m_ObjectB.GetWorldPosition(cc.m_Points[i].m_LocalPoint);
								m_Separations[i] = Vector2.Dot(clipPoint - planePoint, m_Normal) - cc.m_Radius;
								m_Points[i] = clipPoint;
							}
						}
						break;
				}
			}
		}
	}
}
