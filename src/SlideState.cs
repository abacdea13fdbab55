/*
 * Slides a SlugBug away from where it was tapped over slideDuration seconds while turning it by
 * 10–110°. It then hands over to a TimerState that waits waitDuration, calls Unslide and continues
 * with a new MoveState.
 */
using UnityEngine;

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
		Vector2 touchPosition = enemy.touchPosition;

		// The direction runs from the touch to the bug. For example, a touch at (0, 0) and a bug
		// at (30, 40) give (0.6, 0.8), scaled by a random distance between minSlide and maxSlide.
		Vector2 direction = new Vector2(enemyPosition.x - touchPosition.x, enemyPosition.y - touchPosition.y);
		direction = direction.normalized;
		float range = UnityEngine.Random.Range(enemy.minSlide, enemy.maxSlide);
		_to = new Vector2(enemyPosition.x + direction.x * range, enemyPosition.y + direction.y * range);

		// Touches in the first or third quadrant turn the bug clockwise; all others turn it
		// counterclockwise.
		int rotationSign = ((touchPosition.x > 0 && touchPosition.y > 0) || (touchPosition.x < 0 && touchPosition.y < 0)) ? -1 : 1;

		_rotationFrom = enemy.transform.rotation;
		_rotationTo = Quaternion.Euler(0, 0, enemy.transform.eulerAngles.z + UnityEngine.Random.Range(10, 110) * rotationSign);
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		SlugBug enemy = fsa.Owner as SlugBug;

		_t += Time.deltaTime / enemy.slideDuration;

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
