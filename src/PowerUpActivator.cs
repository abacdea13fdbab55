/*
 * Base class for activators. ActivatePowerUp runs the subclass's Activate with an optional slot
 * and then plays the activation sound. Subclasses that pass timerObject on need SetTimer called
 * first.
 */
using UnityEngine;
using Audio;

public class PowerUpActivator : PauseBehaviour {
	public AudioClip powerUpActivationSound;
	/// <summary>
	/// Stays null until SetTimer is called.
	/// </summary>
	protected GameObject timerObject = null;
	
	public void ActivatePowerUp(GameObject slot = null) {
		Activate(slot);
		Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(powerUpActivationSound));
	}
	
	public void SetTimer(GameObject timerObject = null) {
		this.timerObject = timerObject;
	}
	
	public virtual void Activate(GameObject slot = null) {}
}
