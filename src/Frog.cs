/*
 * Frog power-up driven by a FiniteStateAutomaton. It waits for an enemy to stay in its trigger
 * within hitAngle of its facing, then turns toward the enemy's recorded position and stretches its
 * tongue there. If the tongue tip lands within touchRadius the enemy is killed and the frog chews,
 * looping until maxEnemies kills, then jumps off screen and destroys itself. Frog holds the data
 * the FrogState classes share (target, targetPos, the tongue scales from and to, killedEnemies)
 * and forwards trigger events to the current state. A static counter lets all live frogs share one
 * looping frogSound object.
 */
using UnityEngine;
using System.Linq;
using Audio;

public class Frog : PowerUpObject
{
    public PowerUpSlot slot;

    [HideInInspector]
    public Vector3 from = new Vector3(0f, 1f, 1f);

    [HideInInspector]
    public Vector3 to = new Vector3(1f, 1f, 1f);

    public int maxEnemies;
    [HideInInspector]
    public int killedEnemies;
    public float damage;
    public float chewTime;
    public float reloadTime;
    public float rotationSpeed;
    public float hitDuration;
    public float hitAngle;
    public float touchRadius;
    public AudioClip frogSound;


    [HideInInspector]
    public GameObject target;
    [HideInInspector]
    public Vector3 targetPos;
    [HideInInspector]
    public Vector3 startingPos;
    [HideInInspector]
    public float startingAngle;

    [HideInInspector]
    public GameObject tongue;
    [HideInInspector]
    public SpriteRenderer tongueSprite;
    [HideInInspector]
    public CircleCollider2D circleCollider;
    private FiniteStateAutomaton fsa;
    private GameObject spriteObject;
    /// <summary>
    /// Interpolation progress for retracting the tongue in FinishedState.
    /// </summary>
    private float t;
    /// <summary>
    /// Set when the ice is destroyed, so that PausedState runs the finish sequence even while the
    /// level is paused.
    /// </summary>
    private bool forceFinish;

    static private int frogCounter;
    static private GameObject frogAudio = null;

    public EatState eatState = new EatState();
    public HuntState huntState = new HuntState();
    public WaitState waitState = new WaitState();
    public ChewState chewState = new ChewState();
    public FrogJumpState jumpState = new FrogJumpState();

    protected override void Awake()
    {
        base.Awake();

        // Replaces the animator found by the base Awake with the one on the second child, the
        // sprite object.
        animator = transform.GetChild(1).gameObject.GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Removed again in OnDisable, so a disabled frog no longer reacts to the message.
        Messenger.AddListener("IceDestroyed", OnIceDestroyed);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Messenger.RemoveListener("IceDestroyed", OnIceDestroyed);
    }

    void OnIceDestroyed()
    {
        Destroy(frogAudio);

        forceFinish = true;
        if (slot != null)
        {
            slot.Reset();
        }
    }

    void Start()
    {
        // Rotates the frog by Helper's signed angle toward the food, minus 180 degrees.
        transform.rotation = Quaternion.Euler(0, 0, Helper.AngleWithSignBetween(transform, Food.Instance.Position) - 180.0f);

        circleCollider = GetComponent<CircleCollider2D>();

        tongue = transform.GetChild(0).gameObject;
        spriteObject = transform.GetChild(1).gameObject;
        tongue.transform.localScale = from;
        tongueSprite = tongue.GetComponent<SpriteRenderer>();
        // A point one unit ahead along the starting facing; BackToPosition turns the frog back
        // toward it.
        startingPos = transform.position + transform.right;
        startingAngle = transform.eulerAngles.z;

        fsa = new FiniteStateAutomaton(this);
        fsa.SetState(waitState);

        // A zero duration makes the sprite transparent at once.
        TweenAlpha.Begin(spriteObject, 0f, 0f);

        // Only the first live frog creates the looping sound; later frogs share it through the
        // static frogAudio.
        if (frogCounter < 1)
        {
            frogAudio = SoundManager.Singleton.PlaySound(new Sound(frogSound), frogSound.length, false);
            frogAudio.audio.loop = true;
        }

        frogCounter++;
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The last frog to go destroys the shared sound.
		if (frogCounter == 1)
        {
            Destroy(frogAudio);
        }

        frogCounter--;
	}

