/*
 * Reward celebration popup. An Init overload fills the reward label and picks the juice or cake
 * picture. After delayForStart it plays a sound, grows the rays from zero scale and keeps rotating
 * them until the object is destroyed. The purchase overload also hides the description and moves
 * and shrinks the rays into its space. SetOnCancel hooks closing so the level can be unpaused,
 * handing that duty to a following congratulations popup when one is on top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TapjoyUnity;
using Audio;

public class CongratulationsPopup : MonoBehaviour
{
    public UILabel description;
    public UISprite juicePic;
    public UISprite cakePic;

    public UILabel rewardLabel;

    public UITexture rays;
    public SetRenderQueue starsRq;

    public AudioClip congratSound;

    public float delayForStart = 0.5f;
    public float raysTimer = .8f;
    public float rotationSpeed = 10;
    private Vector3 raysScale = Vector3.one;
    bool beforeClosing;
    bool unpauseAfterCongrat;

    void Start()
    {
        Invoke("SetStarsRQ", 0.3f);
    }

    /// <summary>
    /// Puts the stars one render queue above the rays so they draw over them; Start calls this
    /// after a 0.3 second delay.
    /// </summary>
    void SetStarsRQ()
    {
        starsRq.SetRQ(rays.drawCall.renderQueue + 1);
    }

    void RaysEffect()
    {
        SoundManager.Singleton.PlaySound(new Sound(congratSound));
        rays.transform.localScale = new Vector3(0, 0, 0);
        TweenScale.Begin(rays.gameObject, raysTimer, raysScale).AddOnFinished(StartRaysRotation);
    }

    void StartRaysRotation()
    {
        StartCoroutine("RaysRotate");
    }

    /// <summary>
    /// Turns the rays rotationSpeed degrees per second about z: at 10, a full turn takes 36
    /// seconds.
    /// </summary>
    IEnumerator RaysRotate()
    {
        while(!beforeClosing)
        {
            rays.transform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * rotationSpeed);
            yield return null;
        }
    }

    void OnDestroy()
    {
        beforeClosing = true;
    }

    public void Init(int juice)
    {
        string txt = " +" + juice.ToString() + " " + Localization.Get("Hint_Juice_Title");
        juicePic.enabled = true;
        cakePic.enabled = false;
        rewardLabel.text = txt;
        Invoke("RaysEffect", delayForStart);
    }

    public void Init(bool withJuice)
    {
        string txt = string.Empty;
        if (withJuice) 
        {
            // The juice amount comes from the ad reward settings; the other branch always grants a
            // single life.
            txt = " +" + GameSettings.Data.adRewardJuice.ToString() + " " + Localization.Get("Hint_Juice_Title");
            juicePic.enabled = true;
            cakePic.enabled = false;
        }
        else
        {
            txt = " +1 " + Localization.Get("lbl_life");
            juicePic.enabled = false;
            cakePic.enabled = true;

        }
        rewardLabel.text = txt;
        Invoke("RaysEffect", delayForStart);
    }

    public void Init(bool withJuice, Product p)
    {
        string txt = string.Empty;
        float height = description.height;

        description.enabled = false;
        // Lifts the rays by the hidden description's height, for example 60 units when it is 60
        // tall. raysScale is read later by RaysEffect and shrinks their final size.
        this.rays.transform.parent.localPosition += new Vector3(0, height, 0);
        this.raysScale = new Vector3(0.89f, 0.89f, 1);

        if (withJuice) 
        {
            txt = string.Format(Localization.Get("msg_successfulPurchaseJuice"), p.externalTitle);
            juicePic.enabled = true;
            juicePic.spriteName = p.image;
            juicePic.MakePixelPerfect();
            cakePic.enabled = false;
        }
        else
        {
            txt = Localization.Get("msg_successfulPurchaseLives");
            juicePic.enabled = false;
            cakePic.enabled = true;

        }
        rewardLabel.text = txt;
        Invoke("RaysEffect", delayForStart);
    }

    public void SetOnCancel(bool flag = false)
    {
        unpauseAfterCongrat = flag;
        GetComponent<Popup>().onCancel += HidePopup;
    }

    /// <summary>
    /// With no popup left open the level is unpaused now; if another congratulations popup is on
    /// top, it receives the flag and unpauses when it is cancelled instead.
    /// </summary>
    void HidePopup()
    {
        if (unpauseAfterCongrat)
        {
            if (!PopupStack.popupsOpen)
            {
                HidePopupFunc();
            }
            else
            {
                if (PopupStack.CurrentPopup.name == "CongratulationsPopup(Clone)")
                {
                    PopupStack.CurrentPopup.SendMessage("SetOnCancel", unpauseAfterCongrat);
                }
            }
        }
    }

    void HidePopupFunc()
    {
        // Unpauses only a paused level whose pause menu is not showing, so closing this popup does
        // not resume a game the player paused.
        if (LevelController.Instance.state == LevelState.Paused && !PauseMenu.Instance.Pause)
        {
            LevelController.Instance.Unpause(true);
        }

        unpauseAfterCongrat = false;
    }
}
