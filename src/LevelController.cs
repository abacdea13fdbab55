/*
 * Runs a single level in play: it watches each frame for defeat (food eaten or environment
 * destroyed) or victory (friendly bugs all killed or objective done), drives pause and unpause,
 * and scores enemy kills with a timed combo bonus. On defeat it pauses and opens the save-me
 * popup. On an ice environment it first plays a plate-fall animation. On finish it saves stars,
 * best score, rate-us counters and analytics, then raises OnFinish. Restart zeroes the per-play
 * counters and hands reloading to LevelLoader. Other scripts subscribe to its static events, and
 * it subscribes to enemy-death and juice events while enabled.
 */
using UnityEngine;
using System;
using System.Linq;
using GameAnalyticsSDK;

public class LevelController : MonoBehaviour
{
	public delegate void EventAction();
	public delegate void ScoreUpdateAction(int score, int comboScore, Vector2 position, bool showScoreLabel);

	/// <summary>
	/// Awake keeps the first controller as the shared instance and destroys later duplicates. The
	/// static properties below return defaults while it is null.
	/// </summary>
	private static LevelController instance;

	public static event EventAction OnRestart;
	public static event EventAction OnFinish;
	public static event EventAction OnPause;
	public static event EventAction OnUnpause;
	public static event EventAction OnForcePause;
	public static event EventAction OnForceUnpause;
	public static event ScoreUpdateAction OnScoreUpdate;

	public GameObject winEffect;

	public LevelState state;
	public float speed = 1f;
	public int juiceForLevel;
	public int juiceSpent;
	public int bugsOnLevel;
	private float delay;
	public GameObject winLosePopup;
	public GameObject saveMeScreen;

	public GameObject fatherObject;
	
	[HideInInspector]
	public bool saveMeToggle;
	[HideInInspector]
	public int starsCount; // stars for level
	private bool saveMeToggleArmed;
	private bool isIce;
	private string temporaryPowerUp = string.Empty;
	
	[HideInInspector]
	public float levelTimer;
	[HideInInspector]
	public string failReason;
	[HideInInspector]
	public int loseCount;	// Times levels failed
	[HideInInspector]
	public bool saveMeUsed;
	[HideInInspector]
	public PowerUp powerUpHintShowed;
	
	[HideInInspector]
	public bool isRestarting;

	private int score;
	private int prevScore;

	private int comboScoreForLevel;

	/// <summary>
	/// Kills closer together than this many milliseconds extend a combo streak.
	/// </summary>
	public int comboInterval = 500; //ms
	/// <summary>
	/// Bonus fraction applied per streak length. The first combo kill uses index 0, and streaks
	/// longer than the array reuse the last entry.
	/// </summary>
	public float[] comboMultiplier = {0.3f, 0.3f, 0.3f, 0.5f, 0.5f, 0.5f, 0.7f, 0.7f, 0.7f, 1f};

	private int enemiesDeadCount;
	/// <summary>
	/// Starts at object creation, so a kill within comboInterval of creation already counts as a
	/// combo.
	/// </summary>
	private DateTime lastKillTime = DateTime.Now;
	
	public string TemporaryPowerUp {
	    get { return temporaryPowerUp; }
	}

	#region UnityFunctions
	void Awake()
	{
		if (instance == null) {
			instance = this;
		} else {
			Destroy(gameObject);
		}

		// RateUs
		if (RateUsAlertManager.Instance != null) {
			RateUsAlertManager.Instance.afterVictory = false;
		}
	}

