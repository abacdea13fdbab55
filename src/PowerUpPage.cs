/*
 * Extends InfoPage for power-ups. It sets an icon named from the id, and when the inventory shows
 * the power-up as still locked, it greys the page, shows a lock, and appends the first level whose
 * tutorials give this power-up as Loot. The id must parse as a PowerUp enum name. The InfoPage
 * layout change is switched off.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PowerUpPage : InfoPage
{
    public UISprite powerUpIcon;
    public UISprite bg;
    public UISprite locker;
    public UILabel lockText;

    /// <summary>
    /// base.Init calls FirstInit through the override, so PowerUpPageInit runs there and again
    /// here.
    /// </summary>
    public override void Init(string id)
    {
        base.Init(id);

        PowerUpPageInit();
    }

    public override void FirstInit(string idObj)
    {
        base.FirstInit(idObj);

        PowerUpPageInit();
    }

    void PowerUpPageInit()
    {
        powerUpIcon.spriteName = id + "_icon";

        if (!Inventory.Instance.Unlocked((PowerUp)Enum.Parse(typeof(PowerUp), id)))
        {
            Lock(id);
        }
    }

    protected virtual void Lock(string id)
    {
        bg.color = new Color32(174, 174, 174, 255);
        locker.enabled = true;
        title.transform.localPosition += new Vector3(0f, 40f, 0f);
        lockText.enabled = true;
        powerUpIcon.spriteName += "_off";

        string resultLevel = string.Empty;
        lockText.text = Localization.Get("lbl_lockText");
        // Simplement cercar el primer nivell amb la teva tutorial, ja que no hi ha dos tipus de powerups dins del mateix nivell.
        List<LevelData> levels = DataLoader.Instance.levels;

        if (levels != null)
        {
            // Sorting in place picks the lowest-numbered level and also reorders the DataLoader
            // list itself.
            levels.Sort((l1, l2) => l1.id.CompareTo(l2.id));

            foreach (LevelData l in levels)
            {
                foreach (TutorialData td in l.tutorials)
                {
                    if (td.tutorialType == "Loot" && td.type == id)
                    {
                        resultLevel = l.id.ToString();
                        lockText.text += " " + resultLevel;
                        // Stops at the first match. With no match, the label keeps only the
                        // localized text.
                        return;
                    }
                }
            }
        }
    }

    protected override void RepositionElements()
    {}
}
