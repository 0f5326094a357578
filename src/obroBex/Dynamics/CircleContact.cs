/*
 * Narrow-phase contact for a pair of circle fixtures. The constructor binds the base class's
 * collide delegate to a routine that casts both shapes to circles and lets the collision module
 * fill this contact's manifold. Create and Destroy are the factory pair that Contact registers for
 * the circle–circle type pair.
 */
using UnityEngine;
using obroBex.Collision;

namespace obroBex.Dynamics
{
	public class CircleContact : Contact
	{
		public CircleContact(braroToFixture _fixtureA, braroToFixture _fixtureB) : base(_fixtureA, _fixtureB)
		{
			CollideShapeFunction = new CollideShapeDelegate(CollideCircles);
		}

		private static void CollideCircles(ref Manifold manifold, braroToShape _shapeA, Vector2 _posA, braroToShape _shapeB, Vector2 _posB)
		{
			// `as` yields null for a shape that is not a circle. The registry pairs this class
			// only with two circle fixtures.
			braroToCircleShape circleA = _shapeA as braroToCircleShape;
			braroToCircleShape circleB = _shapeB as braroToCircleShape;
			Collision.Collision.CollideCircles(ref manifold, circleA, _posA, circleB, _posB);
		}

		public static Contact Create(braroToFixture _fixtureA, braroToFixture _fixtureB)
		{
			return new CircleContact(_fixtureA, _fixtureB);
		}

		public static void Destroy(ref Contact _contact)
		{
			_contact = null;
		}
	};
}
