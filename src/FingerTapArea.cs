/*
 * Each unpaused tap spawns the tap effect at the touch point and plays the FingerTap sound; Awake
 * stores the instance.
 */
using Audio;
using UnityEngine;

public class FingerTapArea : PauseBehaviour {
    public static FingerTapArea Instance;
    public GameObject fingerTapEffect;

	void Awake () {
        Instance = this;
    }

    public override void OnTapUnpaused()
    {
        Instantiate(fingerTapEffect, touchPosition, Quaternion.identity);
        SoundManager.Singleton.PlaySoundAndForget("FingerTap");
    }
}
