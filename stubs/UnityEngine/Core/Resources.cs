// Stand-in for Unity's UnityEngine.Resources and TextAsset: prefabs are blank placeholders, other assets blank
// new objects, text assets are read from <repo>/Resources/<path>.txt|.json|.bytes where the game ships them.
using System;
using System.IO;
using System.Text;
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public override string ToString() { return text; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	public static class Resources
	{
		static string s_Root;
		static string Root
		{
			get
			{
				if (s_Root != null) return s_Root;
				var env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
				if (!string.IsNullOrEmpty(env)) return s_Root = env;
				for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "src")))
						return s_Root = Path.Combine(d.FullName, "Resources");
				return s_Root = "";
			}
		}

		static TextAsset LoadText(string path)
		{
			if (Root.Length == 0) return null;
			foreach (var ext in new[] { ".txt", ".json", ".bytes" })
			{
				var f = Path.Combine(Root, path + ext);
				if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		public static Object Load(string path) { return (Object)LoadText(path) ?? Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var o = Load<T>(path);
			return o == null ? new T[0] : new[] { o };
		}
		static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset)) return LoadText(path);
			if (type == typeof(GameObject)) return Engine.NewPrefab(Path.GetFileName(path));
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			var o = (Object)Activator.CreateInstance(type);
			o.name = Path.GetFileName(path);
			return o;
		}
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			var r = new ResourceRequest { m_Asset = Load<T>(path) };
			Engine.Later(r.Complete);
			return r;
		}
	}
}
