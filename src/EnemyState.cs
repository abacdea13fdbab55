/*
 * Defines the enemy states a FiniteStateAutomaton runs: a base that forwards taps, damage and
 * power-up hits to the owning Enemy, plus states for elliptical flight, freezing, kinematic holds,
 * steering, timers, knock-back and coasting. States hand control on with fsa.SetState, often back
 * to previousState, and most scale their per-frame work by LevelController.Instance.speed. A
 * subclass overrides a forwarding method to change how an enemy reacts while in that state; for
 * example, FrozenState turns every hit into a kill.
 */
using UnityEngine;

public abstract class EnemyState : BaseState
{
	/// <summary>
	/// Hits reach the enemy through its current state so that the state can intercept them. By
	/// default each handler casts owner to Enemy and runs the matching action.
	/// </summary>
	public virtual void OnTap()
	{
		(owner as Enemy).OnTapUnpausedAction();
	}

	public virtual void OnDamage(float damage, Enemy.DeathDelegate deathFunc)
	{
		(owner as Enemy).OnDamageAction(damage, deathFunc);
	}

	public virtual void Explosion(float damage)
	{
		(owner as Enemy).ExplosionAction(damage);
	}

	public virtual void GodFingerExplosion(float damage)
	{
		(owner as Enemy).GodFingerExplosionAction(damage);
	}

	public virtual void ThunderFinger()
	{
		(owner as Enemy).ThunderFingerAction();
	}

	public virtual void BombDeath()
	{
		(owner as Enemy).BombDeathAction();
	}

	public virtual void CoverDeath()
	{
		(owner as Enemy).CoverDeathAction();
	}
}

/// <summary>
/// Flies a BigFly along an ellipse centred on the world origin that shrinks over time. When
/// flightTime runs out, it hands over to the fly's moveState.
/// </summary>
public class FlyingState : EnemyState
{
	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
		BigFly enemy = fsa.Owner as BigFly;

		ElipseMovement(enemy);
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		BigFly enemy = fsa.Owner as BigFly;
		if(enemy.flightTime > 0)
		{
			enemy.flightTime -= Time.deltaTime * LevelController.Instance.speed;
			ElipseMovement(enemy);
		}
		else
		{
			fsa.curState = null;
			fsa.SetState((fsa.Owner as BigFly).moveState);
		}

		return StateResult.KeepCurrentState;
	}

	private void ElipseMovement(BigFly enemy)
	{
		// The position is (width·cos param, height·sin param). For example, width 300, height 200
		// and param 0 give (300, 0).
		float x = enemy.elipseWidth * Mathf.Cos(enemy.param);
		float y = enemy.elipseHeight * Mathf.Sin(enemy.param);
		
		enemy.transform.position = new Vector3(x, y, enemy.transform.position.z);
		// With counterclockwise at 1, the two minus signs make param grow by circularSpeed per
		// scaled second.
		enemy.param -= Time.deltaTime * enemy.circularSpeed  * LevelController.Instance.speed * -enemy.counterclockwise;
		// Both radii shrink at approximationSpeed, so the fly spirals inward.
		enemy.elipseWidth -= Time.deltaTime * enemy.approximationSpeed * LevelController.Instance.speed;
		enemy.elipseHeight -= Time.deltaTime * enemy.approximationSpeed * LevelController.Instance.speed;
		// The heading is param in degrees plus 90 times counterclockwise, which points along the
		// ellipse for ±1.
		enemy.transform.eulerAngles = new Vector3(0f, 0f, enemy.param * (180f / Mathf.PI) + 90 * enemy.counterclockwise);
	}
}

/// <summary>
/// Freezes an enemy: pauses and hides it and shows a frozen sprite in its place. The sprite blinks
/// after blinkStartTime, and after duration the enemy returns to previousState. Any hit during the
/// freeze kills it through FrozenDeath.
/// </summary>
public class FrozenState : KinematicState
{
	public PowerUpSlot slot;
	
