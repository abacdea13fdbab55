using UnityEngine;

public class PressedItemScale : MonoBehaviour
{
	private Vector3 localScale;
	public Vector3 pressedScale = new Vector3(0.9f, 0.9f, 0.9f);
	public float duration = 0.2f;

	void Awake()
	{
		// The rest scale is taken once, so an object hidden while pressed does not take the pressed
		// scale for its rest size when shown again.
		localScale = transform.localScale;
	}

	void OnPress(bool isPressed)
	{
        TweenScale ts = TweenScale.Begin(gameObject, duration, isPressed ? pressedScale : localScale);
        ts.method = UITweener.Method.EaseInOut;
	}
}
