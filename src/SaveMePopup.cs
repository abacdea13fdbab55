/*
 * Shows the second-chance offer after a loss. Start sets up the food picture, power-up icon and
 * price, then a timed chain moves the title into place, pops in the restore button, then the
 * give-up button, and starts pulsing the restore button. While the popup is open, the level bar's
 * panel sits one depth above it. Either choice puts the bar one depth below. Restoring uses
 * RestoreFood, restores the food and clears enemies with a freeze on ice or snow levels, or a
 * nuclear blast otherwise.
 */
using UnityEngine;

public class SaveMePopup : Popup
{
    public float titleMoveDuration = .5f;
    public float timeToMoveTitle = .5f;
    public float scaleDuration = .5f;
    public float startPulse = .2f;
    public float restoreMusic = 2;

    public GameObject title;
    public GameObject restoreBtn;
    public GameObject giveUpBtn;
    public UILabel juicePrice;
    public GameObject nuclear;
    public GameObject freeze;
    public UISprite food;
    public UISprite powerUpIcon;
    public GameObject miniStorePopup;
    public AnaliticsEventTrigger analyticsTrigger;
    public AnimationCurve curve;
    public AudioClip loseSound;
    /// <summary>
    /// Designed local position of the title, recorded in Init before the title is moved to the
    /// world origin; MoveTitle tweens back to it.
    /// </summary>
    private Vector3 titlePos;

    void Start()
    {
        // Must run before MoveTitle fires, because it records titlePos, which the tween targets.
        Init();
        Invoke("MoveTitle", timeToMoveTitle);
        MusicController.Instance.FadeTo(.5f, .5f);
        Invoke("FadeIn", 0.5f);
    }

    void FadeIn()
    {
        MusicController.Instance.FadeIn();
    }

