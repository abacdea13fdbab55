/*
 * Hides the bug object and shows the splash, then after rateUsTime seconds opens the review and
 * closes the popup.
 */
using UnityEngine;

public class RateUsPopup : MonoBehaviour
{
    public UILabel description;
    public GameObject bug;
    public GameObject splash;
    public float rateUsTime = .2f;

    public void RateUs()
    {
        bug.SetActive(false);
        splash.SetActive(true);
        // Invoke looks the method up by its string name.
        this.Invoke("RatesUsFunction", rateUsTime);
    }
    void RatesUsFunction()
    {
        RateUsAlertManager.Instance.OpenReview();
        SendMessage("SM_ClosePopup");
        Close();
    }
    public void Close()
    {
        RateUsAlertManager.Instance.TriggerClosed();
    }
}
