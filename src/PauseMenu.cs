using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's pause menu: resume, restart, back to the map. Shown by PauseButton.
/// </summary>
public class PauseMenu : MonoBehaviour
{
	public static PauseMenu Instance { get; private set; }

	// The menu itself, hidden while the level runs.
	public GameObject menu;
	// The settings part, shown when the menu is opened by tapping the food.
	public GameObject setupMenu;
	// Friendly bug counters, shown on levels with friendly bugs.
	public GameObject bugsPanel;

	/// <summary>
	/// Fade of the menu, and of the frogs and shields that are hidden under it.
	/// </summary>
	public float tweenDuration = 0.3f;

	/// <summary>
	/// True while the menu is open and holds the level's pause.
	/// </summary>
	[HideInInspector]
	public bool Pause;
	[HideInInspector]
	public bool withFriendlyBug;

	bool canPressButtons = true;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		LevelController.OnForceUnpause += TurnOnButtonsPressable;
		LevelController.OnRestart += TurnOnButtonsPressable;
	}

	void OnDisable()
	{
		LevelController.OnForceUnpause -= TurnOnButtonsPressable;
		LevelController.OnRestart -= TurnOnButtonsPressable;
	}

	public bool CanPressButtons()
	{
		return canPressButtons;
	}

	/// <summary>
	/// Set when the save-me popup opens; the next unpause or restart sets it back.
	/// </summary>
	public void TurnOffButtonsPressable()
	{
		canPressButtons = false;
	}

	void TurnOnButtonsPressable()
	{
		canPressButtons = true;
	}

	public void BugsPanelInit()
	{
		withFriendlyBug = true;
		if (bugsPanel != null)
			bugsPanel.SetActive(true);
	}

	public void Show()
	{
		Pause = true;
		if (menu != null)
		{
			menu.SetActive(true);
			TweenAlpha.Begin(menu, tweenDuration, 1f).from = 0f;
		}
		if (setupMenu != null)
			setupMenu.SetActive(PauseButton.Instance != null && PauseButton.Instance.withSetupMenu);
		HidePowerUps(true);
	}

	/// <summary>
	/// Closes the menu and leaves the level's state as it is.
	/// </summary>
	public void Hide()
	{
		if (!Pause)
			return;
		Pause = false;
		if (menu != null)
			menu.SetActive(false);
		if (PauseButton.Instance != null)
			PauseButton.Instance.withSetupMenu = false;
		HidePowerUps(false);
	}

	public void Resume()
	{
		Hide();
		LevelController.Instance.Unpause();
	}

	public void OnResumeButtonClickEvent()
	{
		if (Pause && canPressButtons)
			Resume();
	}

	public void OnRestartButtonClickEvent()
	{
		if (Pause && canPressButtons)
		{
			Hide();
			LevelController.Instance.Unpause();
			LevelController.Instance.Restart();
		}
	}

	public void OnMenuButtonClickEvent()
	{
		if (Pause && canPressButtons)
		{
			canPressButtons = false;
			SceneLoader.fromScene = Scene.Game;
			SceneLoader.LoadMainMenu();
		}
	}

	/// <summary>
	/// Frogs and shields sit on the table under the menu, so they fade out while it is open.
	/// </summary>
	void HidePowerUps(bool hide)
	{
		foreach (PauseBehaviour b in new List<PauseBehaviour>(PauseBehaviour.Objects.Values))
		{
			if (b is Frog)
				if (hide) ((Frog)b).Hide(); else ((Frog)b).Unhide();
			else if (b is Shield)
				if (hide) ((Shield)b).Hide(); else ((Shield)b).Unhide();
		}
	}
}
