/*
 * Spawns a shield at the origin and links it to the plate slot passed in. The slot gets the cover
 * texture, plus the top cover when withTopCover is set.
 */
using UnityEngine;

public class ShieldActivator : PowerUpActivator {
	public GameObject shield;
	public Texture cover;
	public Texture coverTop;
	public bool withTopCover;
	
	public override void Activate(GameObject slotObject = null) {
		GameObject shield = Instantiate(this.shield, Vector2.zero, Quaternion.identity) as GameObject;
		PlatePowerUpSlot slot = slotObject.GetComponent<PlatePowerUpSlot>();
		// SendMessage reaches SetSlot on the new shield, so the shield can reset the slot later.
		shield.SendMessage("SetSlot", slot);
		if (!withTopCover)
			slot.Set(cover, shield);
		else
			slot.Set(cover, coverTop, shield);
	}
}
