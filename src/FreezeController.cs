/*
 * Runs the shared freeze countdown. One static instance advances its timer in unpaused frames,
 * colours and drains the timer sprite, and destroys itself once Enemy.frozenEnemies is empty; its
 * OnDestroy then unfreezes all enemies and the spawner. Freeze creates it, or resets its timer
 * when one exists.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

public class FreezeController : PowerUpObject
{
    public List<GameObject> frozenBugs;
    public float duration;

    private static FreezeController instance;

    protected override void Awake()
    {
        base.Awake();
       
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(instance);
        }
        
        
    }

	protected override void OnDestroy()
    {
		base.OnDestroy();

        instance = null;

        if (timerSprite != null)
        {
            timerSprite.fillAmount = 0;
            if (timerSprite.transform.parent.gameObject.activeSelf)
                timerSprite.transform.parent.SendMessage("OnTimerOff");
        }

        Enemy.UnfreezeAll();
        Spawner.UnfreezeAll();
    }

    public override void UnpausedState()
    {
        // A scale of 1/timeScale makes timer count real seconds.
        UpdateTimer(1f / Time.timeScale);

        if (timerSprite != null)
        {
            if (timer < duration)
            {
                // Equals timer/duration, the fraction elapsed, which is compared with the step
                // thresholds to pick the colour.
                float state = 1 - (duration - timer) / duration;

                if (state <= step1)
                {
                    timerSprite.color = color1;
                }
                else if (state > step1 && state <= step2)
                {
                    timerSprite.color = color2;
                }
                else
                {
                    timerSprite.color = color3;
                }

                // The fill drains from 1 to 0.5 over the duration, then drops to 0. For example,
                // with duration 10 and timer 5 it is 15/20 = 0.75.
                timerSprite.fillAmount = (2 * duration - timer) / (2 * duration);
            }
            else
            {
                timerSprite.fillAmount = 0;
                timerSprite.transform.parent.SendMessage("OnTimerOff");
            }
        }

        // Expiry of the timer alone does not destroy the controller; only running out of frozen
        // enemies does.
        if (Enemy.frozenEnemies.Count == 0)
        {
            if (timerSprite != null)
            {
                timerSprite.transform.parent.SendMessage("OnTimerOff");
            }

            Destroy(gameObject);
        }
    }

    public void ResetTimer()
    {
        timer = 0;
        if (timerSprite != null)
        {
            timerSprite.fillAmount = 1;
        }
    }

    public static FreezeController Instance
    {
        get { return instance; }
    }
}
