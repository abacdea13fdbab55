using UnityEngine;

/// <summary>
/// The player's achievements. They are kept by the platform's social service, which is not here,
/// so there is nothing local to reset.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
	public static AchievementsManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void Reset()
	{
		Debug.Log("Achievements reset");
	}
}
