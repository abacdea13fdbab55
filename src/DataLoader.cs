/*
 * Exposes the level and bug data after DataKeeper has loaded it, with lookups by id or by name.
 * Load hands __OnDataLoaded to DataKeeper.Load. Setup then takes DataKeeper's lists and sets
 * loaded. Next it runs the per-call callback and raises OnDataLoaded. Finally it removes the
 * loading blocker that Awake added.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataLoader : MonoBehaviour {
	public List<LevelData> levels;
	public List<BugData> bugs;
	public bool loaded = false;
	public bool loadOnStart = false;

	public static DataLoader Instance { get; private set; }

	public static event Callback OnDataLoaded;

	private Callback _onLoad;

	public void Load(Callback onLoad = null) {
		_onLoad = onLoad;

		DataKeeper.Load(__OnDataLoaded);
	}

	private void __OnDataLoaded() {
		Setup();
	}

	public LevelData GetLevel(int id) {
		// Returns null when no level has that id.
		return levels.Find(l => l.id == id);
	}

	public BugData GetBugData(string name) {
		return bugs.Find(b => b.bugName == name); 
	}

	private void Setup() {
		// These assignments share the List objects held by the DataKeeper instance; the lists are
		// not copied.
		levels = DataKeeper.Instance.levels;
		bugs = DataKeeper.Instance.bugs;

		loaded = true;

		if (_onLoad != null)
			_onLoad();

		if (OnDataLoaded != null)
			OnDataLoaded();

		LoadingShader.RemoveBlocker(this);
	}

	private bool obbLoaded = false;

	private void Awake() {
		if (Instance)
			Destroy(gameObject);
		else {
			Instance = this;
			LoadingShader.AddBlocker(this);
			DontDestroyOnLoad(gameObject);
		}
	}

	private void Start() {
		if(loadOnStart && !loaded)
			Load(null);
	}
}
