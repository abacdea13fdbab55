/*
 * Shows the login button only while the player is not authenticated, and animates it when
 * authentication changes. On login it shrinks to zero and is then deactivated. On logout it
 * reappears from zero scale and grows to 1.1, and UIButtonScale stays disabled until that tween
 * finishes.
 */
using UnityEngine;

public class FacebookButton : MonoBehaviour {
    public GameObject fbButton;

    void OnEnable()
    {
        Messenger.AddListener<bool>("OnAuthentication", onAuthentication);
        // Matches the current status on enable, without animation.
        fbButton.SetActive(!FacebookController.IsAuthenticated);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<bool>("OnAuthentication", onAuthentication);
    }

    private void onAuthentication(bool authenticated) {
		if (authenticated) {
            fbButton.GetComponent<UIButtonScale>().enabled = false;
            var tweenScale = TweenScale.Begin(fbButton, 0.3f, Vector3.zero);
            tweenScale.method = UITweener.Method.EaseIn;
            tweenScale.SetOnFinished(() => fbButton.SetActive(false));
		}
		else {
            fbButton.SetActive(true);
            fbButton.GetComponent<UIButtonScale>().enabled = false;
            fbButton.transform.localScale = Vector3.zero;
            var tweenScale = TweenScale.Begin(fbButton, 0.3f, new Vector3(1.1f, 1.1f, 1f));
            tweenScale.method = UITweener.Method.EaseOut;
            tweenScale.SetOnFinished(() => fbButton.GetComponent<UIButtonScale>().enabled = true);
		}
    }

    /// <summary>
    /// Login starts only when the player is unauthenticated and buttons are pressable. Buttons are
    /// made unpressable before Login is called.
    /// </summary>
    public void OnFacebookButtonEvent()
    {
        if (!FacebookController.IsAuthenticated && MainViewManager.Instance.pressableAvaibling.canPressButtons)
        {
            MainViewManager.Instance.pressableAvaibling.TurnOffButtonsPressable();
            FacebookController.Instance.Login();
        }
    }
}
