/*
 * A worm segment that, on death while more than three worm parts remain, spawns 6 to 9 enemies
 * around itself before the base death runs.
 */
using UnityEngine;

public class VillageWorm : WormPart
{
	public GameObject enemyToSpawn;

	public override void WormDeath(bool splashFade = true)
	{
		if(WormPart.wormPartsNumber > 3)
		{
			int count = UnityEngine.Random.Range(6, 10);
			for(int i=0;i<count;i++)
			{
				Helper.InstantiateBug(enemyToSpawn, Helper.PointAround(transform.position, 70, 0, -1), Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360)));
			}
		}
		base.WormDeath(splashFade);
	}
}
