/*
 * FuriousFly makes a random number of jumps before it starts moving normally. Each jump rotates
 * its position vector by a random signed angle, rescales it and leaves a white trail sprite
 * stretched over the path. FuriousTimerState calls Jump on each timer tick while jumps remain,
 * then switches to moveState. Init makes one jump at once.
 */
using Audio;
using UnityEngine;

public class FuriousFly : Enemy 
{
	public GameObject trail;
	public int minJumps;
	public int maxJumps;
	public float waitTime;
	public float minAngle;
	public float maxAngle;

	public AudioClip flySound;

    [HideInInspector]
    public int jumps;

	private Vector2 previousPosition;
	private float previousScale;
    public FuriousTimerState timerState;

    public override void Init()
    {
		// The integer Random.Range excludes its upper bound, hence the + 1: minJumps 2 and
		// maxJumps 4 give 2, 3 or 4.
		jumps = UnityEngine.Random.Range(minJumps, maxJumps + 1);

		// The first jump scales the position by 360 over the distance to the food. Later jumps
		// divide by the stored scale and multiply by a new one in 0.65 to 1.1, so each length is
		// the first jump's length times the latest factor: 360 with 0.8 gives 288.
		previousScale = 360f / Vector2.Distance(transform.position, Food.Instance.Position);

		Jump(previousScale);

		timerState = new FuriousTimerState(waitTime);
		fsa.SetState(timerState);
    }

    public void Jump(float scale=1)
	{
        Audio.SoundManager.Singleton.PlaySoundAndForget("FuriousFly");

        previousPosition = transform.position;

        int sign = Random.Range(0,2) == 1 ? -1 : 1;
		float angle = sign * Random.Range(minAngle, maxAngle);
		RandomPosition(angle, scale);		// Change position

		// Create white trail
		Vector2 currentPosition = this.transform.position;
		Vector2 direction = currentPosition - previousPosition;

		// Vector2.Angle is unsigned (0 to 180). Downward moves get a negative angle so the trail
		// follows the real direction.
		float zRotation = Vector2.Angle(direction, Vector2.right);

		float verticalDirection = -direction.y;
		if (verticalDirection > 0) zRotation = -zRotation;

		Vector3 trailPosition = new Vector2 (previousPosition.x, previousPosition.y);

		float trailRotation = sign == -1? zRotation - 180 : zRotation;
		GameObject newTrail = Instantiate (trail, trailPosition, Quaternion.Euler (new Vector3(0, 0, trailRotation))) as GameObject;

		Vector2 localScale = newTrail.transform.localScale;
		// Scales the trail's width so it spans exactly the jump distance. The sign mirrors it to
		// match the rotation chosen for the jump direction.
		localScale.x = -sign * direction.magnitude / newTrail.GetComponent<SpriteRenderer> ().sprite.bounds.size.x;
		newTrail.transform.localScale = localScale;

		Face();
	}

	private void RandomPosition(float angle, float scale)
	{
		if (scale == 1f)
		{
			float newScale = Random.Range(0.65f, 1.1f);
			transform.position = Helper.RotateVector2 ((Vector2)transform.position, angle) / previousScale * newScale; 
			previousScale = newScale;
		}
		else
		{
			previousScale = 1f;
			transform.position = scale * Helper.RotateVector2 ((Vector2)transform.position, angle);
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
}

public class FuriousTimerState: TimerState
{
    public FuriousTimerState(float timerMax) : base(timerMax)
    {

    }

    public override void OnTimerAction(FiniteStateAutomaton fsa)
	{
		FuriousFly owner = (FuriousFly)fsa.Owner;
		if (owner.jumps > 0)
		{
			owner.jumps--;

			owner.Jump();
		}
		else
			fsa.SetState(owner.moveState);
	}
}
