/*
 * Jitters the object's local position around a stored origin while a shake timer runs down,
 * optionally shrinking the jitter radius, and snaps back when the timer ends. SetShake starts a
 * shake. UpdatePosition clears any UIWidget anchor targets and then re-reads the origin.
 */
using UnityEngine;
	
public class CameraShake : MonoBehaviour {
	public float shake;
	public float decreaseFactor = 1;
	public float shakeAmount = 10;
	Vector3 originalPos;
	float shakeDecreaseFactor;
	bool useTimeScale = false;
	
	void OnEnable() {
		originalPos = transform.localPosition;
	}
		void Update () {
		if (shake > 0) {
			// A decrease factor of -1, the SetShake default, keeps shakeAmount constant for the
			// whole shake.
			if (shakeDecreaseFactor > -1) {
				// With useTimeScale set, dividing by Time.timeScale keeps the decay at real time
				// speed.
				shakeAmount -= Time.deltaTime * shakeDecreaseFactor / (useTimeScale? Time.timeScale : 1);
				if (shakeAmount < 0) {
					shakeAmount = 0;
				}
			}
			transform.localPosition = originalPos + (Vector3)(Random.insideUnitCircle * shakeAmount);
		shake -= Time.deltaTime * decreaseFactor / (useTimeScale? Time.timeScale : 1);
	} else if (shake != 0) {
		useTimeScale = false;
		shake = 0;
	transform.localPosition = originalPos;
		shakeDecreaseFactor = -1;
	}
	}

	public void UpdatePosition() {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget)
		{
			widget.bottomAnchor.target = null;
			widget.topAnchor.target = null;
			widget.leftAnchor.target = null;
			widget.rightAnchor.target = null;
		}
		originalPos = transform.localPosition;
	}

	public void SetShake(float timer = 1f, float power = 10f, bool updatePosition = false, float shakeDecreaseFactorValue = -1, bool useTimeScale = false) {
		this.shake = timer;
		this.shakeAmount = power;
		this.shakeDecreaseFactor = shakeDecreaseFactorValue;
		this.useTimeScale = useTimeScale;
		if (updatePosition)
		{
			UpdatePosition();
		}
	}
}
