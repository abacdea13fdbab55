/*
 * FriendlyBug is a bug the player should spare. PathMovingState holds one random point per screen
 * corner and starts at the point nearest the bug. Each time the bug gets within 70 units of its
 * target, it steps to the neighbouring corner, counting down owner.turns in the direction of
 * owner.clockwise. When turns hit zero, FlyUp lifts it to the top panel and later raises its
 * speed. Leaving the field counts as collected, dying by other means counts as killed, and static
 * counters and events report both.
 */
using Audio;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PathMovingState: MoveState
{
    protected List<Vector2> path = new List<Vector2>();

    public PathMovingState(List<Vector2> path)
    {
        this.path = path;
    }
    
    public override void OnStateStarted(FiniteStateAutomaton fsa)
    {
        base.OnStateStarted(fsa);

        Vector2 start = ((Enemy)owner).transform.position;
        // Scans every point and keeps the one closest to the bug's start, so the route begins at
        // the nearest corner; path must hold at least one point.
        Vector2 target = path[0];

        for (int i = 1; i < path.Count; i++)
        {
            if (Vector2.Distance(target, start) > Vector2.Distance(path[i],start))
            target = path[i];
        }

        ((Enemy)owner).SetTarget(target);
    }

    public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
    {
        FriendlyBug owner = (FriendlyBug)this.owner;

        if (Vector2.Distance(owner.Target, owner.transform.position) < 70f)
        {
            // turns is the number of corner hops left; the hop that brings it to 0 also starts
            // FlyUp.
            if (owner.turns > 0)
            {
                owner.turns--;
                owner.SetTarget(SelectNext(owner.Target, owner.clockwise));

                if (owner.turns == 0)
                    owner.FlyUp();
            }
            else
				owner.SetTarget(2 * owner.Target);
        }

        return base.OnStateWorking(fsa);
    }

    /// <summary>
    /// The target must equal a path point exactly to be found. Clockwise moves to the previous
    /// index and wraps from 0 to the last; otherwise it moves to the next and wraps from the last
    /// to 0. With four points, index 0 clockwise gives 3.
    /// </summary>
    protected Vector2 SelectNext(Vector2 target, bool clockwise)
    {
        int index = -1;
        for (int i = 0; i < path.Count; i++)
            if (path[i] == target)
            {
                index = i;
                break;
            }

        if (clockwise)
        {
            if (index == 0) index = path.Count - 1; else index--;
        }
        else
        {
            if (index == path.Count - 1) index = 0; else index++;
        }

        return path[index];
    }
}

public class FriendlyBug : Enemy
{
    /// <summary>
    /// Four corners, each with two candidate points; Init and Queen-style setup pick one per corner
    /// at random.
    /// </summary>
    public static List<List<Vector2>> points = new List<List<Vector2>>()
    {
		new List<Vector2>(){new Vector2(-340f, -340f),new Vector2(-320f, -330f)},
        new List<Vector2>(){new Vector2(-340f, 340f), new Vector2(-320f, 310f)},
        new List<Vector2>(){new Vector2(340f, 340f), new Vector2(315f, 320f)},
        new List<Vector2>(){new Vector2(340f, -340f), new Vector2(330f, -320f)}
    };

    public static int collected;
    public static int killed;

    public GameObject tapTutorial;
    public int turns;
    public bool clockwise;
    public float flyAcceleration = 8f;
    public AnimationCurve animCurve;

    public AudioClip flyAwaySound;

    private bool dragging;

    [HideInInspector]
    public Vector2 finishTarget;

    /// <summary>
    /// The counters are static, so this is true once three FriendlyBugs in total have been killed,
    /// not three kills by one instance.
    /// </summary>
    public static bool KilledAll
    {
        get { return killed >= 3; }
    }
    private string deathType;
    private float previosSpeed;

    private bool customTarget;

    private bool customWinEffectTriggered;

    public static event EnemyEvent OnFriendlyBugPicked;
    public static event EnemyEvent OnFriendlyBugKilled;

    public override void Init()
	{
        if (!PauseMenu.Instance.withFriendlyBug)
            PauseMenu.Instance.BugsPanelInit();

        clockwise = Random.Range(0, 2) == 1;

		List<Vector2> corners=new List<Vector2>();
		for(int i=0;i<FriendlyBug.points.Count;i++){
			corners.Add(FriendlyBug.points[i][Random.Range(0,FriendlyBug.points[i].Count)]);
		}

		// A zero finishTarget selects the corner route. SetupFinish must run before Init for a
		// plain MoveState toward a finish to be chosen.
		if (finishTarget == Vector2.zero)
            moveState = new PathMovingState(corners);
        else
            moveState = new MoveState();

		base.Init();
	}

    public override void UnpausedState()
	{
        if (Target == finishTarget || fsa.curState is PathMovingState)
        {
            // field is the world position of the screen's top-right corner; the bug counts as gone
            // once its |x| or |y| passes that by more than 100 units.
            Vector2 field = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
            var offset = 100f;
            if (Mathf.Abs(transform.position.x) > field.x + offset || Mathf.Abs(transform.position.x) < -offset
                || Mathf.Abs(transform.position.y) > field.y + offset || Mathf.Abs(transform.position.y) < -offset)
                FriendlyBucketCollide();
        }

        CheckObjective();

        base.UnpausedState();
    }

