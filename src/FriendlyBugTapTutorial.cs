using UnityEngine;

/// <summary>
/// The tap tutorial that a killed friendly bug brings up (FriendlyBug.tapTutorial): it shows only
/// the first time, and "friendly_bug_tap_tutorial" records that it was shown. Unlike the pointer of
/// DiggerTutorial it follows nothing.
/// </summary>
public class FriendlyBugTapTutorial : MonoBehaviour
{
	void Awake()
	{
		if (PlayerPrefs.GetInt("friendly_bug_tap_tutorial") == 1)
		{
			Destroy(gameObject);
			return;
		}
		PlayerPrefs.SetInt("friendly_bug_tap_tutorial", 1);
	}
}
