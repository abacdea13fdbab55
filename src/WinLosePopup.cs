/*
 * Runs the end-of-level popup. OnEnable picks the win or lose panel from objective completion and
 * food health, then reports a score to the platform social service. A loss costs a life and shows
 * lives and score at once. A win chains timed steps: after delayForStart the score counts up, the
 * stars pop in and the rays grow and spin. For a new best the share button then flies in and
 * shakes. The bonus field shows any temporary power-up and a juice count-up, and then the win
 * panel's last child pulses. StopAnim jumps all of this to its end state, and beforeClosing ends
 * the endless loops.
 */
using System.Collections;
using UnityEngine;

public class WinLosePopup : MonoBehaviour
{
    UIPanel panel;
    UIPanel borderPanel;

    public GameObject win;
    public UILabel title;
    public UILabel score;
    public GameObject share;
    public GameObject fbShare;
    public AnimationCurve tweenCurve;
    public Vector3 fbShareScale;
    public UISprite[] stars;

    public float delayForStart = 0.5f;
    public float delayForBonus = 1.2f;
    public float tweenDuration = 1f;
    public float tweenDelay = 2f;
    public float shake = 1f;

    public float forOneStarTimer = 0.33f;
    public float raysTimer = 0.8f;
    public float rotationSpeed = 10f;
	public float delayAfterAnim = 1f;

    public UITexture rays;
    public GameObject particleStars;

    public GameObject bonusField;
    GameObject newPowerUp;
    UISprite newPowerUpSprite;
    UILabel newPowerUplbl;
    UIWidget newPowerUpWidget;

    public AudioClip starSound;
    public AudioClip highscoreSound;

    GameObject juice;
    UIWidget juiceWidget;
    UILabel winJuice;

    //AD
    public GameObject LivesPopup;

    //Lose
    public GameObject lose;
    public UILabel titleLose;
    public UILabel scoreLose;
    public LeaderboardsPopup leaderboards;
    public UISprite[] lives;
    public GameObject loseBug;
    public GameObject friendlyDead;

    public AudioClip winSound;
    public AudioClip loseSound;

    public float restoreMusic = 3f;
    public float restoreMusicWithFriendly = 2.5f;

    public PressableAvaibling pressableAvaibling;

    private Popup selfPopup;
    private Transform rayTransform;
    private UIButtonScale shareBtnScale;
    private IEnumerator coroutineCalc;
    private Vector3 shareOriginalPosition;
    private bool isAnimationFinish;
    private int starIndex;
    private bool beforeClosing;
    private GameObject selectButton;

    void Awake()
    {
        panel = GetComponent<UIPanel>();
        borderPanel = share.GetComponentInParent<UIPanel>();
		shareBtnScale = share.GetComponent<UIButtonScale>();
        PowerUpFieldInit();
        // Fixed child indices: bonusField child 3 holds the juice widget with its count label as
        // child 0, and child 2 is the power-up block read in PowerUpFieldInit, so reordering the
        // prefab's children breaks these lookups.
        juice = bonusField.transform.GetChild(3).gameObject;
        juiceWidget = juice.GetComponent<UIWidget>();
        winJuice = bonusField.transform.GetChild(3).GetChild(0).GetComponent<UILabel>();
        selfPopup = gameObject.GetComponent<Popup>();
        rayTransform = rays.transform;
    }

    void PowerUpFieldInit()
    {
        newPowerUp = bonusField.transform.GetChild(2).gameObject;
        newPowerUpSprite = newPowerUp.transform.GetChild(0).GetComponent<UISprite>();
        newPowerUplbl = newPowerUp.transform.GetChild(1).GetComponent<UILabel>();
        newPowerUpWidget = newPowerUp.GetComponent<UIWidget>();
    }

    void Start()
    {
        // Recorded before any fly-in moves the button, as the local spot ShareBestScore and
        // StopAnim send it back to.
        shareOriginalPosition = share.transform.localPosition;
    }
    
    void OnEnable()
    {
        Messenger.AddListener("SetLives", SetLives);
        leaderboards.UpdateLevelId(Global.LevelId, false);
        // A win needs both the objective done and food health above zero; zero health with the
        // objective met is still a loss.
        if (Objective.Completed && Food.Instance.Health > 0)
		{
            Win();
        }
        else
        {
            Lose();
        }

        string boardId = "LEADERBOARD_ID";
        
        // Submit the player's score after they level (at the opportune time).
        ReportScore(boardId);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("SetLives", SetLives);
    }

