using UnityEngine;
using System.Linq;

/// <summary>
/// The katana: while the finger is down its blade (KatanaTrail) follows it, and every bug within
/// radius of the blade is cut as a tap would squash it; lifting the finger erases the blade. Its
/// timer runs duration seconds, then the katana ends.
/// </summary>
public class Katana : ReplacablePowerUp {
	public KatanaTrail trail;
	public float duration;
	public float radius;

	public override void OnTapUnpaused() {
		Cut();
	}

	public override void OnDragUnpaused() {
		Cut();
	}

	public override void OnReleaseUnpaused() {
		trail.Erase();
	}

	public override void UnpausedState() {
		// The timer counts in real seconds whatever the time scale, as the freeze's does.
		UpdateTimer(1f / Time.timeScale);
		if (timer < duration) {
			float state = timer / duration;
			timerSprite.color = state <= step1 ? color1 : (state <= step2 ? color2 : color3);
			// Fill falls from 1 to 0.5 over the duration.
			timerSprite.fillAmount = (2 * duration - timer) / (2 * duration);
		} else {
			timerSprite.transform.parent.SendMessage("OnTimerOff");
			timerSprite.fillAmount = 0;
			DestroyReplacable();
		}
	}

	private void Cut() {
		trail.Draw(touchPosition);
		foreach (Enemy enemy in Physics2D.OverlapCircleAll(touchPosition, radius).Where(c => Enemy.enemies.ContainsKey(c.gameObject)).Select(c => Enemy.enemies[c.gameObject]).ToList()) {
			enemy.Click(touchPosition);
		}
	}
}
