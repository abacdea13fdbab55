/*
 * A mine that counts its timer while unpaused only after Activate is called. Once the delay from
 * game settings has passed, it plays a sound, shakes the camera, damages enemies through the
 * explosion generator and destroys itself.
 */
using UnityEngine;

public class Mine : PowerUpObject {
	public float radius;
	public float damageRadius;
	public float power;
	private float activationTime;
	public float damage;

	private bool activated = false;
	
	public override void UnpausedState() {
		// Before Activate the timer never advances, so the mine waits indefinitely.
		if (activated) {
			UpdateTimer(1f);
			if (timer > activationTime)
				Explode();
		}
	}
	
	public void Activate() {
		activated = true;
		// The delay is copied once at activation.
		activationTime = GameSettings.Data.powerUpMineDelay;
	}

	public void Explode() {
		Audio.SoundManager.Singleton.PlaySoundAndForget("BugExplosion");
		Camera.main.gameObject.GetComponent<CameraShake>().SetShake(0.5f, 3f, false, -1f, false);
		// radius of actual explosion - radiusDamage - power of explosion - damage
		ExplosionGenerator.Instance.Generate(transform.position, radius, damageRadius, power, damage, ExplosionCallback);
		Destroy(gameObject);
	}
	
	void ExplosionCallback(Enemy enemy, float damage) {
		enemy.Explosion(damage);
	}
}
