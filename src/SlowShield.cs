/*
 * A shield that lowers Time.timeScale by 0.5 while it exists, restores it on destroy, and runs its
 * wave tweens only while unpaused. The slow sound plays once, on the first pause or unpause.
 * WaveController resets and hides a wave when it is stopped and enables its tweens when it is
 * started.
 */
using UnityEngine;

public class SlowShield : Shield {
	public WaveController[] waves;
	public AudioClip slowSound;
	
	private bool activated = false;
	
	protected override void Awake() {
		base.Awake();
		// Each Awake subtraction is matched by the addition in OnDestroy. For example, starting
		// from 1, time runs at 0.5 until the shield is gone.
		Time.timeScale -= 0.5f;
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		Time.timeScale += 0.5f;
	}
	
	public override void OnPause() {
		SetWavesState(false);
		base.OnPause();
	}
	
	public override void OnUnpause() {
		SetWavesState(true);
		base.OnUnpause();
	}
	
	private void SetWavesState(bool state) {
		if (!activated) {
			Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(slowSound));
			activated = true;
		}
		
		for (int i = 0; i < waves.Length; i++) {
			waves[i].SetWaweState(state);
		}
	}
}

public class WaveController : MonoBehaviour {
	public SpriteRenderer waveSprite;
	public TweenScale waveScale;
	public TweenAlpha waveAlpha;
	
	public void SetWaweState(bool state) {
		if (!state) {
			waveScale.ResetToBeginning();
			waveAlpha.ResetToBeginning();
			// Alpha 0 hides the wave until its tweens run again.
			waveSprite.color = new Color(waveSprite.color.r, waveSprite.color.g, waveSprite.color.b, 0f);
		}
		
		waveScale.enabled = state;
		waveAlpha.enabled = state;
	}
}