	private GameObject frozenBug;
	private SpriteRenderer spriteRenderer;
	
	private float timer;
	private float blinkTimer;
	private float deathTimer;
	private float deathDelay;
	
	private float duration = 8f;
	private float blinkStartTime = 6f;
	private float blinkDuration = 0.2f;

	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
		Enemy enemy = (Enemy)owner;
		enemy.Pause();
		enemy.ChangeVisibility(false);
		frozenBug = BotBugObjectGenerator.Instance.Generate(enemy.transform, enemy.frozenSprite, enemy);
	}
	
	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		// Dividing by Time.timeScale turns scaled frame time back into real seconds.
		timer += Time.deltaTime / Time.timeScale;
		if(timer > blinkStartTime)
		{
			blinkTimer += Time.deltaTime / Time.timeScale;
			// Blinking toggles every 0.2 s from 6 s onward, giving about ten toggles before the
			// unfreeze at 8 s.
			if(blinkTimer > blinkDuration)
			{
				Blink();
				blinkTimer = 0;
			}
		}

		// deathDelay stays 0 unless SetupDelayBeforeDeath ran. Only then does the enemy die
		// 0.2–0.5 s into the freeze.
		if(deathDelay > 0 && timer > deathDelay)
		{
			Death();
		}
		
		if(timer >= duration)
		{
			Unfreeze(fsa);
		}
		return StateResult.KeepCurrentState;
	}

	public override void OnStateFinished(FiniteStateAutomaton fsa)
	{
		spriteRenderer = null;
		Enemy enemy = (Enemy)owner;
		enemy.ChangeVisibility(true);
	}

	public void SetupDelayBeforeDeath()
	{
		deathDelay = UnityEngine.Random.Range(0.2f, 0.5f);
	}

	public override void OnTap()
	{
		Death();
	}
	
	public override void OnDamage(float damage, Enemy.DeathDelegate deathFunc)
	{
		Death();
	}
	
	public override void Explosion(float damage)
	{
		Death();
	}
	
	public override void BombDeath()
	{
		Death();
	}
	
	public override void CoverDeath()
	{
		Death();
	}

	public void Reset()
	{
		timer = 0;
	}
	
	public void Unfreeze(FiniteStateAutomaton fsa)
	{
		timer = 0;
		GameObject.Destroy(frozenBug);
		// Goes back to the state that was active before freezing and removes the enemy from the
		// shared frozenEnemies list.
		fsa.SetState(previousState);
		Enemy.frozenEnemies.Remove((fsa.Owner as Enemy).gameObject);
	}

	private void Death()
	{
		Enemy enemy = (Enemy)owner;
		// Calls the base EnemyState handler rather than this class's override, so the 1000 damage
		// reaches Enemy.OnDamageAction with FrozenDeath as the death callback instead of looping
		// back into Death.
		base.OnDamage(1000, enemy.FrozenDeath);
	}
	
	private void Blink()
	{
		if(spriteRenderer == null)
		{
			spriteRenderer = frozenBug.GetComponent<SpriteRenderer>();
		}
		Color newColor = spriteRenderer.material.color;
		// Alpha alternates between 1 and 0.5; any other starting alpha goes to 1 first.
		newColor.a = (newColor.a == 1) ? 0.5f : 1;
		spriteRenderer.material.color = newColor;
	}
}

/// <summary>
/// Pauses the enemy and makes its body kinematic so physics stops moving it, then makes it dynamic
/// again when the state finishes.
/// </summary>
public class KinematicState : EnemyState
{
	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
		Enemy enemy = (Enemy)fsa.Owner;

		enemy.Pause();
		enemy.rigidbody2D.isKinematic = true;
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		return StateResult.KeepCurrentState;
	}

	public override void OnStateFinished(FiniteStateAutomaton fsa)
	{
		Enemy enemy = (Enemy)fsa.Owner;
		enemy.rigidbody2D.isKinematic = false;
	}
}

