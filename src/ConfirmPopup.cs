/*
 * Confirmation dialog with optional yes and cancel buttons, a title, body text and a countdown.
 * Depending on LocalizeTexts, the text setters either translate the value as a localization key or
 * use it as is, and an empty button text shows that button's icon instead. Setting Lifetime starts
 * the countdown. Update lowers it by real elapsed time each frame and draws it as minutes and
 * seconds or as whole seconds with a shrinking fill. At zero it closes through the timeout
 * callback or, failing that, the cancel path. The button handlers differ in whether the popup
 * closes before or after the callback runs.
 */
using UnityEngine;
using System;
using Audio;

public class ConfirmPopup : Popup
{
    public enum TimerType
    {
        Digital,
        Circle
    }

    public UILabel lblTitle;
    public UILabel lblText;
    public UILabel timer;
    public UISprite timerSprite;
    public string timerText;

    public GameObject buttonCancelIcon;
    public GameObject buttonCancelText;
    public GameObject buttonYesIcon;
    public GameObject buttonYesText;

    public TimerType timerType = TimerType.Digital;

    /// <summary>
    /// Real-time clock reading at the last tick; realtimeSinceStartup ignores Time.timeScale, so
    /// the countdown keeps running while the game is paused.
    /// </summary>
    float prevTime;
    float lifetime;
    float maxLifetime;

    bool _localizeTexts = true;

    /// <summary>
    /// Setting restarts the countdown: the start value becomes maxLifetime for the fill ratio, and
    /// prevTime is reset so time already passed is not subtracted. Zero disables the timer.
    /// </summary>
    public float Lifetime
    {
        get
        {
            return lifetime;
        }
        set
        {
            lifetime = value;
            maxLifetime = lifetime;
            prevTime = Time.realtimeSinceStartup;
        }
    }

