/*
 * Counts down from the configured amount on each enemy death reported by the static
 * Enemy.OnEnemyDead event, and completes at zero. It subscribes only while enabled.
 */
using UnityEngine;

public class BugsObjective : Objective
{
    /// <summary>
    /// Starting count, kept so OnRestart can reset counter to it.
    /// </summary>
    private int amount;
    
    [HideInInspector]
    public int counter;

    protected override void OnEnable()
    {
        base.OnEnable();
        Enemy.OnEnemyDead += UpdateCounter;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Enemy.OnEnemyDead -= UpdateCounter;
    }

    protected override void ReadParams(ObjectiveData data)
    {
        base.ReadParams(data);
        amount = data.amount;
        counter = amount;
        counterLabel.text = counter.ToString();
    }

    public override void OnRestart()
    {
        base.OnRestart();
        
        counter = amount;
        counterLabel.text = counter.ToString();
    }

    public void UpdateCounter(Enemy enemy)
    {
        if (!completed) {
            counter--;

            // At zero the label is not rewritten, because base Complete hides it.
            if (counter == 0) {
                Complete();
            } else {
                counterLabel.text = counter.ToString();
            }
        }
    }
}
