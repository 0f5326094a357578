// Stand-in for Unity's UnityEngine.GameObject: name, tag, active state, a Transform tree and components.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_Placeholder;	// blank stand-in for a scene/prefab object: GetComponent adds what is missing
		internal int m_PlaceholderDepth;
		internal bool m_Asset;			// a loaded prefab: not part of the scene
		internal bool m_DontDestroy;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			// Every new object gets a RectTransform here, unlike Unity, where a GameObject starts
			// with a plain Transform and only UI objects carry a RectTransform.
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (register) Engine.s_Roots.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || m_Destroyed) return false;
				var p = m_Transform.m_Parent;
				return p == null ? !m_Asset : p.gameObject.activeInHierarchy;
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Engine.HierarchyChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T), true); }

		internal Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			// Where nothing matches, a placeholder object gets the missing component added and
			// returned, while Unity's GetComponent gives null; an object that is not a placeholder
			// gives null as in Unity.
			return m_Placeholder ? Engine.AddToPlaceholder(this, type) : null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		internal Component[] GetComponents(Type type)
		{
			var l = new List<Component>();
			foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c);
			return l.ToArray();
		}

		internal Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return FindInChildren(type, includeInactive) ?? (m_Placeholder ? Engine.AddToPlaceholder(this, type) : null);
		}
		Component FindInChildren(Type type, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy)
				foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			foreach (var t in m_Transform.m_Children)
			{
				var r = t.gameObject.FindInChildren(type, includeInactive);
				if (r != null) return r;
			}
			return null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(typeof(T), includeInactive, c => l.Add((T)(object)c));
			return l.ToArray();
		}
		internal Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var l = new List<Component>();
			Collect(type, includeInactive, l.Add);
			return l.ToArray();
		}
		void Collect(Type type, bool includeInactive, Action<Component> add)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) add(c);
			foreach (var t in m_Transform.m_Children) t.gameObject.Collect(type, includeInactive, add);
		}
		internal Component GetComponentInParent(Type type)
		{
			for (var t = m_Transform; t != null; t = t.m_Parent)
				if (t.gameObject.activeInHierarchy)
					foreach (var c in t.gameObject.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public static GameObject Find(string name)
		{
			foreach (var r in Engine.s_Roots.ToArray())
			{
				if (!r.activeInHierarchy) continue;
				if (!name.Contains("/") && r.name == name) return r;
				var t = name.Contains("/") ? (name.StartsWith(r.name + "/") ? r.transform.Find(name.Substring(r.name.Length + 1)) : null) : Search(r.transform, name);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		static Transform Search(Transform t, string name)
		{
			foreach (var c in t.m_Children)
			{
				if (c.name == name && c.gameObject.activeInHierarchy) return c;
				var r = Search(c, name);
				if (r != null) return r;
			}
			return null;
		}
		/// <summary>
		/// A tag that was never defined gives an empty array here, whereas Unity throws a
		/// UnityException for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var r in Engine.s_Roots.ToArray()) r.CollectTag(tag, l);
			return l.ToArray();
		}
		void CollectTag(string t, List<GameObject> l)
		{
			if (!activeInHierarchy) return;
			if (tag == t) l.Add(this);
			foreach (var c in m_Transform.m_Children) c.gameObject.CollectTag(t, l);
		}
	}
}
