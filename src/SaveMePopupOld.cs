/*
 * Save-me offer on a lost level. Init lifts the level bar's panel above this popup, picks the
 * timer or cancel layout, and shows either the stored restore count or a price or free label.
 * Accepting opens the mini store when nothing can pay. Otherwise it spends a RestoreFood, runs a
 * Nuclear with KillFriendly(false), restores food and closes. Timing out calls OnLosePopup; both
 * exits that leave the popup put the level bar's panel back below it.
 */
using UnityEngine;

public class SaveMePopupOld : ConfirmPopup
{
    public GameObject timerObj;
    public GameObject juicePart;
    public UILabel juicePrice;
    public GameObject restorePart;
    public UILabel restoreAmount;
    public GameObject nuclear;
    public UISprite food;
    public int time = 3;
    public GameObject miniStorePopup;
    public AnaliticsEventTrigger analyticsTrigger;

    GameObject popup;
    bool withTimer;

    void Start()
    {
        // Toggled twice, now and again 0.5 seconds later, so the yes button's collider is inverted
        // only for that first half second.
        SwitchtBtnYesCollider();
        Invoke("SwitchtBtnYesCollider", 0.5f);
        Init();
    }

    void Init()
    {
        ObjectiveLoader.Instance.levelBar.GetComponentInParent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;

        buttonYesText.SetActive(true);
        withTimer = LevelController.Instance.saveMeToggle;
        timerObj.SetActive(withTimer);
        buttonCancelText.SetActive(!withTimer);

        SetFoodPic(Food.Instance.Type);

        // The timer layout moves the title and yes button down 136 and 168 units and subscribes
        // OnLosePopup to onTimeOut.
        if (withTimer)
        {
            lblTitle.transform.localPosition -= new Vector3(0, 136);
            buttonYesText.transform.localPosition -= new Vector3 (0, 168);
            Lifetime = time;
            onTimeOut += OnLosePopup;
        }

        if (Inventory.Instance.Available(PowerUp.RestoreFood))
        {
            juicePart.SetActive(false);
            restorePart.SetActive(true);
            restoreAmount.text = Inventory.Instance.GetAmount(PowerUp.RestoreFood).ToString();
            // The key is written only after a use empties the stock, so until then a player
            // holding RestoreFood sees the free label instead of the count.
            if (!PlayerPrefsExt.HasKey("AvailableSaveMeFree"))
            {
                juicePart.SetActive(true);
                restorePart.SetActive(false);
                juicePrice.text = Localization.Get("lbl_saveMeFree");
            }
        }
        else
        {
            juicePrice.text = Inventory.Instance.GetPrice(PowerUp.RestoreFood).ToString();
            juicePart.SetActive(true);
            restorePart.SetActive(false);
        }
    }

    void SwitchtBtnYesCollider()
    {
        buttonYesText.GetComponent<BoxCollider2D>().enabled = !buttonYesText.GetComponent<BoxCollider2D>().enabled;
    }

    void SetFoodPic(string picName)
    {
        food.spriteName = picName;
        food.MakePixelPerfect();
    }

    public void OnLosePopup()
    {
        // Puts the level bar back below the popup before the level ends.
        ObjectiveLoader.Instance.levelBar.GetComponentInParent<UIPanel>().depth = GetComponent<UIPanel>().depth - 1;
        LevelController.Instance.LevelFinished(true);
    }

    public void RestoreFoodAndNapalm()
    {
        // If it cannot be paid, the countdown stops and the mini store opens; closing the store
        // restarts the countdown. The popup stays open, so the level bar stays above it.
        if (!Inventory.Instance.Available(PowerUp.RestoreFood) && !Inventory.Instance.AvailableWithJuice(PowerUp.RestoreFood))
        {
            Lifetime = 0;
            onTimeOut -= OnLosePopup;
            popup = NGUITools.AddChild(PopupStack.Instance.UIRoot, miniStorePopup);
            popup.GetComponent<Popup>().onCancel += OnCloseMinistore;
            PopupStack.Instance.OpenPopup(popup);
        }
        else
        {
            ObjectiveLoader.Instance.levelBar.GetComponentInParent<UIPanel>().depth = GetComponent<UIPanel>().depth - 1;
            PlayerPrefsExt.SetInt("FirstSaveMe", 0);
            PlayerPrefsExt.Save();

            LevelController.Instance.saveMeUsed = true;
            analyticsTrigger.TriggerEvent();

            Inventory.Instance.Use(PowerUp.RestoreFood);

            // Written once; only HasKey is checked, so the stored "False" value is never read
            // here.
            if (!Inventory.Instance.Available(PowerUp.RestoreFood) && !PlayerPrefsExt.HasKey("AvailableSaveMeFree"))
            {
                PlayerPrefsExt.SetString("AvailableSaveMeFree", "False");
                PlayerPrefsExt.Save();
            }

            LevelController.Instance.SwitchPause();
            (Instantiate(nuclear) as GameObject).GetComponent<Nuclear>().KillFriendly(false);
            Food.Instance.Restore();

            GetComponent<Popup>().SM_ClosePopup();
        }
    }

    public void OnCloseMinistore()
    {
        // Re-arms with a fresh Lifetime only in timer mode; in cancel mode OnLosePopup was never
        // subscribed.
        if (withTimer)
        {
            Lifetime = time;
            onTimeOut += OnLosePopup;
        }

    }
}
