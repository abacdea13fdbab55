/*
 * Cracks the ice when the player taps away from the centre. The circle is split into equal
 * sectors, and each tap spawns one ground crack in a sector that has not been used yet. Awake
 * builds the sector angles, and OnTapUnpaused maps the tap to a sector and counts it toward
 * maxTaps. On the last tap the ice is marked destroyed, IceDestroyed is broadcast and the plate
 * fall sound follows. Refresh fades every crack out and resets the bookkeeping, while OnRestart
 * only clears the lists.
 */
using Audio;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IceEnvironment : Environment
{
    public GameObject iceCrack;
    public GameObject iceGroundCrack;
    public int sectorsCount;
    public GameObject iceTutorial;
    public AudioClip crackSound;
    public AudioClip plateFallSound;

    bool tutorialSpawned;

    List<float> angles = new List<float>();
    List<float> spawnedAngles = new List<float>();

    List<IceGroundCrack> groundCracks = new List<IceGroundCrack>();
    List<GameObject> iceCracks = new List<GameObject>();

    public static IceEnvironment Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        // This is integer division, so 7 sectors give steps of 51 and angles -180, -129, -78, -27,
        // 24, 75 and 126; sectorsCount must not be zero.
        float step = 360 / sectorsCount;
        float angle = -180;

        for (float i = 0; i < sectorsCount; i++)
        {
            angles.Add(angle);
            angle += step;
        }
    }

    public override void OnRestart()
    {
        base.OnRestart();

        spawnedAngles.Clear();
        groundCracks.Clear();
        iceCracks.Clear();
        tutorialSpawned = false;
    }

    public void Refresh()
    {
        for (int i = 0; i < groundCracks.Count; i++)
        {
            // Ground cracks fade through their first child, while ice cracks fade as whole
            // objects.
            FadeOut(groundCracks[i].gameObject.transform.GetChild(0).gameObject);
        }
        for (int i = 0; i < iceCracks.Count; i++)
        {
            FadeOut(iceCracks[i]);
        }

        destroyed = false;
        iceCracks.Clear();
        spawnedAngles.Clear();
        groundCracks.Clear();
        tapped = 0;
    }

    public override void OnTapUnpaused()
    {
        // Taps do nothing if they come within 200 units of the origin, arrive during pauseDelay,
        // or happen while ThunderFinger is on.
        if (!PauseBehaviour.pauseDelay && Vector2.Distance(touchPosition, Vector2.zero) > 200f && !AvailabilityController.Instance.CurrentlyOn(PowerUp.ThunderFinger))
        {
            SoundManager.Singleton.PlaySound(new Sound(crackSound), crackSound.length, true);
            InitCrack();
            Camera.main.gameObject.GetComponent<CameraShake>().SetShake(0.1f);

            // This gives the signed angle of the tap from the positive x axis; because the sign of
            // the cross product equals minus the y value, points above the axis come out positive.
            float angle = -Mathf.Sign(Vector3.Cross(touchPosition, Vector2.right).z) * Vector2.Angle(touchPosition, Vector2.right);

            float sectorAngle = -1;
            for (int i = 0; i < angles.Count; i++)
            {
                // The first free angle above the tap is taken; with angles -180, -90, 0 and 90, a
                // tap at 30 takes 90 if it is free.
                if (angle < angles[i] && !spawnedAngles.Contains(angles[i]))
                {
                    spawnedAngles.Add(angles[i]);
                    sectorAngle = angles[i];
                    break;
                }
            }
            // A tap beyond the last angle wraps round to the first sector.
            if (sectorAngle == -1 && !spawnedAngles.Contains(angles[0]) && angle > angles[angles.Count - 1])
            {
                spawnedAngles.Add(angles[0]);
                sectorAngle = angles[0];
            }
            // If the nearby sectors are taken, a random free one is used. Once every sector is
            // used freeAngles is empty and Random.Range(0, 0) indexes past the list.
            if (sectorAngle == -1)
            {
                List<float> freeAngles = angles.Except(spawnedAngles).ToList();
                sectorAngle = freeAngles[Random.Range(0, freeAngles.Count)];
                spawnedAngles.Add(sectorAngle);
            }

            // Earlier ground cracks are moved out before the new one is added at the origin,
            // rotated to the chosen sector.
            for (int i = 0; i < groundCracks.Count; i++)
            {
                groundCracks[i].MoveOut(0f);
            }

            groundCracks.Add((Instantiate(iceGroundCrack, Vector2.zero, Quaternion.Euler(0, 0, sectorAngle)) as GameObject).GetComponent<IceGroundCrack>());

            // With maxTaps set to 3, the first two taps raise tapped to 2 and the third marks the
            // ice destroyed.
            if (tapped < maxTaps - 1)
                tapped++;
            else
            {
                destroyed = true;
                Messenger.Broadcast("IceDestroyed");
                // Invoke finds PlateFall by its name, so the method must keep that name; the sound
                // follows 0.2 seconds later.
                Invoke("PlateFall", 0.2f);
            }
        }
    }

    private void FadeOut(GameObject obj)
    {
        // Any alpha tweens already on the object are disabled so they cannot work against the new
        // half-second fade to zero.
        TweenAlpha[] alphaTweens = obj.GetComponents<TweenAlpha>();
        for (int i = 0; i < alphaTweens.Length; i++)
        {
            alphaTweens[i].enabled = false;
        }

        TweenAlpha fade = TweenAlpha.Begin(obj, 0.5f, 0);
        fade.enabled = true;
    }

    private void PlateFall()
    {
        SoundManager.Singleton.PlaySound(new Sound(plateFallSound), plateFallSound.length, true);
    }

    private void InitCrack()
    {
        // Every tap leaves a crack with a random rotation at the touch point; the first one in
        // each run also anchors the ice tutorial.
        GameObject crack = Instantiate(iceCrack, touchPosition, Quaternion.Euler(0, 0, Random.Range(0, 360))) as GameObject;
        iceCracks.Add(crack);

        if (!tutorialSpawned)
        {
            tutorialSpawned = true;
            (Instantiate(iceTutorial) as GameObject).GetComponent<IceTutorial>().Setup(crack);
        }
    }
}
