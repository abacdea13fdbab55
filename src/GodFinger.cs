/*
 * A finger power-up that acts on every tap until maxTaps taps are spent, then turns off its timer
 * and removes itself. Each tap first hits any loot under the touch point, then a bug that is not
 * in water, then water, and otherwise spawns a blast.
 */
using UnityEngine;
using System.Linq;

public class GodFinger : ReplacablePowerUp {
	public GameObject fingerExplosion;
	public int maxTaps;
	private int tapped = 0;

	public override void OnTapUnpaused() {
		tapped++;
		// step is the fraction of taps used so far and picks the timer color. For example, maxTaps
		// 4 and tapped 1 give 0.25, which selects color1 with the default step1 of 0.25.
		float step = 1f - (float)(maxTaps - tapped) / maxTaps;
		if (step <= step1) {
			timerSprite.color = color1;
		} else if (step > step1 && step <= step2) {
			timerSprite.color = color2;
		} else {
			timerSprite.color = color3;
		}
		// The fill falls from 1 toward 0.5 over the taps; maxTaps 4 and tapped 4 give 4/8. On the
		// last tap the fill is then set to 0.
		timerSprite.fillAmount = (float)(2 * maxTaps - tapped) / (2 * maxTaps);
		GodfingerTap();
		// Finishes on tap maxTaps, after its blast.
		if (tapped == maxTaps) {
			timerSprite.transform.parent.SendMessage("OnTimerOff");
			timerSprite.fillAmount = 0;
			DestroyReplacable();
		}
	}

	private void GodfingerTap() {
		// Loot takes priority, and only the first loot collider found under the touch gets the
		// tap.
		var loot = Physics2D.OverlapPointAll(touchPosition).ToList().Select(c => c.gameObject).Where(o => o.name.Contains("Loot")).ToList();
		if (loot.Count > 0) {
			Loot.lootObjects.Find(l => l.gameObject == loot.First()).OnTapUnpaused();
		} else {
			// Bugs in water are left out here, so a tap over a swimming bug falls through to the
			// water check.
			var bugs = Physics2D.OverlapPointAll(touchPosition).ToList().Where(c => Enemy.enemies.ContainsKey(c.gameObject) && !Enemy.enemies[c.gameObject].inWater).ToList();
			if (bugs.Count > 0) {
				SpawnExplosion();
			} else {
				var selected = Physics2D.OverlapPointAll(touchPosition).ToList().Where(c => Water.waterTypes.Contains(Helper.GetName(c.name))).ToList();
				if (selected.Count > 0) {
					Water water = selected[0].GetComponent<Water>();
					water.touchPosition = touchPosition;
					water.OnTapUnpaused();
				} else {
					SpawnExplosion();
				}
			}
		}
	}

	private void SpawnExplosion() {
		Camera.main.gameObject.GetComponent<CameraShake>().SetShake(0.4f, 2f);
		Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(powerUpSound));
		Instantiate(fingerExplosion, touchPosition, Quaternion.identity);
	}
}
