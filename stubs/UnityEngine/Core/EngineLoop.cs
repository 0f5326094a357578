// Stand-in for Unity's player loop: the scene registry, component life cycle, coroutines, Invoke,
// deferred Destroy, Instantiate and blank placeholders for what scenes and prefabs would hold.
// The host drives it through EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
	public static class EngineLoop
	{
		public static bool QuitRequested { get; set; }
		public static void RegisterScene(string sceneName, string rootObjectName, params Type[] components)
		{
			if (!Engine.s_Scenes.TryGetValue(sceneName, out var l)) Engine.s_Scenes[sceneName] = l = new List<KeyValuePair<string, Type[]>>();
			l.Add(new KeyValuePair<string, Type[]>(rootObjectName, components));
		}
		public static void RunFrame() { Engine.RunFrame(); }
		// The scripts on the scene objects that a script's GameObject field holds, one per slot of an
		// array field (e.g. the menu cube's faces), where a scene would have them.
		public static void RegisterFieldScripts(Type owner, string field, params Type[] scripts)
		{
			Engine.s_FieldScripts[new KeyValuePair<Type, string>(owner, field)] = scripts;
		}
		// The scripts a prefab carries where its name does not tell (one named after a game script carries that one).
		public static void RegisterPrefab(string name, params Type[] scripts) { Engine.s_PrefabScripts[name] = scripts; }
		// Scripts (and those derived) whose objects the game places itself and looks for by name (popups): a
		// blank object does not hold a child so named, while other script-named children are parts of a prefab.
		public static void RegisterPlacedScripts(params Type[] scripts) { Engine.s_PlacedScripts.AddRange(scripts); }
		// The blank children (per level: how many, each holding the next level's) that a script's field object
		// holds where its scene or prefab gives it some to count (e.g. a window's slots).
		public static void RegisterFieldChildren(Type owner, string field, params int[] counts)
		{
			Engine.s_FieldChildren[new KeyValuePair<Type, string>(owner, field)] = counts;
		}
		// What a scene sets on its objects beyond blank fields (e.g. which of two like objects faces which): called
		// with the scene's top objects once they are made, before they wake.
		public static void RegisterSceneSetup(string sceneName, Action<GameObject[]> setup) { Engine.s_SceneSetups[sceneName] = setup; }
		// The same for a prefab (e.g. which of its parts holds which), called once its scripts are on.
		public static void RegisterPrefabSetup(string name, Action<GameObject> setup) { Engine.s_PrefabSetups[name] = setup; }
	}

	internal static class Engine
	{
		const int MaxPlaceholderDepth = 3;
		const int PlaceholderSlots = 16;	// covers the fixed and enum indexes src/ uses on scene arrays
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal static readonly Dictionary<string, List<KeyValuePair<string, Type[]>>> s_Scenes = new Dictionary<string, List<KeyValuePair<string, Type[]>>>();
		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal static readonly Dictionary<string, Type[]> s_PrefabScripts = new Dictionary<string, Type[]>();
		internal static readonly List<Type> s_PlacedScripts = new List<Type>();
		internal static readonly Dictionary<KeyValuePair<Type, string>, int[]> s_FieldChildren = new Dictionary<KeyValuePair<Type, string>, int[]>();
		internal static readonly Dictionary<string, Action<GameObject[]>> s_SceneSetups = new Dictionary<string, Action<GameObject[]>>();
		internal static readonly Dictionary<string, Action<GameObject>> s_PrefabSetups = new Dictionary<string, Action<GameObject>>();
		internal static readonly Dictionary<KeyValuePair<Type, string>, Type[]> s_FieldScripts = new Dictionary<KeyValuePair<Type, string>, Type[]>();
		internal static string s_ActiveScene = "";
		internal static float s_LevelLoadTime;
		static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Inv> s_Invokes = new List<Inv>();
		static readonly List<KeyValuePair<Func<bool>, Action>> s_Waits = new List<KeyValuePair<Func<bool>, Action>>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		static readonly HashSet<Type> s_CoreTypes = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform) };
		static string s_PendingScene;
		static AsyncOperation s_PendingOp;
		static int s_PendingFrame;

		sealed class Inv { public MonoBehaviour m_Owner; public string m_Name; public float m_Due; }

		internal static void Print(string prefix, object message)
		{
			Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		// ---- frame ----
		internal static void RunFrame()
		{
			// Every frame advances all clocks by one fixed step, 1/targetFrameRate seconds or 1/30
			// s when no rate is set, not by the real time passed as in Unity; with targetFrameRate
			// 60 and timeScale 0.5, unscaledDeltaTime is about 0.0167 s and deltaTime about 0.0083
			// s.
			float dt = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			if (s_PendingScene != null)
			{
				// A queued scene loads at the start of the next frame, as with Unity's LoadScene;
				// with an operation it also waits for allowSceneActivation, its progress reading
				// 0.9 meanwhile, as with LoadSceneAsync.
				if (s_PendingOp == null || (Time.frameCount > s_PendingFrame && s_PendingOp.allowSceneActivation)) LoadPending();
				else if (Time.frameCount > s_PendingFrame) s_PendingOp.m_Progress = 0.9f;
			}
			foreach (var w in s_Waits.ToArray())
				if (w.Key()) { s_Waits.Remove(w); Guard(w.Value); }

			foreach (var b in s_Behaviours.ToArray())
				if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled) { b.m_Started = true; CallStart(b); }
			// FixedUpdate runs exactly once per frame, just before Update, where Unity runs it on
			// its own fixed timestep, zero or several times a frame.
			ForEachRunning("FixedUpdate");
			ForEachRunning("Update");
			RunCoroutines(false);
			foreach (var i in s_Invokes.ToArray())
			{
				if (Time.time < i.m_Due) continue;
				s_Invokes.Remove(i);
				if (!i.m_Owner.m_Destroyed) Call(i.m_Owner, i.m_Name);
			}
			ForEachRunning("LateUpdate");
			RunCoroutines(true);
			foreach (var d in s_Destroys.ToArray())
				if (d.Value <= Time.time) { s_Destroys.Remove(d); DestroyNow(d.Key); }
			Input.EndFrame();
		}

		static void ForEachRunning(string method)
		{
			foreach (var b in s_Behaviours.ToArray())
				if (b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled) Call(b, method);
		}

		static void CallStart(Behaviour b)
		{
			var r = Call(b, "Start");
			if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
		}

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		internal static void WhenDone(Func<bool> done, Action then) { s_Waits.Add(new KeyValuePair<Func<bool>, Action>(done, then)); }
		internal static void Later(Action then) { WhenDone(() => true, then); }

		// ---- messages found by name, like Unity ----
		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			if (s_Methods.TryGetValue(key, out var m)) return m;
			for (var t = type; m == null && t != null && !s_CoreTypes.Contains(t); t = t.BaseType)
			{
				foreach (var mi in t.GetMethods(Inst))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == 0)) m = mi;
			}
			return s_Methods[key] = m;
		}

		internal static object Call(Object o, string name)
		{
			var m = FindMethod(o.GetType(), name);
			if (m == null || m.GetParameters().Length != 0) return null;
			try { return m.Invoke(o, BindingFlags.DoNotWrapExceptions, null, null, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		// ---- components and life cycle ----
		internal static Component AddComponent(GameObject go, Type type, bool lifeCycle)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponents(rc.m_Type).Length == 0) AddComponent(go, rc.m_Type, lifeCycle);
			var c = Attach(go, type);
			if (lifeCycle) Wake(c);
			return c;
		}

		static Component Attach(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is Behaviour b) s_Behaviours.Add(b);
			return c;
		}

		static void Wake(Component c)
		{
			if (!(c is Behaviour b) || b.m_Destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.m_Awoken) { b.m_Awoken = true; Call(b, "Awake"); }
			if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy) { b.m_OnEnableCalled = true; Call(b, "OnEnable"); }
		}

		static void Sleep(Component c)
		{
			if (c is Behaviour b && b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Call(b, "OnDisable"); }
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (b.m_Enabled) Wake(b); else Sleep(b);
		}

		static void ActivateTree(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.m_Components.ToArray()) Wake(c);
			foreach (var t in go.transform.m_Children.ToArray()) ActivateTree(t.gameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				Sleep(c);
				if (c is MonoBehaviour mb) StopCoroutines(mb);
			}
			foreach (var t in go.transform.m_Children.ToArray()) DeactivateTree(t.gameObject);
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now && !wasActive) ActivateTree(go);
			else if (!now && wasActive) DeactivateTree(go);
		}

		// ---- destroy ----
		internal static void Destroy(Object o, float t)
		{
			if (o) s_Destroys.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				DeactivateTree(go);
				DestroyTree(go);
				var p = go.transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.transform); else s_Roots.Remove(go);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c)
			{
				Sleep(c);
				Dispose(c);
				c.gameObject.m_Components.Remove(c);
			}
			else o.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray()) Dispose(c);
			foreach (var t in go.transform.m_Children.ToArray()) DestroyTree(t.gameObject);
			go.m_Destroyed = true;
		}

		static void Dispose(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is Behaviour b)
			{
				if (b.m_Awoken) Call(b, "OnDestroy");
				s_Behaviours.Remove(b);
				if (b is MonoBehaviour mb) StopCoroutines(mb);
			}
			c.m_Destroyed = true;
		}

		internal static void DontDestroy(Object o)
		{
			var go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		internal static Object FindObjectOfType(Type type)
		{
			var all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			var l = new List<Object>();
			foreach (var r in s_Roots.ToArray())
				if (type == typeof(GameObject)) { if (r.activeInHierarchy) l.Add(r); }
				else l.AddRange(r.GetComponentsInChildren(type));
			return l.ToArray();
		}

		// ---- scenes ----
		internal static void QueueLoad(string name, AsyncOperation op)
		{
			s_PendingScene = name;
			s_PendingOp = op;
			s_PendingFrame = Time.frameCount;
		}

		static void LoadPending()
		{
			string name = s_PendingScene;
			var op = s_PendingOp;
			s_PendingScene = null;
			s_PendingOp = null;
			foreach (var r in s_Roots.ToArray()) if (!r.m_DontDestroy) DestroyNow(r);
			s_ActiveScene = name;
			s_LevelLoadTime = Time.time;
			// An unregistered name still ends the old scene and starts an empty one under that
			// name; Unity logs the same error but keeps the current scene.
			if (!s_Scenes.TryGetValue(name, out var list))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				list = new List<KeyValuePair<string, Type[]>>();
			}
			var made = new List<GameObject>();
			foreach (var e in list)
			{
				var go = new GameObject(e.Key);
				go.m_ActiveSelf = false;
				foreach (var t in e.Value) AddComponent(go, t, false);
				// Fields a scene would fill from its saved data get blank placeholders here,
				// before setup and before SetActive runs Awake and OnEnable.
				foreach (var c in go.m_Components.ToArray()) Fill(c, 0);
				made.Add(go);
			}
			if (s_SceneSetups.TryGetValue(name, out var setup)) setup(made.ToArray());
			foreach (var go in made) go.SetActive(true);
			op?.Complete();
		}

		// ---- blank placeholders ----
		internal static GameObject NewPrefab(string name)
		{
			var go = new GameObject(name, false) { m_Placeholder = true, m_Asset = true, m_PlaceholderDepth = 1 };
			if (!s_PrefabScripts.TryGetValue(name, out var scripts)) scripts = ScriptType(name) is Type named ? new[] { named } : new Type[0];
			foreach (var t in scripts) AddToPlaceholder(go, t);	// e.g. a popup window named after its script
			if (s_PrefabSetups.TryGetValue(name, out var setup)) setup(go);
			return go;
		}

		// A component asked for on a blank object (depth -1) gets blank fields three levels deep, as a
		// scene's top objects do; only the eager filling of fields counts the depth down.
		internal static Component AddToPlaceholder(GameObject go, Type type, int depth = -1)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters) return null;
			var c = AddComponent(go, type, false);
			Fill(c, depth < 0 ? 0 : depth);
			Wake(c);
			return c;
		}

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static void Fill(Component c, int depth)
		{
			for (var t = c.GetType(); t != null && !s_CoreTypes.Contains(t); t = t.BaseType)
				FillFields(c, t, c, depth, null, 0);
		}

		// The fields of a script, or of a [Serializable] class value it holds (Unity's serializer gives those a
		// value; a slot's script goes to the value's field it fits, e.g. a tab's program).
		static void FillFields(object target, Type t, Component c, int depth, Type slot, int nest)
		{
			foreach (var f in t.GetFields(Inst))
			{
				if (!IsSerialized(f) || f.IsInitOnly) continue;
				var ft = f.FieldType;
				var v = f.GetValue(target);
				s_FieldScripts.TryGetValue(new KeyValuePair<Type, string>(t, f.Name), out var scripts);
				if (scripts == null && slot != null && (ft.IsArray ? ft.GetElementType() : ft).IsAssignableFrom(slot)) scripts = new[] { slot };
				if (v == null && ft.IsArray)	// an unsized array of objects gets a few slots, as a scene would give it
					f.SetValue(target, v = Array.CreateInstance(ft.GetElementType(), typeof(Object).IsAssignableFrom(ft.GetElementType()) ? PlaceholderSlots : 0));
				else if (v is Array e && e.Length == 0 && scripts != null)	// an empty one, a slot for each of its scripts
					f.SetValue(target, v = Array.CreateInstance(ft.GetElementType(), scripts.Length));
				if (v is Array a && a.Rank == 1)	// a sized array of nulls gets a placeholder in each slot
				{
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) == null) a.SetValue(Value(c, ft.GetElementType(), f.Name + i, depth, scripts != null && i < scripts.Length ? scripts[i] : null, nest), i);
					continue;
				}
				if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
				{	// an empty list of objects gets a few, as a scene would give it
					var l = (IList)v;
					if (l == null) f.SetValue(target, l = (IList)Activator.CreateInstance(ft));
					if (l.Count == 0)
						for (int i = 0; i < PlaceholderSlots; i++) l.Add(Value(c, ft.GetGenericArguments()[0], f.Name + i, depth, scripts != null && i < scripts.Length ? scripts[i] : null, nest));
					continue;
				}
				if (v != null) continue;
				if (ft == typeof(string)) f.SetValue(target, "");
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
				else f.SetValue(target, Value(c, ft, f.Name, depth, scripts?[0], nest));
				if (s_FieldChildren.TryGetValue(new KeyValuePair<Type, string>(t, f.Name), out var counts)) Children(f.GetValue(target), counts, 0);
			}
		}

		static object Value(Component c, Type ft, string name, int depth, Type script, int nest)
		{
			if (!ft.IsClass || typeof(Object).IsAssignableFrom(ft) || !ft.IsDefined(typeof(SerializableAttribute), false)) return Placeholder(c, ft, name, depth, script);
			if (nest >= MaxPlaceholderDepth || ft.IsAbstract) return null;
			// Unity's serializer makes a value of a class with no parameterless constructor without calling one.
			var v = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(ft, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft);
			for (var t = ft; t != null && t != typeof(object); t = t.BaseType) FillFields(v, t, c, depth, script, nest + 1);
			return v;
		}

		static readonly Dictionary<string, Type> s_ScriptNames = new Dictionary<string, Type>();
		internal static bool IsPlacedName(string name) { var t = ScriptType(name); return t != null && s_PlacedScripts.Exists(p => p.IsAssignableFrom(t)); }
		static Type ScriptType(string name)
		{
			if (s_ScriptNames.TryGetValue(name, out var r)) return r;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
				if (a.GetType(name, false) is Type t && typeof(MonoBehaviour).IsAssignableFrom(t)) r = t;
			return s_ScriptNames[name] = r;
		}

		static void Children(object o, int[] counts, int level)
		{
			var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
			if (t == null || level >= counts.Length) return;
			for (int i = 0; i < counts[level]; i++) Children(NewChildPlaceholder(t, "child" + i, t.gameObject.m_PlaceholderDepth + 1), counts, level + 1);
		}

		internal static GameObject NewChildPlaceholder(Transform parent, string name, int depth)
		{
			var go = new GameObject(name, false) { m_Placeholder = true, m_PlaceholderDepth = depth };
			go.transform.m_Parent = parent;
			parent.m_Children.Add(go.transform);
			return go;
		}

		static object Placeholder(Component c, Type ft, string name, int depth, Type script = null)
		{
			// A game script asked for by a script below it is that one (a back reference, e.g. to the scene).
			if (typeof(MonoBehaviour).IsAssignableFrom(ft) && !(ft.Namespace ?? "").StartsWith("UnityEngine"))
				for (var t = c.transform; t != null; t = t.m_Parent)
					foreach (var o in t.gameObject.m_Components)
						if (ft.IsInstanceOfType(o)) return o;
			// ... or the one on a scene's own top object (the scene script, AppManager), from anywhere.
			if (typeof(MonoBehaviour).IsAssignableFrom(ft) && !(ft.Namespace ?? "").StartsWith("UnityEngine"))
				foreach (var r in s_Roots)
					if (!r.m_Placeholder && !r.m_Destroyed)
						foreach (var o in r.m_Components)
							if (ft.IsInstanceOfType(o)) return o;
			// Placeholder objects nest only three levels: a scene object's field gets a child at
			// depth 1, that child's script fields get depth 2, then 3, and fields of scripts at
			// depth 3 stay null (back references above still resolve), where a scene could hold
			// any depth; blank assets below are still made at every depth.
			if (depth < MaxPlaceholderDepth && (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)))
			{
				var go = NewChildPlaceholder(c.transform, name, depth + 1);
				var s = script != null ? AddToPlaceholder(go, script, depth + 1) : null;
				if (ft.IsInstanceOfType(s)) return s;
				if (ft == typeof(GameObject)) return go;
				if (typeof(Transform).IsAssignableFrom(ft)) return go.transform;
				return AddToPlaceholder(go, ft, depth + 1);
			}
			// An asset field gets its own fresh blank instance named after the field, or the field
			// name plus index in a list or array ('icons' slot 3 is 'icons3'), where a scene would
			// refer to a shared asset.
			if (typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject) && ft.GetConstructor(Type.EmptyTypes) != null)
			{
				var o = (Object)Activator.CreateInstance(ft);	// a blank asset (sprite, clip, mixer...)
				o.name = name;
				return o;
			}
			return null;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, KeyValuePair<Vector3, Quaternion>? placement)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var o = original.ShallowCopy();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var copy = CloneTree(src, map);
			foreach (var kv in map)
				if (kv.Key is Component oc && !(oc is Transform)) CopyFields(oc, (Component)kv.Value, map);
			copy.name = src.name + "(Clone)";
			copy.m_DontDestroy = false;
			s_Roots.Add(copy);
			if (placement.HasValue) { copy.transform.position = placement.Value.Key; copy.transform.rotation = placement.Value.Value; }
			copy.m_Asset = false;
			ActivateTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false)
			{
				m_ActiveSelf = src.m_ActiveSelf, m_Asset = true, tag = src.tag, layer = src.layer,
				m_Placeholder = src.m_Placeholder, m_PlaceholderDepth = src.m_PlaceholderDepth
			};
			map[src] = go;
			go.transform.CopyFrom(src.transform);
			map[src.transform] = go.transform;
			foreach (var c in src.m_Components)
				if (!(c is Transform) && !c.m_Destroyed)
				{
					var nc = Attach(go, c.GetType());
					if (nc is Behaviour nb) nb.m_Enabled = ((Behaviour)c).m_Enabled;
					map[c] = nc;
				}
			foreach (var t in src.transform.m_Children)
			{
				var child = CloneTree(t.gameObject, map);
				child.m_Asset = false;
				child.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(child.transform);
			}
			return go;
		}

		static readonly object Keep = new object();

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != null && !s_CoreTypes.Contains(t); t = t.BaseType)
			{
				bool standIn = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (var f in t.GetFields(Inst))
				{
					if (f.IsStatic || !(standIn || IsSerialized(f))) continue;
					var v = CopyValue(f.GetValue(from), map, 0);
					if (v != Keep) f.SetValue(to, v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (depth > 8 || v is Delegate) return Keep;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, depth + 1); if (e != Keep) na.SetValue(e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { var e = CopyValue(x, map, depth + 1); if (e != Keep) nl.Add(e); }
				return nl;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false)) return Keep;
			var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (var f in bt.GetFields(Inst))
					if (!f.IsStatic) { var e = CopyValue(f.GetValue(v), map, depth + 1); if (e != Keep) f.SetValue(n, e); }
			return n;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				var top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator e2) { co.m_Stack.Push(e2); continue; }
				co.m_Wait = y;
				co.m_WaitFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				var w = co.m_Wait;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.m_WaitUntil;
				else if (w is Coroutine c) ready = c.m_Done;
				else if (w is AsyncOperation op) ready = op.isDone;
				else ready = Time.frameCount > co.m_WaitFrame;
				if (ready) Step(co);
			}
		}

		static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner) Finish(co);
		}

		// ---- Invoke ----
		internal static void Invoke(MonoBehaviour owner, string name, float time)
		{
			// A name with no parameterless method is skipped silently when due, where Unity logs
			// that the method couldn't be called.
			s_Invokes.Add(new Inv { m_Owner = owner, m_Name = name, m_Due = Time.time + time });
		}
	}
}