    void Init()
    {
        GameObject levelBar = ObjectiveLoader.Instance.levelBar;
        // One above this popup's depth, so the level bar draws over it while the popup is open.
        levelBar.GetComponentInParent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
        SetFoodPic(Food.Instance.Type);
        if (IceLevel())
            powerUpIcon.spriteName = "Freeze";
        else
            powerUpIcon.spriteName = "Napalm";
        // Yields "Freeze_icon" or "Napalm_icon".
        powerUpIcon.spriteName += "_icon";
        // The free label shows only when RestoreFood is in stock and AvailableSaveMeFree is still
        // 0; otherwise the price is shown.
        if (Inventory.Instance.Available(PowerUp.RestoreFood) &&
            PlayerPrefsExt.GetInt("AvailableSaveMeFree") == 0)
            juicePrice.text = Localization.Get("lbl_saveMeFree").ToUpper();
        else
            juicePrice.text = Inventory.Instance.GetPrice(PowerUp.RestoreFood).ToString();
        // Both buttons start hidden; the tween chain after MoveTitle reveals them in turn.
        restoreBtn.SetActive(false);
        giveUpBtn.SetActive(false);
        titlePos = title.transform.localPosition;
        title.transform.position = Vector3.zero;
        Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(loseSound));
    }

    void SetFoodPic(string picName)
    {
        food.spriteName = picName;
        food.MakePixelPerfect();
        // Shrinks to 87% of the pixel-perfect size, so 100 px becomes 87.
        food.transform.localScale *= .87f;
    }

    void MoveTitle()
    {
        TweenPosition position = TweenPosition.Begin(title, titleMoveDuration, titlePos);
        position.style = UITweener.Style.Once;
        position.method = UITweener.Method.EaseInOut;
        position.SetOnFinished(ShowRestoreBtn);
    }

    void ShowRestoreBtn()
    {
        ScaleEffect(restoreBtn, scaleDuration, Vector3.zero, Vector3.one, UITweener.Style.Once, UITweener.Method.BounceIn, ShowGiveUpBtn);
    }

    void ShowGiveUpBtn()
    {
        // Kept off during the pop-in tween and switched back on in BtnScaleOn.
        giveUpBtn.GetComponent<UIButtonScale>().enabled = false;
        ScaleEffect(giveUpBtn, scaleDuration, Vector3.zero, Vector3.one, UITweener.Style.Once, UITweener.Method.BounceIn, BtnScaleOn);
    }

    void ScaleEffect(GameObject obj, float duration, Vector3 from, Vector3 to, UITweener.Style style, UITweener.Method method, EventDelegate.Callback callback = null)
    {
        obj.SetActive(true);
        obj.transform.localScale = from;
        TweenScale scale = TweenScale.Begin(obj, scaleDuration, to);
        scale.style = style;
        scale.animationCurve = curve;
        // The final true makes the callback one-shot, so it fires once and is removed.
        EventDelegate.Add(scale.onFinished, callback, true);
    }

    void BtnScaleOn()
    {
        giveUpBtn.GetComponent<UIButtonScale>().enabled = true;
        Invoke("Pulse", startPulse);
    }

    public void InPress()
    {
        TweenScale.Begin(restoreBtn, 0.2f, new Vector3(.9f, .9f, 1));
    }

    public void OnOut()
    {
        // On release the button eases back to normal size, then pulsing resumes.
        EventDelegate.Add(TweenScale.Begin(restoreBtn, 0.1f, Vector3.one).onFinished, Pulse, true);
    }

    public void Pulse()
    {
        // Ping-pongs between scale 1 and 1.1 every half second until another tween on the button
        // replaces it.
        TweenScale scale = TweenScale.Begin(restoreBtn, 0.5f, new Vector3(1.1f, 1.1f, 1));
        scale.from = Vector3.one;
        scale.method = UITweener.Method.EaseOut;
        scale.style = UITweener.Style.PingPong;
    }

    public void OnLosePopup()
    {
        GameObject levelBar = ObjectiveLoader.Instance.levelBar;
        levelBar.GetComponentInParent<UIPanel>().depth = GetComponent<UIPanel>().depth - 1;
        LevelController.Instance.LevelFinished(true);
    }

    public void RestoreFoodAndNapalm()
    {
        GameObject levelBar = ObjectiveLoader.Instance.levelBar;
        // With neither owned stock nor enough juice, only the mini store opens and nothing is
        // spent; this popup stays open, so the level bar stays above it.
        if (!Inventory.Instance.Available(PowerUp.RestoreFood) && !Inventory.Instance.AvailableWithJuice(PowerUp.RestoreFood))
            PopupStack.Instance.OpenPopup(NGUITools.AddChild(PopupStack.Instance.UIRoot, miniStorePopup));
        else
        {
            // Drops the level bar back below this popup before play resumes.
            levelBar.GetComponentInParent<UIPanel>().depth = GetComponent<UIPanel>().depth - 1;
            PlayerPrefsExt.SetInt("FirstSaveMe", 0);
            PlayerPrefsExt.Save();
            LevelController.Instance.saveMeUsed = true;

            analyticsTrigger.TriggerEvent();

            Inventory.Instance.Use(PowerUp.RestoreFood);
            // After use, if the stock is empty and the flag is still 0, it is set to 1, so later
            // calls to Init show the price instead of the free label.
            if (!Inventory.Instance.Available(PowerUp.RestoreFood) &&
                PlayerPrefsExt.GetInt("AvailableSaveMeFree") == 0)
            {
                PlayerPrefsExt.SetInt("AvailableSaveMeFree", 1);
                PlayerPrefsExt.Save();
            }

            LevelController.Instance.SwitchPause();
            Food.Instance.Restore();
            if(IceLevel())
            {
                Enemy.DestroyAllAroundFood();
                LevelController.Instance.ResetIce();
                (Instantiate(freeze) as GameObject).GetComponent<Freeze>().KillAfterFreeze();
            }
            else
                (Instantiate(nuclear) as GameObject).GetComponent<Nuclear>().KillFriendly(false);
            GetComponent<Popup>().SM_ClosePopup();
        }
    }

    bool IceLevel()
    {
        string type = DataLoader.Instance.GetLevel(Global.LevelId).backgroundType;
        // Both "Ice" and "Snow" backgrounds count as ice levels.
        return type == "Ice" || type == "Snow";
    }
}
