/*
 * HopperBug alternates between turning and hopping. RotateState picks a target and turns the bug
 * toward it over rotationDuration. JumpState then moves it in a straight line to that target, and
 * when it lands it returns to RotateState. While turns remain, each target is a random point on an
 * ellipse around the food. After that, the bug aims at the food if it is within 350 units and
 * otherwise keeps picking random points. Both states share progress through the owner's t field.
 */
using UnityEngine;


public class HopperBug : Enemy 
{    
    public int minTurns;
    public int maxTurns;

    public int minAngle;
    public int maxAngle;

    public float rotationDuration;
    public float jumpDuration;
    
    public int turns;
    
    public Vector3 from;
    public Vector3 to;

    public Quaternion rotationFrom;
    public Quaternion rotationTo;
    
	public float t;

    public RotateState rotateState;
    public JumpState jumpState;

    private float angle;    // In radians
    
    public override void Init()
	{
        angle = Mathf.Atan2(transform.position.y, transform.position.x);
		rotateState = new RotateState();
		jumpState = new JumpState();

		// The upper bound is excluded, so maxTurns itself is never chosen.
		turns = Random.Range(minTurns, maxTurns);

		fsa.SetState(rotateState);
	}

    public override void TargetRandom()
    {
        int sign = Random.Range(0, 2) == 1 ? -1 : 1;
        // The angle moves by a random whole number of degrees in either direction. The ellipse has
        // radii 380 by 280, scaled by 0.8 to 1.2: angle 0, +30° and radius 1 put the target at
        // food + (329, 140).
        float randomAngle = angle + sign * Random.Range(minAngle, maxAngle) * Mathf.Deg2Rad;
        float randomRadius = Random.Range(0.8f, 1.2f);

        float x = Food.Instance.Position.x + Mathf.Cos(randomAngle) * randomRadius * 380f;
        float y = Food.Instance.Position.y + Mathf.Sin(randomAngle) * randomRadius * 280f;

        angle = randomAngle;
        Target = new Vector2(x, y);
    }

	public override void ExplosionAction(float damage)
	{
		// With no turns left, the forced RotateState aims at the food when close enough. Clearing
		// previousState drops any state moveState would otherwise return to.
		turns = 0;
		fsa.SetState(rotateState);
		moveState.previousState = null;

		base.ExplosionAction(damage);
	}

    public override void WaterCollision()
    {
        // Water only affects the bug when it is not in a hop.
        if (!(fsa.curState is JumpState))
            base.WaterCollision();
    }

    public override void WaterCollisionSmall()
    {
        if (!(fsa.curState is JumpState))
            base.WaterCollisionSmall();
    }

    public override void AvoidFrog(Vector2 target)
    {
        
    }

	public override void FrozenOnScreen()
	{
		AddToFrozenEnemies();
	}
}

public class JumpState : EnemyState
{
	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
		HopperBug owner = (HopperBug)fsa.Owner;
        
        owner.from = owner.transform.position;
        owner.to = owner.Target;
        owner.t = 0f;
        
        owner.animator.SetBool("Jump", true);

		Audio.SoundManager.Singleton.PlaySoundAndForget("Jump");
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		HopperBug owner = (HopperBug)fsa.Owner;
        
        // Progress is scaled by distance, so at speed 1 a hop covers 1000 units per second: a
        // 500-unit hop takes about 0.5 s.
        owner.t += Time.deltaTime * LevelController.Instance.speed / (Vector2.Distance(owner.from, owner.to) / 1000f);
        
        if (owner.t > 1f)
        {
            // t is clamped and the position snapped so the bug lands exactly on the target before
            // the next turn.
            owner.t = 1f;
            owner.transform.position = owner.to;
            
            fsa.SetState(owner.rotateState);
        }
        else
            owner.transform.position = Vector3.Lerp(owner.from, owner.to, owner.t);

		return StateResult.KeepCurrentState;
	}

	public override void OnStateFinished(FiniteStateAutomaton fsa)
	{
		base.OnStateFinished(fsa);
		
		HopperBug owner = (HopperBug)fsa.Owner;
        
        owner.animator.SetBool("Jump", false);
    }
}

public class RotateState : EnemyState
{
	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
		HopperBug owner = (HopperBug)fsa.Owner;

		if (owner.turns > 0)
        {
            owner.turns--;
            owner.TargetRandom();
        }
        else
		{
			if (Vector3.Distance(owner.transform.position, Food.Instance.Position) < 350f)
				owner.TargetFood();
			else
			owner.TargetRandom();
		}

        owner.t = 0;
        
		owner.rotationFrom = owner.transform.rotation;
		// The final rotation is the current z angle plus the signed angle to the target, so Lerp
		// turns the short way.
		owner.rotationTo = Quaternion.Euler(0, 0, owner.transform.eulerAngles.z + Helper.AngleWithSignBetween(owner.transform, owner.Target));
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		HopperBug owner = (HopperBug)fsa.Owner;

		owner.t += Time.deltaTime * LevelController.Instance.speed / (owner.rotationDuration);
		
		if (owner.t > 1f)
		{
			owner.t = 1f;
			owner.transform.rotation = owner.rotationTo;

			fsa.SetState(owner.jumpState);
		}
		else
			owner.transform.rotation = Quaternion.Lerp(owner.rotationFrom, owner.rotationTo, owner.t);

		return StateResult.KeepCurrentState;
	}
}
