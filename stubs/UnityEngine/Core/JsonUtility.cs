// Stand-in for Unity's UnityEngine.JsonUtility: Unity's field rules (public or [SerializeField], not static,
// readonly or [NonSerialized]; nested [Serializable] types, arrays and List<T>; enums as numbers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
namespace UnityEngine
{
	public static class JsonUtility
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(ValueType); t = t.BaseType)
				chain.Insert(0, t);
			foreach (var t in chain)
				foreach (var f in t.GetFields(Inst))
					if (!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType, true))
						yield return f;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

		static bool Supported(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (t.IsArray && t.GetArrayRank() == 1 || IsList(t)) return allowCollection && Supported(ElementType(t), false);
			if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		// ---- writing ----
		public static string ToJson(object obj, bool prettyPrint = false)
		{
			if (obj == null) return "";
			using (var ms = new MemoryStream())
			{
				using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					WriteObject(w, obj, obj.GetType(), 0);
				return System.Text.Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
		{
			w.WriteStartObject();
			if (depth <= 10 && obj != null)
				foreach (var f in Fields(type))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth);
				}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t == typeof(float)) WriteReal(w, (float)v, ((float)v).ToString("R", CultureInfo.InvariantCulture));
			else if (t == typeof(double)) WriteReal(w, (double)v, ((double)v).ToString("R", CultureInfo.InvariantCulture));
			else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
			else if (t == typeof(char)) w.WriteNumberValue((char)v);
			else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t.IsArray || IsList(t))
			{
				var et = ElementType(t);
				w.WriteStartArray();
				if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, et, depth + 1);
				w.WriteEndArray();
			}
			else WriteObject(w, v ?? Default(t), t, depth + 1);
		}

		static void WriteReal(Utf8JsonWriter w, double d, string text)
		{
			if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNumberValue(0);
			else w.WriteRawValue(text);
		}

		// ---- reading ----
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Types derived from MonoBehaviour or ScriptableObject are built here through their
			// constructor or left uninitialized, whereas Unity's FromJson refuses to create new
			// instances of them with an ArgumentException and only FromJsonOverwrite fills such
			// objects.
			var obj = New(type);
			Overwrite(json, obj);
			return obj;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			Overwrite(json, objectToOverwrite);
		}

		static void Overwrite(string json, object obj)
		{
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json, s_Options); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			using (doc)
				if (doc.RootElement.ValueKind == JsonValueKind.Object) Populate(doc.RootElement, obj);
		}

		static void Populate(JsonElement e, object obj)
		{
			foreach (var f in Fields(obj.GetType()))
				if (e.TryGetProperty(f.Name, out var v))
				{
					var r = Read(v, f.FieldType, f.GetValue(obj));
					if (r.ok) f.SetValue(obj, r.value);
				}
		}

		static (bool ok, object value) Read(JsonElement e, Type t, object existing)
		{
			var k = e.ValueKind;
			if (t == typeof(string))
				return (true, k == JsonValueKind.String ? e.GetString() : k == JsonValueKind.Null ? "" : e.GetRawText());
			if (t == typeof(bool))
			{
				if (k == JsonValueKind.True || k == JsonValueKind.False) return (true, k == JsonValueKind.True);
				if (k == JsonValueKind.Number) return (true, e.GetDouble() != 0);
				if (k == JsonValueKind.String && bool.TryParse(e.GetString(), out var b)) return (true, b);
				return (false, null);
			}
			if (t.IsPrimitive || t.IsEnum)
			{
				string s = k == JsonValueKind.Number ? e.GetRawText() : k == JsonValueKind.String ? e.GetString().Trim() : k == JsonValueKind.True ? "1" : k == JsonValueKind.False ? "0" : null;
				if (s == null) return (false, null);
				try
				{
					if (t.IsEnum)
						return (true, long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? Enum.ToObject(t, l) : Enum.Parse(t, s, true));
					var d = decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
					if (t == typeof(float) || t == typeof(double)) return (true, Convert.ChangeType(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture));
					return (true, Convert.ChangeType(decimal.Truncate(d), t, CultureInfo.InvariantCulture));
				}
				catch (Exception) { return (false, null); }
			}
			if (t.IsArray || IsList(t))
			{
				var et = ElementType(t);
				var items = new List<object>();
				if (k == JsonValueKind.Array)
					foreach (var x in e.EnumerateArray()) { var r = Read(x, et, null); items.Add(r.ok ? r.value : Default(et)); }
				else if (k != JsonValueKind.Null) return (false, null);
				if (t.IsArray)
				{
					var a = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return (true, a);
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (var x in items) list.Add(x);
				return (true, list);
			}
			// An object written as null is read as none.
			if (k == JsonValueKind.Null && !t.IsValueType) return (true, null);
			if (k != JsonValueKind.Object) return (false, null);
			var obj = existing ?? New(t);
			Populate(e, obj);
			return (true, obj);
		}

		static object Default(Type t)
		{
			if (t == typeof(string)) return "";
			return t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
		}

		static object New(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
