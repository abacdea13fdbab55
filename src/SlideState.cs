using UnityEngine;

/// <summary>
/// Slides the slug away from the touch point over slideDuration, then waits waitDuration before it
/// walks again.
/// </summary>
public class SlideState : UnguidedState
{
	private float _t;
	private Vector2 _from;
	private Vector2 _to;

	private Quaternion _rotationFrom;
	private Quaternion _rotationTo;

	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
		SlugBug enemy = fsa.Owner as SlugBug;

		enemy.Pause();
		enemy.animator.SetBool("Sliding", true);

		_t = 0;
		_from = enemy.transform.position;
		Vector2 enemyPosition = enemy.transform.position;
		Vector2 slidePosition = enemy.touchPosition;

		// Direction points from the touch to the bug, so the bug slides away from the finger.
		Vector2 vec = new Vector2(enemyPosition.x - slidePosition.x, enemyPosition.y - slidePosition.y);
		vec = vec.normalized;
		float range = UnityEngine.Random.Range(enemy.minSlide, enemy.maxSlide);
		_to = new Vector2(enemyPosition.x + vec.x * range, enemyPosition.y + vec.y * range);

		// Rotation sign depends on the quadrant of the touch point: -1 when x and y share a sign,
		// else 1.
		int rangeSign = ((slidePosition.x > 0 && slidePosition.y > 0) || (slidePosition.x < 0 && slidePosition.y < 0)) ? -1 : 1;

		_rotationFrom = enemy.transform.rotation;
		_rotationTo = Quaternion.Euler(0, 0, enemy.transform.eulerAngles.z + UnityEngine.Random.Range(10, 110) * rangeSign);
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		SlugBug enemy = fsa.Owner as SlugBug;

		_t += Time.deltaTime / enemy.slideDuration;

		// Clamping to 1 lands the last frame exactly on the end pose before the timer state takes
		// over.
		if(_t > 1)
		{
			_t = 1;
			TimerState timerState = new TimerState(enemy.waitDuration, enemy.Unslide, new MoveState());
			fsa.SetState(timerState);
		}
		enemy.transform.position = Vector2.Lerp(_from, _to, _t);
		enemy.transform.rotation = Quaternion.Lerp(_rotationFrom, _rotationTo, _t);

		return StateResult.KeepCurrentState;
	}
}
