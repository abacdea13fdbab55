using UnityEngine;

/// <summary>
/// Shows the squash, finger tap and water splashes from pools; a Splash hides itself once faded,
/// which hands it back to its pool.
/// </summary>
public class SplashGenerator : MonoBehaviour
{
	public static SplashGenerator Instance { get; private set; }

	public GameObject splash;
	public GameObject fingerTap;
	public GameObject water;
	public int poolSize = 10;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		foreach (GameObject prefab in new GameObject[] { splash, fingerTap, water })
		{
			if (prefab != null)
			{
				SimplePoolManager.Instance.GetPool(prefab, poolSize);
			}
		}
	}

	public void Spawn(Vector3 position, Enemy enemy)
	{
		Show(splash, position);
	}

	public void SpawnFingerTap(Vector3 position)
	{
		Show(fingerTap, position);
	}

	public void SpawnWater(Vector3 position)
	{
		Show(water, position);
	}

	private void Show(GameObject prefab, Vector3 position)
	{
		if (prefab == null)
		{
			return;
		}
		GameObject obj = SimplePoolManager.Instance.GetPool(prefab, poolSize).GetPooledObject();
		// The splash keeps the prefab's depth and gets a random turn.
		obj.transform.position = new Vector3(position.x, position.y, prefab.transform.position.z);
		obj.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
		obj.SetActive(true);
	}
}
