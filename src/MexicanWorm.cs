/*
 * A worm segment that lays eggs only while it is the last part, meaning it has no next part. It
 * lays one egg after each random delay between spawnMinDelay and spawnMaxDelay and launches it
 * along the segment's right direction.
 */
using UnityEngine;
using System;

public class MexicanWorm : WormPart 
{
	public GameObject egg;
	
	public float spawnMinDelay;
	public float spawnMaxDelay;
	
	private float spawnDelay;
	
	public override void Init()
	{
		base.Init();
		RandomSpawnDelay();
	}
	
	public override void UnpausedState()
	{
		base.UnpausedState();
		if(nextPart == null)
		{
			UpdateTimer(1);
			if(timer > spawnDelay)
			{
				timer = 0;
				RandomSpawnDelay();
				SpawnEgg();
			}
		}
	}
	
	private void SpawnEgg()
	{
		GameObject eggInst = Helper.InstantiateBug(egg, transform.position, Quaternion.identity);
		eggInst.GetComponent<Egg>().SetStartingTransition(transform.right, 30);
	}
	
	private void RandomSpawnDelay()
	{
		spawnDelay = UnityEngine.Random.Range(spawnMinDelay, spawnMaxDelay);
	}
}
