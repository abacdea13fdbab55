/*
 * Base class for tappable environments. The most recently awakened instance is held in current
 * until it is destroyed, and Destroyed returns its flag, or false when there is none. Setup reads
 * the tap limit, and OnRestart resets the tap count and the flag.
 */
using UnityEngine;

public class Environment : PauseBehaviour
{
    public static Environment current;

    protected int tapped;
    protected int maxTaps;

    public static bool Destroyed
    {
        get
        {
            if (current == null)
                return false;
            else
                return current.destroyed;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        current = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        current = null;
    }

    public virtual void Setup(EnvironmentData data) {
        maxTaps = data.maxTaps;
    }

    public override void OnRestart()
    {
        tapped = 0;
        destroyed = false;
    }
}
