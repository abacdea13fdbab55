/*
 * Spawns worms. The last spawned enemy is set up with the read hp, part count and spacing, and
 * receives all read paths if there are any. The most recently woken instance becomes the static
 * Instance. ReadParams turns each flat coordinate list into points, converting relative ones
 * through Helper.PointOnScreen.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class WormSpawner : Spawner
{
    public static WormSpawner Instance { get; private set; }
	private int hp;
	private int distanceBetweenParts;
	private int partsNumber;
	private List<Vector2> path;
    private List<List<Vector2>> paths;
	
	public override void ReadParams(ActionData data) {
        base.ReadParams(data);
		this.hp = data.hp;
		this.distanceBetweenParts = data.distanceBetweenParts;
		this.partsNumber = data.partsNumber;
		if (data.paths != null) {
			paths = new List<List<Vector2>>();
			for (int j = 0; j < data.paths.Count; j++) {
				List<Vector2> path = new List<Vector2>();
				for (int i = 0; i < data.paths[j].list.Count; i+=2) {
					if (data.absolute) {
						path.Add(new Vector2(data.paths[j].list[i], data.paths[j].list[i + 1]));
					}
					else {
						path.Add(Helper.PointOnScreen(data.paths[j].list[i], data.paths[j].list[i + 1], 1.1f));
					}
				}
				paths.Add(path);
			}
		}
	}

    protected override void Awake()
    {
		base.Awake();
        Instance = this;
    }
	
	public override void OnSpawnTime() {
		base.OnSpawnTime();
        // This relies on base.OnSpawnTime having just appended the new enemy.
        spawnedEnemies.Last().GetComponent<WormPart>().Setup(this.hp, this.partsNumber, this.distanceBetweenParts);
		if (paths != null) {
			spawnedEnemies.Last().SendMessage("SetupPaths", paths);
		}
	}
}
