/*
 * Converts between JSON text and typed arrays or lists on top of Unity's JsonUtility, which cannot
 * parse a bare top-level array. The readers wrap the incoming text in an object under a field name
 * that matches one of the private wrapper classes, parse that, and return the field. The writers
 * join element strings between brackets. The int-array writer and reader round-trip the material
 * ID and count strings used elsewhere.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Jsonから指定した型リストに変換するクラス
/// </summary>
public class JsonHelper
{
	#region from json
	// JSONからJSONObjectへの変換
	public static T OncFromJson<T>(string json)
	{
		// Drops the first and last characters, then keeps everything from the first '{' to the
		// end, so "[{...}]" parses as "{...}". If no brace remains, it returns default.
		string newJson = ( json.Substring(1, json.Length - 2) );
		int braceIndex = newJson.IndexOf('{');

		if ( braceIndex != -1 )
		{
			newJson = newJson.Substring(braceIndex, newJson.Length - braceIndex);
			return JsonUtility.FromJson<T>(newJson);
		}
		return default(T);
	}

	//Listのデータ取得
	public static List<T> ListFromJson<T>(string json)
	{
		// The wrapper key "list" must match the WrapperList.list field name, or JsonUtility leaves
		// the field unset.
		return JsonUtility.FromJson<WrapperList<T>>
			   ("{ \"list\": " + json + "}").list;
	}

	//Listのデータ送信
	public static string ListToJson<T>(List<T> list)
	{
		string outputJson = "[";
		for (int i = 0; i < list.Count; i++)
		{
			if (i != 0) outputJson += ",";
			outputJson += JsonUtility.ToJson(list[i]);
		}
		outputJson += "]";
		return outputJson;
	}

    //Arryのデータ取得
    public static T[] ArryFromJson<T>(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            // Null or empty text gives an empty array instead of a parse error, so callers can
            // read Length directly.
            return new T[0];
        }
        

        return JsonUtility.FromJson<WrapperArray<T>>(
                "{ \"array\": " + json + "}"
                ).array;
    }

    public static string ArryToJson<T>(T[] array)
    {
        string outputJson = "[";
        for (int i = 0; i < array.Length; i++)
        {
            if (i != 0) outputJson += ",";
            // Elements are written with ToString, not JsonUtility, which fits primitives such as
            // int: {3,5} becomes "[3,5]".
            outputJson += array[i].ToString();
        }
        outputJson += "]";
        return outputJson;
    }

    public static T[] TableArrayFromJson<T>(string json)
    {
        // The input is not wrapped here; it must already be an object whose TABLE_LIST field holds
        // the array.
        return JsonUtility.FromJson<WrapperTableArray<T>>(json).TABLE_LIST;
    }

    public static List<T> TableListFromJson<T>(string json)
    {
        return JsonUtility.FromJson<WrapperTableList<T>>(json).TABLE_LIST;
    }

    public static string ArrayToObject(string arrayString)
    {
        if (arrayString.StartsWith("["))
        {
            // Only text starting with '[' is wrapped under "items"; anything else is returned
            // unchanged.
            arrayString = "{\"items\":" + arrayString + "}";
            return arrayString;
        }

        return arrayString;
    }

    //Listを使えるようにするためのクラス定義
    [Serializable]
	private class WrapperList<T>
	{
		public List<T> list;
	}

    //Arryを使えるようにするためのクラス定義
    [Serializable]
    private class WrapperArray<T>
    {
        public T[] array;
    }
    [Serializable]
    private class WrapperTableArray<T>
    {
        public T[] TABLE_LIST;
    }
    [Serializable]
    private class WrapperTableList<T>
    {
        public List<T> TABLE_LIST;
    }
    #endregion
}
