/*
 * Fills the label at the parent's second child with the boss objective text.
 */
using UnityEngine;

public class BossObjectiveWelcome : ObjectiveWelcome
{
    public void Init()
    {
        counterLabel = transform.parent.GetChild(1).GetComponent<UILabel>();
        counterLabel.text = Localization.Get("lbl_BossObjective");
    }

}
