/*
 * A splitter that spawns spawnCount bugs around itself when split or shocked. When eating, it
 * damages the food, spawns the bugs in a fan 21 degrees apart behind it, and is then squashed.
 * Each batch is reported to the level event before spawning.
 */
using UnityEngine;
using System;

public class BigMamma : Splitter
{
	public override void Split()
	{
		levelEvent.CustomEnemiesSpawned(spawnCount);
		for(int i=0;i<spawnCount;i++)
		{
			Helper.InstantiateBug(toSpawn, Helper.PointAround(transform.position, 70, 0, -1), Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360))).SendMessage("SetupEvent", levelEvent);
		}
	}
	
	public override void Eat()
	{
		Food.Instance.TakeDamage(damage);
		float baseAngle = transform.eulerAngles.z - 180.0f - 45.0f;
		levelEvent.CustomEnemiesSpawned(spawnCount);
		for(int i=0;i<spawnCount;i++)
		{
			Helper.InstantiateBug(toSpawn, Helper.PointAround2(transform.position, 70, 70, baseAngle + i*21), Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360))).SendMessage("SetupEvent", levelEvent);
		}
		Squash();
	}
	
	public override void Shock(bool force)
	{
		Split();
		base.Shock(force);
	}
}
