/*
 * A bug that takes several taps. Each tap pulses its scale, passes through the current state, and
 * pays out part of the score while hp is above 100. Damage it survives cracks its sprite. While
 * ThunderFinger is active, a tap goes to the state's ThunderFinger handler instead.
 */
using UnityEngine;

public class StrongBug : Enemy
{
	public Cracks cracks;

	private bool tweenWorking;
	private Vector3 startingScale;
	private int scorePerTap;

	protected float scalePower = 1.15f;

	public override void Init()
	{
		base.Init();
		// Score is split per 100 hp; for example, score 300 with hp 300 gives 100 per tap.
		scorePerTap = (int)(score / (hp / 100));
	}

	public override void OnTapUnpaused()
	{
		if(!immortal && !immune)
		{
			if(AvailabilityController.Instance.CurrentlyOn(PowerUp.ThunderFinger))
			{
				(fsa.curState as EnemyState).ThunderFinger();
			}
			else
			{
				if(!tweenWorking)
				{
					// A zero scale means the resting scale has not been captured yet. It is read
					// on the first tap so that later taps never capture a size in the middle of a
					// tween.
					if(startingScale == Vector3.zero)
					{
						startingScale = transform.localScale;
					}
					
					tweenWorking = true;
					TweenScale tween = TweenScale.Begin(gameObject, 0.1f, startingScale * scalePower);
					tween.SetOnFinished(TweenFinished);
				}
				
				FingerEffectOnTap();
				
				(fsa.curState as EnemyState).OnTap();
			}
		}
	}
	
	public override void OnTapUnpausedAction()
	{
		if(hp > 100)
		{
			int fullScore = score;
			// Score is swapped for one tap's share so UpdateScore awards only that share, and the
			// remainder is left for the kill.
			score = scorePerTap;
			LevelController.Instance.UpdateScore(this);
			score = fullScore - scorePerTap;
		}
		base.OnTapUnpausedAction();
	}

	private void TweenFinished()
	{
		tweenWorking = false;
		TweenScale.Begin(gameObject, 0.1f, startingScale);
	}
	
	public override void OnDamageAction(float damage, Enemy.DeathDelegate deathFunc)
	{
		hp -= damage;
		if(hp <= 0)
		{
			deathFunc();
		}
		else
		{
			if(damage > 0)
			{
				cracks.UpdateSprite();
			}
			
			Audio.SoundManager.Singleton.PlaySoundAndForget("BugCrack");
			Audio.SoundManager.Singleton.PlaySoundAndForget("FingerTap");
		}
	}
}
