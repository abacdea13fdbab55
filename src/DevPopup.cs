/*
 * Developer tools popup: finishing the level, restoring lives, resetting achievements, unlocking
 * levels, toggling debug labels and testing the reward ad flow. When a rewarded-ad view is
 * broadcast while the popup is enabled, it closes the top popup and opens a congratulations popup
 * initialized with the juice flag.
 */
using UnityEngine;

public class DevPopup : Popup 
{
	public GameObject rewardAdPopup;
	public GameObject congratPopup;

    [HideInInspector]
	public string unlockLevel;
	
	
	void OnEnable()
	{
		unlockLevel = string.Empty;
		Messenger.AddListener<bool>("OnRewardableAdViewedWithJuice", RewardableAdViewed);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener<bool>("OnRewardableAdViewedWithJuice", RewardableAdViewed);
	}
	
	
	
	public void FinishLevel()
	{
		Objective.CompleteAll();
	}
	
	public void OnOldUIEvent()
	{
		SceneLoader.LoadLevelMenu();
	}

    public void OpenLeaderboard()
    {
        Social.Active.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER", UnityEngine.SocialPlatforms.TimeScope.AllTime);
    }
	
	public void ShowRewardAdPopup()
	{
		GameObject rewardAdPopup = NGUITools.AddChild(PopupStack.Instance.UIRoot, this.rewardAdPopup);
		string reward;
		// Full lives means the ad would grant juice; otherwise it grants a single life.
		if (LivesController.Instance.LivesCount == GameSettings.Instance.maxLivesCount)
		{
			reward = "+" + GameSettings.Data.adRewardJuice.ToString() + " " + Localization.Get("Hint_Juice_Title");
		}
		else
		{
			reward = "+1 " + Localization.Get("lbl_life");
			
		}
		rewardAdPopup.transform.GetChild(2).GetComponent<UILabel>().text = reward;
		PopupStack.Instance.OpenPopup(rewardAdPopup);
	}

	public void RestoreLives()
	{
		LivesController.Instance.AddLives(5);
	}
	
	public void ResetAchievements()
	{
		AchievementsManager.Instance.Reset ();
	}
	
	public void OnUnlockAllEvent()
	{
		// An empty unlockLevel, as OnEnable leaves it, unlocks LevelsAmount levels; otherwise the
		// text is parsed as an integer, and Convert.ToInt32 throws FormatException on non-numeric
		// input.
		int unlockLevel;
		if (string.IsNullOrEmpty(this.unlockLevel))
		{
			unlockLevel = LevelsSettings.Instance.LevelsAmount;
		}
		else
		{
			unlockLevel = System.Convert.ToInt32(this.unlockLevel);
		}

		LevelsSettings.Instance.UnlockAll(unlockLevel);

        SceneLoader.fromScene = Scene.Game;
        SceneLoader.LoadMainMenu ();
	}
	
	public void TurnDevLabels()
	{
		TurnDevLabel("FPS");
		TurnDevLabel("BuildVersion");
	}
	
	private void TurnDevLabel(string name)
	{
		GameObject lbl = GameObject.Find(name);
		// Objects not found by name are skipped.
		if (lbl)
			LabelSwitcher(lbl.GetComponent<UILabel>());
	}
	
	private void LabelSwitcher(UILabel label)
	{
		// Flips a label between fully transparent and opaque white; any nonzero alpha counts as
		// visible.
		if (label.color.a == 0)
		{
			label.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			label.color = new Color(1f, 1f, 1f, 0f);
		}
	}

	private void RewardableAdViewed(bool withJuice)
	{
		PopupStack.Instance.ClosePopup();
		
		GameObject cgPopup = NGUITools.AddChild(PopupStack.Instance.UIRoot, congratPopup);
		cgPopup.SendMessage("Init", withJuice);
		PopupStack.Instance.OpenPopup(cgPopup);
	}
}
