// Stand-in for NGUI: NGUITools (adding prefab clones under a parent, finding a component up the tree), NGUIMath (widget
// bounds, pivot offsets) and Localization (texts from Resources/Localization.json if there is one, else the key; a new
// language re-reads the UILocalize labels).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return AddChild(parent, prefab, Vector3.zero);
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab, Vector3 position)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = position;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}

	// The component on the object or the nearest one above it, active or not.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIMath
{
	// The box around the enabled widgets under child (child included), in root's space; an empty box if there are none.
	// Corners are carried up to root through the local transforms, so a zero-scaled parent of root doesn't collapse them.
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector2 o = GetPivotOffset(w.pivot);
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = new Vector3((i / 2 - o.x) * w.width, (i % 2 - o.y) * w.height, 0f);
				Transform t = w.transform;
				for (; t != null && t != root; t = t.parent) p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
				if (t == null) p = root.InverseTransformPoint(p);
				if (!any) b = new Bounds(p, Vector3.zero);
				else b.Encapsulate(p);
				any = true;
			}
		}
		return b;
	}

	// Where the pivot sits in a rectangle: x 0 left .. 1 right, y 0 bottom .. 1 top.
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		int i = (int)pv;
		return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
	}
}

public static class Localization
{
	static string mLanguage = "en";
	static Dictionary<string, string> mTable;

	// Setting it tells the enabled UILocalize labels, as NGUI broadcasts "OnLocalize".
	public static string language
	{
		get { return mLanguage; }
		set
		{
			mLanguage = value;
			mTable = null;
			foreach (UILocalize loc in Object.FindObjectsOfType<UILocalize>()) loc.OnLocalize();
		}
	}

	// Resources/Localization.json is either { "key": "text" } or { "<language>": { "key": "text" } }.
	public static string Get(string key)
	{
		if (mTable == null)
		{
			mTable = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>("Localization");
			if (asset != null)
			{
				using (JsonDocument doc = JsonDocument.Parse(asset.text))
				{
					JsonElement table = doc.RootElement;
					JsonElement lang;
					if (table.TryGetProperty(mLanguage, out lang) && lang.ValueKind == JsonValueKind.Object) table = lang;
					else if (table.TryGetProperty("en", out lang) && lang.ValueKind == JsonValueKind.Object) table = lang;
					foreach (JsonProperty p in table.EnumerateObject())
						if (p.Value.ValueKind == JsonValueKind.String) mTable[p.Name] = p.Value.GetString();
				}
			}
		}
		string text;
		return key != null && mTable.TryGetValue(key, out text) ? text : key;
	}

	// The table has a text for the key.
	public static bool Exists(string key)
	{
		return Get(key) != key;
	}
}
