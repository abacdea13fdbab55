/*
 * A tapped SlugBug that is moving or stopped slides away instead of dying, and a tap in any other
 * state squashes it. Unslide ends the sliding animation.
 */
using UnityEngine;
using Audio;

public class SlugBug : Enemy
{
	public float slideDuration;
	public float waitDuration;
	public float minSlide;
	public float maxSlide;

	public AudioClip crackSound;

	public SlideState slideState = new SlideState();

	public override void OnTapUnpausedAction()
	{
		if(fsa.curState is MoveState || fsa.curState is StoppedState)
		{
			fsa.SetState(slideState);
			SoundManager.Singleton.PlaySoundAndForget("Squash4");
		}
		else
		{
			Squash();
		}
	}

	public void Unslide()
	{
		animator.SetBool("Sliding", false);
	}
}
