using UnityEngine;

/// <summary>
/// A bug that the finger picks up instead of squashing: a tap grabs it with the joint, the drag
/// pulls it along, and letting go flings it unguided until it slows down and walks again.
/// </summary>
public class DraggedEnemy : Enemy
{
	// Spring joint that pulls the bug to the finger; off while the bug is not held.
	public SpringJoint2D joint;

	private DraggedState draggedState = new DraggedState();

	protected override void Awake()
	{
		base.Awake();
		if (joint == null)
		{
			joint = GetComponent<SpringJoint2D>();
		}
		joint.enabled = false;
	}

	public override void OnTapUnpausedAction()
	{
		if (!(fsa.curState is DraggedState))
		{
			OnTapSound();
			fsa.SetState(draggedState);
		}
	}

	public virtual void OnTapSound()
	{
	}

	public override void OnReleaseUnpaused()
	{
		Release();
	}

	public override void OnDragFinished()
	{
		Release();
	}

	/// <summary>
	/// Lets go: the body keeps the speed the joint gave it and the unguided state walks the bug
	/// again once it has slowed down.
	/// </summary>
	private void Release()
	{
		if (fsa.curState is DraggedState)
		{
			fsa.SetState(explodedState);
			explodedState.OnStop = null;
			explodedState.previousState = moveState;
		}
	}
}
