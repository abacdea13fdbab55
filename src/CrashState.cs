/*
 * Moves a FearlessFlier through a timed crash. On entry it swaps in ground sprites, switches to
 * walking speeds, picks a random spin direction and fixes a straight segment of crashDistance
 * along the owner's facing. Each frame it advances owner.t, moves along the segment and spins.
 * Past t = 1 it snaps to the end, sets afterCrash and hands over to moveState. On exit it moves
 * the sprites to the "Bugs" layer and panel.
 */
using Audio;
using UnityEngine;

public class CrashState : EnemyState 
{
	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
        FearlessFlier owner = (FearlessFlier)fsa.Owner;

        owner.frozenSprite = owner.groundFrozenSprite;
        owner.burnedSprite = owner.groundBurnedSprite;

        owner.t = 0f;

        owner._speed = owner.walkSpeed;
        owner._rotationSpeed = owner.walkRotationSpeed;

        // Integer Random.Range excludes its upper bound, so this gives 0 or 1 and the spin is +1
        // or -1 with even odds.
        owner.crashRotationWay = Random.Range(0, 2) == 1? 1:-1;

        owner.crashStart = owner.transform.position;
        owner.crashFinish = new Vector2(owner.crashStart.x + owner.transform.right.x * owner.crashDistance, owner.crashStart.y + owner.transform.right.y * owner.crashDistance);
    }

	public override StateResult OnStateWorking (FiniteStateAutomaton fsa)
	{
        FearlessFlier owner = (FearlessFlier)fsa.Owner;

        // Below 1, crashDuration acts as seconds: with 0.5, t grows by deltaTime*2 and reaches 1
        // after about half a second.
        owner.t += owner.crashDuration < 1? Time.deltaTime/owner.crashDuration : Time.deltaTime * owner.crashDuration;

        if (owner.t > 1f)
        {
            owner.transform.position = owner.crashFinish;
            owner.afterCrash = true;

            fsa.SetState(owner.moveState);
        }
        else
        {
            // Interpolate position
            owner.transform.position = Vector3.Lerp(owner.crashStart, owner.crashFinish, owner.t);

            // The spin is a fixed angle per call and is not scaled by deltaTime.
            owner.transform.Rotate(new Vector3(0, 0, owner.crashRotationWay * owner.crashRotationSpeed));
        }
		return StateResult.KeepCurrentState;
	}

    public override void OnStateFinishing(FiniteStateAutomaton fsa)
    {
        base.OnStateFinishing(fsa);
        FearlessFlier owner = (FearlessFlier)fsa.Owner;
        foreach (var renderer in owner.spriteRenderers)
            renderer.sortingLayerName = "Bugs";
        owner.SortingLayerName = "Bugs";
    }

    public override void OnStateFinished(FiniteStateAutomaton fsa)
    {
        base.OnStateFinished(fsa);

        FearlessFlier owner = (FearlessFlier)fsa.Owner;

        owner.transform.parent = Helper.GetPanel("BugsPanel").transform;
        owner.GetComponent<UIWidget>().ParentHasChanged();

        fsa.curState.previousState = owner.moveState;
    }
}
