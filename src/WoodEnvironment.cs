/*
 * Taps on the wood open cracks that spawn termites if they land more than 200 units from the
 * origin, ThunderFinger is off, and no termite spawner is already there. Spawners are queued in
 * the order they were created, so once maxTaps are open, the oldest is removed before a new one is
 * made. Setup copies the spawner limit and delay range from the environment data, and OnRestart
 * clears the queue and the tutorial flag.
 */
using System.Collections.Generic;
using UnityEngine;
using Audio;
using System.Linq;

public class WoodEnvironment : Environment
{
    public GameObject termiteSpawner;
    public GameObject woodenTutorial;
    public AudioClip crackSound;
    Queue<TermiteSpawner> spawners = new Queue<TermiteSpawner>();

    int limit;
    float minSpawnDelay;
    float maxSpawnDelay;

    bool tutorialSpawned;

    public override void OnTapUnpaused()
    {
        if (Vector2.Distance(touchPosition, Vector2.zero) > 200f && !AvailabilityController.Instance.CurrentlyOn(PowerUp.ThunderFinger))
        {
            List<GameObject> colliders = Physics2D.OverlapPointAll(touchPosition).ToList().Select(c => { return c.gameObject; }).Where(o => o.name.Contains("TermiteSpawner")).ToList();

            if (colliders.Count == 0)
            {
                if (tapped < maxTaps)
                    Tap();
                else
                {
                    // At the cap, tapped is lowered so that the increment in Tap brings it back to
                    // maxTaps; the oldest entry is dequeued even when its object is already gone.
                    tapped--;
                    TermiteSpawner s = spawners.Peek();
                    spawners.Dequeue();
                    if (s != null && s.gameObject != null)
                        s.RemoveSelf();

                    Tap();
                }
            }
        }
    }

    public override void Setup(EnvironmentData data)
    {
        base.Setup(data);

        limit = data.limit;
        minSpawnDelay = data.minSpawnDelay;
        maxSpawnDelay = data.maxSpawnDelay;
    }

    public override void OnRestart()
    {
        base.OnRestart();
        spawners.Clear();
        tutorialSpawned = false;
    }

    private void Tap()
    {
        SoundManager.Singleton.PlaySound(new Sound(crackSound), crackSound.length, true);
        // Each tap plays the crack sound, counts itself, starts a spawner with its cracks showing
        // and queues it; the first spawner in each run also anchors the tutorial.
        tapped++;
        TermiteSpawner t = (Instantiate(termiteSpawner, touchPosition, Quaternion.identity) as GameObject).GetComponent<TermiteSpawner>();
        t.Setup(limit, -1, false, minSpawnDelay, maxSpawnDelay);
        t.ShowCracks();
        t.Execute();
        spawners.Enqueue(t);

        if (!tutorialSpawned)
        {
            tutorialSpawned = true;
            (Instantiate(woodenTutorial) as GameObject).GetComponent<WoodenTutorial>().Setup(t.gameObject);
        }

        Camera.main.gameObject.GetComponent<CameraShake>().SetShake();
    }
}
