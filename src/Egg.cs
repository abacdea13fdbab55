/*
 * An egg enemy that waits a random time while in MoveState, or until tapped, and then plays a
 * crack sound and sets the animator's Open flag. Spawn creates the larva with a random rotation,
 * disables the collider and fades the shell child out before removing the egg. Init scales it up
 * from half size.
 */
using UnityEngine;
using Audio;

public class Egg : Enemy {

	public GameObject larva;
	public float transitionDistance;
	public float timeToOpenMin;
	public float timeToOpenMax;

	private float timeToOpen;

	[HideInInspector]
	public int targetSortingOrder;

	protected override void OnEnable() {
		base.OnEnable();
		SortingOrder = targetSortingOrder;
	}

	public override void Init() {
		// Float Random.Range includes both ends, so min 3 and max 5 gives a delay from 3 to 6.
		timeToOpen = Random.Range(timeToOpenMin, timeToOpenMax + 1);

		base.Init();

		Vector3 finalSize = Helper.OnIpad() ? new Vector3(0.84f, 0.84f, 1f) : Vector3.one;

		var scale = TweenScale.Begin(gameObject, 0.6f, finalSize);
        scale.from = Vector3.one * 0.5f;
	}

	public void SetStartingTransition(Vector2 direction, int distance = -1) {
		// -1 means use transitionDistance; the egg moves against direction, so (1,0) with 50
		// shifts it 50 left.
		Vector2 result = transform.position - (Vector3)direction * ((distance == -1) ? transitionDistance : distance);
		TweenPosition.Begin(gameObject, 0.3f, result);
	}

	public override void OnTapUnpausedAction() {
		Open();
	}

	public override void UnpausedState() {
		base.UnpausedState();

		if (fsa.curState is MoveState) {
			if (timer >= timeToOpen && !animator.GetBool("Open")) {
				Open();
			}
			else {
				UpdateTimer(LevelController.Instance.speed);
			}
		}
	}

	void Spawn() {
		 Helper.InstantiateBug(larva, transform.position, 
		                       Quaternion.Euler(0, 0, Random.Range(0, 360)));

		GetComponent<BoxCollider2D>().enabled = false;

		// Throw the shell.
		TweenAlpha.Begin(transform.GetChild(0).gameObject, 0.8f, 0f).AddOnFinished(RemoveSelf);
    }

	void Open() {
		SoundManager.Singleton.PlaySoundAndForget("BugCrack");

		animator.SetBool("Open", true);
	}
}
