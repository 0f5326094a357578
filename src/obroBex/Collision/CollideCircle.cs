/*
 * Narrow-phase tests for two circles and for a polygon against a circle, filling a Manifold.
 * Positions are only offset, never rotated, so the points are the shapes' own local offsets. A
 * point count of zero means no contact.
 */
using UnityEngine;

namespace obroBex.Collision
{
	/// <summary>
	/// 形状同士の衝突判定（回転なし、座標は平行移動のみ）
	/// </summary>
	public static class Collision
	{
		/// <summary>
		/// 円と円。重なっていれば1点、離れていれば0点
		/// </summary>
		public static void CollideCircles(ref Manifold manifold, braroToCircleShape circleA, Vector2 _posA, braroToCircleShape circleB, Vector2 _posB)
		{
			// The count is cleared first, so every early return leaves the manifold empty.
			manifold.m_PointCount = 0;

			Vector2 d = (_posB + circleB.m_Pos) - (_posA + circleA.m_Pos);
			float radius = circleA.m_Radius + circleB.m_Radius;
			// Squares are compared, so no root is needed, and touching counts as contact. For
			// radii 1 and 2 at distance 3, 9 > 9 is false, so there is one point.
			if (d.sqrMagnitude > radius * radius)
			{
				return;
			}

			manifold.m_Type = ManifoldType.Circles;
			// No normal is stored for circles; the manifold keeps both local centres instead.
			manifold.m_LocalPoint = circleA.m_Pos;
			manifold.m_LocalPlaneNormal = Vector2.zero;
			manifold.m_PointCount = 1;
			manifold.m_Points[0].m_LocalPoint = circleB.m_Pos;
			manifold.m_Points[0].m_Key = 0;
		}

		/// <summary>
		/// ポリゴン(A)と円(B)。面の法線で分離を測り、円の中心を接触点にする
		/// </summary>
		public static void CollidePolygonAndCircle(ref Manifold manifold, braroToPolygonShape polygon, Vector2 _posA, braroToCircleShape circle, Vector2 _posB)
		{
			manifold.m_PointCount = 0;

			// 円の中心（ポリゴンのローカル座標）
			Vector2 c = _posB + circle.m_Pos - _posA;
			float radius = polygon.m_Radius + circle.m_Radius;
			int count = polygon._vertexCount;
			Vector2[] vertices = polygon._vertices;
			Vector2[] normals = polygon._normals;

			// 分離が最大の面を探す
			int normalIndex = 0;
			float separation = float.MinValue;
			for (int i = 0; i < count; i++)
			{
				float s = Vector2.Dot(normals[i], c - vertices[i]);
				// One face that keeps the centre farther away than the combined radius is enough
				// to prove separation.
				if (s > radius)
				{
					return;
				}
				if (s > separation)
				{
					separation = s;
					normalIndex = i;
				}
			}

			Vector2 v1 = vertices[normalIndex];
			// After the last vertex the edge wraps back to vertex 0.
			Vector2 v2 = vertices[normalIndex + 1 < count ? normalIndex + 1 : 0];

			manifold.m_Type = ManifoldType.Face;
			manifold.m_Points[0].m_LocalPoint = circle.m_Pos;
			manifold.m_Points[0].m_Key = 0;

			// 中心がポリゴンの中なら面で押し出す
			if (separation < Mathf.Epsilon)
			{
				manifold.m_LocalPlaneNormal = normals[normalIndex];
				manifold.m_LocalPoint = 0.5f * (v1 + v2);
				manifold.m_PointCount = 1;
				return;
			}

			// 面の端より外なら頂点で判定
			if (Vector2.Dot(c - v1, v2 - v1) <= 0.0f)
			{
				if ((c - v1).sqrMagnitude > radius * radius)
				{
					return;
				}
				manifold.m_LocalPlaneNormal = (c - v1).normalized;
				manifold.m_LocalPoint = v1;
			}
			else if (Vector2.Dot(c - v2, v1 - v2) <= 0.0f)
			{
				if ((c - v2).sqrMagnitude > radius * radius)
				{
					return;
				}
				manifold.m_LocalPlaneNormal = (c - v2).normalized;
				manifold.m_LocalPoint = v2;
			}
			else
			{
				// Inside the face region, the distance to the face line decides. Measuring it from
				// the face centre gives the same result as from any point on the face.
				Vector2 faceCenter = 0.5f * (v1 + v2);
				if (Vector2.Dot(c - faceCenter, normals[normalIndex]) > radius)
				{
					return;
				}
				manifold.m_LocalPlaneNormal = normals[normalIndex];
				manifold.m_LocalPoint = faceCenter;
			}
			manifold.m_PointCount = 1;
		}
	}
}
