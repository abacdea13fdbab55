/*
 * Destroys its object once its particle system is no longer alive.
 */
using UnityEngine;

public class ParticleAutoDestroyer : MonoBehaviour
{
	private void Update()
	{
		if(!particleSystem.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
