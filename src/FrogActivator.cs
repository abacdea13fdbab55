/*
 * Spawns a frog at the given slot's object position, registers it with that slot under the
 * prefab's name, and gives the frog a reference back to its slot.
 */
using UnityEngine;

public class FrogActivator : PowerUpActivator {
	public GameObject frog;
	
	public override void Activate(GameObject slotObject = null) {
		PowerUpSlot slot = slotObject.GetComponent<PowerUpSlot>();
		GameObject frogObject = Instantiate(frog, slot.objectsPosition, Quaternion.identity) as GameObject;
		slot.Set(frog.name, frogObject);
		frogObject.GetComponent<Frog>().slot = slot;
	}
}
