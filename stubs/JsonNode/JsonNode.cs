// Stand-in for the JsonNode helper (a small JSON reader): Parse, the string indexer, Count,
// enumeration and Get<T>, handed on to System.Text.Json. A missing key gives an empty node
// (Count 0); a single value counts 1.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

public class JsonNode : IEnumerable<JsonNode>
{
	readonly JsonElement m_Element;
	JsonNode(JsonElement element) { m_Element = element; }

	public static JsonNode Parse(string json) { return new JsonNode(JsonDocument.Parse(json).RootElement); }

	public JsonNode this[string key]
	{
		get
		{
			JsonElement e;
			return new JsonNode(m_Element.ValueKind == JsonValueKind.Object && m_Element.TryGetProperty(key, out e) ? e : default(JsonElement));
		}
	}

	public int Count
	{
		get
		{
			switch (m_Element.ValueKind)
			{
				case JsonValueKind.Array: return m_Element.GetArrayLength();
				case JsonValueKind.Object: int n = 0; foreach (var p in m_Element.EnumerateObject()) n++; return n;
				case JsonValueKind.Undefined: case JsonValueKind.Null: return 0;
				default: return 1;
			}
		}
	}

	public T Get<T>() { return m_Element.Deserialize<T>(); }

	public IEnumerator<JsonNode> GetEnumerator()
	{
		if (m_Element.ValueKind == JsonValueKind.Array) foreach (var e in m_Element.EnumerateArray()) yield return new JsonNode(e);
		else if (m_Element.ValueKind == JsonValueKind.Object) foreach (var p in m_Element.EnumerateObject()) yield return new JsonNode(p.Value);
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
