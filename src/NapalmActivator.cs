/*
 * Spawns the nuclear effect prefab and uses neither the slot nor a timer.
 */
using UnityEngine;

public class NapalmActivator : PowerUpActivator {
	public GameObject nuclear;
	
	public override void Activate(GameObject slot = null) {
		Instantiate(nuclear);
	}
}
