/*
 * Spawns enemies for a level action at a timed rate until a count runs out. Enemies come from a
 * pool or are created new, and are placed at fixed spots or just off screen on chosen edges.
 * Execute starts it; then each unpaused frame either counts down the spawn timer, scaled by level
 * speed, or waits out a freeze. Every instance joins a static list so FreezeAll and UnfreezeAll
 * reach all of them. ReadParams fills the count, delays, speed and zones from action data, and
 * subclasses override OnSpawnTime, RandomPosition and RandomRotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : LevelAction
{
	
	/// <summary>
	/// Filled in Awake and emptied in OnDestroy; FreezeAll and UnfreezeAll iterate it.
	/// </summary>
	public static List<Spawner> spawners = new List<Spawner>();
    public GameObject enemyToSpawn;
    public bool top;
    public int poolSize;
    protected List<GameObject> spawnedEnemies;
    /// <summary>
    /// -1 means no speed is sent to spawned enemies.
    /// </summary>
    protected int bugSpeed = -1;
    protected float spawnDelay;
    protected float startDelay;
    protected int limit;
    protected List<string> zones;
    protected List<Vector2> spots;
    protected float frozenDuration = 8f;
    protected bool faceFood;
    /// <summary>
    /// Either "spawning" or "frozen"; any other value makes UnpausedState do nothing.
    /// </summary>
    protected string state;
    protected float frozenTimer;
    private bool started;
    private SimplePool pool; 
	
	protected List<int> eventEnemiesWithLootId = new List<int>();
	
	/// <summary>
	/// Expands a side name into the two half-edge zone names that RandomPosition understands.
	/// </summary>
	static Dictionary<string, string[]> ZonesMap = new Dictionary<string, string[]>() {
		{"top",    new string[] {"topleft",    "topright"}},
		{"bottom", new string[] {"bottomleft", "bottomright"}},
		{"left",   new string[] {"lefttop",    "leftbottom"}},
		{"right",  new string[] {"righttop",   "rightbottom"}},
	};
	//-- === --> S P A W N E R S <-- === --
    protected override void Awake()
    {
        base.Awake();
        spawners.Add(this);
		
        // Without a pool, OnSpawnTime creates each enemy through Helper.InstantiateBug instead.
        if (poolSize > 0) {
			pool = SimplePoolManager.Instance.GetPool(enemyToSpawn, poolSize, false, BugsInstantiate);
        }
    }

    protected override void OnDestroy()
    {
        spawners.Remove(this);
        base.OnDestroy();
    }

    protected virtual void Start()
    {
        // The first spawn waits startDelay; later ones wait spawnDelay.
        timer = startDelay;
        spawnedEnemies = new List<GameObject>();
    }

    public GameObject BugsInstantiate()
    {
        return Helper.InstantiateBug(enemyToSpawn, RandomPosition(zones), Quaternion.identity, top);
    }

    public override void Execute()
    {
        started = true;
        // Starts frozen if a FreezeController exists, so spawning begins only after frozenDuration
        // passes or Unfreeze is called.
        state = FreezeController.Instance == null ? "spawning" : "frozen";
    }

    public override void UnpausedState()
    {
        if (!PauseBehaviour.pauseDelay && started)
        {
            switch (state)
            {
                case "spawning":
                    // A negative limit never equals 0 here, so spawning continues.
                    if (limit == 0)
                    {
                        DestroySpawner();
                        break;
                    }
                    BeforeLimit();
                    break;

                case "frozen":
                    frozenTimer += Time.deltaTime;
                    if (frozenTimer >= frozenDuration)
                    {
                        Unfreeze();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public virtual void OnLimit()
    {
        DestroySpawner();
    }

    public virtual void DestroySpawner()
    {
        RemoveSelf();
    }

    public virtual void BeforeLimit()
    {
        // Higher level speed drains the timer faster: at speed 2, a 1-second spawnDelay passes in
        // half a second.
        timer -= Time.deltaTime * LevelController.Instance.speed;
        if (timer <= 0)
        {
            OnSpawnTime();
        }
    }

    public virtual void OnSpawnTime()
    {
        // Reset before spawning, so any overshoot below zero is dropped rather than carried into
        // the next delay.
        timer = spawnDelay;
        limit--;
        GameObject enemy = null;
        if (pool) {
            enemy = pool.GetPooledObject();
            // Pooled objects get a fresh position on each reuse; new ones are placed when created.
            enemy.transform.localPosition = RandomPosition(zones);
        }
        else {
            enemy = Helper.InstantiateBug(enemyToSpawn, RandomPosition(zones), Quaternion.identity, top);
        }

        if (enemy != null)
        {
            if (!enemy.activeSelf) {
                enemy.SetActive(true);
            }
			
            enemy.transform.localRotation = (RandomRotation(enemy.transform));

            if (bugSpeed > -1)
            {
                enemy.SendMessage("SetupSpeed", bugSpeed);
            }
			
            if (levelEvent != null)
            {
                // With a level event, the enemy is told about it, counted by the event and
                // possibly given loot.
                enemy.SendMessage("SetupEvent", levelEvent);
                levelEvent.EnemySpawned();
                SetLoot(enemy.GetComponent<Enemy>());
            }
            spawnedEnemies.Add(enemy);
        }
    }

    public override void ReadParams(ActionData data)
    {
        limit = data.limit;
        ReadZones(data.zones);
        startDelay = data.startDelay;
        spawnDelay = data.spawnDelay;
        faceFood = data.faceFood;
        bugSpeed = data.speed;
    }

    protected virtual void ReadZones(List<ZoneData> data)
    {
        zones = new List<string>();
        spots = new List<Vector2>();
        foreach (var zone in data)
        {
			// (-1, -1) marks a zone without a fixed position; absolute positions are used as
			// given, others go through Helper.PointOnScreen.
			if (zone.position != new Vector2(-1f, -1f))
			{
				if (zone.absolute)
				{
					spots.Add(new Vector2(zone.position.x, zone.position.y));
	            }
	            else
	            {
	                spots.Add(Helper.PointOnScreen(zone.position.x, zone.position.y, 1.1f));
	            }
            }
            else if (ZonesMap.ContainsKey(zone.side)) {
				zones.AddRange(ZonesMap[zone.side]);
			}
			else {
				zones.Add(zone.side);
			}
        }
    }

    public virtual Quaternion RandomRotation(Transform transformObject)
    {
        return Quaternion.identity;
    }

    public void Freeze()
    {
        if (started)
        {
            if (state != "frozen")
            {
                state = "frozen";
            }
            else
            {
                // Freezing a spawner that is already frozen restarts its freeze time.
                frozenTimer = 0;
            }
        }
    }

    public void Unfreeze()
    {
        if (started || state == "frozen")
        {
            state = "spawning";
            frozenTimer = 0;
        }
    }
	
	public override void SetupEventLoot(List<int> enemiesWithLootId) {
		eventEnemiesWithLootId = enemiesWithLootId;
		if (pool) {
			pool.Load();
		}
	}
	
	public void SetLoot(Enemy enemy) {
		if (WithLoot(enemy)) {
			enemy.SetLoot();
		}
	}
	
	public bool WithLoot(Enemy enemy) {
		// Loot is given if the generator lists this enemy's Id, or if the level event's enemyId is
		// among the event loot ids.
		return LootGenerator.Instance.enemyIdWithLoot.Contains(enemy.Id) ||
			eventEnemiesWithLootId.Contains(levelEvent.enemyId);
	}

    public virtual Vector3 RandomPosition(List<string> zones = null)
    {
        // Fixed spots take precedence over zones whenever any were read.
        if (spots.Count > 0)
        {
            return spots[Random.Range(0, spots.Count)];
        }

        var screenWidth = Screen.width;
        var screenHeight = Screen.height;
        int offset = 40;
        int farAwayOffset = 60;

        int x = 0;
        int y = 0;

        // With no zones, all eight half-edges are equally likely.
        if (zones == null || zones.Count == 0)
        {
            zones = new List<string>
            {
                "topleft", "topright", "righttop", "rightbottom", "bottomleft", "bottomright", "lefttop", "leftbottom"
            };
        }
        int i = Random.Range(0, zones.Count);
        switch (zones[i])
        {
            // Positions are in screen pixels: top and bottom sit 60 px beyond the screen, left and
            // right 40 px, and the other coordinate covers one half of that edge.
            case "topleft":
                {
                    x = Random.Range(0, screenWidth / 2);
                    y = screenHeight + farAwayOffset;
                }
                break;

            case "topright":
                {
                    x = Random.Range(screenWidth / 2, screenWidth);
                    y = screenHeight + farAwayOffset;
                }
                break;

            case "righttop":
                {
                    x = screenWidth + offset;
                    y = Random.Range(screenHeight / 2, screenHeight);
                }
                break;

            case "rightbottom":
                {
                    x = screenWidth + offset;
                    y = Random.Range(0, screenHeight / 2);
                }
                break;

            case "bottomleft":
                {
                    x = Random.Range(0, screenWidth / 2);
                    y = -farAwayOffset;
                }
                break;

            case "bottomright":
                {
                    x = Random.Range(screenWidth / 2, screenWidth);
                    y = -farAwayOffset;
                }
                break;

            case "lefttop":
                {
                    x = -offset;
                    y = Random.Range(screenHeight / 2, screenHeight);
                }
                break;

            case "leftbottom":
                {
                    x = -offset;
                    y = Random.Range(0, screenHeight / 2);
                }
                break;

            // An unknown zone name leaves x and y at 0, the bottom-left screen corner.
            default:
                break;
        }

        // Depth 10 is the camera distance used for the conversion; z is then replaced by the enemy
        // prefab's own depth.
        var location = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 10));
        location.z = enemyToSpawn.transform.position.z;
        return location;
    }

    public static void FreezeAll()
    {
        foreach (var spawner in spawners)
        {
            spawner.Freeze();
        }
    }

    public static void UnfreezeAll()
    {
        foreach (var spawner in spawners)
        {
            spawner.Unfreeze();
        }
    }
}