	void Update()
	{		
		levelTimer += Time.deltaTime;

		// Both branches change state away from Unpaused: OpenSaveMe pauses and LevelFinished sets
		// Finished. Each outcome is therefore handled on one frame only.
		if (instance.state == LevelState.Unpaused && !PauseBehaviour.pauseDelay) {
			if (Food.Instance.Health <= 0 || Environment.Destroyed) {
			    // Only an ice environment whose destruction caused the loss gets the plate-fall
			    // animation before the save-me popup.
			    if (Environment.Destroyed && Helper.GetName(Environment.current.name) == "IceEnvironment") {
                    isIce = true;
                    DoPlateFall();
                }
				OpenSaveMe();
			} else if (FriendlyBug.KilledAll || Objective.Completed) {
			    // The popup is not opened here. Only the win effect is scheduled, after delay: 1
			    // second once DoPlateFall has run, 0 after ResetScaleAndFade.
			    LevelFinished(false);
				Invoke("OpenWinEffect", delay);
			}
		}
	}

	void OnApplicationFocus(bool focus)
	{
		// Losing focus while playing presses the pause button, so the level is paused rather than
		// left running in the background.
		if (!focus && state == LevelState.Unpaused) {
			PauseButton.Instance.OnTap();
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		if (!pause && state == LevelState.Unpaused) {
			PauseButton.Instance.OnTap();
		}
	}
	#endregion
	
	#region Menu
	// On spot pressed it switches between true and false
	public void SwitchSaveMeToggle() {
		// The first call only arms the switch and leaves saveMeToggle unchanged. Every later call
		// flips it.
		if (saveMeToggleArmed) {
			saveMeToggle = !saveMeToggle;
		}
		saveMeToggleArmed = true;
	}
	#endregion
	
	#region PauseManagement
	public void SwitchPause()
	{
		// Finished and any other state are ignored, so a finished level cannot be paused or
		// unpaused from here.
		if (instance.state == LevelState.Paused || instance.state == LevelState.Unpaused)
		{
			if (instance.state == LevelState.Paused)
			{
				Unpause();
			}
			else
			{
				Pause();
			}
		}
	}
	
	public void Pause(bool triggerEvent = true)
	{
		instance.state = LevelState.Paused;
		Enemy.PauseAll();
		// triggerEvent suppresses only OnPause. OnForcePause is raised on every pause, so its
		// listeners react even to silent pauses.
		if (triggerEvent && OnPause != null) {
			OnPause();
		}
		if (OnForcePause != null) {
			OnForcePause();
		}
	}
	
	public void Unpause(bool triggerEvent = true)
	{
		instance.state = LevelState.Unpaused;
		Enemy.UnpauseAll();
		if (triggerEvent && OnUnpause != null) {
			OnUnpause();
		}
		if (OnForceUnpause != null) {
			OnForceUnpause();
		}
	}

	public void Restart()
	{
		isRestarting = true;
		// Finished stops Update from testing win or lose conditions while the level reloads. A
		// "start" LevelEvent's Setup later sets Unpaused again.
		instance.state = LevelState.Finished;
		levelTimer = 0;
		failReason = string.Empty;
		score = 0;
		comboScoreForLevel = 0;
		enemiesDeadCount = 0;
		saveMeUsed = false;
		
		// RateUs
		if (RateUsAlertManager.Instance != null) {
			RateUsAlertManager.Instance.afterVictory = false;
		}

		// Undoes the plate-fall scaling and fading if an ice loss happened earlier.
		if (isIce) {
            ResetScaleAndFade();
		}

		DestroyOnRestart.DestroyAll();
		if (OnRestart != null) {
			OnRestart();
		}
		
		// Runs after OnRestart listeners have reset themselves, and reloads events for the new
		// play.
		LevelLoader.Instance.Restart();
	}
	
	public void OpenSaveMe()
	{
		// Returns early when a save-me popup is already on top of the stack, so repeated calls
		// never stack a second copy.
		if (PopupStack.CurrentPopup != null && PopupStack.CurrentPopup.GetComponent<SaveMePopup>() != null) {
			return;
		}
		
		PauseMenu.Instance.TurnOffButtonsPressable();
		if (instance.state == LevelState.Unpaused) {
			Pause();
		}
		GameObject popup = NGUITools.AddChild(this.fatherObject, saveMeScreen);
		PopupStack.Instance.OpenPopup(popup);
	}
	#endregion

	/// <summary>
	/// Victory is decided by Objective.Completed, not by withPopup. withPopup only controls whether
	/// the win/lose popup opens at the end.
	/// </summary>
	public void LevelFinished(bool withPopup)
	{
		instance.state = LevelState.Finished;

		// First play
		if (PlayerPrefsExt.GetInt("FirstPlay") != 1) {
			PlayerPrefsExt.SetInt("FirstPlay", 1);
		}

		if (Objective.Completed) //victory
		{
			// RateUs
			if (RateUsAlertManager.Instance != null) {
				RateUsAlertManager.Instance.afterVictory = true;
			}

			if (powerUpHintShowed != PowerUp.Null) {
				PlayerPrefsExt.SetInt(powerUpHintShowed.ToString() + "HintUsed", 1);
			}

            if (UnityAdsController.Instance != null) {
                UnityAdsController.Instance.currentLevel = Global.LevelId;
            }
		    
			LevelsSettings.Instance.FocusLevel = Global.LevelId;
            // Advances focus to the next level only for a clean win of the highest level available
            // so far.
            if (!Environment.Destroyed && !FriendlyBug.KilledAll && Global.LevelId == LevelsSettings.Instance.AvailableLevel) {
                LevelsSettings.Instance.UserPointerDestinationLevelId = Global.LevelId + 1;
                LevelsSettings.Instance.FocusLevel = Global.LevelId + 1;
            }

			temporaryPowerUp = Inventory.Instance.GetTemporaryPowerUp();

			// RateUs.GamesPlayedRateUs
			string rateUsGateKey = "RateUsGate";
			// Once the gate key exists, each victory increments the played-games counter. Until
			// then, the key is created only by winning the level whose id equals
			// showRateUsAfterGame.
			if (PlayerPrefsExt.HasKey(rateUsGateKey)) {
				string key = "GamesPlayedRateUs";
				int gamesPlayed = PlayerPrefsExt.GetInt(key, 0);
				PlayerPrefsExt.SetInt(key, gamesPlayed + 1);
			} else if (Global.LevelId == GameSettings.Data.showRateUsAfterGame) {
				PlayerPrefsExt.SetInt(rateUsGateKey, 0);
			}

			// Need login award
			LevelsSettings.Instance.IsNeedLogin(Global.LevelId);

			Messenger.Broadcast("LevelCompletedSuccessfully");
		} else // lose
		{
			loseCount++;
			failReason = FriendlyBug.KilledAll ? "Friendly bugs killed" : "Food eaten";
		}
		Inventory.Instance.SaveTemporary(Objective.Completed);
		
		// When the environment was destroyed or friendly bugs were killed, starsCount keeps its
		// previous value.
		if (!Environment.Destroyed && !FriendlyBug.KilledAll) {
			starsCount = StarsCalculation();
		}

		// The stored best score is read before it may be overwritten, so PrevScore still holds the
		// old best for comparison.
		prevScore = LevelsSettings.Instance.GetScore(Global.LevelId);
		if (score > LevelsSettings.Instance.GetScore(Global.LevelId)) {
			LevelsSettings.Instance.SetScore(Global.LevelId, score);

			// Facebook score
			if (FacebookController.IsAuthenticated) {
				FacebookController.Instance.UpdateUserScore(Global.LevelId, score);
			}
		}

		powerUpHintShowed = PowerUp.Null;

		PlayerPrefsExt.Save();

		// Analytics
		if (GameAnalyticsManager.Instance) {
			GameAnalyticsManager.Instance.SubmitProgressEvent(Global.LevelId, (Objective.Completed) ? GA_Progression.GAProgressionStatus.GAProgressionStatusComplete : GA_Progression.GAProgressionStatus.GAProgressionStatusFail, score);
			// Reports juice earned for the level as a source and juice spent as a sink.
			GameAnalyticsManager.Instance.SubmitResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, juiceForLevel);
			GameAnalyticsManager.Instance.SubmitResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, juiceSpent);
		}

