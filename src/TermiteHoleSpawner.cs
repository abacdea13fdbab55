/*
 * Spawns termite hole objects around the center instead of bugs, splitting the action's total bug
 * count across a few holes. AfterReadParams turns the read limit into a hole count and a per-hole
 * share, and one randomly chosen hole also gets the remainder. Each OnSpawnTime creates a hole,
 * passes it the event, the loot ids and its share, and starts it.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class TermiteHoleSpawner : Spawner {
	private static List<Vector2> holeOffsets = new List<Vector2> {Vector2.zero, 50 * Vector2.right, -50 * Vector2.right, 50 * Vector2.up, -50 * Vector2.up, 50 * Vector2.one, -50 * Vector2.one, new Vector2(50, -50), new Vector2(-50, 50)};
	private float minRadius = 300f;
	private float maxRadius = 340f;
	private int totalLimit;
	private int maxSpawners;
	private int biggestSpawnIndex;
	private int toSpawn;
	
	public override void OnSpawnTime() {
		timer = spawnDelay;
		limit--;
		GameObject holeSpawner = Instantiate(enemyToSpawn, RandomPosition(zones), Quaternion.identity) as GameObject;
		spawnedEnemies.Add(holeSpawner);
		holeSpawner.SendMessage("SetupEvent", levelEvent);
		holeSpawner.SendMessage("SetupEventLoot", eventEnemiesWithLootId);
		// limit is already decremented, so it equals biggestSpawnIndex exactly once. Example: a
		// total of 7 with 2 holes gives toSpawn 3, so the chosen hole gets 3 + 7 - 6 = 4 and the
		// other gets 3.
		int spawnNumber = limit == biggestSpawnIndex ? toSpawn + totalLimit - (maxSpawners * toSpawn) : toSpawn;
		TermiteSpawner spawner = spawnedEnemies.Last().GetComponent<TermiteSpawner>();
		spawner.Setup(spawnNumber, this.bugSpeed, this.faceFood);
		spawner.Execute();
	}

	public override void AfterReadParams() {
		totalLimit = limit;
		if (limit > 1) {
			if (maxSpawners == 0) {
				maxSpawners = 2;
			}
			biggestSpawnIndex = UnityEngine.Random.Range(0, maxSpawners);
			// Integer division already floors, so 7 / 2 gives 3.
			toSpawn = Mathf.FloorToInt(limit / maxSpawners);
			limit = maxSpawners;
		}
		else {
			toSpawn = limit = maxSpawners = 1;
			biggestSpawnIndex = 0;
		}
	}
	
	public override void ReadParams(ActionData data) {
		base.ReadParams(data);
		maxSpawners = data.maxSpawners;
	}
    public override void OnLimit()
    {
        DestroySpawner();
    }

    public override Vector3 RandomPosition(List<string> zones = null)
    {
        if (spots.Count > 0)
        {
            return spots[Random.Range(0, spots.Count)];
        }
		
        var point = RandomPointAround();
        // Tries the random point first, then eight 50-unit offsets; if all of them overlap a hole,
        // a fresh unchecked point is returned.
        for (int i=0; i<holeOffsets.Count; i++) {
			if (!CollidesWithHoles(point + holeOffsets[i])) {
				return point + holeOffsets[i];
			}
		}
		
        return RandomPointAround();
    }
	
	private Vector2 RandomPointAround() {
		return Helper.PointAround(Vector3.zero, minRadius, maxRadius);
	}
	
	private bool CollidesWithHoles(Vector2 position) {
		var overlapCircles = Physics2D.OverlapPointAll(position).ToList().Select(c => c.gameObject);
		var overlapHoles = overlapCircles.Where(o => o.name.Contains("TermiteSpawner")).Count();
		return overlapHoles > 0;
	}
	
}
