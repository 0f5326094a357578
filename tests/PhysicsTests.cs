/*
 * Checks obroBex physics as the battle uses it. The helpers build a 40x40 world, add one-circle
 * unit bodies and step the world in Update(0.1f, 10) frames, while ListenedWorld records each
 * contact the world's pair callbacks make and drop. The tests cover overlapping units being pushed
 * apart, a tower holding still, a push shared by weight, a contact leaving with its body, and
 * identical runs ending in bit-identical positions.
 */
using System.Collections.Generic;
using obroBex.Collision;
using obroBex.Dynamics;
using UnityEngine;
using Xunit;

// The obroBex world as Scene_Battle makes it (a 40x40 box, stepped by Update(0.1f, 10) each frame) and
// unit bodies as Battle_StageUnit.SetPhysicsObject makes them (one circle, SetMass(weight, tower)).
public class PhysicsTests
{
	// Records the contacts the world's own pair callbacks make and drop.
	class ListenedWorld : braroToWorld
	{
		/// <summary>
		/// Added gets every non-null object returned by base PairAdded, in order; Removed gets
		/// every non-null pairUserData passed to PairRemoved.
		/// </summary>
		public readonly List<Contact> Added = new List<Contact>();
		public readonly List<Contact> Removed = new List<Contact>();

		public ListenedWorld() : base(BattleBox()) { }

		public override object PairAdded(object proxyUserData1, object proxyUserData2)
		{
			// A null result means no contact was made, so nothing is recorded for it.
			object c = base.PairAdded(proxyUserData1, proxyUserData2);
			if (c != null) Added.Add((Contact)c);
			return c;
		}

		public override void PairRemoved(object proxyUserData1, object proxyUserData2, object pairUserData)
		{
			if (pairUserData != null) Removed.Add((Contact)pairUserData);
			// The contact is recorded before the base call, so the tests can compare it with
			// Assert.Same against the one in Added.
			base.PairRemoved(proxyUserData1, proxyUserData2, pairUserData);
		}
	}

	/// <summary>
	/// box is only assignable field by field here because ceP2DAABB is a struct; (-20,-20) to
	/// (20,20) gives the 40x40 box.
	/// </summary>
	static ceP2DAABB BattleBox()
	{
		ceP2DAABB box;
		box.m_LowerBound = new Vector2(-20.0f, -20.0f);
		box.m_UpperBound = new Vector2(20.0f, 20.0f);
		return box;
	}

	static braroToObject Unit(braroToWorld world, float x, float y, float radius, float weight, bool tower = false)
	{
		braroToCircleDef circleDef = new braroToCircleDef();
		circleDef.m_LocalPos.Set(0f, 0f);
		circleDef.m_Radius = radius;
		circleDef.m_Density = weight;
		braroToObject body = world.CreateObject(default(braroToObjectDefine));
		body.CreateFixture(circleDef);
		body.SetMass(weight, tower);
		// The first test finds the overlap's contact in Added right after this, before any Update
		// runs.
		body.SetTransform(new Vector2(x, y));
		return body;
	}

	static void Frames(braroToWorld world, int count)
	{
		for (int i = 0; i < count; i++) world.Update(0.1f, 10);
	}

	static float Distance(braroToObject a, braroToObject b)
	{
		// This is the distance between centres, so two radius-1 circles that just touch read 2.
		return (a.GetPosition() - b.GetPosition()).magnitude;
	}

	[Fact]
	public void OverlappingUnitsTouchArePushedApartAndLetGo()
	{
		ListenedWorld world = new ListenedWorld();
		braroToObject a = Unit(world, 0f, 0f, 1f, 1f);
		braroToObject b = Unit(world, 1f, 0f, 1f, 1f);

		// The circles at x 0 and 1 with radius 1 overlap by 1, so exactly one pair is made.
		Contact contact = Assert.Single(world.Added);
		Frames(world, 1);
		Assert.True((contact.m_Flags & Contact.CollisionFlags.Touch) != 0);

		Frames(world, 30);
		// After 31 frames the centres sit within 0.01 of 2, the sum of the radii, with the push
		// along x only and the y values summing to 0.
		Assert.InRange(Distance(a, b), 2f - 0.01f, 2f + 0.01f);
		Assert.Equal(0f, a.GetPosition().y + b.GetPosition().y, 3);
		Assert.True(a.GetPosition().x < 0f && b.GetPosition().x > 1f);

		// a unit walks away (OutPosChange): the contact goes, and nothing pulls it back
		b.SetTransform(new Vector2(6f, 0f));
		// Moving b to (6,0) leaves a gap of 6, more than 2, so the same contact is dropped at
		// once, without an Update.
		Assert.Same(contact, Assert.Single(world.Removed));
		Vector2 aPos = a.GetPosition();
		Frames(world, 3);
		Assert.Equal(aPos, a.GetPosition());
		Assert.Equal(new Vector2(6f, 0f), b.GetPosition());
	}