    public string txtYes
    {
        get
        {
            if (buttonYesText != null)
            {
                return buttonYesText.GetComponentInChildren<UILabel>().text;
            }

            return null;
        }
        // Null or empty shows the yes icon and hides the text object; otherwise the icon hides and
        // the label gets the value, looked up as a localization key when LocalizeTexts is true.
        // Set LocalizeTexts first, since the text is resolved here and not again later.
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (buttonYesIcon != null)
                {
                    buttonYesIcon.SetActive(true);
                }

                if (buttonYesText != null)
                {
                    buttonYesText.SetActive(false);
                }
            }
            else
            {
                if (buttonYesIcon != null)
                {
                    buttonYesIcon.SetActive(false);
                }

                if (buttonYesText != null)
                {
                    buttonYesText.SetActive(true);

                    if (_localizeTexts)
                    {
                        buttonYesText.GetComponentInChildren<UILabel>().text = Localization.Get(value);
                    }
                    else
                    {
                        buttonYesText.GetComponentInChildren<UILabel>().text = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same icon-or-text rule as txtYes, applied to the cancel button.
    /// </summary>
    public string txtCancel
    {
        get
        {
            if (buttonCancelText != null)
            {
                return buttonCancelText.GetComponentInChildren<UILabel>().text;
            }

            return null;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (buttonCancelIcon != null)
                {
                    buttonCancelIcon.SetActive(true);
                }

                if (buttonCancelText != null)
                {
                    buttonCancelText.SetActive(false);
                }
            }
            else
            {
                if (buttonCancelIcon != null)
                {
                    buttonCancelIcon.SetActive(false);
                }

                if (buttonCancelText != null)
                {
                    buttonCancelText.SetActive(true);

                    if (_localizeTexts)
                    {
                        buttonCancelText.GetComponentInChildren<UILabel>().text = Localization.Get(value);
                    }
                    else
                    {
                        buttonCancelText.GetComponentInChildren<UILabel>().text = value;
                    }
                }
            }
        }
    }

    public string title
    {
        get
        {
            if (lblTitle != null)
            {
                return lblTitle.text;
            }

            return null;
        }
        // An empty value disables the label rather than clearing it; the same rule holds for text
        // below.
        set
        {
            if (lblTitle != null)
            {
                if (string.IsNullOrEmpty(value))
                {
                    lblTitle.enabled = false;
                }
                else
                {
                    if (_localizeTexts)
                    {
                        lblTitle.text = Localization.Get(value);
                    }
                    else
                    {
                        lblTitle.text = value;
                    }
                }
            }
        }
    }

    public string text
    {
        get
        {
            if (lblText != null)
            {
                return lblText.text;
            }

            return null;
        }
        set
        {
            if (lblText != null)
            {
                if (string.IsNullOrEmpty(value))
                {
                    lblText.enabled = false;
                }
                else
                {
                    if (_localizeTexts)
                    {
                        lblText.text = Localization.Get(value);
                    }
                    else
                    {
                        lblText.text = value;
                    }
                }
            }
        }
    }

    public bool LocalizeTexts
    {
        get
        {
            return _localizeTexts;
        }
        set
        {
            _localizeTexts = value;
        }
    }

    /// <summary>
    /// Both buttons start in icon form until a caller sets their texts.
    /// </summary>
    void Awake()
    {
        txtYes = null;
        txtCancel = null;
    }

    void Start()
    {
        prevTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The new keyword hides the base class Update with this per-frame countdown.
    /// </summary>
    new void Update()
    {
        // Zero means no timer; it also stops further ticks once the countdown has ended, so the
        // timeout path runs only once.
        if (lifetime == 0)
        {
            return;
        }

        // Subtracts the real seconds since the last tick, then clamps at zero so the display never
        // goes negative.
        lifetime -= Time.realtimeSinceStartup - prevTime;
        lifetime = Mathf.Clamp(lifetime, 0, int.MaxValue);

        if (timerType == TimerType.Digital && timer != null)
        {
            // Only the minutes and seconds components are printed: 75.4 seconds gives 01:15, and
            // timerText, when set, wraps it as its {0} placeholder.
            TimeSpan t = TimeSpan.FromSeconds(lifetime);
            string answer = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
            if (!string.IsNullOrEmpty(timerText))
            {
                timer.text = string.Format(timerText, answer);
            }
            else
            {
                timer.text = answer;
            }
        }
        else if (timerType == TimerType.Circle && timer != null)
        {
            // Whole seconds, truncated and padded to two digits: 7.9 gives 07. The fill is the
            // remaining share, so 4 of 10 seconds left gives 0.4.
            string answer = string.Format("{0:D2}", (int)lifetime);
            if (!string.IsNullOrEmpty(timerText))
            {
                timer.text = string.Format(timerText, answer);
            }
            else
            {
                timer.text = answer;
            }
            if (timerSprite != null)
            {
                timerSprite.GetComponent<UISprite>().fillAmount = lifetime/maxLifetime;
            }
        }
        else if(timerSprite != null)
        {
            timerSprite.GetComponent<UISprite>().fillAmount = lifetime/maxLifetime;
        }
            
        // prevTime is refreshed only while time remains; at zero the next frame returns early
        // anyway.
        if (lifetime <= 0)
        {
            // Prefers the timeout callback. Without one, a set cancel callback closes the popup
            // through SM_OnCancel, and with neither the popup stays open showing zero.
            if (onTimeOut != null)
            {
                OnTimeOut();
            }
            else if (onCancel != null)
            {
                SM_OnCancel();
            }
        }
        else
        {
            prevTime = Time.realtimeSinceStartup;
        }
    }

    void OnTimeOut()
    {
        PopupStack.Instance.ClosePopup();
        onTimeOut();
    }

    public void SM_OnYes()
    {
        PopupStack.Instance.ClosePopup();

        if (onChoice1 != null)
        {
            onChoice1();
        }
    }

    /// <summary>
    /// Runs the yes callback while this popup is still open and closes it afterwards, the reverse
    /// of SM_OnYes.
    /// </summary>
    void SM_OnYesCloseAfterCallback()
    {
        if (onChoice1 != null)
        {
            onChoice1();
        }

        PopupStack.Instance.ClosePopup();
    }

    /// <summary>
    /// Runs the yes callback and leaves the popup open; closing is up to the callback or another
    /// caller.
    /// </summary>
    public void SM_OnYesWithoutClose()
    {
        if (onChoice1 != null)
        {
            onChoice1();
        }
    }

    public void SM_OnCancel()
    {
        PopupStack.Instance.ClosePopup();

        if (onCancel != null)
        {
            onCancel();
        }
    }

    /// <summary>
    /// Cancel counterpart of SM_OnYesCloseAfterCallback: callback first, then close.
    /// </summary>
    void SM_OnCancelCloseAfterCallback()
    {
        if (onCancel != null)
        {
            onCancel();
        }

        PopupStack.Instance.ClosePopup();
    }
}
