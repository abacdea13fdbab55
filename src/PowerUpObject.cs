/*
 * Base class for spawned power-up objects that have an optional UI timer. SetTimer fills the timer
 * sprite, applies the first color and tells the timer's parent to turn on. The two step thresholds
 * split progress into the three colors that subclasses apply.
 */
using UnityEngine;

public class PowerUpObject : PauseBehaviour {
	protected GameObject timerObject = null;
	protected UISprite timerSprite;
	
	public Color32 color1 = new Color32(250, 189, 2, 255);
	public float step1 = 0.25f;
	public Color32 color2 = new Color32(250, 142, 2, 255);
	public float step2 = 0.75f;
	public Color32 color3 = new Color32(245, 95, 25, 255);

	public virtual void SetTimer(GameObject timerObject = null) {
		this.timerObject = timerObject;
		// Without a timer object, timerSprite stays unset, so subclasses that use it need SetTimer
		// with a real object.
		if (timerObject) {
			timerSprite = timerObject.GetComponent<UISprite>();
			timerSprite.fillAmount = 1f;
			timerSprite.color = color1;
			timerSprite.transform.parent.SendMessage("OnTimerOn");
		}
	}
}
