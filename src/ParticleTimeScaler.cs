using UnityEngine;

public class ParticleTimeScaler : MonoBehaviour
{
	private void Update()
	{
		// Under slow motion the particles are advanced by real time, keeping them at normal speed.
		if(Time.timeScale < 1)
		{
			particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
		}
	}
}
