using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One chapter of the mission map: its background and, while loaded, a button for each of its
/// levels (from LevelsSettings' chapter layout) placed at the level's map position.
/// </summary>
public class MissionMapChapter : MonoBehaviour
{
	public int chapterID;
	public float leftPadding;
	public float rightPadding;
	public List<UITexture> backgroundTextures = new List<UITexture>();

	// Parent of the level buttons; the chapter's own object if empty.
	public GameObject levelsRoot;
	// Shown at the chapter's end while its stars do not open the next chapter.
	public GameObject gate;
	// "stars/needed" on the gate.
	public UILabel gateLabel;

	/// <summary>
	/// True once the buttons show the current progress; cleared when the map is hidden.
	/// </summary>
	[HideInInspector]
	public bool levelsUpdated;

	public event Action<MissionMapChapter> onStateChanged;

	public MissionMapChapterState State { get; private set; }

	public bool IsLoading
	{
		get { return State == MissionMapChapterState.Loading; }
	}

	public bool IsUnloaded
	{
		get { return State == MissionMapChapterState.Unloaded; }
	}

	Dictionary<int, MissionButton> buttons = new Dictionary<int, MissionButton>();

	void OnEnable()
	{
		Messenger.AddListener("OnFriendmapLeaderboardsUpdated", ShowFriends);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnFriendmapLeaderboardsUpdated", ShowFriends);
	}

	public MissionButton GetMissionButton(int levelId)
	{
		MissionButton button;
		return buttons.TryGetValue(levelId, out button) ? button : null;
	}

	/// <summary>
	/// Builds the buttons if the chapter is unloaded, and brings them up to date with progress.
	/// </summary>
	public void Load()
	{
		if (State == MissionMapChapterState.Loaded && levelsUpdated)
			return;

		Chapter chapter;
		if (!LevelsSettings.Instance.chapters.TryGetValue(chapterID, out chapter))
			return;

		if (State == MissionMapChapterState.Unloaded)
		{
			SetState(MissionMapChapterState.Loading);
			GameObject prefab = GetComponentInParent<MissionMapView>().missionButton;
			GameObject parent = levelsRoot != null ? levelsRoot : gameObject;
			foreach (KeyValuePair<int, Level> level in chapter.levels)
			{
				GameObject go = NGUITools.AddChild(parent, prefab);
				go.name = "Level " + level.Key;
				go.transform.localPosition = new Vector3(level.Value.levelPosition.x, level.Value.levelPosition.y, 0);
				MissionButton button = go.GetComponent<MissionButton>();
				button.ChapterID = chapterID;
				button.levelId = level.Key;
				buttons[level.Key] = button;
			}
		}

		foreach (MissionButton button in buttons.Values)
			button.Refresh();

		if (gate != null)
		{
			int stars = LevelsSettings.Instance.CalculateChapterStars(chapterID);
			gate.SetActive(chapterID < LevelsSettings.Instance.ChaptersAmount && stars < chapter.starsToComplete);
			if (gateLabel != null)
				gateLabel.text = stars + "/" + chapter.starsToComplete;
		}

		levelsUpdated = true;
		SetState(MissionMapChapterState.Loaded);
		ShowFriends();
	}

	public void Unload()
	{
		foreach (MissionButton button in buttons.Values)
		{
			if (button != null)
				Destroy(button.gameObject);
		}
		buttons.Clear();
		SetState(MissionMapChapterState.Unloaded);
	}

	void SetState(MissionMapChapterState state)
	{
		if (State == state)
			return;
		State = state;
		if (onStateChanged != null)
			onStateChanged(this);
	}

	/// <summary>
	/// Puts the friends' pointers on the levels they reached in this chapter.
	/// </summary>
	void ShowFriends()
	{
		if (State != MissionMapChapterState.Loaded || !FacebookController.IsAuthenticated)
			return;
		Chapter chapter = LevelsSettings.Instance.chapters[chapterID];
		foreach (LevelInfo level in FacebookController.Instance.GetFriendsRange(chapter.firstLevel, chapter.lastLevel))
		{
			MissionButton button = GetMissionButton(level.levelId);
			if (button != null && level.players.Count > 0)
				button.ShowFriend(level.players[0]);
		}
	}
}
