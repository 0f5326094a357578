// Stand-in for Unity's UnityEngine.Transform and RectTransform: the parent/child tree with local and world placement.
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }
		internal void CopyFrom(Transform t)
		{
			m_LocalPosition = t.m_LocalPosition; m_LocalRotation = t.m_LocalRotation; m_LocalScale = t.m_LocalScale;
			if (this is RectTransform r && t is RectTransform s) { r.sizeDelta = s.sizeDelta; r.anchorMin = s.anchorMin; r.anchorMax = s.anchorMax; r.pivot = s.pivot; }
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			var v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
		public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		internal Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// Outside a placeholder, an index past the end throws ArgumentOutOfRangeException from the
		/// list, where Unity throws its own child-out-of-bounds error.
		/// </summary>
		public Transform GetChild(int index)
		{
			while (gameObject.m_Placeholder && index >= m_Children.Count)	// a blank scene object has the children asked for
				Engine.NewChildPlaceholder(this, "child" + m_Children.Count, gameObject.m_PlaceholderDepth + 1);
			return m_Children[index];
		}
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			for (var t = p; t != null; t = t.m_Parent) if (t == this) return;
			var go = gameObject;
			bool was = go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (m_Parent != null) m_Parent.m_Children.Remove(this); else Engine.s_Roots.Remove(go);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this); else if (!go.m_Destroyed) Engine.s_Roots.Add(go);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.HierarchyChanged(go, was);
		}
		public void SetSiblingIndex(int index)
		{
			// A root object is left where it is here, whereas in Unity this reorders the roots of
			// the scene.
			var s = m_Parent != null ? m_Parent.m_Children : null;
			if (s == null) return;
			s.Remove(this);
			s.Insert(Mathf.Clamp(index, 0, s.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		// Finds a child by name, or a descendant by a path "a/b/c" (made blank under a placeholder).
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				if (part == "..") next = t.m_Parent;
				else foreach (var c in t.m_Children) if (c.name == part) { next = c; break; }
				// A blank scene object has the child asked for, unless it is named as a script the game places
				// itself (a popup) and looks for to know (EngineLoop.RegisterPlacedScripts).
				if (next == null && part != ".." && t.gameObject.m_Placeholder && !Engine.IsPlacedName(part))
					next = Engine.NewChildPlaceholder(t, part, t.gameObject.m_PlaceholderDepth + 1).transform;
				if (next == null) return null;
				t = next;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		Vector2 m_SizeDelta = new Vector2(100, 100);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		// The anchor reference point in the parent's local space.
		Vector2 AnchorRef
		{
			get
			{
				var p = m_Parent as RectTransform;
				if (p == null) return Vector2.zero;
				var pr = p.rect;
				var a = new Vector2(anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y);
				return pr.position + Vector2.Scale(pr.size, a);
			}
		}
		public Rect rect
		{
			get
			{
				var p = m_Parent as RectTransform;
				var ps = p == null ? Vector2.zero : p.rect.size;
				var size = m_SizeDelta + Vector2.Scale(ps, anchorMax - anchorMin);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorRef; }
			set { var a = AnchorRef; localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
		}
	}
}
