/*
 * Spawns the effect under the bottom panel and passes it the activator's timer object through
 * SetTimer.
 */
using UnityEngine;

public class SimpleBotActivator : PowerUpActivator {
	public GameObject effect;
	
	public override void Activate(GameObject slot = null) {
		Helper.Instantiate(effect, BotPanel.Instance.gameObject).SendMessage("SetTimer", timerObject);
	}
}