/// <summary>
/// Each frame, turns the enemy toward Target and drives it forward along transform.right at _speed.
/// </summary>
public class MoveState : EnemyState
{
	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		Enemy enemy = fsa.Owner as Enemy;
		
		Vector2 from = enemy.transform.right;
		Vector2 direction = enemy.Target - (Vector2)(enemy.transform.position);
		direction.Normalize();

		float angle = Vector2.Angle(direction, from);
		// The sign of the cross product's z picks the turn direction. Min stops the turn from
		// overshooting: at 90°/s and 60 fps, a target 5° off gets a 1.5° turn this frame.
		float sign = Mathf.Sign(Vector3.Cross(from, direction).z);
		float rotateAngle = sign * Mathf.Min(angle, enemy._rotationSpeed * Time.deltaTime * LevelController.Instance.speed);

		enemy.rigidbody2D.MoveRotation(enemy.transform.eulerAngles.z + rotateAngle);
		enemy.rigidbody2D.velocity = enemy.transform.right * enemy._speed * LevelController.Instance.speed;

		return StateResult.KeepCurrentState;
	}
}

/// <summary>
/// Steers like MoveState while a repeating timer fires OnTimer and OnTimerAction every timerMax
/// scaled seconds. SwitchTimer toggles the timer on and off.
/// </summary>
public class MoveWithTimerState : MoveState
{
	protected float timer;
	protected float timerMax;
	protected bool timerCanceled;

	private Callback OnTimer;

	public MoveWithTimerState()
	{
	}

	public MoveWithTimerState(Callback OnTimer, float timerMax)
	{
		this.OnTimer = OnTimer;
		this.timerMax = timerMax;
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		if(!timerCanceled)
		{
			timer += Time.deltaTime * LevelController.Instance.speed;
			if(timer >= timerMax)
			{
				// The timer resets to 0 rather than subtracting timerMax, so any time past
				// timerMax is dropped.
				timer = 0;
				if(OnTimer != null) OnTimer();
				OnTimerAction(fsa);
			}
		}

		return base.OnStateWorking(fsa);
	}

	public void SwitchTimer()
	{
		timerCanceled = !timerCanceled;
	}

	public virtual void OnTimerAction(FiniteStateAutomaton fsa)
	{
	}
}

/// <summary>
/// On finishing, clears previousState on the automaton's current state, so a later return to
/// previousState has nowhere to go.
/// </summary>
public abstract class NotReturnableState : EnemyState
{
	public override void OnStateFinished(FiniteStateAutomaton fsa)
	{
		fsa.curState.previousState = null;
	}
}

/// <summary>
/// Knocks the enemy outward with an impulse, waits for it to slow, then steers it back toward its
/// target. It leaves for previousState as soon as the shield is off.
/// </summary>
public class StoppedState : KinematicState
{
	public bool returned;
	public bool movingBack;

	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{

		base.OnStateStarted(fsa);

		Enemy enemy = fsa.Owner as Enemy;
		
		// When returned is set, both the knock-back and the steering back are skipped.
		if(!returned)
		{
			// The base call made the body kinematic; it is made dynamic again so that the impulse
			// moves it.
			enemy.rigidbody2D.isKinematic = false;
			
			// The push points away from the world origin. For example, an enemy at (100, 0) is
			// pushed along (1, 0), turned by up to 70° either way.
			Vector2 forceDirection = enemy.transform.position.normalized;
			forceDirection = Helper.RotateVector2(forceDirection, UnityEngine.Random.Range(-70, 70));
			float forceMagnitude = 250f;
			
			enemy.rigidbody2D.drag = 2f;
			enemy.rigidbody2D.AddForce(forceDirection * forceMagnitude, ForceMode2D.Impulse);
		}
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		if(!AvailabilityController.Instance.ShieldOn())
		{
			fsa.SetState(previousState);
		}

		Enemy enemy = fsa.Owner as Enemy;
		if(movingBack)
		{
			if(!returned)
			{
				float backRotationSpeed = 70f;
				float movingBackSpeed = 120;
				
				Vector2 from = enemy.transform.right;
				Vector2 direction = enemy.Target - (Vector2)(enemy.transform.position);
				direction.Normalize();
				
				float angle = Vector2.Angle(direction, from);
				float sign = Mathf.Sign(Vector3.Cross(from, direction).z);
				float rotateAngle = sign * Mathf.Min(angle, backRotationSpeed * Time.deltaTime * LevelController.Instance.speed);
				
				// The return turns at 70°/s through the transform and moves at 120 units per
				// scaled second, not at the enemy's own speed.
				enemy.transform.Rotate(new Vector3(0, 0, rotateAngle));
				enemy.rigidbody2D.velocity = enemy.transform.right * movingBackSpeed * LevelController.Instance.speed;
			}
		}
		else
		{
			// Once the impulse decays below 230, the enemy is stopped and the moving-back phase
			// starts.
			if(enemy.rigidbody2D.velocity.magnitude < 230f)
			{
				movingBack = true;
				enemy.rigidbody2D.velocity = Vector2.zero;
			}
		}

		return StateResult.KeepCurrentState;
	}
}

