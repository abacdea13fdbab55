/*
 * When spawnWithScale is set, Init grows the bug from 0.4 to full size in 0.2 s, or to 0.84 on
 * iPad.
 */
using UnityEngine;

public class SmallBug : Enemy
{
	public bool spawnWithScale;

	public override void Init()
	{
		base.Init();

		if(spawnWithScale)
		{
			Vector3 targetScale = Helper.OnIpad() ? 0.84f * Vector3.one : Vector3.one;
			TweenScale tween = TweenScale.Begin(gameObject, 0.2f, targetScale);
			tween.from = 0.4f * Vector3.one;
		}
	}
}
