/*
 * A plate shield that lasts duration, starts blinking after blinkStartTime, and then frees its
 * category in AvailabilityController and destroys itself. On its first unpause it kills the
 * enemies inside its circle collider through CoverDeath. An IceDestroyed message shrinks it away
 * early, resets its slot and frees its category. On destroy, the slot set by SetSlot is reset only
 * while the level is unpaused.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shield : PowerUpObject {
	public static List<string> shields = new List<string> { "Shield", "SlowShield", "RadarShield" };
	public float duration;
	public float blinkStartTime;
	public float blinkDuration;
	private PowerUpSlot slot;
	
	private float blinkTimer;
	private SpriteRenderer spriteRenderer;

	private bool cleanedBugs = false;

	protected override void Awake() {
		base.Awake();
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	protected override void OnEnable() {
		base.OnEnable();
		// The listener is added on every enable and removed on every disable, so a disabled shield
		// ignores ice events.
		Messenger.AddListener("IceDestroyed", OnIceDestroyed);
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		Messenger.RemoveListener("IceDestroyed", OnIceDestroyed);
	}
	
	void OnIceDestroyed() {
		TweenScale tween = TweenScale.Begin(gameObject, 0.2f, Vector3.zero);
		tween.delay = 0.1f;
		tween.method = UITweener.Method.EaseOut;
		tween.AddOnFinished(new EventDelegate(() => {
			if (slot != null)
				slot.Reset();
			// The object's name is mapped back to its PowerUp so that the category it held is
			// freed.
			AvailabilityController.Instance.Reset(Helper.GetPowerUpName(Helper.GetName(name)));
			Destroy(gameObject);
		}));
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		// The slot is reset here only in the Unpaused level state.
		if (slot != null && LevelController.Instance.state == LevelState.Unpaused) {
			slot.Reset();
		}
	}
	
	public override void UnpausedState() {
		UpdateTimer(1f / Time.timeScale);
		if (timer > blinkStartTime) {
			// deltaTime divided by timeScale is the real frame time, so blinking keeps real-time
			// pace when timeScale is lowered.
			blinkTimer += Time.deltaTime / Time.timeScale;
			if (blinkTimer > blinkDuration) {
				Blink();
				blinkTimer = 0f;
			}
		}
		// Reaching duration frees the category as an ice event does, but without the shrink tween.
		if (timer > duration) {
			OnTimer();
		}
	}
	
	public virtual void OnTimer() {
		AvailabilityController.Instance.Reset(Helper.GetPowerUpName(Helper.GetName(name)));
		Destroy(gameObject);
	}
	
	public override void OnUnpause() {
		base.OnUnpause();
		// cleanedBugs limits the sweep to the first unpause after spawning.
		if (!cleanedBugs) {
			Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, GetComponent<CircleCollider2D>().radius);
			foreach (Collider2D collider in colliders) {
				Enemy enemy = collider.GetComponent<Enemy>();
				if (enemy)
					CoverDeath(enemy);
			}
			cleanedBugs = true;
		}
	}
	
	public virtual void CoverDeath(Enemy enemy) {
		enemy.CoverDeath();
	}
	
	public void Hide() {
		TweenAlpha.Begin(gameObject, PauseMenu.Instance.tweenDuration, 0);
	}
	
	public void Unhide() {
		TweenAlpha.Begin(gameObject, PauseMenu.Instance.tweenDuration, 1);
	}
	
	public void SetSlot(PowerUpSlot slot) {
		this.slot = slot;
	}
	
	private void Blink() {
		Color color = spriteRenderer.material.color;
		// Alternates alpha between 1 and 0.5; any other starting alpha goes to 1 first.
		color.a = color.a == 1 ? 0.5f : 1f;
		spriteRenderer.material.color = color;
	}
}
