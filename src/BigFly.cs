/*
 * An enemy that starts in a flying state on an elliptical path and shares one looping flight sound
 * among all active instances. A static counter tracks enabled flies: the first fly to be enabled
 * starts the sound, and the last one disabled destroys it, unless flyKilled is set. Freeze pauses
 * the sound and Unfreeze resumes it. soundPaused stops the force-pause handlers from resuming a
 * sound that freezing paused.
 */
using UnityEngine;
using System;

public class BigFly : Enemy 
{
	//Stats
	public float elipseWidth;
	public float elipseHeight;
	public float circularSpeed;
	public float approximationSpeed;
	public float minFlightTime;
	public float maxFlightTime;
	
	[HideInInspector]
	public float param;
	[HideInInspector]
	public int counterclockwise;
	[HideInInspector]
	public float flightTime;
	public FlyingState flyingState = new FlyingState();

	public AudioClip flyingSound;
	[HideInInspector]
	public static GameObject flySound = null;
	[HideInInspector]
	public static int flyCounter;
	protected bool soundPaused;
	protected bool flyKilled;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		if(flyCounter < 1)
		{
			flySound = Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(flyingSound), flyingSound.length, false);
			flySound.audio.loop = true;
		}
		flyCounter++;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		// When flyKilled is set, disabling skips this step, so flyCounter and the shared sound are
		// left as they are.
		if(!flyKilled)
		{
			if(flyCounter == 1)
			{
				Destroy(flySound);
			}
			flyCounter--;
		}
	}
	
	public override void WaterCollision()
	{
		
	}
	
	public override void WaterCollisionSmall()
	{
		
	}
	
	public override void FrozenOnScreen()
	{
		AddToFrozenEnemies();
	}
	
	public override void OnForcePause()
	{
		if(!soundPaused && flySound != null)
		{
			flySound.audio.Pause();
		}
	}
	
	public override void OnForceUnpause()
	{
		if(!soundPaused && flySound != null)
		{
			flySound.audio.Play();
		}
	}
	
	public override void Freeze()
	{
		base.Freeze();
		if(flySound != null)
		{
			flySound.audio.Pause();
		}
		soundPaused = true;
	}
	
	public override void OnFinish()
	{
		base.OnFinish();
		Destroy(flySound);
	}
	
	public override void Unfreeze()
	{
		base.Unfreeze();
		if(flySound != null)
		{
			flySound.audio.Play();
		}
		soundPaused = false;
	}
	
	public override void Init()
	{
		// Random.Range with int bounds excludes the maximum, so this returns 1 or 2 and picks each
		// direction with equal odds.
		counterclockwise = UnityEngine.Random.Range(1, 3) == 1 ? 1 : -1;
		param = Mathf.Asin(transform.position.y/elipseHeight);
		// Dividing by the level speed shortens flights on faster levels; for example, a roll of 6
		// at speed 2 gives 3.
		flightTime = UnityEngine.Random.Range(minFlightTime, maxFlightTime)/LevelController.Instance.speed;
		fsa.SetState(flyingState);
	}
	
	public override void ExplosionAction(float damage)
	{
		fsa.SetState(moveState);
		moveState.previousState = null;
		base.ExplosionAction(damage);
	}
	
	public override void AvoidFrog(Vector2 target)
	{
		
	}
}
