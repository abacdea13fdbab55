/*
 * Spawns the effect under the top panel and passes it the timer. A katana effect, picked by prefab
 * name, also gets an immediate OnTapUnpaused call with true.
 */
using System.Linq;
using UnityEngine;

public class SimpleTopActivator : PowerUpActivator {
	public GameObject effect;
	
	public override void Activate(GameObject slot = null) {
		if (effect.name.Contains("Katana")) {
			GameObject katana = Helper.Instantiate(effect, TopPanel.Instance.gameObject);
			katana.SendMessage("SetTimer", timerObject);
			katana.SendMessage("OnTapUnpaused", true);
		} else {
			Helper.Instantiate(effect, TopPanel.Instance.gameObject).SendMessage("SetTimer", timerObject);
		}
	}
}
