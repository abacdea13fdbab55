using UnityEngine;

/// <summary>
/// Shatters a frozen bug: the ice pieces effect where it stood, turned as the bug was. The effect
/// removes itself when done.
/// </summary>
public class FreezeDeathGenerator : MonoBehaviour
{
	public static FreezeDeathGenerator Instance { get; private set; }

	public GameObject freezeDeath;

	void Awake()
	{
		Instance = this;
	}

	public void Spawn(Vector3 position, Enemy enemy)
	{
		if (freezeDeath != null)
		{
			Instantiate(freezeDeath, position, enemy.transform.rotation);
		}
	}
}
