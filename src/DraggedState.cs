/*
 * Drag behaviour for an enemy: each step moves the enabled joint's connected anchor to the enemy's
 * touch position and stays in this state, and finishing disables the joint.
 */
using UnityEngine;

public class DraggedState : DraggedUnguidedState {

	public DraggedState() {}

	public override void OnStateStarted(FiniteStateAutomaton fsa) {
		// Near-zero mass and heavy linear drag are assigned before the base start runs.
		mass = 0.0001f;
		linearDrag = 20f;
		angularDrag = 0f;
		base.OnStateStarted(fsa);
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa) {
		DraggedEnemy enemy = (DraggedEnemy)fsa.Owner;

		if (enemy.joint.enabled) {
			enemy.joint.connectedAnchor = enemy.touchPosition;
		}

		return StateResult.KeepCurrentState;
	}

	public override void OnStateFinishing(FiniteStateAutomaton fsa) {
		base.OnStateFinishing(fsa);
		DraggedEnemy enemy = (DraggedEnemy)fsa.Owner;
		enemy.joint.enabled = false;
	}

	public override void OnStateFinished(FiniteStateAutomaton fsa) {

	}
}
