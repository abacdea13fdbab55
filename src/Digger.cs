using UnityEngine;

/// <summary>
/// A bug that digs its way up: one that starts from a hole (a tap on the digger ground) is out of
/// reach while it climbs out, for climbTime, then walks as any bug.
/// </summary>
public class Digger : SmallBug
{
	[HideInInspector]
	public bool startFromHole;
	public float climbTime = 0.5f;

	private bool climbing;

	public override void Init()
	{
		base.Init();
		if (startFromHole)
		{
			climbing = true;
			immune = true;
			timer = 0;
		}
	}

	public override void UnpausedState()
	{
		base.UnpausedState();
		if (climbing)
		{
			UpdateTimer(LevelController.Instance.speed);
			if (timer >= climbTime)
			{
				climbing = false;
				immune = false;
			}
		}
	}
}
