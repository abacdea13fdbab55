using UnityEngine;

public class PressedItemScale : MonoBehaviour
{
	private Vector3 localScale;
	public Vector3 pressedScale = new Vector3(0.9f, 0.9f, 0.9f);
	public float duration = 0.2f;

	void OnEnable()
	{
		// The rest scale is taken on enable, so a press always returns to the size the object had
		// when shown.
		localScale = transform.localScale;
	}

	void OnPress(bool isPressed)
	{
        TweenScale ts = TweenScale.Begin(gameObject, duration, isPressed ? pressedScale : localScale);
        ts.method = UITweener.Method.EaseInOut;
	}
}
