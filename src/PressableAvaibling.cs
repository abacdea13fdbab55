/*
 * Keeps one canPressButtons flag that screens check before acting on a tap and clear while that
 * tap's action runs. Enabling the component, regaining app focus, Facebook dialog results and
 * several messenger events set it again. A Chartboost ad holds it off, because chartboostOn makes
 * TurnOnButtonsPressable do nothing until the close message arrives.
 */
using UnityEngine;

public class PressableAvaibling : MonoBehaviour
{
    bool chartboostOn;

    public bool canPressButtons { get; private set; }

    void OnEnable()
    {
        FacebookManager.dialogCompletedWithUrlEvent += TurnOnButtonsPressable;
        FacebookManager.dialogFailedEvent += TurnOnButtonsPressable;
        Messenger.AddListener("ShowChartboost", OnChartboost);
        Messenger.AddListener("CloseChartboost", ChartboostClose);
        Messenger.AddListener("OnShaderDeactivate", TurnOnButtonsPressable);
        Messenger.AddListener("PopupClosed", TurnOnButtonsPressable);
        Messenger.AddListener("OnAdViewed", TurnOnButtonsPressable);
        TurnOnButtonsPressable();
    }

    void OnDisable()
    {
        FacebookManager.dialogCompletedWithUrlEvent -= TurnOnButtonsPressable;
        FacebookManager.dialogFailedEvent -= TurnOnButtonsPressable;
        Messenger.RemoveListener("ShowChartboost", OnChartboost);
        Messenger.RemoveListener("CloseChartboost", ChartboostClose);
        Messenger.RemoveListener("OnShaderDeactivate", TurnOnButtonsPressable);
        Messenger.RemoveListener("PopupClosed", TurnOnButtonsPressable);
        Messenger.RemoveListener("OnAdViewed", TurnOnButtonsPressable);
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus) {
            TurnOnButtonsPressable();
        } else {
            TurnOffButtonsPressable();
        }
    }

    void OnChartboost()
    {
        chartboostOn = true;
        canPressButtons = false;
    }

    void ChartboostClose()
    {
        chartboostOn = false;
        canPressButtons = true;
    }

    public void TurnOnButtonsPressable()
    {
        if(!chartboostOn)
            canPressButtons = true;
    }

    /// <summary>
    /// Overload with an ignored argument so the Facebook dialog events can subscribe to the same
    /// reopen logic.
    /// </summary>
    public void TurnOnButtonsPressable(object error)
    {
		TurnOnButtonsPressable();
    }

	public void TurnOnButtonsPressableLate()
	{
		Invoke("TurnOnButtonsPressable", 0.2f);
	}

    public void TurnOffButtonsPressable()
    {
        canPressButtons = false;
    }

	public void OnClose()
	{
		// Closing needs the gate and closes it, so a second close tap before it reopens does
		// nothing; SM_ClosePopup is sent to every component on this object.
		if (canPressButtons)
		{
			TurnOffButtonsPressable();
			SendMessage("SM_ClosePopup");
		}
	}
}
