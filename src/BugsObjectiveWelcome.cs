/*
 * Sets the label found by the base class to the localized kill-bugs text, with data.amount filled
 * in.
 */
using UnityEngine;

public class BugsObjectiveWelcome : ObjectiveWelcome
{
    public Texture[] bugsIcons;

    protected override void ReadParams(ObjectiveData data)
    {
        base.ReadParams(data);
        counterLabel.text = string.Format(Localization.Get("lbl_KillBugsObjective"), data.amount.ToString());
    }

}
