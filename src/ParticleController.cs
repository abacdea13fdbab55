/*
 * Switches every object in mapParticles on or off together.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour 
{
	public GameObject[] mapParticles;

	public void SetParticlesState(bool state)
	{
		for(int i = 0; i < mapParticles.Length; i++)
		{
			mapParticles[i].SetActive(state);
		}
	}
}
