// The start: small helpers the scene and prefab builders share. They only make objects and set fields; no game logic.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Build
{
	static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

	/// <summary>A prefab asset, built once on first use (prefab assets outlive scene loads).</summary>
	public static GameObject Once(string key, Func<GameObject> build)
	{
		GameObject prefab;
		if (!made.TryGetValue(key, out prefab)) made[key] = prefab = Host.Prefab(build);
		return prefab;
	}

	/// <summary>A new GameObject under `parent` (a root if null) at a local position.</summary>
	public static GameObject Child(Transform parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		return Child(parent != null ? parent.transform : null, name, x, y);
	}

	/// <summary>A new child carrying a component of type T.</summary>
	public static T Add<T>(GameObject parent, string name, float x = 0f, float y = 0f) where T : Component
	{
		return Child(parent, name, x, y).AddComponent<T>();
	}

	/// <summary>A label; a text that is a key of the localisation table is shown in the chosen language (a UILocalize).</summary>
	public static UILabel Label(GameObject parent, string name, string text = "", float x = 0f, float y = 0f, int depth = 2)
	{
		UILabel label = Add<UILabel>(parent, name, x, y);
		label.text = text;
		label.depth = depth;
		if (Localization.Exists(text)) label.gameObject.AddComponent<UILocalize>().key = text;
		return label;
	}

	public static UISprite Sprite(GameObject parent, string name, string spriteName = null, float x = 0f, float y = 0f, int depth = 1)
	{
		UISprite sprite = Add<UISprite>(parent, name, x, y);
		sprite.spriteName = spriteName ?? name;
		sprite.depth = depth;
		return sprite;
	}

	public static UITexture Texture(GameObject parent, string name, float x = 0f, float y = 0f, int depth = 1)
	{
		UITexture texture = Add<UITexture>(parent, name, x, y);
		texture.depth = depth;
		return texture;
	}

	/// <summary>A box collider of w×h on `go` (what makes a widget touchable).</summary>
	public static BoxCollider2D Collider(GameObject go, float w = 100f, float h = 100f)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		return box;
	}

	/// <summary>A touchable button: a sprite named `name` with a collider and a UIButton calling `method` on `target` (if given).</summary>
	public static UIButton Button(GameObject parent, string name, MonoBehaviour target = null, string method = null, float x = 0f, float y = 0f, float w = 100f, float h = 100f, int depth = 3)
	{
		UISprite sprite = Sprite(parent, name, name, x, y, depth);
		sprite.width = (int)w;
		sprite.height = (int)h;
		Collider(sprite.gameObject, w, h);
		UIButton button = sprite.gameObject.AddComponent<UIButton>();
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>Adds a call of `method` on `target` to an EventDelegate list, with one argument (an object, or its field `field`) if given.</summary>
	public static void On(System.Collections.Generic.List<EventDelegate> list, MonoBehaviour target, string method, UnityEngine.Object arg = null, string field = null)
	{
		list.Add(arg == null ? new EventDelegate(target, method) : new EventDelegate(target, method, new EventDelegate.Parameter(arg, field)));
	}

	/// <summary>A panel object (its own depth, for the touch order) under `parent`.</summary>
	public static UIPanel Panel(GameObject parent, string name, int depth, float x = 0f, float y = 0f)
	{
		UIPanel panel = Add<UIPanel>(parent, name, x, y);
		panel.depth = depth;
		return panel;
	}

	/// <summary>
	/// A popup prefab asset: a root with a UIPanel of `depth`, a full-screen blocking background sprite "Background" and
	/// the popup component T; `fill` adds the rest (its children, fields).
	/// </summary>
	public static GameObject Popup<T>(string name, Action<GameObject, T> fill = null, int depth = 50) where T : Component
	{
		return Host.Prefab(() =>
		{
			GameObject root = new GameObject(name);
			root.AddComponent<UIPanel>().depth = depth;
			UISprite background = Sprite(root, "Background", "popup_background", 0f, 0f, 0);
			background.width = Screen.width;
			background.height = Screen.height;
			Collider(background.gameObject, Screen.width, Screen.height);
			T popup = root.AddComponent<T>();
			if (fill != null) fill(root, popup);
			return root;
		});
	}
}