    public override void OnForcePause()
    {
        if (frogAudio != null) frogAudio.audio.Pause();
    }

    public override void OnForceUnpause()
    {
        if (frogAudio != null) frogAudio.audio.Play();
    }

	public override void OnFinish()
	{
		base.OnFinish();

		Destroy(frogAudio);
	}

    public override void FinishedState()
    {
        // Switches to the jump state only once. FinishedState does not step the automaton itself.
        if (!(fsa.curState is FrogJumpState))
        {
            animator.enabled = true;
            fsa.SetState(jumpState);
        }

        if (tongue.transform.localScale != from)       
        {
            // deltaTime/timeScale is frame time with time scaling removed, so the tongue retracts
            // over hitDuration real seconds. For example, with hitDuration 0.25 and 0.02 s frames,
            // t reaches 1 after about 13 frames.
            t += Time.deltaTime / Time.timeScale / hitDuration;
            if (t > 1)
            {
                t = 1;
            }
            tongue.transform.localScale = Vector3.Lerp(to, from, t);
        }
    }

    public override void UnpausedState()
    {
		// pauseDelay is the static flag raised by Freeze. While it is set, the animator stays off
		// and the automaton is not stepped, so the frog stands still during a freeze.
		if (pauseDelay)
		{
			if (animator.enabled)
				animator.enabled = false;
		}
		else
		{
			if (!animator.enabled)
				animator.enabled = true;
				
			fsa.Step();
		}
    }

    public override void PausedState()
    {
        // After the ice is destroyed, the frog retracts and jumps away even in the paused state.
        if (forceFinish)
        {
            animator.enabled = true;
            FinishedState();
        }
        else if (animator.enabled)
        {
            animator.enabled = false;
        }
    }

    public void Hide()
    {
        TweenAlpha.Begin(spriteObject, PauseMenu.Instance.tweenDuration, 0f);
        TweenAlpha.Begin(tongue, PauseMenu.Instance.tweenDuration, 0f);
    }

    public void Unhide()
    {
        TweenAlpha.Begin(spriteObject, PauseMenu.Instance.tweenDuration, 1f);
        TweenAlpha.Begin(tongue, PauseMenu.Instance.tweenDuration, 1f);
    }

    /* PHYSICS EVENTS */
    public override void OnCollideStay(Collider2D collider)
    {
        ((FrogState)fsa.curState).OnCollideStay(fsa, collider);
    }

    /// <summary>
    /// The current state is cast to FrogState; every state the frog sets derives from it.
    /// </summary>
    public override void OnCollideExit(Collider2D collider)
    {
        ((FrogState)fsa.curState).OnCollideExit(fsa, collider);
    }

    /* TOUCH EVENTS */
    public override void OnTapUnpaused()
    {
        base.OnTapUnpaused();

        // Copies the tap position so that a tap on the frog acts as a tap on the finger tap area.
        FingerTapArea.Instance.touchPosition = touchPosition;
        FingerTapArea.Instance.OnTapUnpaused();
    }

    public float LookAtTarget()
    {
        return LookAt(targetPos);
    }

    public float BackToPosition()
    {
        return LookAt(startingPos);
    }

    public float TongueLength
    {
        get
        {
            // World width of the tongue sprite, which grows with the tongue's x scale.
            return tongueSprite.bounds.size.x;
        }
    }

    /// <summary>
    /// Turns the frog toward point by at most rotationSpeed degrees per real second. Returns the
    /// angle left before this frame's turn, or 0 when already facing the point.
    /// </summary>
    private float LookAt(Vector3 point)
    {
        Vector2 forward = transform.right;
        Vector2 dir = (point - transform.position);
        dir.Normalize();

        if (dir != forward)
        {
            float angle = Vector2.Angle(dir, forward);
            // A positive z means dir lies counterclockwise of forward, so the frog turns that way.
            float sign = Mathf.Sign(Vector3.Cross(forward, dir).z);

            // At most the angle left, in either direction.
            float change = sign * Mathf.Min(angle, rotationSpeed * (Time.deltaTime / Time.timeScale));
            // With 30 degrees left, rotationSpeed 90 and 0.02 s frames, the turn is 1.8 degrees
            // and 30 is returned.
            rigidbody2D.MoveRotation(transform.eulerAngles.z + change);

            return Mathf.Abs(angle);
        }

        return 0;
    }
}

