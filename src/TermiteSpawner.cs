/*
 * A single termite hole that spawns bugs at its own position with random rotation, drawing a new
 * random delay between spawnTimeMin and spawnTimeMax after each spawn. Setup gives it its count,
 * speed, facing flag and first delay. Once its count runs out, it hides the second child's sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class TermiteSpawner : Spawner {
	public float spawnTimeMin = .1f;
	public float spawnTimeMax = 2f;
	public SpriteRenderer holeSprite;

    public override Vector3 RandomPosition(List<string> zones = null)
    {
		return new Vector3(transform.position.x, transform.position.y, enemyToSpawn.transform.position.z);
    }
	
	public override Quaternion RandomRotation(Transform transformObject) {
		return Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
	}
	
	public override void OnSpawnTime() {
		base.OnSpawnTime();
		spawnDelay = UnityEngine.Random.Range(spawnTimeMin, spawnTimeMax);
		if (limit <= 0) {
			transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
		}
	}
	
	public void Setup(int limit, int speed, bool faceFood, float minSpawnDelay = -1, float maxSpawnDelay = -1) {
		this.limit = limit;
		this.bugSpeed = speed;
		this.faceFood = faceFood;
		// Passing -1 or omitting a bound falls back to the inspector range.
		if (minSpawnDelay == -1f) {
			minSpawnDelay = spawnTimeMin;
		}
		if (maxSpawnDelay == -1f) {
			maxSpawnDelay = spawnTimeMax;
		}
		this.spawnDelay = UnityEngine.Random.Range(minSpawnDelay, maxSpawnDelay);
	}
	
	public void ShowCracks() {
		GameObject cracks = transform.GetChild(0).gameObject;
		cracks.SetActive(true);
		cracks.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-90, 0));
	}
	
}
