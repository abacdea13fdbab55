using UnityEngine;

public class ParticleTimeScaler : MonoBehaviour
{
	private void Update()
	{
		// Under slow motion the particles are advanced by real time, keeping them at normal speed;
		// Simulate leaves them paused, so they play on by themselves once it ends.
		if(Time.timeScale < 1)
		{
			particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
		}
		else if(particleSystem.isPaused)
		{
			particleSystem.Play();
		}
	}
}
