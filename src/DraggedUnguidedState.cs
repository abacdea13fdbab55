using UnityEngine;

/// <summary>
/// Unguided state of a bug held by the finger: on start it gives the body the mass and drags the
/// subclass chose and turns on the owner's joint at the touch point; on finish it gives the mass
/// back.
/// </summary>
public class DraggedUnguidedState : UnguidedState
{
	public float mass = 1f;
	public float linearDrag;
	public float angularDrag;

	private float ownMass;

	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
		base.OnStateStarted(fsa);
		DraggedEnemy enemy = (DraggedEnemy)fsa.Owner;

		ownMass = enemy.rigidbody2D.mass;
		enemy.rigidbody2D.mass = mass;
		enemy.rigidbody2D.drag = linearDrag;
		enemy.rigidbody2D.angularDrag = angularDrag;

		enemy.joint.connectedAnchor = enemy.touchPosition;
		enemy.joint.enabled = true;
	}

	public override void OnStateFinishing(FiniteStateAutomaton fsa)
	{
		base.OnStateFinishing(fsa);
		DraggedEnemy enemy = (DraggedEnemy)fsa.Owner;
		enemy.rigidbody2D.mass = ownMass;
	}
}
