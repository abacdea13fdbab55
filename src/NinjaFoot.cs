/*
 * A sprite that fades out each time it is enabled and then deactivates itself. SpeedUpDuration
 * switches the rest of the fade to the durationWhenDead rate, starting from the current alpha.
 */
using UnityEngine;

public class NinjaFoot : PauseBehaviour
{
	public float duration;
	public float durationWhenDead;
	
	private float currentDuration;
	
	private SpriteRenderer spriteRenderer;
	private Color tempColor;
	
	protected override void Awake()
	{
		base.Awake();
		spriteRenderer = GetComponent<SpriteRenderer>();
		tempColor = spriteRenderer.color;
		currentDuration = duration;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		tempColor.a = 1;
		spriteRenderer.color = tempColor;
		currentDuration = duration;
	}
	
	public override void UnpausedState()
	{
		// Alpha falls at 1/currentDuration per second; for example, a duration of 0.5 removes 2
		// per second, so a full fade takes half a second.
		tempColor.a -= Time.deltaTime * (1 / currentDuration);
		spriteRenderer.color = tempColor;
		if(tempColor.a <= 0) gameObject.SetActive(false);
	}
	
	public void SpeedUpDuration()
	{
		currentDuration = durationWhenDead;
	}
}