/* FROG STATES */

/* --------------------------------------------------- */

public abstract class FrogState : BaseState
{
    public virtual void OnCollideStay(FiniteStateAutomaton fsa, Collider2D collider) { }
    public virtual void OnCollideExit(FiniteStateAutomaton fsa, Collider2D collider) { }
}

/* --------------------------------------------------- */

public class WaitState : FrogState
{
    public bool ready;
    private float reloadTimer;

    private Collider2D[] colliders;
    private float t;

    public override void OnStateStarted(FiniteStateAutomaton fsa)
    {
        // Clears the chewing animation and restarts both reload and retraction.
        Frog frog = (Frog)owner;
        frog.animator.SetBool("Chewing", false);
        ready = false;
        reloadTimer = 0;
        t = 0;
    }

    public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
    {
        Frog frog = (Frog)owner;

        // BackToPosition turns the frog as a side effect, and the || only calls it once the tongue
        // is fully retracted. The order is therefore: retract, then turn back, then reload.
        if (frog.tongue.transform.localScale != frog.from || frog.BackToPosition() > 0.1f)
        {
            t += Time.deltaTime / Time.timeScale / frog.hitDuration;
            if (t > 1)
            {
                t = 1;
            }

            // t restarts at 0 on entry, so retraction always interpolates from the full extended
            // scale to the retracted one.
            frog.tongue.transform.localScale = Vector3.Lerp(frog.to, frog.from, t);
        }
        else if (!ready)
        {
            // The reload counts real seconds, and only after retraction and turning are done.
            reloadTimer += Time.deltaTime / Time.timeScale;
            if (reloadTimer >= frog.reloadTime)
            {
                ready = true;
            }
        }
        
        return StateResult.KeepCurrentState;
    }

    public override void OnCollideStay(FiniteStateAutomaton fsa, Collider2D collider)
    {
        Frog frog = (Frog)owner;

        // Targets only when reloaded, under the kill limit and without a target, and only if the
        // collider is a registered enemy without frogShield or immunity.
        if (ready 
            && frog.killedEnemies < frog.maxEnemies 
            && frog.target == null
            && Enemy.enemies.ContainsKey(collider.gameObject)
            && !Enemy.enemies[collider.gameObject].frogShield
            && !Enemy.enemies[collider.gameObject].immune)
        {
            Vector2 forward = frog.transform.right;
            Vector2 dir = (collider.gameObject.transform.position - frog.transform.position);
            dir.Normalize();

            float angle = Vector2.Angle(dir, forward);

            // Enemies more than hitAngle degrees off the frog's facing are ignored. targetPos
            // fixes the enemy's position at this moment.
            if (angle <= frog.hitAngle)
            {
                frog.target = collider.gameObject;
                frog.targetPos = frog.target.transform.position;
                fsa.SetState(frog.huntState);
            }
        }
    }
}

public class HuntState : FrogState
{
    private Collider2D[] colliders;

    public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
    {
        Frog frog = (Frog)owner;

        // Unity's null check also catches a destroyed target.
        if (frog.target == null)
        {
            fsa.SetState(frog.waitState); 
        }
        else
        {
            // Within 1 degree of the target, the tongue's extended scale is set and eating starts.
            if (frog.LookAtTarget() < 1f)
            {   
                Vector3 to = frog.to;
                float dist = Vector2.Distance(frog.tongue.transform.position, frog.targetPos);
                // Extended x scale that makes the tongue sprite span the distance: a distance of 3
                // and a sprite width of 2 give 1.5.
                to.x = dist / frog.tongue.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
                frog.to = to;

                fsa.SetState(frog.eatState);
            }

            // Turn away from the starting facing, folded into 0 to 180: starting 350 and current
            // 10 give 340, which becomes 20.
            float angle = Mathf.Abs(frog.startingAngle - frog.transform.eulerAngles.z);

            if (angle > 180f)
            {
                angle = Mathf.Abs(360 - angle);
            }

            // Beyond hitAngle the hunt is dropped and the frog goes back to waiting.
            if (angle > frog.hitAngle)
            {
                frog.target = null;
                fsa.SetState(frog.waitState);
            }
        }
        return StateResult.KeepCurrentState;
    }

