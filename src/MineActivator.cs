/*
 * Places a mine at half the activator's local position. The mine goes back to the inventory
 * instead when that point is within 175 units of the origin or lies over water.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class MineActivator : PowerUpActivator {
	public GameObject mine;
	
	public override void Activate(GameObject slot = null) {
		// For example, a localPosition of (300,0) halves to (150,0), whose magnitude of 150 is
		// below 175, so the mine is refunded.
		if ((transform.localPosition / 2).magnitude < 175f)
			Inventory.Instance.Add(PowerUp.Mine, 1);
		else {
			List<Collider2D> result = Physics2D.OverlapPointAll(transform.localPosition / 2).Where(
				c => Water.waterTypes.Contains(Helper.GetName(c.name))).ToList();
			if (result.Count > 0)
				Inventory.Instance.Add(PowerUp.Mine, 1);
			else
				Instantiate(mine, transform.localPosition / 2, Quaternion.identity);
		}
	}
}
