using UnityEngine;

/// <summary>
/// The level's top UI panel; effects that draw over the bugs are added to it.
/// </summary>
public class TopPanel : MonoBehaviour
{
	public static TopPanel Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