	private void CheckObjective()
    {
        // Runs at most once per bug. It leaves the corner route, turns off the collider, aims far
        // out along the bug's own position (100, 50 becomes 100000, 50000), clears any finish and
        // path, and flies up.
        if (!customWinEffectTriggered)
            if (Objective.AlmostCompleted)
            {
                if (fsa.curState is PathMovingState)
                {
                    fsa.SetState(moveState);
                }

                collider2D.enabled = false;

                Target = 1000f * transform.position;

				finishTarget = Vector2.zero;
				path=null;

                customWinEffectTriggered = true;

                FlyUp();
            }
	}

    public void SetupFinish(Vector2 finish)
    {
        finishTarget = finish;
    }

    public override void ThunderFingerAction()
	{
		base.OnTapUnpausedAction();
	}

	public override void FrozenClean()
	{
		WinEffect();
	}

    public void FriendlyBucketCollide()
    {
        rigidbody2D.isKinematic = true;

        // deathType picks the branch Die takes; it is set before each Die call.
        deathType = "collected";
        Die();
    }

    public override void Eat()
    {
        rigidbody2D.isKinematic = true;

        deathType = "neutral";
        GetComponent<BoxCollider2D>().enabled = false;
        // Eat shrinks the bug to zero over 0.2 s, then dies as "neutral", so it is counted neither
        // as collected nor killed.
        TweenScale.Begin(gameObject, 0.2f, new Vector3(0, 0, 0)).AddOnFinished(DieWithoutEvent);
    }

    private void DieWithoutEvent()
    {
        Die(false);
    }

    public override void Die(bool withEvent = true)
    {
        // Anything other than "neutral" or "collected", including an unset deathType, counts as a
        // kill.
        if (!destroyed)
        {
            if (deathType == "neutral")
            {
                base.Die(false);
            }
            else if (deathType == "collected")
            {
                // Collected runs before destroyed is set, because Collected only counts while
                // destroyed is still false.
                Collected();
                destroyed = true;
                GetComponent<BoxCollider2D>().enabled = false;
                TweenScale.Begin(gameObject, 0.2f, new Vector3(0, 0, 0)).AddOnFinished(RemoveSelf);
            }
            else
            {
                Killed();
                base.Die(false);
            }
        }
	}

	/// <summary>
	/// Marks the bug immune and destroyed so later Die calls do nothing, then shrinks it over 0.1 s
	/// and removes it.
	/// </summary>
	public override void WinEffect()
	{
		immune = true;

		destroyed = true;
		
		TweenScale tween = TweenScale.Begin(gameObject, 0.1f, Vector3.zero);
		tween.SetOnFinished(RemoveSelf);
	}

    public override void CustomTarget()
	{
		// With no path, the bug heads for finishTarget once it is within 330 units of its current
		// target. With a path, it steps through path by pathIndex and flies up after the last
		// point.
		if (path == null)
		{ 
			if (finishTarget != Vector2.zero)
				if (Vector2.Distance(Target, transform.position) < 330f)
				{
					Target = finishTarget;
				}
		}
		else
        {
			if (Vector2.Distance(Target, transform.position) < 70f)
            {
				if (pathIndex < path.Count - 1) Target = path[++pathIndex]; else {FlyUp(); Target = finishTarget;}
            }
        } 
    }

    public override void AvoidFrog(Vector2 target)
    {
        
    }

    public override void FrozenOnScreen()
	{
        if (UnderCover)
        {
            FrozenClean();
        }
        else
            AddToFrozenEnemies();
	}

	public override void ExplosionAction(float damage)
	{
		// With turns at 1, the next corner reached on the route takes the count to 0 and triggers
		// FlyUp, so the bug leaves soon after an explosion.
		turns = 1;
		base.ExplosionAction(damage);
	}

	public override void ChangeVisibility (bool value)
	{
		base.ChangeVisibility (value);

		// Keeps the flying animation on when a bug already in the top layer becomes visible again.
		if (value == true && this.SortingLayerName == "Top objects")
			animator.SetBool("Fly", true);
	}

	public void FlyUp()
    {
		Audio.SoundManager.Singleton.PlaySound(new Sound(flyAwaySound));
      
        // Moving to the top panel and the "Top objects" layer draws the bug above the other bugs
        // while it flies off.
        transform.parent = Helper.GetPanel("TopBugsPanel").transform;
        widgetInstance.ParentHasChanged();

        foreach (var renderer in spriteRenderers)
            renderer.sortingLayerName = "Top objects";
        SortingLayerName = "Top objects";

        // Stores the speed once, so FlyAway multiplies the pre-flight speed, not an already raised one.
        if (previosSpeed == 0) previosSpeed = _speed;

        animator.SetBool("Fly", true);
        // Grows the visual 1.2 times over 0.8 s along animCurve; FlyAway runs only when this tween
        // ends.
        TweenScale tween = TweenScale.Begin(visualObject, 0.8f, visualObject.transform.localScale * 1.2f);
        tween.animationCurve = animCurve;
        tween.AddOnFinished(FlyAway);
    }

    private void FlyAway()
    {
        // With a stored speed of 100 and the default flyAcceleration of 8, the bug leaves at 800.
        _speed = previosSpeed * flyAcceleration;
    }

    private void Killed()
    {
        killed++;
        Instantiate(tapTutorial);
        if (OnFriendlyBugKilled != null)
            OnFriendlyBugKilled(this);
    }

    private void Collected()
    {
        // Guards against counting or raising the event twice for one bug.
        if (!destroyed)
        {
            collected++;
            if (OnFriendlyBugPicked != null)
                OnFriendlyBugPicked(this);
        }
    }
}
