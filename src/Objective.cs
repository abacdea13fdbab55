using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base class for level goals. A static registry collects every live objective: each one adds
/// itself in Awake and leaves in OnDestroy. ReadParams finds the shared UI by sibling order under
/// the parent: background, then counter label, then completed marker. Complete and OnRestart switch
/// these between the green and red states. The static helpers look only at the first registered
/// objective.
/// </summary>
public class Objective : PauseBehaviour
{
    public float rotationAngle;

    public static List<Objective> objectives = new List<Objective>();

    public static bool Completed
    {
        // With no objectives registered, All returns true.
        get { return objectives.All(x => x.completed); }
    }

    /// <summary>
    /// Set to whichever objective ran Awake last.
    /// </summary>
    public static Objective CurrentObjective { get; private set;}

    public static void CompleteAll()
    {
        foreach(var obj in objectives) {
            // Only the flags are set; no objective's UI is updated.
            obj.completed = true;
        }
    }

    public static string GetSurviveObjectiveDurationLeft()
    {
        // Returns "-1" when the first objective is not of the named kind or none exist.
        if (objectives.Count > 0 && objectives[0].name.GetName() == "SurviveObjective") {
            return (objectives[0] as SurviveObjective).timer.ToString();
        }
        return "-1";
    }

    public static string GetBugsObjectiveBugsLeft()
    {
        if (objectives.Count > 0 && objectives[0].name.GetName() == "BugsObjective") {
            return (objectives[0] as BugsObjective).counter.ToString();
        }
        return "-1";
    }

    public static bool AlmostCompleted
    {
        get
        {
            // Needs at least one registered objective, as index 0 is read without a count check.
            // Three or fewer seconds, or bugs, counts as almost done.
            if (objectives[0].name.GetName() == "SurviveObjective") {
                return (objectives[0] as SurviveObjective).timer <= 3;
            }
            if (objectives[0].name.GetName() == "BugsObjective") {
                return (objectives[0] as BugsObjective).counter <= 3;
            }
            return false;
        }
    }

    protected bool completed;
    protected bool loaded;

    protected GameObject completedObject;
    protected UISprite background;
    protected UILabel counterLabel;

    protected override void Awake()
    {
        base.Awake();

        objectives.Add(this);
        CurrentObjective = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        objectives.Remove(this);
    }

    protected virtual void ReadParams(ObjectiveData data)
    {
        transform.rotation = Quaternion.Euler(0, 0, rotationAngle);
        // The parent's children must be ordered background, counter label, completed marker.
        background = transform.parent.GetChild(0).GetComponent<UISprite>();
        counterLabel = transform.parent.GetChild(1).GetComponent<UILabel>();
        completedObject = transform.parent.GetChild(2).gameObject;
    }

    public virtual void Complete()
    {
        completed = true;
        counterLabel.enabled = false;
        completedObject.SetActive(true);
        background.spriteName = "objective_green";
    }

    public override void OnRestart()
    {
        completed = false;
        counterLabel.enabled = true;
        completedObject.SetActive(false);
        background.spriteName = "objective_red";
    }
}