		Messenger.Broadcast("OnLevelCompleted");

		if (OnFinish != null) {
			OnFinish();
		}

		if (withPopup) {
			OpenWinLose();
		}
	}

	public void OpenWinLose()
	{
		winLosePopup.SetActive(true);
		winLosePopup.SendMessage("InitDepth");
		PopupStack.Instance.OpenPopup(winLosePopup);
		Messenger.Broadcast("SyncProgress");
	}

	#region Properties

	public bool Paused
	{
		get { return instance.state == LevelState.Paused; }
	}
	
	public bool Unpaused
	{
		get { return instance.state == LevelState.Unpaused; }
	}
	
	public static string LevelFailReason
	{
		get { return instance == null ? string.Empty : instance.failReason; }
	}
	
	public static int LevelFailedCount
	{
		get { return instance == null ? 0 : instance.loseCount;	}
	}

	public static int JuiceForLevel {
		get { return instance == null ? 0 : instance.juiceForLevel; }
	}

	#endregion

	public static LevelController Instance
	{
		get { return instance; }
	}

	void OpenWinEffect()
	{
		Instantiate(winEffect);
	}

	/// <summary>
	/// Sets delay to 1 so the win effect waits for the fall. It shows the fall object, removes
	/// nearby enemies, then shrinks the food and plate to half size and fades them out.
	/// </summary>
	private void DoPlateFall()
	{
        delay = 1;
        GameObject plate = GameObject.FindGameObjectWithTag("Plate");
	    GameObject fall = GameObject.FindGameObjectWithTag("PlateFall").transform.GetChild(0).gameObject;
	    fall.SetActive(true);

	    RemoveEnemies();

        ScaleAndFade(Food.Instance.gameObject, 0.5f, 0, 0.2f);
        ScaleAndFade(plate, 0.5f, 0, 0.2f);
	}

    void ScaleAndFade(GameObject obj, float scale, float fade, float duration)
    {
        // The scale tween starts after 0.1 s with ease-out. When it finishes, an alpha tween of
        // the same duration fades the object and its children.
        TweenScale tweenScale = TweenScale.Begin(obj, duration,
                                        new Vector3(scale, scale, scale));
        tweenScale.delay = 0.1f;
        tweenScale.method = UITweener.Method.EaseOut;
        tweenScale.AddOnFinished(new EventDelegate(() =>
        {
            TweenAlpha.Begin(obj, duration, fade);
            if (obj.transform.childCount != 0)
            {
                for (int i = 0; i < obj.transform.childCount - 1; i++)
                {
                    TweenAlpha.Begin(obj.transform.GetChild(i).gameObject, duration, fade);
                }
            }
        }));
    }

    void RemoveEnemies()
    {
        foreach (GameObject enemy in Enemy.enemies.Keys)
        {
            // Worm enemies are kept. Other enemies closer than 300 units to the food disappear.
            if (!enemy.name.Contains("Worm") && Vector3.Distance(enemy.transform.position, Food.Instance.transform.position) < 300)
                Enemy.enemies[enemy].Disappear();
        }
    }

    public void ResetIce()
    {
        if (isIce) {
            ResetScaleAndFade();
        }
    }

    /// <summary>
    /// Reverses DoPlateFall immediately: delay back to 0, fall object hidden, plate and food
    /// restored to unit scale and full opacity.
    /// </summary>
    void ResetScaleAndFade()
    {
        delay = 0;
        GameObject plate = GameObject.FindGameObjectWithTag("Plate");
        GameObject fall = GameObject.FindGameObjectWithTag("PlateFall").transform.GetChild(0).gameObject;
        fall.SetActive(false);

        plate.transform.localScale = Vector3.one;
        plate.GetComponent<SpriteRenderer>().color = Color.white;
        GameObject food = Food.Instance.gameObject;
        food.transform.localScale = Vector3.one;
        food.GetComponent<UIWidget>().alpha = 1;

        if (food.transform.childCount != 0)
        {
            for (int i = 0; i < food.transform.childCount - 1; i++)
            {
                TweenAlpha.Begin(food.transform.GetChild(i).gameObject, 0f, 1f);
            }
        }
    }

    private int StarsCalculation()
    {
        int count;
        // Health thresholds: full health gives 3 stars, at least 70% gives 2, at least 10% gives
        // 1, otherwise 0. At exactly 70% the 2-star branch matches first. With maxHp 100 and
        // health 50, the third branch gives 1.
        if (Food.Instance.Health == Food.Instance.maxHp)
        {
            count = 3;
        }
        else if (Food.Instance.Health < Food.Instance.maxHp && Food.Instance.Health >= Food.Instance.maxHp * 0.7)
        {
            count = 2;
        }
        else if (Food.Instance.Health <= Food.Instance.maxHp * 0.7 && Food.Instance.Health >= Food.Instance.maxHp * 0.1)
        {
            count = 1;
        }
        else
        {
            count = 0;
        }

        // The saved star count only ever rises. A worse replay returns its own count but leaves
        // the stored value unchanged.
        if (count > LevelsSettings.Instance.GetStarsCount(Global.LevelId))
        {
            LevelsSettings.Instance.SetStarsCount(Global.LevelId, count);
        }
        
        return count;
    }

	public int Score {
		get {
			return score;
		}
	}

	public int PrevScore {
		get {
			return prevScore;
		}
	}
	
	public int ComboScoreForLevel {
		get {
			return comboScoreForLevel;
		}
	}

	public int CalculateComboScore(int score) {
		float multiplier = 0;
		// Expects enemiesDeadCount of at least 1, which UpdateScore ensures by incrementing it
		// first. Example: score 100 on the 4th combo kill gives index 3, multiplier 0.5, result
		// 50. An 11th combo kill uses the last entry, 1.0.
		if(enemiesDeadCount <= comboMultiplier.Length) {
			multiplier = comboMultiplier[enemiesDeadCount - 1];
		} else {
			multiplier = comboMultiplier[comboMultiplier.Length - 1];
		}

		return Mathf.RoundToInt(score * multiplier);
	}

	
	public void UpdateScore(Enemy enemy) {
		DateTime now = DateTime.Now;
		int comboScore = 0;
		
		// A kill more than comboInterval after the previous one resets the streak and earns no
		// bonus. Example: two 100-point kills 200 ms apart give the second one streak 1, combo 30,
		// and add 130 to the score.
		if((now.Subtract(lastKillTime).TotalMilliseconds) < comboInterval) {
			enemiesDeadCount++;
			
			comboScore = CalculateComboScore(enemy.score);
		} else {
			enemiesDeadCount = 0;
		}
		
		lastKillTime = now;
		
		comboScoreForLevel += comboScore;
		score += enemy.score + comboScore;
		
		if (OnScoreUpdate != null) {
			// Listeners receive the base score and the combo bonus separately, with the enemy's
			// position and label flag.
			OnScoreUpdate(enemy.score, comboScore, enemy.transform.position, enemy.showScoreLabel);	
		}
	}
	
	private void OnLocalProgressReverted()
	{
		// A progress revert during an unfinished level returns to the main menu. A finished level
		// is left alone.
		if (state != LevelState.Finished) {
			SceneLoader.fromScene = Scene.Game;
			SceneLoader.LoadMainMenu();
		}
	}
	
	private void OnJuiceUsed(int amountUsed) {
        juiceSpent += amountUsed;
	}

	void OnEnable()
	{
		Enemy.OnEnemyDead += UpdateScore;
		Inventory.OnJuiceUsed += OnJuiceUsed;		
		Messenger.AddListener("LocalProgressReverted", OnLocalProgressReverted);
	}

	void OnDisable()
	{		
		Enemy.OnEnemyDead -= UpdateScore;
		Inventory.OnJuiceUsed -= OnJuiceUsed;
		Messenger.RemoveListener("LocalProgressReverted", OnLocalProgressReverted);
	}
}
