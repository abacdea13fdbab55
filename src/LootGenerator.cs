using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Decides the level's loot. RandomGlobalLoot picks, for each run, which enemy ids carry loot
/// (LootData.amount of them); Generate drops a power-up in a bubble where such an enemy died,
/// drawn by the types' probabilities among the types still under their limit for the run.
/// </summary>
public class LootGenerator : MonoBehaviour
{
	public static LootGenerator Instance { get; private set; }

	// The BotLoot prefab.
	public GameObject botLoot;
	// Loot sprites, each named as its PowerUp.
	public Sprite[] sprites;

	[HideInInspector]
	public List<int> enemyIdWithLoot = new List<int>();

	private LootData loot = new LootData();
	private Dictionary<string, int> dropped = new Dictionary<string, int>();

	void Awake()
	{
		Instance = this;
	}

	public void Load(LootData loot)
	{
		this.loot = loot ?? new LootData();
	}

	public void RandomGlobalLoot()
	{
		dropped.Clear();
		int bugs = LevelController.Instance.bugsOnLevel;
		enemyIdWithLoot = Helper.GetRandomArray(bugs, Mathf.Clamp(loot.amount, 0, Mathf.Max(bugs, 0)));
	}

	public void Generate(Vector3 position)
	{
		List<LootTypeData> types = loot.types.Where(t => t.probability > 0 && Dropped(t.type) < Limit(t.type)).ToList();
		int roll = UnityEngine.Random.Range(0, types.Sum(t => t.probability));
		LootTypeData type = types.FirstOrDefault(t => (roll -= t.probability) < 0);
		if (type == null)
		{
			return;
		}
		dropped[type.type] = Dropped(type.type) + 1;

		// Food restoring flies to the food, any other power-up to its button.
		PowerUp name = (PowerUp)Enum.Parse(typeof(PowerUp), type.type);
		PowerUpButton button = PowerUpButton.allButtons.FirstOrDefault(b => b.powerUp == name);
		GameObject target = (name == PowerUp.RestoreFood || button == null) ? Food.Instance.gameObject : button.gameObject;

		GameObject obj = Helper.Instantiate(botLoot, position, Helper.GetPanel("TopBugsPanel"));
		obj.GetComponent<BotLoot>().Setup(name, sprites.FirstOrDefault(s => s.name == type.type), target, target);
	}

	private int Dropped(string type)
	{
		int count;
		return dropped.TryGetValue(type, out count) ? count : 0;
	}

	/// <summary>
	/// A type without a limit entry has none.
	/// </summary>
	private int Limit(string type)
	{
		LootLimitData limit = loot.limits.FirstOrDefault(l => l.type == type);
		return limit == null ? int.MaxValue : limit.limit;
	}
}
