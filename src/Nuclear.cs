/*
 * A full-screen nuke. On Awake it scales to cover the camera view, turns off the food collider,
 * shakes the camera, plays its sound and sets PauseBehaviour.pauseDelay. Its animator runs only
 * while unpaused. NukeAll napalms enemies, including friendly ones if KillFriendly(true) was
 * called, and destroys the object. OnDestroy then restores the collider and pauseDelay.
 */
using UnityEngine;

public class Nuclear : PauseBehaviour {
	/// <summary>
	/// Counts live instances, raised in Awake and lowered in OnDestroy.
	/// </summary>
	public static int activeNuclears = 0;
	public AudioClip nuclearSound;
	
	private bool killFriendly = false;
	
	protected override void Awake() {
		base.Awake();
		// The scale makes the sprite's height equal the view height (orthographicSize * 2), and it
		// is then stretched 1.4x wide and 1.1x tall. For example, size 5 with a sprite height of 2
		// gives a scale of 5.
		float scale = Camera.main.orthographicSize * 2 / GetComponent<SpriteRenderer>().sprite.bounds.size.y;
		gameObject.transform.localScale = new Vector3(scale * 1.4f, 1.1f * scale, 1f);
		Food.Instance.SwitchCollider(false);
		Camera.main.gameObject.GetComponent<CameraShake>().SetShake(1f, 10f, false, -1, true);
		Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(nuclearSound));
		PauseBehaviour.pauseDelay = true;
		activeNuclears++;
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		PauseBehaviour.pauseDelay = false;
		Food.Instance.SwitchCollider(true);
		activeNuclears--;
	}
	
	public override void UnpausedState() {
		base.UnpausedState();
		if (!animator.enabled) {
			animator.enabled = true;
		}
		// Dividing by timeScale keeps the animation at its normal pace when time is slowed;
		// timeScale 0.5 gives speed 2.
		animator.speed = 1f / Time.timeScale;
		PauseBehaviour.pauseDelay = true;
	}
	
	public override void PausedState() {
		base.PausedState();
		if (animator.enabled) {
			animator.enabled = false;
		}
	}
	
	public void NukeAll() {
		Enemy.NapalmAll(killFriendly);
		Destroy(gameObject);
	}
	
	public void KillFriendly(bool value) {
		killFriendly = value;
	}
}
