/*
 * Fills the level start popup. InitializeWelcomeScreen must be called with the level id before the
 * play handler uses it; it sets the title, earned stars, objectives, leaderboard level and best
 * score. Update waits until the popup's x scale has grown to at least 1, then notifies the
 * leaderboard once. The play button goes through the shared PressableAvaibling gate and opens a
 * lives popup when no lives are left.
 */
using UnityEngine;
using System.Linq;

public class WelcomeScreenPopup : MonoBehaviour
{
	public UILabel title;
	public UISprite[] stars;
	public UILabel bestScore;
	public GameObject getLivesPopup;

	private int _levelId;
	private GameObject popup;
    public LeaderboardsPopup leaderboards;
	public GameObject PlayBtn;
	public PressableAvaibling pressableAvaibling;

    private bool loaded;

	public void InitializeWelcomeScreen(int levelId)
	{
		_levelId = levelId;
		title.text = Localization.Get( "lbl_levelTitle").ToUpper() + " " + _levelId.ToString();
		SetStars();
		InitializeObjectives();
	    leaderboards.UpdateLevelId(levelId, true);
		bestScore.text = string.Format(Localization.Get("lbl_bestScore"), LevelsSettings.Instance.GetScore(levelId));
	}

    void Update()
    {
        if (!loaded)
        {
            if (transform.localScale.x >= 1) {
                loaded = true;
                leaderboards.OnWelcomePopupLoaded();
            }
        }
    }

	private void InitializeObjectives()
	{
		LevelData level = DataLoader.Instance.GetLevel(_levelId);

		// An action whose name contains Worm, in any event, switches the objective panel to its
		// parameterless setup instead of the level's listed objectives; the inner break only
		// leaves the action loop, so the outer check is needed.
		bool hasWorms = false;
		foreach (EventData ev in level.events)
		{
			foreach (ActionData action in ev.actions)
			{
				if (action.name.Contains("Worm"))
				{
					hasWorms = true;
					break;
				}
			}

			if (hasWorms)
				break;
		}

		if (hasWorms)
			WelcomeScreenObjectiveLoader.Instance.Setup();
		else
			WelcomeScreenObjectiveLoader.Instance.Setup(level.objectives);
	}

	private void SetStars()
	{
		// Stars are only enabled here, so the array must start hidden and hold at least as many
		// stars as GetStarsCount returns.
		for (int i = 0; i < LevelsSettings.Instance.GetStarsCount(_levelId); i++)
		{
			stars[i].enabled = true;
		}
	}

	public void OnPlayButtonClickEvent()
	{
		if (pressableAvaibling.canPressButtons)
		{
			pressableAvaibling.TurnOffButtonsPressable();
			if (LivesController.Instance.LivesCount > 0)
				SceneLoader.LoadLevel(_levelId);
			else
				OnGetLivesPopupEvent();
		}
	}

	public void InPress()
	{
		TweenScale.Begin(this.PlayBtn, 0.2f, new Vector3(0.85f, 0.85f, 1f));
	}

	public void OnOut()
	{
		EventDelegate.Add(TweenScale.Begin(PlayBtn, 0.2f, new Vector3(0.95f, 0.95f, 1f)).onFinished,
			new EventDelegate.Callback(Pulse), true);
	}

	public void Pulse()
	{
		TweenScale ts = TweenScale.Begin(PlayBtn, 0.5f, new Vector3(1.1f, 1.1f, 1f));
		ts.method = UITweener.Method.EaseOut;
		ts.style = UITweener.Style.PingPong;
	}

    public void OnGetLivesPopupEvent()
    {
        popup = NGUITools.AddChild(NGUITools.FindInParents<UIRoot>(gameObject).gameObject, getLivesPopup);
        PopupStack.Instance.OpenPopup(popup);
    }
}
