// Stand-in for Unity's UnityEngine.Resources and TextAsset: prefabs are blank placeholders, other assets blank
// new objects, text assets are read from <repo>/Resources/<path>.txt|.json|.bytes where the game ships them
// (<repo> found above the program or the working directory, or given by GAME_RESOURCES).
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
				foreach (var start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
					for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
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
				var f = Find(Root, path + ext);
				if (f != null) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		// Asset paths are matched without regard to case, as Unity does.
		static string Find(string dir, string path)
		{
			foreach (var part in path.Split('/'))
			{
				if (!Directory.Exists(dir)) return null;
				var hit = Array.Find(Directory.GetFileSystemEntries(dir), e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase));
				if (hit == null) return null;
				dir = hit;
			}
			return File.Exists(dir) ? dir : null;
		}

		public static Object Load(string path) { return (Object)LoadText(path) ?? Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		// A sprite sheet (an atlas) gives 32 blank sprites, enough for the indexes src/ takes from one.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var o = Load<T>(path);
			if (o == null) return new T[0];
			var all = new T[o is Sprite ? 32 : 1];
			for (int i = 0; i < all.Length; i++) all[i] = i == 0 ? o : Load<T>(path);
			return all;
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