    public override void OnCollideExit(FiniteStateAutomaton fsa, Collider2D collider)
    {
        Frog frog = (Frog)owner;
        // The target leaving the frog's trigger cancels the hunt.
        if (frog.target && collider == frog.target.collider2D)
        {
            frog.target = null;
            fsa.SetState(frog.waitState);
        }
    }
}

public class EatState : FrogState
{
    private float t;

    public override void OnStateStarted(FiniteStateAutomaton fsa)
    {
        t = 0;
    }

    public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
    {
        Frog frog = (Frog)owner;
        
        // Extends the tongue from retracted to the to scale over hitDuration real seconds.
        if (frog.tongue.transform.localScale != frog.to)
        {
            t += Time.deltaTime / Time.timeScale / frog.hitDuration;
            if (t > 1)
            {
                t = 1;
            }


            frog.tongue.transform.localScale = Vector3.Lerp(frog.from, frog.to, t);
        }
        else
        {
            // Tongue tip in world space: the frog's position plus its facing times the tongue's
            // current width.
            Vector2 tongueTip = frog.transform.position + frog.transform.right * frog.TongueLength;

            // Hits are measured against targetPos, the position recorded when the target was
            // chosen, not where the enemy is now. The enemy must also still be registered.
            if (Vector2.Distance(tongueTip, frog.targetPos) < frog.touchRadius && Enemy.enemies.ContainsKey(frog.target))
            {
                Enemy.enemies[frog.target].BombDeath();
                ++frog.killedEnemies;
                frog.target = null;
                fsa.SetState(frog.chewState);
            }
            else
            {
                // A miss returns to waiting without counting a kill.
                frog.target = null;
                fsa.SetState(frog.waitState);
            }              
        }

        return StateResult.KeepCurrentState;
    }
}

public class ChewState : FrogState
{
    public bool ready;
    private float chewTimer;
    private float t;

    public override void OnStateStarted(FiniteStateAutomaton fsa)
    {
        ready = false;
        chewTimer = 0;
        t = 0;
        Frog frog = (Frog)owner;
        // The chewing animation stays on until WaitState clears it.
        frog.animator.SetBool("Chewing", true);
    }

    public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
    {
        Frog frog = (Frog)owner;

        // As in WaitState, the frog retracts its tongue and turns back before chewing time starts
        // counting.
        if (frog.tongue.transform.localScale != frog.from || frog.BackToPosition() > 0.1f)
        {
            t += Time.deltaTime / Time.timeScale / frog.hitDuration;
            if (t > 1)
            {
                t = 1;
            }

            frog.tongue.transform.localScale = Vector3.Lerp(frog.to, frog.from, t);
        }
        else if (ready)
        {
            // Once chewing is done, the frog leaves if it has reached maxEnemies kills; otherwise
            // it waits for the next target.
            if (frog.killedEnemies >= frog.maxEnemies)
            {
                fsa.SetState(frog.jumpState);
            }
            else
            {
                fsa.SetState(frog.waitState);
            }
        }
        else
        {
            chewTimer += Time.deltaTime / Time.timeScale;
            if (chewTimer >= frog.chewTime)
            {
                ready = true;
            }
        }

        return StateResult.KeepCurrentState;
    }
}

public class FrogJumpState : FrogState
{
    public override void OnStateStarted(FiniteStateAutomaton fsa)
    {
        Frog frog = (Frog)fsa.Owner;

        frog.animator.SetBool("IsFull", true);

        // Launches the frog along its facing at 1000 units per second.
        frog.rigidbody2D.velocity = frog.transform.right * 1000f;

        // The slot is reset here only while the level is unpaused.
        if (frog.slot != null && LevelController.Instance.state == LevelState.Unpaused)
            frog.slot.Reset();
    }

    public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
    {
        Frog frog = (Frog)fsa.Owner;

        // With a 1280x720 screen, the frog is destroyed once |x| exceeds 840 or |y| exceeds 560.
        // The screen sizes are halved with integer division.
        float offset = 200;

        // The frog is destroyed once it is more than 200 units past half the screen width or half
        // the screen height, measured from the world origin.
        if (Mathf.Abs(frog.transform.position.x) - offset > Screen.width / 2
            || Mathf.Abs(frog.transform.position.y) - offset > Screen.height / 2)
        {
            Object.Destroy(frog.gameObject);
        }

        return StateResult.KeepCurrentState;
    }
}
