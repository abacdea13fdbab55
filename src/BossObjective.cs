/*
 * Tracks a boss fight as a level objective. SetupHpBar sets the total health pool, and each
 * worm-part damage event takes 100 from that pool and shrinks the life bar. Unless a flash is
 * already running, a damage event also flashes the bar colour and shakes the bar. The objective
 * completes when a worm dies and no worm spawner instance remains.
 */
using ScriptableObjects;
using UnityEngine;

public class BossObjective : Objective
{
	public UISprite lifeBar;

	public float timeEffect = 0.1f;

	public Color colorEffect;

	public Color curColor;

	private bool tweenWorking;

	private Vector3 startingScale;

	private CameraShake shake;

	private int maxHp;

	private int currentHp;

	public override void OnRestart()
	{
		completed = false;
		lifeBar.fillAmount = 1f;
		currentHp = maxHp;
	}

	public void SetupHpBar(ActionData bossAction)
	{
		// Example: limit 2, hp 300 and 5 parts give 2 * 300 * 4 = 2400, so 24 damage events empty
		// the bar.
		maxHp = bossAction.limit * bossAction.hp * (bossAction.partsNumber - 1);
		currentHp = maxHp;
	}

	/// <summary>
	/// Replaces the base completion instead of extending it. The inherited label, background and
	/// marker references are never set here, because ReadParams below skips the base call. It also
	/// clears the pause delay flag.
	/// </summary>
	public override void Complete()
	{
		PauseBehaviour.pauseDelay = false;
		completed = true;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		WormPart.WormPartDamaged += OnWormPartDamaged;
		WormPart.WormDied += OnWormDied;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		WormPart.WormPartDamaged -= OnWormPartDamaged;
		WormPart.WormDied -= OnWormDied;
	}

	protected override void Awake()
	{
		base.Awake();
		shake = lifeBar.GetComponent<CameraShake>();
		lifeBar.color = curColor;
	}

	protected override void ReadParams(ObjectiveData data)
	{
	}

	private void OnWormPartDamaged()
	{
		currentHp -= 100;
		// The cast to float keeps this from being integer division; 2300 of 2400 gives about
		// 0.958.
		lifeBar.fillAmount = currentHp / (float)maxHp;
		// Hits during a running flash only move the bar; tweenWorking clears when the colour tween
		// finishes.
		if (!tweenWorking)
		{
			if (startingScale == Vector3.zero)
			{
				startingScale = base.transform.localScale;
			}
			tweenWorking = true;
			TweenColor tweenColor = TweenColor.Begin(lifeBar.gameObject, timeEffect, colorEffect);
			tweenColor.SetOnFinished(TweenFinished);
			shake.SetShake(4f * timeEffect, 3f, false);
		}
	}

	/// <summary>
	/// Fades back to the resting colour over three times the flash time, e.g. 0.3 s after a 0.1 s
	/// flash.
	/// </summary>
	private void TweenFinished()
	{
		tweenWorking = false;
		TweenColor.Begin(lifeBar.gameObject, 3f * timeEffect, curColor);
	}

	private void OnWormDied()
	{
		// Ignores repeat deaths once complete, and does nothing while a spawner instance still
		// exists.
		if (!completed && WormSpawner.Instance == null)
		{
			Complete();
		}
	}
}
