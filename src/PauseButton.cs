using UnityEngine;

/// <summary>
/// The level's pause button: pauses the level and opens the pause menu, or resumes from it. The
/// back key and tapping the food use it too.
/// </summary>
public class PauseButton : MonoBehaviour
{
	public static PauseButton Instance { get; private set; }

	/// <summary>
	/// Set when the food was tapped, so the menu opens with its settings part.
	/// </summary>
	[HideInInspector]
	public bool withSetupMenu;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		Messenger.AddListener("LevelStarted", OnLevelRunning);
		LevelController.OnForceUnpause += OnLevelRunning;
	}

	void OnDisable()
	{
		Messenger.RemoveListener("LevelStarted", OnLevelRunning);
		LevelController.OnForceUnpause -= OnLevelRunning;
	}

	void OnClick()
	{
		OnTap();
	}

	public void OnTap()
	{
		LevelController level = LevelController.Instance;
		PauseMenu menu = PauseMenu.Instance;
		if (level == null || menu == null || !menu.CanPressButtons())
		{
			withSetupMenu = false;
			return;
		}

		if (level.state == LevelState.Unpaused)
		{
			level.Pause();
			menu.Show();
		}
		else if (level.state == LevelState.Paused && menu.Pause)
			menu.Resume();
		else
			withSetupMenu = false;
	}

	/// <summary>
	/// Called when the level is (re)loaded.
	/// </summary>
	public void Restart()
	{
		if (PauseMenu.Instance != null)
			PauseMenu.Instance.Hide();
		withSetupMenu = false;
	}

	/// <summary>
	/// A restart or a hint keeps the back key from pausing until the level runs again.
	/// </summary>
	void OnLevelRunning()
	{
		if (LevelController.Instance != null)
			LevelController.Instance.isRestarting = false;
	}
}
