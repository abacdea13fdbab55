using UnityEngine;

/// <summary>
/// A level's button on the mission map: number, stars and lock. Tapping an open level shows its
/// welcome popup.
/// </summary>
public class MissionButton : MonoBehaviour
{
	[HideInInspector]
	public int ChapterID;
	[HideInInspector]
	public int levelId;

	public UILabel levelLabel;
	public UISprite[] stars;
	public GameObject lockIcon;
	// WelcomeScreenPopup prefab.
	public GameObject welcomeScreenPopup;
	// UserPointer prefab for a friend who reached this level.
	public GameObject friendPointer;

	public bool Locked { get; private set; }

	GameObject friend;

	/// <summary>
	/// Levels past the player's pointer are locked; so is the level the pointer is about to move
	/// to, until the move ends (UnlockLevel).
	/// </summary>
	public void Refresh()
	{
		LevelsSettings settings = LevelsSettings.Instance;
		Locked = levelId > settings.UserPointerLevel ||
			(levelId == settings.UserPointerDestinationLevelId && settings.GetChapterState(settings.FindChapterByLevel(levelId) - 1));

		int count = Locked ? 0 : settings.GetStarsCount(levelId);
		for (int i = 0; stars != null && i < stars.Length; i++)
			stars[i].enabled = i < count;
		if (lockIcon != null)
			lockIcon.SetActive(Locked);
		if (levelLabel != null)
		{
			levelLabel.text = levelId.ToString();
			levelLabel.enabled = !Locked;
		}
	}

	public void UnlockLevel()
	{
		LevelsSettings.Instance.UserPointerDestinationLevelId = 0;
		Refresh();
	}

	public void ShowFriend(PlayerInfo player)
	{
		if (friendPointer == null)
			return;
		if (friend == null)
			friend = NGUITools.AddChild(gameObject, friendPointer);
		friend.GetComponent<UserPointer>().UpdateData(player);
	}

	void OnClick()
	{
		if (Locked || welcomeScreenPopup == null || PopupStack.Instance == null)
			return;
		if (MainViewManager.Instance != null && MainViewManager.Instance.pressableAvaibling != null &&
			!MainViewManager.Instance.pressableAvaibling.canPressButtons)
		{
			return;
		}

		GameObject popup = NGUITools.AddChild(PopupStack.Instance.UIRoot, welcomeScreenPopup);
		popup.GetComponent<WelcomeScreenPopup>().InitializeWelcomeScreen(levelId);
		PopupStack.Instance.OpenPopup(popup);
	}
}
