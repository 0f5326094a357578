/*
 * Defines the collision shapes behind a common abstract base. The base offers bounding-box, mass
 * and vertex queries plus a radius. A circle is a centre offset `m_Pos` with a radius. A polygon
 * keeps up to `MaxPolygonVertices` local vertices, one unit normal per edge and a centroid, and
 * all three are rebuilt together by `Set`. Positions passed in are added as plain translations
 * with no rotation. The polygon's mass and centroid come from a triangle fan around the origin,
 * weighted by signed area.
 */
using UnityEngine;
using obroBex.Common;

namespace obroBex.Collision {
	public abstract class braroToShape : System.IDisposable
    {
        protected braroToShape() { }

        public abstract ceP2DAABB ComputeAABB(Vector2 _pos);

        public abstract MassData ComputeMass(float density);

        //点がShapeだったときの点を返す。ポリゴンのときだと？
        public abstract Vector2 GetVertex(int index);

        protected ShapeType m_Type = ShapeType.UnknownShape;

        /// <summary>
        /// For a circle this is the circle's radius. A polygon sets it to `Settings.PolygonRadius`
        /// in its constructor, and `ComputeAABB` uses it to grow the polygon's box.
        /// </summary>
        internal float m_Radius;

        public virtual void Dispose() { }
    }

    public class braroToCircleShape : braroToShape
	{
        public braroToCircleShape()
        {
            m_Type = ShapeType.CircleShape;
        }

        public override ceP2DAABB ComputeAABB(Vector2 _pos)
        {
            ceP2DAABB aabb = new ceP2DAABB();
            // Produces a square of side 2r around the world centre. For example, `_pos` (1,1),
            // `m_Pos` (0,0) and r 0.5 give the box (0.5,0.5)-(1.5,1.5).
            Vector2 p = _pos + m_Pos;
            aabb.m_LowerBound = new Vector2(p.x - m_Radius, p.y - m_Radius);
            aabb.m_UpperBound = new Vector2(p.x + m_Radius, p.y + m_Radius);
            return aabb;
        }

        public override MassData ComputeMass(float _density)
        {
            MassData massData;

            massData.m_Mass = (1.0f / (_density * Mathf.PI*m_Radius*m_Radius));
            //その図形の重心
            massData.m_Center = m_Pos;

			return massData;
		}

        public override Vector2 GetVertex(int _index)
        {
            // A circle has a single vertex, its centre, so `_index` is ignored.
            return  m_Pos;
        }

        internal Vector2 m_Pos;
    }

    public class braroToPolygonShape : braroToShape {

        public braroToPolygonShape()
        {
            m_Type = ShapeType.PolygonShape;

            m_Radius = Settings.PolygonRadius;
        }

        public int VertexCount { get { return _vertexCount; } }
        public Vector2[] Vertices { get { return _vertices; } }
        /// <summary>
        /// `count` must be no larger than `MaxPolygonVertices` or the length of `vertices`. Only
        /// the first `count` entries are copied, and `_normals` and `_centroid` are rebuilt to
        /// match.
        /// </summary>
        public void Set(Vector2[] vertices,int count)
        {
            _vertexCount = count;

            for (int i = 0; i < _vertexCount; i++)
            {
                _vertices[i] = vertices[i];
            }


            for (int i = 0; i < _vertexCount; i++)
            {
                int i1 = i;
                int i2 = i + 1 < count ? i + 1 : 0;
                Vector2 edge = _vertices[i2] - _vertices[i1];

                // Rotates each edge a quarter turn clockwise, which points outward for
                // counter-clockwise vertices. For example, in the square (0,0),(1,0),(1,1),(0,1),
                // edge 0 is (1,0) and its normal is (0,-1).
                _normals[i] = new Vector2(edge.y, -edge.x);
                _normals[i].Normalize();
            }

            _centroid = ComputeCentroid(_vertices, _vertexCount);
        }

        public override ceP2DAABB ComputeAABB(Vector2 _pos)
        {
            ceP2DAABB aabb = new ceP2DAABB();

            // Starts from vertex 0 even when `_vertexCount` is 0, so an unset polygon yields a box
            // around `_pos` grown only by the radius.
            Vector2 lower = _pos + _vertices[0];
            Vector2 upper = lower;

            for (int i = 1; i < _vertexCount; ++i)
            {
                Vector2 v = _pos + _vertices[i];
                lower = Vector2.Min(lower,v);
                upper = Vector2.Max(upper,v);
            }

            // Grows the vertex bounds by the polygon radius on every side.
            Vector2 r =  new Vector2(m_Radius, m_Radius);
            aabb.m_LowerBound = lower - r;
            aabb.m_UpperBound = upper + r;

            return aabb;
        }

        public override MassData ComputeMass(float denstity)
        {
            MassData massdata;

            Vector2 center = Vector2.zero;
            float area = 0.0f;

            // pRef is the reference point for forming triangles.
            // It's location doesn't change the result (except for rounding error).
            Vector2 pRef = Vector2.zero;

            for (int i = 0; i < _vertexCount; i++)
            {
                Vector2 p1 = _vertices[i];
                Vector2 p2 = (i + 1 < _vertexCount) ? _vertices[i + 1] : _vertices[0];

                Vector2 e1 = p1 - pRef;
                Vector2 e2 = p2 - pRef;

                // Twice the signed area of the triangle (origin, p1, p2). It is positive when the
                // vertices run counter-clockwise, so mass and area come out positive only for that
                // winding.
                float D = Vector2Extension.Cross(e1, e2);

                float triangleArea = 0.5f * D;
                area += triangleArea;

                // Area weighted centroid
                center += triangleArea * (1.0f / 3.0f) * (pRef + p1 + p2);
            }

            // Total mass
            massdata.m_Mass = denstity * area;

            // Center of mass
            center *= 1.0f / area;
            // For the counter-clockwise unit square, the triangles give areas 0, 0.5, 0.5 and 0,
            // so the area is 1, the mass equals the density and the centre is (0.5,0.5). The
            // division needs a polygon with nonzero area.
            massdata.m_Center = center;
            return massdata;
        }

        public override Vector2 GetVertex(int index) {
            return _vertices[index];
        }

        /// <summary>
        /// Uses the same area-weighted fan as `ComputeMass` without the density. `Set` calls it on
        /// the stored vertices.
        /// </summary>
        public static Vector2 ComputeCentroid(Vector2[] vs,int count)
        {
            Vector2 center = Vector2.zero;
            float area = 0.0f;

            // pRef is the reference point for forming triangles.
            // It's location doesn't change the result (except for rounding error).
            Vector2 pRef = Vector2.zero;

            for (int i = 0; i < count; i++) {
                // Triangle vertices.
                Vector2 p1 = vs[i];
                Vector2 p2 = (i + 1 < count) ? vs[i+1] : vs[0];

                Vector2 e1 = p1 - pRef;
                Vector2 e2 = p2 - pRef;

                float D = Vector2Extension.Cross(e1, e2);

                float triangleArea = 0.5f * D;
                area += triangleArea;

                // Area weighted centroid
                center += triangleArea * (1.0f / 3.0f) * (pRef + p1 + p2);
            }

            center *= 1.0f / area;
            return center;
        }

        internal Vector2[] _vertices = new Vector2[Settings.MaxPolygonVertices];
        /// <summary>
        /// Entry i is the unit normal of the edge from vertex i to vertex i+1, wrapping back to
        /// vertex 0.
        /// </summary>
        internal Vector2[] _normals = new Vector2[Settings.MaxPolygonVertices];
		
        internal Vector2 _centroid;
        internal int _vertexCount;
    }
}
