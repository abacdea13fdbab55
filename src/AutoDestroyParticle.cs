/*
 * Destroys its GameObject once the particle system and its child systems are no longer alive.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestroyParticle : MonoBehaviour {

	void Update () {
		if(!particleSystem.IsAlive(true))
		{
            Destroy(this.gameObject);
		}
	}
}
