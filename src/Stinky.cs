/*
 * While dragged or coasting, Stinky dies a bomb death once its position leaves the visible world
 * area. Its tap sound also plays a squash.
 */
using UnityEngine;

public class Stinky : DraggedEnemy
{
	public override void UnpausedState()
	{
		bool isLeaving = (fsa.curState is DraggedState || fsa.curState is UnguidedState);
		if(isLeaving)
		{
			// The top-right screen corner in world units serves as the half-extents of the visible
			// area around the origin.
			Vector2 screenSize = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
			
			if(Mathf.Abs(transform.position.x) > screenSize.x || Mathf.Abs(transform.position.x) < 0 ||
			   Mathf.Abs(transform.position.y) > screenSize.y || Mathf.Abs(transform.position.y) < 0)
			{
				BombDeath();
			}
		}
		
		base.UnpausedState();
	}

	public override void OnTapSound()
	{
		base.OnTapSound();
		
		Audio.SoundManager.Singleton.PlaySoundAndForget("Squash4");
	}
}
