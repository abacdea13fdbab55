/*
 * Popup form of a power-up page. When the power-up is still locked, Init shows an enlarged
 * congratulations section offering juice for sharing; otherwise it hides that section. A completed
 * share whose url Helper.FacebookResponseUrl reduces to an empty string credits juice once, saves
 * it, and broadcasts FacebookShareCompleted. InitState and Lock2 undo the congratulations layout,
 * and Lock2 then applies the PowerUpPage lock look; the empty Lock override keeps base.Init from
 * locking the popup.
 */
using UnityEngine;
using System;

public class PowerUpPopup : PowerUpPage
{
    public GameObject congratPart;
    public UILabel juiceForShare;
    public GameObject buttonFacebookShare;
    public GameObject gotItButton;
    public GameObject mainPart;

    public AudioClip congratSound;
    public PressableAvaibling pressableAvaibling;

    /// <summary>
    /// Keeps juice from being credited more than once per popup.
    /// </summary>
    private bool wasPosted = false;
    string powerUpName = string.Empty;

    public void OnEnable()
    {
        FacebookManager.dialogCompletedWithUrlEvent += FacebookShare;
    }

    public void OnDisable()
    {
        FacebookManager.dialogCompletedWithUrlEvent -= FacebookShare;
    }

    private void FacebookShare(string url)
    {
        url = Helper.FacebookResponseUrl(url);
        if (url == string.Empty && !wasPosted)
        {
            wasPosted = true;
            UpdateJuiceOnPost();
            buttonFacebookShare.SetActive(false);
            Messenger.Broadcast("FacebookShareCompleted");
        }
    }

    void UpdateJuiceOnPost()
    {
        Inventory.Instance.AddJuice(GameSettings.Data.juiceOnShare);
        // The new juice total is persisted at once.
        PlayerPrefsExt.SetInt("Juice", Inventory.Instance.Juice);
        PlayerPrefsExt.Save();
    }

    public override void Init(string id)
    {
        base.Init(id);
        powerUpName = id;
        if (!Inventory.Instance.Unlocked((PowerUp)Enum.Parse(typeof(PowerUp), id)))
        {
            Congratulations(id);
        }
        else
        {
            congratPart.SetActive(false);
        }
    }

    /// <summary>
    /// Plays the sound only for a still-locked power-up, the same case in which Init shows the
    /// congratulations.
    /// </summary>
    public void CongratSound(string id)
    {
        if (!Inventory.Instance.Unlocked((PowerUp)Enum.Parse(typeof(PowerUp), id)))
        {
            Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(congratSound));
        }
    }

    /// <summary>
    /// Drops the main part 154 and grows the second child widget by 226. InitState(false) reverses
    /// both, and the collider is enabled only while this section is shown.
    /// </summary>
    void Congratulations(string id) 
    {
        congratPart.SetActive(true);
        base.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        gotItButton.SetActive(false);
        mainPart.transform.localPosition -= new Vector3(0, 154, 0);
        UIWidget w = transform.GetChild(1).GetComponent<UIWidget>();
        w.height += 226;
        w.transform.localPosition = Vector3.zero;
        juiceForShare.text = GameSettings.Data.juiceOnShare.ToString();
    }

    /// <summary>
    /// Calls PowerUpPage.Lock directly, since this class overrides Lock with an empty method.
    /// </summary>
    public void Lock2()
    {
        InitState(false);
        base.Lock(powerUpName);        
    }

    /// <summary>
    /// With up true, only the collider, button and section change. With false, it also reverses the
    /// Congratulations offsets, so it belongs after exactly one Congratulations call.
    /// </summary>
    public void InitState(bool up = true)
    {
        base.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        gotItButton.SetActive(true);
        UIWidget w = transform.GetChild(1).GetComponent<UIWidget>();
        if (up)
        {
            w.height = w.height;
        }
        else
        {
            w.height -= 226;
            mainPart.transform.localPosition += new Vector3(0, 154, 0);
        }
        w.transform.localPosition = Vector3.zero;
        congratPart.SetActive(false);
    }

    public void OnShareToFacebookEvent()
    {
        // Sharing starts only while buttons are pressable, and turns them unpressable first.
        if (pressableAvaibling.canPressButtons)
        {
            pressableAvaibling.TurnOffButtonsPressable();
            FacebookController.Instance.SharePowerupStory(powerUpName);
        }
    }

    protected override void Lock(string id) { }

    protected override void RepositionElements() {}    
}
