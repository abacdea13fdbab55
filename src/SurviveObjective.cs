using UnityEngine;

/// <summary>
/// Counts a survival time down toward completion and renders it as m:ss on the inherited counter
/// label.
/// </summary>
public class SurviveObjective : Objective
{
    [HideInInspector]
    public float duration;

    public override void UnpausedState()
    {
        if (!completed) {
            // Finishes at 1.1 s rather than 0, so the last second is never shown.
            if (timer <= 1.1) {
                Complete();
            } else {
                UpdateCounter();
            }
        }
    }

    protected override void ReadParams(ObjectiveData data)
    {
        base.ReadParams(data);
        duration = data.duration;
        timer = duration;
        UpdateCounterLabel();
    }

    public override void OnRestart()
    {
        base.OnRestart();
        timer = duration;
        UpdateCounterLabel();
    }

    public void UpdateCounter()
    {
        // Dividing the scaled delta by the time scale gives real seconds; at time scale 0.5, a
        // 0.008 s delta becomes 0.016 s.
        timer -= Time.deltaTime / Time.timeScale;
        UpdateCounterLabel();
    }

    public void UpdateCounterLabel()
    {
        // Example: 75.4 s gives min 1 and sec 15, shown as "1:15"; 65 s shows as "1:05".
        var min = (int)(timer / 60);
        var sec = (int)(timer - min * 60);
        counterLabel.text = min + ":" + (sec.ToString().Length == 1 ? "0" + sec : sec.ToString());
    }
}
