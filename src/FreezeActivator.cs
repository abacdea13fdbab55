/*
 * Spawns the freeze effect and hands it the timer object that SetTimer stored on the activator.
 */
using UnityEngine;

public class FreezeActivator : PowerUpActivator {
	public float freezeTime;
	public GameObject freeze;
	
	public override void Activate(GameObject slot = null) {
		(Instantiate(freeze) as GameObject).GetComponent<Freeze>().SetTimer(timerObject);
	}
}
