/*
 * A termite starts in its hole. Init flips its sorting order and widget depth and sets
 * InHoleState. MoveOut acts only once: it steps the termite spawnOffset forward and starts it
 * walking. Leaving InHoleState swaps the dig-out body for the walking one and sets moveState as
 * the next state's return point.
 */
using UnityEngine;

public class Termite : SmallBug
{
	public InHoleState inHoleState = new InHoleState();

	public GameObject walkingBody;
	public GameObject digOutBody;

	public float spawnOffset;

	private bool movedOut;

	public override void Init()
	{
		SortingOrder = -SortingOrder;
		widgetInstance.depth = -widgetInstance.depth;
		fsa.SetState(inHoleState);
		Audio.SoundManager.Singleton.PlaySoundAndForget("Termite");
	}

	public void MoveOut()
	{
		if(!movedOut)
		{
			if(fsa.curState is InHoleState)
			{
				transform.position = new Vector2(transform.position.x + transform.right.x * spawnOffset, transform.position.y + transform.right.y * spawnOffset);
				fsa.SetState(moveState);
			}
			// The flag is set even when the termite is not in its hole, so a later call never
			// applies the offset.
			movedOut = true;
		}
	}
}

public class InHoleState : NotReturnableState
{
	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		return StateResult.KeepCurrentState;
	}

	public override void OnStateFinished(FiniteStateAutomaton fsa)
	{
		Termite enemy = owner as Termite;

		enemy.digOutBody.SetActive(false);
		enemy.walkingBody.SetActive(true);
		enemy.animator.Play("Termit_walk");

		fsa.curState.previousState = (fsa.Owner as Enemy).moveState;
	}
}
