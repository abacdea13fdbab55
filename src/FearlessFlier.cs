/*
 * A flier that, tapped while flying, crashes and becomes a walker instead of dying: it lowers the
 * fly count, switches the animator to walking and enters its crash state, while a tap in any other
 * state squashes it. Init swaps in the flying sprites and builds a new CrashState before the base
 * setup.
 */
using UnityEngine;

public class FearlessFlier : BigFly {

	[HideInInspector]
	public float t;

	public float walkSpeed;
	public float walkRotationSpeed;

	[HideInInspector]
	public Vector3 crashStart;
	[HideInInspector]
	public Vector3 crashFinish;

	[HideInInspector]
	public int crashRotationWay;
	public float crashDuration;
	public float crashRotationSpeed;
	public float crashDistance;

	[HideInInspector]
	public bool afterCrash;

	public CrashState crashState;

	public Sprite groundFrozenSprite;
	public Sprite flyFrozenSprite;
	public Sprite groundBurnedSprite;
	public Sprite flyBurnedSprite;

	public override void Init() {
		frozenSprite = flyFrozenSprite;
		burnedSprite = flyBurnedSprite;

		crashState = new CrashState();

		base.Init();
	}

	public override void OnTapUnpausedAction() {
    	if (!pauseDelay) {
			// Can be only on fly state.
    		if (fsa.curState is FlyingState) {
				// When this is the last fly, flySound is destroyed before the count drops.
				if (BigFly.flyCounter == 1) {
					Destroy(flySound);
				}

    			flyKilled = true;
    			flyCounter--;

				Audio.SoundManager.Singleton.PlaySoundAndForget("BugCrack");
				animator.SetBool("IsWalking", true);

    			fsa.SetState(crashState);
    		}
			// Can be on walk, unguided or crash.
    		else {
    			Squash();
    		}
    	}
	}

	public override void ChangeVisibility(bool value) {
		base.ChangeVisibility(value);
		// Showing a crashed flier again restores the walking flag on the animator.
		if (flyKilled && value) {
			animator.SetBool("IsWalking", true);
		}
	}

    public override void WaterCollision() {
        // Water kills only once afterCrash is set.
        if (afterCrash) {
            WaterDeath();
        }
    }

    public override void WaterCollisionSmall() {
        if (afterCrash) {
            WaterDeath();
        }
    }

	public override void FrozenOnScreen() {
		// A grounded flier shatters under cover or joins frozenEnemies.
		if (flyKilled) {
			UnderCoverFrozenDeath();
		}
		else {
			base.FrozenOnScreen();
		}
	}
}
