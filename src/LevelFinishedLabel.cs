/*
 * Each time it is enabled, the label detaches its widget anchors and tweens from its current local
 * position to the x-mirrored position. When the tween finishes, it returns to the position first
 * recorded and disables itself.
 */
using UnityEngine;

public class LevelFinishedLabel : MonoBehaviour
{
	public TweenPosition tween;
	private Vector3 fromPosition;

	void OnEnable()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if(widget)
		{
			widget.bottomAnchor.target = null;
			widget.topAnchor.target = null;
			widget.leftAnchor.target = null;
			widget.rightAnchor.target = null;
		}
		if(fromPosition == Vector3.zero) fromPosition = transform.localPosition;
		tween.from = transform.localPosition;
		Vector3 pos = transform.localPosition;
		pos.x *= -1;
		tween.to = pos;
		tween.PlayForward();
		tween.SetOnFinished(Reset);
	}
	
	private void Reset()
	{
		tween.ResetToBeginning();
		transform.localPosition = fromPosition;
		enabled = false;
	}
}