    void ReportScore(string leaderBoardId)
    {
        Social.ReportScore(LevelsSettings.Instance.LastCompletedLevel, leaderBoardId, (bool success) => {
            // Handle success or failure
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
        });
    }

    /// <summary>
    /// Инициализация глубины
    /// </summary>
    public void InitDepth()
    {
        // Puts the share button's panel at depth 3, above this panel at 1, so the flying share
        // button draws over the popup.
        panel.depth = 1;
        leaderboards.InitDepth();
		borderPanel.depth = 3;
    }

    void Lose()
    {
        // Each loss costs a life as soon as the popup is enabled, before SetLives draws the icons.
        LivesController.Instance.LifeLost();

        win.SetActive(false);
        share.SetActive(false);
        lose.SetActive(true);
		// When all friendly bugs were killed, the alternate art shows with the lose sound and the
		// same music fade and delayed FadeIn that Win uses; otherwise no sound plays here.
		if (FriendlyBug.KilledAll) {
            friendlyDead.SetActive(true);
            loseBug.SetActive(false);

            Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(loseSound));
            MusicController.Instance.FadeTo(0.5f, 0.5f);
            Invoke("FadeIn", 0.5f);
        }
        else
        {
            friendlyDead.SetActive(false);
            loseBug.SetActive(true);
        }
        SetLives();
        titleLose.text = string.Format(Localization.Get("lbl_levelFailed"), Global.LevelId.ToString()).ToUpper();
        scoreLose.text = LevelController.Instance.Score.ToString();
        
    }

    void Win()
    {
        Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(winSound));
        MusicController.Instance.FadeTo(0.5f, 0.5f);
        Invoke("FadeIn", 0.5f);

        win.SetActive(true);
        lose.SetActive(false);

        // The last child is the button that later pulses; its collider stays off until
        // StartEffects, so it can't be tapped during the first delay.
        win.transform.GetChild(win.transform.childCount - 1).gameObject.
            GetComponent<CircleCollider2D>().enabled = false;
        title.text = string.Format(Localization.Get("lbl_levelCompleted"), Global.LevelId.ToString()).ToUpper();
        foreach (UISprite star in stars)
        {
            star.enabled = false;
        }
        bonusField.SetActive(false);
        share.SetActive(false);

        // Resets state left by an earlier win, since OnEnable runs on every enable of the same
        // instance.
        starIndex = 0;
        beforeClosing = false;
        StopPulse();
        isAnimationFinish = false;
        coroutineCalc = null;

        // Invoke waits in scaled time, so multiplying by timeScale keeps the wait in real seconds:
        // at timeScale 0.5 a 0.5 delay becomes 0.25 scaled seconds, which is still 0.5 real
        // seconds.
        Invoke("StartEffects", delayForStart * Time.timeScale);
    }

    void FadeIn()
    {
        MusicController.Instance.FadeIn();
    }

    void StartEffects()
    {
        win.transform.GetChild(win.transform.childCount - 1).gameObject.
            GetComponent<CircleCollider2D>().enabled = true;
        float to = LevelController.Instance.Score;
        // Count-up length grows with stars: 0.33 × 3 stars × 1.2 ≈ 1.19 seconds; with 0 stars the
        // loop never runs and the label jumps straight to the score.
        float timer = forOneStarTimer * (LevelController.Instance.starsCount) * 1.2f;
        coroutineCalc = CalculationScore(0, to, timer, score);
        StartCoroutine(coroutineCalc);

        StartCoroutine("StarsInit");

        RaysEffect();

        // A new best brings the share button in at 1.3 star-times and pushes the bonus field to
        // 1.6; otherwise the bonus field comes at 1.3.
        if (LevelController.Instance.Score > LevelController.Instance.PrevScore)
        {
            Invoke("ShareBestScore", 1.3f * forOneStarTimer * (LevelController.Instance.starsCount) * Time.timeScale);
            Invoke("BonusField", 1.6f * forOneStarTimer * (LevelController.Instance.starsCount) * Time.timeScale);
        }
        else
        {
            Invoke("BonusField", 1.3f * forOneStarTimer * (LevelController.Instance.starsCount) * Time.timeScale);
        }
    }

    IEnumerator CalculationScore(float from, float to, float scoreTimer, UILabel label, string plusText = "")
    {
        float timer = 0;
        float scr = from;

        // Scaled like the Invoke delays, so the count lasts scoreTimer real seconds at any
        // positive time scale.
        scoreTimer *= Time.timeScale;

        while (timer < scoreTimer)
        {
            // Each frame adds the share deltaTime/scoreTimer of the target, so the sum nears to as
            // timer reaches scoreTimer; for example, 900 over 1.2 s at 60 fps adds 12.5 per frame.
            // The int cast truncates, and the line after the loop writes the exact target.
            float deltaScore = to * Time.deltaTime / scoreTimer;
            scr += deltaScore;
            timer += Time.deltaTime;
            label.text = plusText + ((int)scr).ToString();
            yield return null;
        }
        label.text = plusText + to.ToString();
    }
    
    IEnumerator StarsInit()
    {
        // starIndex is a field so StopAnim can reset it and show every earned star. Each star
        // bounces up from zero scale with the star sound, and the next one waits forOneStarTimer
        // plus 0.05 real seconds.
        while (starIndex < LevelController.Instance.starsCount)
        {
            stars[starIndex].enabled = true;
            stars[starIndex].transform.localScale = new Vector3(0, 0, 0);
            TweenScale ts = TweenScale.Begin(stars[starIndex].gameObject, forOneStarTimer, new Vector3(1f, 1f, 1f));
            ts.method = UITweener.Method.BounceIn;
            starIndex++;
            Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(starSound));
            yield return new WaitForSeconds((forOneStarTimer + 0.05f) * Time.timeScale);
        }
    }

    void RaysEffect()
    {
        // Rays grow from nothing over raysTimer and start spinning only when that tween finishes.
        rayTransform.localScale = new Vector3(0f, 0f, 0f);
        TweenScale.Begin(rays.gameObject, raysTimer, new Vector3(1f, 1f, 1f)).
            AddOnFinished(new EventDelegate.Callback(StartRaysRotation));
    }

    void StartRaysRotation()
    {
        StartCoroutine("RaysRotate");
    }

    IEnumerator RaysRotate()
    {
        // Spins about z at rotationSpeed degrees per second until beforeClosing is set.
        while (!beforeClosing)
        {
            rayTransform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * rotationSpeed);
            yield return null;
        }
    }

    void ShareBestScore()
    {
        Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(highscoreSound));
        share.SetActive(true);
        float timer = delayForStart * 0.8f;
		shareBtnScale.enabled = false;
        // The button starts at the pause button's world position at four times its size, then over
        // 0.8 × delayForStart flies to its recorded spot and shrinks to 1; its press scaling stays
        // off until the shaking ends.
        share.transform.position = PauseButton.Instance.transform.position;
        TweenPosition tp = TweenPosition.Begin(share, timer, transform.TransformPoint(shareOriginalPosition), true);
        tp.AddOnFinished(new EventDelegate.Callback(StartShaking));
        tp.method = UITweener.Method.Linear;
        tp.style = UITweener.Style.Once;

        share.transform.localScale = new Vector3(4f, 4f, 1f);
        TweenScale.Begin(share, timer, new Vector3(1f, 1f, 1f));
    }

    void StartShaking()
    {
        StartCoroutine("Shaking");
    }

    IEnumerator Shaking()
    {
        // Shakes this whole popup, not the share button, by up to 5 units for shake seconds of
        // scaled time, then restores its position and starts the share pulse.
        Vector3 originalPos = transform.localPosition;
        float shakeAmount = 5f;
        float curShake = shake;

        while (curShake > 0)
        {
            transform.localPosition = originalPos + (Vector3)(Random.insideUnitCircle * shakeAmount);
            curShake -= Time.deltaTime;
            yield return null;
        }

        curShake = 0;
        transform.localPosition = originalPos;

		shareBtnScale.enabled = true;
        StartTween();
    }

    void StartTween()
    {
        StartCoroutine("PulseCoroutine");
    }

    IEnumerator PulseCoroutine()
    {
        while (!beforeClosing)
        {
            // Each round restarts the curve-driven tween from scale 1 toward fbShareScale and then
            // waits tweenDelay; beforeClosing is checked only between rounds.
            TweenScale ts = TweenScale.Begin(fbShare, tweenDuration, fbShareScale);
            ts.from = Vector3.one;
            ts.style = UITweener.Style.Once;
            ts.animationCurve = tweenCurve;
            yield return new WaitForSeconds(tweenDelay);
        }
    }

    void BonusField()
    {
        bonusField.SetActive(true);
        // A non-empty TemporaryPowerUp shows the power-up first and delays the juice by 1.3 ×
        // delayForBonus; otherwise the juice shows at once.
        if (LevelController.Instance.TemporaryPowerUp != string.Empty)
        {
            ShowPowerUp();
        }
        else
        {
            Juice();
        }
    }

    void ShowPowerUp()
    {
        if (PauseMenu.Instance.withFriendlyBug)
        {
            bonusField.transform.GetChild(1).gameObject.SetActive(false);
        }
        string powerup = LevelController.Instance.TemporaryPowerUp;
        newPowerUp.SetActive(true);
        // Sprite and localization keys are built from the power-up name, so each power-up needs a
        // matching icon sprite and hint title entry.
        newPowerUpSprite.spriteName = powerup + "_icon";
        newPowerUplbl.text = Localization.Get("Hint_" + powerup + "_Title");
        newPowerUpWidget.alpha = 0;
        TweenAlpha.Begin(newPowerUp, delayForStart, 1);
        Invoke("Juice", delayForBonus * 1.3f * Time.timeScale);
    }

    void Juice()
    {
        if (PauseMenu.Instance.withFriendlyBug)
        {
            bonusField.transform.GetChild(1).gameObject.SetActive(false);
        }
        if (LevelController.Instance.TemporaryPowerUp != string.Empty)
        {
            newPowerUp.SetActive(false);
        }
        juice.SetActive(true);
        juiceWidget.alpha = 0;
        TweenAlpha.Begin(juice, delayForStart, 1).AddOnFinished(new EventDelegate.Callback(CalculateJuice));
    }

    void CalculateJuice()
    {
        coroutineCalc = CalculationScore(0, LevelController.Instance.juiceForLevel, delayForBonus, winJuice, "+ ");
        StartCoroutine(coroutineCalc);
        // The pulse starts when the juice count-up should end, delayForBonus real seconds after it
        // begins.
        Invoke("StartPulse", delayForBonus * Time.timeScale);
    }

    #region Methods
    /// <summary>
    /// Остановка всех анимаций и присвоение конечных значений
    /// </summary>
    void StopAnim()
    {
        // StopAnim jumps every animation to its end state and reopens the buttons; the music is
        // faded back in, as its pending fade-in is cancelled with the rest.
        pressableAvaibling.TurnOnButtonsPressable();
        // Drops every pending Invoke on this component, such as StartEffects, ShareBestScore,
        // BonusField, Juice, StartPulse and a delayed FadeIn.
        CancelInvoke();
        FadeIn();
        bonusField.SetActive(true);
        // coroutineCalc holds either the score or the juice count-up, whichever was started last;
        // it is null until the effects start.
        if (coroutineCalc != null)
            StopCoroutine(coroutineCalc);
        score.text = LevelController.Instance.Score.ToString();

        // Stopping by name only matches coroutines started by that name, which is how StarsInit
        // and Shaking were started.
        StopCoroutine("StarsInit");
        starIndex = 0;
        while (starIndex < LevelController.Instance.starsCount)
        {
            stars[starIndex].enabled = true;
            stars[starIndex].transform.localScale = Vector3.one;
            starIndex++;
        }

        // The share button is shown finished only for a new best, the same case in which
        // ShareBestScore was scheduled.
        if (LevelController.Instance.Score > LevelController.Instance.PrevScore)
        {
            StopCoroutine("Shaking");
            share.SetActive(true);
            share.transform.position = transform.TransformPoint(shareOriginalPosition);
            share.transform.localScale = Vector3.one;
            shareBtnScale.enabled = true;
        }
        // Child 1 is hidden here in every case, while Juice hides it only on friendly-bug levels.
        bonusField.transform.GetChild(1).gameObject.SetActive(false);
        newPowerUp.SetActive(false);
        juice.SetActive(true);
        winJuice.text = "+ " + LevelController.Instance.juiceForLevel.ToString();
        isAnimationFinish = true;
    }

    /// <summary>
    /// Выставление отображения жизней
    /// </summary>
	void SetLives()
	{
        // Also runs on each SetLives message while enabled. It loops to maxLivesCount, so lives
        // must hold that many icons; for example, with a maximum of 5 and 2 lives left it shows
        // the first two and hides three.
        for (int i = 0; i < GameSettings.Instance.maxLivesCount; i++)
        {
            if (i < LivesController.Instance.LivesCount)
            {
                lives[i].enabled = true;
            }
            else
            {
                lives[i].enabled = false;
            }
        }
    }
    #endregion

    public void OnShareBestScoreEvent()
    {
        if(pressableAvaibling.canPressButtons)
        {
            pressableAvaibling.TurnOffButtonsPressable();
            FacebookController.Instance.ShareBestScoreStory(Global.LevelId, LevelController.Instance.Score);
        }
    }

    public void OnRestartButtonClickEvent()
    {
        if (pressableAvaibling.canPressButtons)
        {
            pressableAvaibling.TurnOffButtonsPressable();
            // With the level lost and no lives left, the lives popup opens instead of a restart,
            // and the gate stays closed until a message such as PopupClosed reopens it.
            if (!Objective.Completed && LivesController.Instance.LivesCount == 0)
            {
                PopupStack.Instance.OpenPopup(NGUITools.AddChild(LevelController.Instance.fatherObject, LivesPopup));
            }
            else
            {
                // A restart during the win animation first jumps it to its end state, which also
                // reopens the gate; beforeClosing then ends the rays and share loops.
                if (win.activeSelf)
                {
                    StopAnim();
                }
                beforeClosing = true;
                selfPopup.SM_ClosePopup();
                LevelController.Instance.Restart();
            }
        }
    }

    public void OnMenuButtonClickEvent()
    {
        if (pressableAvaibling.canPressButtons)
        {
            pressableAvaibling.TurnOffButtonsPressable();
            // A tap during the win animation first shows the end state and leaves for the menu only
            // after delayAfterAnim; the lose panel has no animation and leaves at once.
            if (!win.activeSelf || isAnimationFinish && !beforeClosing)
            {
                ToMainMenu();
            }
            else
            {
                StopAnim();
                // StopAnim reopens the gate, so this delayed call can pass it; a second tap before
                // then finds isAnimationFinish set and leaves at once, and the delayed call then
                // meets a closed gate and does nothing.
                Invoke("MenuButtonClickEvent", delayAfterAnim * Time.timeScale);
            }
        }
    }

	public void MenuButtonClickEvent () {
        if (pressableAvaibling.canPressButtons)
        {
            pressableAvaibling.TurnOffButtonsPressable();
            ToMainMenu();
        }
    }

    void ToMainMenu()
    {
        beforeClosing = true;
        SceneLoader.fromScene = Scene.Game;
        SceneLoader.LoadMainMenu();
    }

    public void InPress()
    {
        // Takes whatever object is under the pointer as the pressed button, so OnOut and Pulse
        // scale that same object afterwards.
        selectButton = UICamera.hoveredObject;
        TweenScale.Begin(selectButton, 0.2f, new Vector3(0.85f, 0.85f, 1f));
    }

    public void OnOut()
    {
        // The true argument adds Pulse as a one-shot callback, so it runs once when the scale-back
        // tween finishes.
        EventDelegate.Add(TweenScale.Begin(selectButton, 0.2f, new Vector3(0.95f, 0.95f, 1f)).onFinished,
            new EventDelegate.Callback(Pulse), true);
    }

    public void Pulse()
    {
        // Marks the animation finished, so once the last button pulses, a menu tap leaves without
        // going through StopAnim.
        isAnimationFinish = true;
        TweenScale ts = TweenScale.Begin(selectButton, 0.5f, new Vector3(1.1f, 1.1f, 1f));
        ts.from = new Vector3(0.95f, 0.95f, 1f);
        ts.method = UITweener.Method.EaseOut;
        ts.style = UITweener.Style.PingPong;
    }

    void StartPulse()
    {
        // The pulse targets the win panel's last child and hooks its press and drag-out events;
        // a handler already hooked by an earlier win is not added again.
        selectButton = win.transform.GetChild(win.transform.childCount - 1).gameObject;

        UIEventTrigger t = selectButton.GetComponent<UIEventTrigger>();
        EventDelegate.Add(t.onPress, InPress);

        EventDelegate.Add(t.onDragOut, OnOut);
        Pulse();
    }

    void StopPulse()
    {
        // Resets the last child's scale and disables any leftover TweenScale, so a new win does
        // not start with the button still pulsing.
        selectButton = win.transform.GetChild(win.transform.childCount - 1).gameObject;
        selectButton.transform.localScale = Vector3.one;
        TweenScale ts = selectButton.GetComponent<TweenScale>();
        if (ts != null)
            ts.enabled = false;
    }
}
