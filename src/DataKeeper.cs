/*
 * Keeps the loaded level and bug lists on a single prefab instance. Load replaces any current
 * instance with the copy from Resources. It then loads the copy from asset bundle 400
 * asynchronously, swaps that copy in if the load yields a GameObject, and calls the callback in
 * either case.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataKeeper : MonoBehaviour {
	public List<LevelData> levels;
	public List<BugData> bugs;

	private static DataKeeper _instance;

	/// <summary>
	/// The first instance registers itself; any later instance destroys its GameObject.
	/// </summary>
	private void Awake() {
		if (!_instance)
			_instance = this;
		else Destroy(gameObject);
	}

	private void RemoveSelf() {
		Destroy(gameObject);
		// _instance is cleared at once because Destroy is deferred. This lets the next instance's
		// Awake, which runs inside Instantiate, register.
		_instance = null;
	}

	public static DataKeeper Instance {
		get {
			return _instance;
		}
	}

	public static string prefabName = "DataKeeper";
	public static int bundleUID = 400;

	public static void Load(Callback loadedCallback) {
		if (_instance != null)
			_instance.RemoveSelf();

		Instantiate(Resources.Load<GameObject>(prefabName));

		BundleManager.Instance.UnloadAll();

		BundleManager.Instance.LoadObjectAsync(bundleUID, prefabName, typeof(GameObject), (obj, immediate) => {
			var gameObj = obj as GameObject;
			if(gameObj) {
				if(_instance != null)
					_instance.RemoveSelf();
				Instantiate(gameObj);
			}
			if(loadedCallback != null)
				loadedCallback();
		});
	}
}