	[Fact]
	public void TowerStaysAndTheUnitIsPushedOff()
	{
		braroToWorld world = new braroToWorld(BattleBox());
		braroToObject tower = Unit(world, 0f, 0f, 1f, 5f, true);
		braroToObject unit = Unit(world, 0.5f, 0f, 1f, 1f);

		Frames(world, 40);
		Assert.Equal(Vector2.zero, tower.GetPosition());
		Assert.InRange(Distance(tower, unit), 2f - 0.01f, 2f + 0.01f);
	}

	[Fact]
	public void HeavierUnitMovesLess()
	{
		braroToWorld world = new braroToWorld(BattleBox());
		braroToObject light = Unit(world, 0f, 0f, 1f, 1f);
		braroToObject heavy = Unit(world, 1f, 0f, 1f, 4f);

		Frames(world, 40);
		float lightMoved = -light.GetPosition().x;
		float heavyMoved = heavy.GetPosition().x - 1f;
		// Centres 1 apart must reach 2, so the two moves add up to about 1; with weights 1 and 4
		// that is about 0.8 for light and 0.2 for heavy, a ratio of 4.
		Assert.InRange(lightMoved + heavyMoved, 0.99f, 1.01f);
		Assert.InRange(lightMoved / heavyMoved, 3.9f, 4.1f);
	}

	[Fact]
	public void UnitRemovedWhileTouchingTakesItsContactAlong()
	{
		ListenedWorld world = new ListenedWorld();
		braroToObject a = Unit(world, 0f, 0f, 1f, 1f);
		braroToObject b = Unit(world, 1.5f, 0f, 1f, 1f);
		Frames(world, 1);

		// Battle_StageUnit.DeletePhysics
		b.DestroyFixture(b.GetFixtureList());
		// The fixture goes before the body, as in DeletePhysics, and the one contact comes back
		// through PairRemoved.
		world.DestroyBody(b);
		Assert.Same(Assert.Single(world.Added), Assert.Single(world.Removed));

		Vector2 aPos = a.GetPosition();
		Frames(world, 3);
		Assert.Equal(aPos, a.GetPosition());
		// A new unit 1 from a overlaps it again, so a second contact is added.
		Unit(world, aPos.x + 1f, 0f, 1f, 1f);
		Assert.Equal(2, world.Added.Count);
	}

	[Fact]
	public void SameMovesGiveTheSamePositions()
	{
		Assert.Equal(Crowd(), Crowd());
	}

	// Units pressing into each other and onto a tower, moved every frame as the battle moves them.
	static string Crowd()
	{
		braroToWorld world = new braroToWorld(BattleBox());
		List<braroToObject> units = new List<braroToObject>();
		// Index 0 is a tower of radius 1.2 and weight 10. Units 1 to 6 have radius 0.6 and weights
		// 1 to 6, with x from -3 to 0.5 in steps of 0.7 and y cycling through 0, 0.4 and 0.8.
		units.Add(Unit(world, 0f, 0f, 1.2f, 10f, true));
		for (int i = 0; i < 6; i++)
		{
			units.Add(Unit(world, -3f + i * 0.7f, (i % 3) * 0.4f, 0.6f, 1f + i));
		}
		for (int frame = 0; frame < 20; frame++)
		{
			// The loop starts at 1, so the tower is never moved.
			for (int i = 1; i < units.Count; i++)
			{
				Vector2 p = units[i].GetPosition();
				// Each unit moves 0.15 toward the origin before each Update; one at the origin
				// normalizes to zero and stays put.
				units[i].SetTransform(p + (Vector2.zero - p).normalized * 0.15f);
			}
			world.Update(0.1f, 10);
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (braroToObject u in units)
		{
			Vector2 p = u.GetPosition();
			// The raw float bits make the comparison exact, since printed floats would round.
			sb.Append(System.BitConverter.SingleToInt32Bits(p.x)).Append(',').Append(System.BitConverter.SingleToInt32Bits(p.y)).Append(' ');
		}
		return sb.ToString();
	}
}
