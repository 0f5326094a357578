/*
 * Narrow-phase contact between a polygon and a circle. The constructor binds the base collide
 * delegate to a routine that reads shape A as the polygon and shape B as the circle before calling
 * the collision module. Contact.Create swaps the fixtures of a circle-then-polygon pair, so
 * contacts it builds keep this order.
 */
using UnityEngine;
using obroBex.Collision;

namespace obroBex.Dynamics
{
	public class PolyAndCircleContact : Contact
	{
		public PolyAndCircleContact(braroToFixture _fixtureA, braroToFixture _fixtureB) : base(_fixtureA, _fixtureB)
		{
			CollideShapeFunction = new CollideShapeDelegate(CollidePolygonCircle);
		}

		private static void CollidePolygonCircle(ref Manifold manifold, braroToShape _shapeA, Vector2 _posA, braroToShape _shapeB, Vector2 _posB)
		{
			braroToPolygonShape polygon = _shapeA as braroToPolygonShape;
			braroToCircleShape circle = _shapeB as braroToCircleShape;
			Collision.Collision.CollidePolygonAndCircle(ref manifold, polygon, _posA, circle, _posB);
		}

		public static Contact Create(braroToFixture _fixtureA, braroToFixture _fixtureB)
		{
			return new PolyAndCircleContact(_fixtureA, _fixtureB);
		}

		/// <summary>
		/// Only nulls the caller's reference, which is all that Contact.Destroy needs from it.
		/// </summary>
		public static void Destroy(ref Contact _contact)
		{
			_contact = null;
		}
	};
}
