using UnityEngine;

/// <summary>
/// The main menu scene's view manager: main menu, mission map, store and credits; it also opens
/// the settings popup.
/// </summary>
public class MainViewManager : BaseViewManager
{
	public static MainViewManager Instance { get; private set; }

	public GameObject mainMenuView;
	public GameObject missionMapView;
	public GameObject storeView;
	public GameObject creditsView;
	// Settings popup prefab: a fresh copy for each open.
	public GameObject settingsPopup;

	public PressableAvaibling pressableAvaibling;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	protected override void OnEnable()
	{
		// Coming back from a level (or a reload after a progress change) opens the map; a start
		// opens the main menu. The mark is spent here.
		defaultView = SceneLoader.fromScene == Scene.Game ? missionMapView : mainMenuView;
		SceneLoader.fromScene = Scene.MainMenu;
		base.OnEnable();
	}

	public void OnMissionMapEvent()
	{
		ShowView(missionMapView);
	}

	public void OnStoreEvent()
	{
		ShowView(storeView);
	}

	public void OnCreditsEvent()
	{
		ShowView(creditsView);
	}

	public void OnSettingsEvent()
	{
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(PopupStack.Instance.UIRoot, settingsPopup));
	}

	public void OnMainMenuEvent()
	{
		ShowView(mainMenuView);
	}

	public void OnMainMenuEventFromMap()
	{
		ShowView(mainMenuView);
	}

	/// <summary>
	/// The store is left for the view it was opened from.
	/// </summary>
	public void OnBackFromStoreEvent()
	{
		ShowView(previousView != null && previousView != storeView ? previousView : mainMenuView);
	}
}
