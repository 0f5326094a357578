// Stand-in for Unity's UnityEngine.Object: name, destroyed-object equality to null, Instantiate/Destroy.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public partial class Object
	{
		string m_Name;
		internal bool m_Destroyed;
		/// <summary>
		/// Reading the name of a destroyed object still returns the stored name here, while Unity
		/// throws a MissingReferenceException for it.
		/// </summary>
		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }
		internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); return o; }
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.m_Destroyed, bn = ReferenceEquals(b, null) || b.m_Destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, new KeyValuePair<Vector3, Quaternion>(position, rotation)); }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroy(target); }
		public static Object FindObjectOfType(Type type) { return Engine.FindObjectOfType(type); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(Engine.FindObjectsOfType(typeof(T)), o => (T)o); }
	}
}
