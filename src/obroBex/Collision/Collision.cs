/*
 * Holds the shared data types for 2D contacts. A `Manifold` stores contact data as offsets
 * relative to each body, with the meaning of its fields chosen by `ManifoldType`.
 * `WorldManifold.Initialize` turns a manifold plus the two body positions and radii into one world
 * normal and midpoint contact points. Positions are only added to the offsets; no rotation is
 * applied. `ceP2DAABB` is an axis-aligned box that can be merged, and `PairCallback` is the hook
 * for creating and releasing per-pair user data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using obroBex.Common;

namespace obroBex.Collision
{
    public enum ManifoldType
    {
        Circles,
        Face,
        Edge,
    };

    public abstract class PairCallback
    {
        // This should return the new pair user data. It is ok if the
        // user data is null.
        public abstract object PairAdded(object proxyUserData1, object proxyUserData2);

        // This should free the pair's user data. In extreme circumstances, it is possible
        // this will be called with null pairUserData because the pair never existed.
        public abstract void PairRemoved(
            object proxyUserData1,
            object proxyUserData2,
            object pairUserData
            );
    }

    public class ManifoldPoint
    {
        //コンタクトポイント
        public Vector2 m_LocalPoint;
        //  usage depends on manifold type
        public uint m_Key;

        /// <summary>
        /// Returns a new instance with the same fields, so the two points can be changed
        /// independently.
        /// </summary>
        public ManifoldPoint Clone()
        {
            ManifoldPoint c = new ManifoldPoint();
            c.m_LocalPoint = this.m_LocalPoint;
            c.m_Key = this.m_Key;
            return c;
        }
    }

    //マニピュレーション
    public class Manifold
    {
        public Manifold()
        {
            // Fills every slot up front, so `m_Points` entries are never null even when
            // `m_PointCount` is smaller.
            for (int i = 0; i < Settings.MaxManifoldPoints; i++)
            {
                m_Points[i] = new ManifoldPoint();
            }
        }

        //  not use for type abstract edge
        public Vector2 m_LocalPlaneNormal;
        //  usage depends on manifold type
        public Vector2 m_LocalPoint;
        //  ビヘイビアが違う
        public ManifoldType m_Type;
        //  the number of manifold points(コンタクトポイント数)
        public int m_PointCount;
        public ManifoldPoint[] m_Points = new ManifoldPoint[Settings.MaxManifoldPoints];

        public Manifold Clone()
        {
            Manifold c = new Manifold();
            c.m_LocalPlaneNormal = this.m_LocalPlaneNormal;
            c.m_LocalPoint = this.m_LocalPoint;
            c.m_Type = this.m_Type;
            c.m_PointCount = this.m_PointCount;
            // Copies all `MaxManifoldPoints` slots, not only the first `m_PointCount`, so unused
            // slots keep their values in the clone.
            int count = m_Points.Length;
            ManifoldPoint[] test = new ManifoldPoint[count];
            for (int i = 0; i < count; ++i)
            {
                test[i] = m_Points[i].Clone();
            }
            c.m_Points = test;
            return c;
        }
    }

    public struct ceP2DAABB
    {
        public Vector2 m_LowerBound;
        public Vector2 m_UpperBound;

        /// <summary>
        /// Overwrites this box with the union of the two arguments. For example, (0,0)-(1,1) and
        /// (-1,2)-(3,3) give (-1,0)-(3,3). Because this is a struct, it must be called on a
        /// variable, not on a copy returned from a property.
        /// </summary>
        public void Combine(ceP2DAABB aabb1, ceP2DAABB aabb2)
        {
            m_LowerBound = Vector2.Min(aabb1.m_LowerBound, aabb2.m_LowerBound);
            m_UpperBound = Vector2.Max(aabb1.m_UpperBound, aabb2.m_UpperBound);
        }
    }

    public class WorldManifold {

        public WorldManifold Clone() {
            WorldManifold c = new WorldManifold();
            c.m_Normal = this.m_Normal;
            // Copies the Vector2 values into the clone's own array, so the two arrays are
            // separate.
            this.m_Points.CopyTo(c.m_Points, 0);
            return c;
        }

        public WorldManifold ()
		{
		}

        public void Initialize(
            Manifold manifold,
            Vector2 _posA,
            float radiusA,
            Vector2 _posB,
            float radiusB
            ) {

            // With no points the method returns early, and `m_Normal` and `m_Points` keep whatever
            // an earlier call left.
            if (manifold.m_PointCount == 0)
            {
                return;
            }

            ManifoldType type = manifold.m_Type;
            switch (type)
            {
                case ManifoldType.Circles:
                    {
                        Vector2 pointA = _posA + manifold.m_LocalPoint;
                        Vector2 pointB = _posB + manifold.m_Points[0].m_LocalPoint;
                        Vector2 normal = new Vector2(1.0f, 0.0f);
                        // If the two centres coincide, the normal stays (1,0), which avoids
                        // normalizing a zero vector.
                        if ((pointA - pointB).sqrMagnitude > Mathf.Epsilon* Mathf.Epsilon)
                        {
                            normal = pointB - pointA;
                            normal.Normalize();
                        }
                        this.m_Normal = normal;
                        Vector2 cA = pointA + radiusA * normal;
                        Vector2 cB = pointB - radiusB * normal;
                        // Takes the midpoint between the two surface points. For example, with A
                        // at (0,0), B at (3,0) and both radii 1, the normal is (1,0), cA is (1,0),
                        // cB is (2,0) and the contact is (1.5,0).
                        this.m_Points[0] = 0.5f * (cA + cB);
                    }
                    break;

                case ManifoldType.Face:
                    {
                        Vector2 normal = manifold.m_LocalPlaneNormal;
                        Vector2 planePoint = _posA + manifold.m_LocalPoint;
                        this.m_Normal = normal;// 法線計算してない
                        for (int i = 0; i < manifold.m_PointCount; i++)
                        {
                            Vector2 clipPoint = _posB + manifold.m_Points[i].m_LocalPoint;
                            // Projects the clip point onto A's plane and then moves it out by
                            // radiusA. For example, with normal (0,1), the plane through (0,0), a
                            // clip point at (0,-0.2) and zero radii, cA is (0,0), cB is (0,-0.2)
                            // and the stored point is (0,-0.1).
                            Vector2 cA = clipPoint + (radiusA - Vector2.Dot(clipPoint - planePoint, normal)) * normal;
                            Vector2 cB = clipPoint - radiusB * normal;
                            this.m_Points[i] = 0.5f * (cA + cB);
                        }
                    }
                    // Edge manifolds have no case here, so they leave the earlier normal and
                    // points in place.
                    break;
            }
        }

        public Vector2 m_Normal;
        public Vector2[] m_Points = new Vector2[Settings.MaxManifoldPoints];   // points of contact
    }
}
