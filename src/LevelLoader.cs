/*
 * Builds a level from DataLoader data, one frame after that data is available. It counts the
 * level's bugs, places the environment, food, backgrounds, loot, covers and water, then loads
 * events through Restart. It shows either a boss objective or the normal objectives, and sets up
 * tutorials. Restart is reused by LevelController to reset shared static counters, juice totals
 * and random loot before events are reloaded.
 */
using UnityEngine;
using System.Linq;
using System;

public class LevelLoader : MonoBehaviour
{
	private static LevelLoader instance;
	public static LevelLoader Instance
	{	
		get { return instance; }
	}

	public int levelId;
	private LevelData level;

	private int bugsOnLevel;

	private bool loaded;

	private bool initLoad;

	public void Restart()
	{
		// Restores the bug count that was computed once in Load.
		LevelController.Instance.bugsOnLevel = bugsOnLevel;
		
		LootGenerator.Instance.RandomGlobalLoot();
		LevelController.Instance.juiceForLevel = 0;
		LevelController.Instance.juiceSpent = 0;
		ResetStatic();
		LoadEvents();
	}

	void Awake()
	{
		if (instance == null) {
			instance = this;
		} else {
			Destroy(gameObject);
		}

		// An id already set globally wins. Otherwise the inspector's levelId becomes the global
		// id.
		if (Global.LevelId > 0) {
			levelId = Global.LevelId;
		} else {
			Global.LevelId = levelId;
		}
	}

	void OnEnable()
	{
		DataLoader.OnDataLoaded += InitLoad;
	}

	void OnDisable()
	{
		DataLoader.OnDataLoaded -= InitLoad;
	}

	void Start()
	{
		// Covers data that finished loading before this object subscribed to OnDataLoaded.
		if (DataLoader.Instance != null && DataLoader.Instance.loaded) {
			InitLoad();
		}
	}

	void Update()
	{
		// Load runs from Update, not from the data callback, and clears the flag, so it runs once
		// per InitLoad.
		if (initLoad) {
			Load();
		}
	}

	void InitLoad()
	{
		initLoad = true;
	}

	// Load by levelId
	void Load()
	{
		level = DataLoader.Instance.GetLevel(levelId);

		// Init bugsOnLevel
		initLoad = false;
		foreach (EventData eventData in level.events) {
			foreach (ActionData actionData in eventData.actions) {
				// Actions in the "finish" event are not counted as bugs on the level.
				if (eventData.name != "finish") {
					bugsOnLevel += actionData.limit;
				}
			}
		}
		LevelController.Instance.bugsOnLevel = bugsOnLevel;

		SetupEnvironment(level);

		LootGenerator.Instance.Load(level.loot);

		CoverLoader.Instance.Load(level.covers);
		WaterLoader.Instance.Load(level.water);

		// Restart loads the events only after the environment, food and loot are in place.
		Restart();


		ActionData bossData = null;
		foreach (EventData eventData in level.events) {
			foreach (ActionData actionData in eventData.actions) {
				// The first action whose name contains "Worm" counts as the boss. When one is
				// found, the boss objective is used instead of the level's objectives list.
				if (actionData.name.Contains("Worm")) {
					bossData = actionData;
					break;
				}
			}
			if (bossData != null) {
				break;
			}
		}

		if (bossData != null) {
			ObjectiveLoader.Instance.Setup(bossData);
		} else {
			ObjectiveLoader.Instance.Setup(level.objectives);
		}

		TutorialLoader.Instance.Setup(level);
	}

	// Load events from level.events
	void LoadEvents() {
		EventLoader.Instance.Load(level.events);
	}

	void ResetStatic()
	{
		WormPart.wormPartsNumber = 0;
		
		FriendlyBug.collected = 0;
		FriendlyBug.killed = 0;
		
		Enemy.nextSortingOrder = 0;
		Enemy.enemyCount = 0;
		
		PowerUpSlot.Restart();
		PauseButton.Instance.Restart();
	}

	void SetupEnvironment(LevelData level)
	{
		EnvironmentLoader.Instance.Load(level.environment);

		// Setup Food
		string foodType = level.foodType;
		if (GameSettings.Instance != null) {
			foreach (PromoItemData promoItem in GameSettings.Data.promo) {
				DateTime currentTime = DateTime.Now;
				
				// A promo needs a set start date already reached. An unset end date means it never
				// ends. When several promos are active, the last one in the list sets the food.
				bool isStart = promoItem.StartDate != DateTime.MinValue && currentTime >= promoItem.StartDate;
				bool isEnd = promoItem.EndDate == DateTime.MinValue || currentTime < promoItem.EndDate;

				if (isStart && isEnd && !String.IsNullOrEmpty(promoItem.foodName)) {
					foodType = promoItem.foodName;
				}
			}
		}
		GameObject foodPrefab = Resources.Load("Game/Food/" + foodType, typeof(GameObject)) as GameObject;
		GameObject food = NGUITools.AddChild(Helper.GetPanel("TopPanel"), foodPrefab);
		// The food is parented under TopPanel but keeps the prefab's world position.
		food.transform.position = foodPrefab.transform.position;

		// Load background's image
		Sprite sprite = Resources.Load("Backgrounds/" + level.backgroundType, typeof(Sprite)) as Sprite;
		
		// Set background for blurred layer
		GameObject background = GameObject.Find("GameBackground");
		background.GetComponent<SpriteRenderer>().sprite = sprite;
		int backgroundWidth = 1382;
		// Scales the sprite to 1382 units wide. A sprite 691 units wide gets scale 2, and the
		// middle layer gets 1.1 times that.
		Vector3 scale = Vector3.one * (backgroundWidth / sprite.bounds.size.x);
		background.transform.localScale = scale;

		// Set background for middle layer
		background = GameObject.Find("GameBackgroundScaled");
		background.GetComponent<SpriteRenderer>().sprite = sprite;
		background.transform.localScale = 1.1f * scale;
	}
}
