/*
 * Spawns bugs picked by weighted random from a listed set of types, matched by name against
 * bugsPool. It can skip given spawn slots and sends each bug a path if one was read. Friendly bugs
 * are capped at a random count from 1 to maxFriendlyLimit, after which their type leaves the
 * choices. ReadParams changes this behavior only when the data lists bug types.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TrainSpawner : SmallBugSpawner {

	public GameObject[] bugsPool;
	public int maxFriendlyLimit = 2;

	private List<string> bugs = new List<string>();
	private List<int> bugsProbability = new List<int>();
	private List<int> skip;
	private int startingLimit;
	private int customLimit;
	private List<Vector2> path = null;
	private Vector2 friendlyFinish = new Vector2();
	private int friendlyLimit;
	private int friendlyAmount = 0;
	private bool friendlyEnd;

	protected override void Start() {
		base.Start();
		// The int overload of Random.Range excludes its upper bound, hence the + 1.
		friendlyLimit = UnityEngine.Random.Range(1, maxFriendlyLimit + 1);
	}

	public override void OnSpawnTime()
    {
        timer = spawnDelay;


        // startingLimit - customLimit is the slot number counted from 0; a listed slot spawns
        // nothing, removes itself from skip and still uses up a timer interval.
        if (bugs.Count > 0 && (skip == null || !skip.Contains(startingLimit - customLimit)))
        {
			// The check runs before the next pick, so the cap holds after exactly friendlyLimit
			// friendly bugs.
			if (friendlyAmount == friendlyLimit && !friendlyEnd) {
				int friendlyBugIndex = bugs.FindIndex(t => t.Contains("FriendlyBug"));
				bugs.RemoveAt(friendlyBugIndex);
				bugsProbability.RemoveAt(friendlyBugIndex);
				friendlyEnd = true;
			}
			//generate
			int probabilitySum = bugsProbability.Sum();
			// Weights 3 and 1 give rolls 1 to 4; rolls up to 3 pick the first type, 4 picks the
			// second.
			int roll = Random.Range(1, probabilitySum + 1);
			int index = 0;
			string type = bugs[index];
			int probability = bugsProbability[index];
			while (probability < roll) {
				type = bugs[++index];
				probability += bugsProbability[index];
			}
			// A type missing from bugsPool spawns nothing and does not lower limit, though the
			// slot still counts.
			if (bugsPool.Where(b => b.name == type).ToList().Count > 0)
			{
				if (type == "Colorado") {
					ColoradoBucket.Instance.Setup(1);
				}
				limit--;
				var bug = Helper.InstantiateBug(bugsPool.First(b => b.name == type), RandomPosition(zones), Quaternion.identity, top);
				if (bug != null)
				{
					bug.transform.localRotation = (RandomRotation(bug.transform));

					if (bugSpeed > -1)
					{
						bug.SendMessage("SetupSpeed", bugSpeed);
					}
					
					if (path != null)
					{
						bug.SendMessage("SetupPath", path);
					}
				
					if (type.Contains("FriendlyBug")) {
						friendlyAmount++;
						bug.SendMessage("SetupFinish", friendlyFinish);
					}

					if (levelEvent != null)
					{
						bug.SendMessage("SetupEvent", levelEvent);
						levelEvent.EnemySpawned();
						SetLoot(bug.GetComponent<Enemy>());
					}
					spawnedEnemies.Add(bug);
				}
			}
        }
		else if (skip != null) {
			skip.Remove(startingLimit - customLimit);
		}
		customLimit--;
    }

	public override void ReadParams(ActionData data)
    {
		base.ReadParams(data);

		if (data.bugs != null && data.bugs.Count > 0)
		{
			bugs.Clear();
			bugs.AddRange(data.bugs);
			bugsProbability.Clear();
			bugsProbability.AddRange(data.bugsProbability);
			if (data.skip != null) {
				skip = new List<int>(data.skip);
			}
			// Both counters start at the read limit; customLimit drops on every spawn tick,
			// including skipped ones.
			startingLimit = limit;
			customLimit = limit;
			
			if (data.path != null) {
				path = new List<Vector2>();
				// Path data is flat x, y pairs; relative pairs are converted through
				// Helper.PointOnScreen.
				for (int i = 0; i < data.path.Count; i+=2) {
					if (data.absolute) {
						path.Add(new Vector2(data.path[i], data.path[i + 1]));
					}
					else {
						path.Add(Helper.PointOnScreen(data.path[i], data.path[i + 1], 1.1f));
					}
				}
			}
			if (data.friendlyFinish != null && data.friendlyFinish.Count > 0) {
				friendlyFinish = new Vector2(data.friendlyFinish[0], data.friendlyFinish[1]);
			}
		}
    }
}
