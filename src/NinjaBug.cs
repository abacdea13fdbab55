/*
 * NinjaBug fades in and out and leaves alternating footprints. NinjaMoveState sets a target alpha
 * each frame, and StepAlpha moves the displayed Alpha toward it at 1/duration per second. The bug
 * is fully visible within visibilityRadius of the food, half visible while the static Visible
 * counter is non-zero, and invisible otherwise. A timer places left and right prints from pooled
 * objects. Every live instance is kept in the static NinjaBugs list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class NinjaMoveState : MoveWithTimerState
{
    public NinjaMoveState(Callback OnTimer, float timerMax) : base(OnTimer, timerMax)
    {

    }

    public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
        NinjaBug owner = ((NinjaBug)fsa.Owner);
        // Visibility near the food takes priority, and it fades in over 0.25 s rather than 0.1 s.
        if (Vector2.Distance(owner.transform.position, Food.Instance.Position) < owner.visibilityRadius)
            owner.SetAlpha(1f, 0.25f);
        else if (NinjaBug.Visible != 0)
                owner.SetAlpha(0.5f, 0.1f);
        else
            owner.SetAlpha(0f, 0.1f);

	    return base.OnStateWorking(fsa);
	}
}

public class NinjaBug : Enemy
{
    public GameObject leftFoot;
	public GameObject rightFoot;

	public float footDist;
	public float footPositionAngle;
	public float stepTime;
    public float visibilityRadius;

    public static int Visible;

	private Vector3 leftFootPos;
	private Vector3 rightFootPos;

    private bool leftRight = false;
    private Queue<NinjaFoot> footSteps = new Queue<NinjaFoot>();

    private Color tempColor;

    private float alpha;
    private float duration;

	private SimplePool leftPool;
	private SimplePool rightPool;

    public static List<NinjaBug> NinjaBugs = new List<NinjaBug>();

    protected override void Awake()
    {
        base.Awake();
        NinjaBugs.Add(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        NinjaBugs.Remove(this);

        // Prints still queued when the bug is destroyed are told to fade out faster.
        while (footSteps.Count != 0)
        {
            footSteps.Dequeue().SpeedUpDuration();
        }
    }

    private void OnTimer()
    {
        // Each tick flips sides. Each print sits footDist behind the bug, along its facing rotated
        // by ±footPositionAngle.
        if (leftRight)
        {
            rightFootPos = Helper.RotateVector(transform.right, footPositionAngle);
			GameObject tempFoot = rightPool.GetPooledObject();
			tempFoot.SetActive(true);
			tempFoot.transform.position = this.transform.position - footDist * rightFootPos;
			tempFoot.transform.rotation = transform.rotation;
			footSteps.Enqueue(tempFoot.GetComponent<NinjaFoot>());

        }
        else
        {
            leftFootPos = Helper.RotateVector(transform.right, -footPositionAngle);
			GameObject tempFoot = leftPool.GetPooledObject();
			tempFoot.SetActive(true);
			tempFoot.transform.position = this.transform.position - footDist * leftFootPos;
			tempFoot.transform.rotation = transform.rotation;

			footSteps.Enqueue(tempFoot.GetComponent<NinjaFoot>());
		}

        leftRight = !leftRight;
    }
    
    public override void Init()
	{
		// Each foot gets its own pool, sized 15.
		leftPool = SimplePoolManager.Instance.GetPool (leftFoot,15);
		rightPool = SimplePoolManager.Instance.GetPool (rightFoot,15);

        Alpha = 0f;

        moveState = new NinjaMoveState(OnTimer, stepTime);
		fsa.SetState(moveState);
	}

    public override void UnpausedState()
    {
        base.UnpausedState();

        StepAlpha();
    }

    public override void OnTapUnpausedAction()
    {
        // An invisible bug is not squashed on tap; the tap only reveals it over 0.1 s.
        if (Alpha>0f)
            Squash();
        else
        {
            Audio.SoundManager.Singleton.PlaySoundAndForget("Hit");

            SetAlpha(1f, 0.1f);
        }
    }

    public override void ThunderFingerAction()
    {
        if (Alpha > 0f)
            base.ThunderFingerAction();
        else
            SetAlpha(1f, 0.1f);
    }

    public void SetAlpha(float alpha, float duration)
    {
        // Once the target reaches 1 it never changes again, so a ninja revealed fully stays
        // visible.
        if (this.alpha != 1f)
            this.alpha = alpha;

        this.duration = duration;
    }

    public void StepAlpha()
    {
        // When Alpha reaches 1 it is no longer stepped. Example: Alpha 0, target 1 and duration
        // 0.25 rise 4 per second and arrive in 0.25 s.
        if (Alpha != 1f)
        {
            if (duration > 0f)
            {
                if (Alpha > alpha)
                {
                    Alpha -= Time.deltaTime / duration;
                    if (Alpha < alpha)
                        Alpha = alpha;
                }
                else if (Alpha < alpha)
                {
                    Alpha += Time.deltaTime / duration;
                    if (Alpha > alpha)
                        Alpha = alpha;
                }
            }
            else
            Alpha = alpha;

            if (Alpha > 1f)	Alpha = 1f;
            if (Alpha < 0f) Alpha = 0f;
        }
    }

}
