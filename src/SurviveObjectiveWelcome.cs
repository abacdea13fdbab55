/*
 * Shows the survive objective with the duration as minutes and zero-padded seconds.
 */
using UnityEngine;

public class SurviveObjectiveWelcome : ObjectiveWelcome
{
    protected override void ReadParams(ObjectiveData data)
    {
        base.ReadParams(data);
        float timeToFinish = data.duration;
        // The cast truncates before dividing: 125.7 gives 2 minutes and 5 seconds, shown as
        // "2:05".
        int minutes = (int)timeToFinish / 60;
        int seconds = (int)(timeToFinish - minutes * 60);
        counterLabel.text = string.Format(Localization.Get("lbl_SurviveObjective"), minutes+":"+(seconds.ToString().Length == 1 ? "0" + seconds.ToString() : seconds.ToString()));
    }

}
