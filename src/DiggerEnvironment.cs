/*
 * Taps that land more than 250 units from the origin while ThunderFinger is off crack the ground:
 * a sound plays, the camera shakes, and a digger is spawned at the tap with a random rotation, set
 * to start from a hole. The first such tap in each run also spawns a tutorial tied to that digger,
 * and OnRestart clears that flag.
 */
using Audio;
using UnityEngine;

public class DiggerEnvironment : Environment
{
    public GameObject digger;
    public GameObject diggerTutorial;
    public AudioClip crackSound;

    bool tutorialSpawned;

    public override void OnTapUnpaused()
    {
        if (Vector2.Distance(touchPosition, Vector2.zero) > 250f && !AvailabilityController.Instance.CurrentlyOn(PowerUp.ThunderFinger))
        {
            SoundManager.Singleton.PlaySound(new Sound(crackSound), crackSound.length, true);
            Camera.main.gameObject.GetComponent<CameraShake>().SetShake();

            GameObject d = Helper.InstantiateBug(digger, touchPosition, Quaternion.Euler(0, 0, Random.Range(0, 360)));
            d.GetComponent<Digger>().startFromHole = true;

            if (!tutorialSpawned)
            {
                tutorialSpawned = true;
                (Instantiate(diggerTutorial) as GameObject).GetComponent<DiggerTutorial>().Setup(d);
            }
        }
    }

    public override void OnRestart()
    {
        base.OnRestart();
        tutorialSpawned = false;
    }
}