/// <summary>
/// Holds the enemy for timerMax scaled seconds with UnguidedState's drag but without its velocity
/// check. After that it moves on to the given state, or just runs OnTimer when there is none.
/// </summary>
public class TimerState : UnguidedState
{
	protected float timer;
	protected float timerMax;
	protected bool timerCanceled;
	
	private Callback OnTimer;
	private BaseState state;
	
	
	public TimerState(float timerMax, Callback OnTimer = null, BaseState state = null)
	{
		this.OnTimer = OnTimer;
		this.timerMax = timerMax;
		this.state = state;
	}
	
	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		if(!timerCanceled)
		{
			timer += Time.deltaTime * LevelController.Instance.speed;
			if(timer >= timerMax)
			{
				timer = 0;
				// With a state to go on to, leaving this one runs the callback.
				if(OnTimer != null && state == null) OnTimer();
				if(state != null) fsa.SetState(state);
				OnTimerAction(fsa);
			}
		}
		
		return StateResult.KeepCurrentState;
	}

	public override void OnStateFinishing(FiniteStateAutomaton fsa)
	{
		base.OnStateFinishing(fsa);
		// The callback also runs when the state is left early.
		if(OnTimer != null) OnTimer();
	}

	public virtual void OnTimerAction(FiniteStateAutomaton fsa)
	{
	}
}

/// <summary>
/// Lets the enemy coast under drag 3 and angular drag 13 until it slows, then pauses it and returns
/// to previousState. Leaving the state resets the drag and runs OnStop.
/// </summary>
public class UnguidedState : EnemyState
{
	public Callback OnStop;
	
	protected float threshhold = 250f;

	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
		base.OnStateStarted(fsa);
		Enemy enemy = fsa.Owner as Enemy;
		
		enemy.rigidbody2D.drag = 3f;
		enemy.rigidbody2D.angularDrag = 13f;
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		Enemy enemy = fsa.Owner as Enemy;
		// Both axes must be under 250. For example, a velocity of (200, 260) keeps coasting.
		if(Mathf.Abs(enemy.rigidbody2D.velocity.x) < threshhold)
		{
			if(Mathf.Abs(enemy.rigidbody2D.velocity.y) < threshhold)
			{
				enemy.Pause();
				fsa.SetState(previousState);
			}
		}
		
		return StateResult.KeepCurrentState;
	}
	
	public override void OnStateFinishing(FiniteStateAutomaton fsa)
	{
		Enemy enemy = fsa.Owner as Enemy;
		enemy.rigidbody2D.drag = 0f;
		enemy.rigidbody2D.angularDrag = 0f;
		if(OnStop != null) OnStop();
	}
}
