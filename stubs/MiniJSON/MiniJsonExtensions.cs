// Stand-in for MiniJsonExtensions (Prime31's helpers around MiniJSON, with the game's own generic additions):
// JSON text to Hashtable/ArrayList, JsonInterface objects from them (new T() + FromJson), plain lists, and number readers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json)
	{
		return MiniJSON.jsonDecode(json) as Hashtable;
	}

	public static ArrayList arrayListFromJson(this string json)
	{
		return MiniJSON.jsonDecode(json) as ArrayList;
	}

	public static string toJson(object obj)
	{
		return MiniJSON.jsonEncode(obj);
	}

	public static T toObject<T>(this Hashtable h) where T : JsonInterface, new()
	{
		if (h == null)
			return null;
		T o = new T();
		o.FromJson(h);
		return o;
	}

	public static T toObject<T>(this string json) where T : JsonInterface, new()
	{
		return hashtableFromJson(json).toObject<T>();
	}

	// Each element is a JSON object read into a new T.
	public static List<T> toList<T>(this ArrayList a) where T : JsonInterface, new()
	{
		List<T> list = new List<T>();
		if (a != null)
			foreach (object item in a)
				list.Add((item as Hashtable).toObject<T>());
		return list;
	}

	public static T[] toArray<T>(this ArrayList a) where T : JsonInterface, new()
	{
		return a.toList<T>().ToArray();
	}

	// Plain values (strings, numbers, nested lists), converted where the JSON type differs from T.
	public static List<T> asList<T>(this ArrayList a)
	{
		List<T> list = new List<T>();
		if (a != null)
			foreach (object item in a)
				list.Add(Cast<T>(item));
		return list;
	}

	public static Dictionary<K, V> HashtableToDictionary<K, V>(this Hashtable h)
	{
		Dictionary<K, V> d = new Dictionary<K, V>();
		if (h != null)
			foreach (DictionaryEntry entry in h)
				d[Cast<K>(entry.Key)] = Cast<V>(entry.Value);
		return d;
	}

	public static float GetFloat(this Hashtable h, string key)
	{
		object v = h[key];
		return v == null ? 0f : Convert.ToSingle(v, CultureInfo.InvariantCulture);
	}

	public static int GetInt32(this Hashtable h, string key)
	{
		object v = h[key];
		if (v is double || v is float)
			return (int)Convert.ToDouble(v, CultureInfo.InvariantCulture);
		return v == null ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
	}

	static T Cast<T>(object v)
	{
		if (v is T || v == null)
			return (T)v;
		return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
	}
}
