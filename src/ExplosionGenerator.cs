using UnityEngine;

/// <summary>
/// Sets off an explosion; Explosion hits the enemies around it on its first frame.
/// </summary>
public class ExplosionGenerator : MonoBehaviour
{
	public static ExplosionGenerator Instance { get; private set; }

	public GameObject explosion;

	void Awake()
	{
		Instance = this;
	}

	public void Generate(Vector3 position, float radius, float damageRadius, float power, float damage, ExplosionCallback callback)
	{
		GameObject obj = Instantiate(explosion, position, Quaternion.identity) as GameObject;
		obj.GetComponent<Explosion>().SetUp(radius, damageRadius, power, damage, callback);
	}
}
