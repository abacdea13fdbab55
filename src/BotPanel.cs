using UnityEngine;

/// <summary>
/// The level's bottom UI panel; effects that draw under the bugs are added to it.
/// </summary>
public class BotPanel : MonoBehaviour
{
	public static BotPanel Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
