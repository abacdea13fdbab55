using UnityEngine;
using System.Linq;

/// <summary>
/// Puts the level's environment (ice, digger ground, wood) in the bugs' panel; the prefab is the
/// one named as the type, with or without the "Environment" suffix. A level without one gets none.
/// </summary>
public class EnvironmentLoader : MonoBehaviour
{
	public static EnvironmentLoader Instance { get; private set; }

	public GameObject[] environments;

	void Awake()
	{
		Instance = this;
	}

	public void Load(EnvironmentData environment)
	{
		if (environment == null || string.IsNullOrEmpty(environment.type))
		{
			return;
		}

		GameObject prefab = environments.FirstOrDefault(e => e.name == environment.type || e.name == environment.type + "Environment");
		if (prefab == null)
		{
			Debug.LogWarning("No environment prefab for " + environment.type);
			return;
		}
		GameObject instance = Helper.Instantiate(prefab, Helper.GetPanel("BugsPanel"));
		instance.GetComponent<Environment>().Setup(environment);
	}
}
