using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What the level tests share: the live bugs, and a touch on one object as the player's finger gives it.</summary>
static class Play
{
	public static List<Enemy> Bugs(string name = null)
	{
		return Enemy.enemies.Values.Where(e => e != null && e.gameObject.activeInHierarchy && !e.destroyed && (name == null || e.name.StartsWith(name))).ToList();
	}

	public static Enemy Bug(string name)
	{
		return Bugs(name).FirstOrDefault();
	}

	/// <summary>Waits until `count` bugs named so are out, and one frame more for the last to start walking.</summary>
	public static bool Spawned(string name, int count = 1, float seconds = 20)
	{
		bool ok = Boot.Until(() => Bugs(name).Count >= count, seconds);
		Host.Step();
		return ok;
	}

	/// <summary>Touch down and up on this object (at its position), as the `tap` command does for the topmost of a name.</summary>
	public static void Tap(GameObject target)
	{
		UICamera.TouchDown(target.transform.position, target);
		Host.Step();
		UICamera.TouchUp();
		Host.Step();
	}

	/// <summary>Squashes one bug about to reach the food (unless `spare` says to leave it), as a player guards the plate.</summary>
	public static void Defend(System.Func<Enemy, bool> spare = null)
	{
		Enemy near = Bugs().Where(e => !e.immune && e.transform.position.magnitude < 200 && (spare == null || !spare(e)))
			.OrderBy(e => e.transform.position.magnitude).FirstOrDefault();
		if (near != null) Tap(near.gameObject);
	}

	/// <summary>Keeps a shield round the food (the level must be stocked with shields): bugs stop at its edge.</summary>
	public static void Shield()
	{
		if (!AvailabilityController.Instance.ShieldOn() && Boot.Find("ShieldButton") != null) Boot.Do("tap ShieldButton");
	}

	/// <summary>A worm's body parts from the head's next to the tail.</summary>
	public static List<WormPart> Body(string worm)
	{
		WormPart head = Bugs(worm).Cast<WormPart>().OrderBy(p => p.Id).First();
		var body = new List<WormPart>();
		for (WormPart part = head.nextPart; part != null; part = part.nextPart) body.Add(part);
		return body;
	}

	/// <summary>Waits under a shield until the bug is on screen, then taps it.</summary>
	public static void TapOnScreen(Enemy bug)
	{
		Assert.True(Boot.Until(() => { Shield(); return Helper.OnScreen(bug.transform.position); }, 10));
		Tap(bug.gameObject);
	}

	public static void Tap(float x, float y)
	{
		Boot.Do("tap " + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + y.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public static string Text(string name)
	{
		GameObject go = Boot.Find(name);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}
}

/// <summary>
/// Playing a level (job 5), objectives (6: survive and boss; kill N is here and in GameLevelTests), the pause menu (11),
/// save me (12), the level's end on a loss (13) and a level's tip (21).
/// </summary>
public class LevelTests
{
	[Fact]
	public void BugsSpawnAtTheirZoneWalkToTheFoodAndBiteIt()
	{
		Boot.Level(1);
		Assert.True(Play.Spawned("SmallBug"));
		Enemy bug = Play.Bug("SmallBug");
		// Level 1 spawns at the top: beyond the top edge of the 768-high view.
		Assert.True(bug.transform.position.y > Global.CameraSize, "spawned at " + bug.transform.position);
		Assert.Equal("MoveState", bug.GetCurrentStateName());
		// It turns toward the food (level 1's slow bugs turn slowly) and walks in.
		float before = bug.transform.position.magnitude;
		Assert.True(Boot.Until(() => bug.transform.position.magnitude < before - 150, 10), "walked from " + before + " to " + bug.transform.position.magnitude);

		// Nobody taps: the first bug to reach the plate takes a bite (100 of the food's 500), shrinks and is gone.
		Assert.Equal(500, Food.Instance.Health);
		Assert.True(Boot.Until(() => Food.Instance.Health < 500, 20));
		Assert.Equal(400, Food.Instance.Health);
		Enemy eater = Play.Bugs().FirstOrDefault(e => e.immune);
		Assert.NotNull(eater);
		Assert.True(eater.transform.position.magnitude < 220, "bit from " + eater.transform.position);
		Boot.Frames(0.5f);
		Assert.True(eater == null || eater.destroyed);
		Assert.Equal(0, LevelController.Instance.Score);
	}

	[Fact]
	public void ATapSquashesABugWithItsSplashScoreJuiceAndCombo()
	{
		Boot.Level(1);
		Assert.True(Play.Spawned("SmallBug", 2));
		// The combo runs on the wall clock: the first kill comes well after the level's start, as it would on screen.
		System.Threading.Thread.Sleep(600);
		int juice = Inventory.Instance.Juice;
		Enemy first = Play.Bugs("SmallBug")[0], second = Play.Bugs("SmallBug")[1];
		Vector3 at = first.transform.position;

		Play.Tap(first.gameObject);
		Assert.True(first == null || first.destroyed);
		Assert.Contains(Object.FindObjectsOfType<Splash>(), s => s.gameObject.activeInHierarchy && Vector2.Distance(s.transform.position, at) < 80);
		Assert.Equal(100, LevelController.Instance.Score);
		Assert.Equal(juice + 1, Inventory.Instance.Juice);
		Assert.Equal("7", Play.Text("ObjectiveCounter"));

		// A second kill within the combo interval adds 30% of its score.
		Play.Tap(second.gameObject);
		Assert.Equal(230, LevelController.Instance.Score);
		Assert.Equal("6", Play.Text("ObjectiveCounter"));

		// The player sees each kill's score float up where the bug was (LevelController.OnScoreUpdate -> a ScoreLabel).
		Assert.Contains(Object.FindObjectsOfType<ScoreLabel>(), l => l.gameObject.activeInHierarchy && l.GetComponent<UILabel>().text.Contains("100"));
	}

	[Fact]
	public void AnEventSpawnsItsLimitThenHandsOnWhenFewAreLeft()
	{
		// Level 2: "start" spawns 4 SmallBugs and 2 StrongBugs; "wave2" (HopperBugs) starts when 2 of them are left.
		Boot.Level(2);
		Dictionary<Enemy, string> seen = new Dictionary<Enemy, string>();
		Boot.Until(() => { foreach (Enemy e in Play.Bugs()) seen[e] = e.name; return false; }, 7);
		Assert.Equal(4, seen.Values.Count(n => n.StartsWith("SmallBug")));
		Assert.Equal(2, seen.Values.Count(n => n.StartsWith("StrongBug")));
		Assert.DoesNotContain(seen.Values, n => n.StartsWith("HopperBug"));

		// Squash them one by one: the fourth death brings the first HopperBug.
		int dead = 0;
		Assert.True(Boot.Until(() =>
		{
			if (Play.Bug("HopperBug") != null) return true;
			Enemy next = Play.Bugs().FirstOrDefault();
			if (next != null) Play.Tap(next.gameObject);
			dead = seen.Keys.Count(e => e == null || e.destroyed);
			return false;
		}, 15));
		Assert.Equal(4, dead);
	}

	[Fact]
	public void PauseStopsTheBugsAndResumeLetsThemWalk()
	{
		Boot.Level(1);
		Assert.True(Play.Spawned("SmallBug"));
		Enemy bug = Play.Bug("SmallBug");
		Boot.Do("tap Pause");
		Assert.True(LevelController.Instance.Paused);
		Assert.NotNull(Boot.Find("Resume"));
		Vector3 at = bug.transform.position;
		int count = Play.Bugs().Count;
		Boot.Frames(3);
		Assert.Equal(at, bug.transform.position);
		Assert.Equal(count, Play.Bugs().Count);

		Boot.Do("tap Resume");
		Assert.True(LevelController.Instance.Unpaused);
		Assert.Null(Boot.Find("Resume"));
		Boot.Frames(0.5f);
		Assert.NotEqual(at, bug.transform.position);
	}

	[Fact]
	public void RestartResetsTheLevelAndMenuGoesBackToTheMissionMap()
	{
		Boot.Level(1);
		Assert.True(Play.Spawned("SmallBug"));
		Play.Tap(Play.Bug("SmallBug").gameObject);
		Assert.Equal("7", Play.Text("ObjectiveCounter"));
		Assert.True(Boot.Until(() => Food.Instance.Health < 500, 15));

		Boot.Do("tap Pause");
		Boot.Do("tap Restart");
		Boot.Frames(0.2f);
		Assert.True(LevelController.Instance.Unpaused);
		Assert.Equal("8", Play.Text("ObjectiveCounter"));
		Assert.Equal(0, LevelController.Instance.Score);
		Assert.Equal(500, Food.Instance.Health);
		// The old bugs are gone: what walks now has just come in at the top.
		Assert.All(Play.Bugs(), b => Assert.True(b.transform.position.y > 400, "an old bug at " + b.transform.position));

		Boot.Do("tap Pause");
		Boot.Do("tap Menu");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && Boot.Find("Level 1") != null), Program.Show());
	}

	// Lets the bugs eat the food until the save-me popup is up with its buttons shown.
	static SaveMePopup FoodEaten()
	{
		Assert.True(Boot.Until(() => Object.FindObjectOfType<SaveMePopup>() != null, 40), Program.Show());
		Assert.True(LevelController.Instance.Paused);
		Assert.True(Boot.Until(() => Boot.Find("Restore") != null && Boot.Find("GiveUp") != null, 5));
		Boot.Frames(2);
		return Object.FindObjectOfType<SaveMePopup>();
	}

	[Fact]
	public void SaveMeContinuesFreeOnceThenForJuice()
	{
		Boot.Level(1);
		FoodEaten();
		string free = Play.Text("SaveMePrice");
		Assert.False(int.TryParse(free, out _), "the first save-me is free, not " + free);
		Boot.Do("tap Restore");
		Assert.True(Boot.Until(() => Object.FindObjectOfType<SaveMePopup>() == null, 2));
		Assert.Equal(500, Food.Instance.Health);
		Assert.True(LevelController.Instance.Unpaused);

		// Next time it costs juice: with enough juice, Restore spends its price.
		Boot.Do("tap Pause");
		Boot.Do("tap Restart");
		Inventory.Instance.SetJuice(1000);
		FoodEaten();
		int price = int.Parse(Play.Text("SaveMePrice"));
		Assert.True(price > 0);
		Boot.Do("tap Restore");
		Boot.Frames(0.2f);
		Assert.Equal(500, Food.Instance.Health);
		Assert.Equal(1000 - price, Inventory.Instance.Juice);
	}

	[Fact]
	public void ALossCostsALifeAndKeepsTheBestScore()
	{
		Boot.Level(1, () => LevelsSettings.Instance.SetScore(1, 5000));
		int lives = LivesController.Instance.LivesCount;
		Assert.True(Play.Spawned("SmallBug"));
		System.Threading.Thread.Sleep(600);
		Play.Tap(Play.Bug("SmallBug").gameObject);
		FoodEaten();
		Boot.Do("tap GiveUp");
		Assert.True(Boot.Until(() => Boot.Find("LoseScore") != null, 5), Program.Show());
		Assert.Equal("100", Play.Text("LoseScore"));
		Assert.Equal("LEVEL 1 FAILED", Play.Text("LoseTitle"));
		Assert.Equal(lives - 1, LivesController.Instance.LivesCount);
		Assert.Equal(5000, LevelsSettings.Instance.GetScore(1));

		Boot.Do("tap MenuLevel");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && Boot.Find("Level 1") != null), Program.Show());
		Boot.Do("tap Level 1");
		Boot.Frames(1);
		Assert.Contains("5000", Program.Show());
	}

	[Fact]
	public void SurvivingTheTimeWinsTheLevel()
	{
		// Level 3: survive 30 s. Squash what comes near the food (not Stinky: a tap drags it).
		Boot.Level(3);
		Assert.Equal("0:30", Play.Text("ObjectiveCounter"));
		System.Func<bool> defend = () =>
		{
			Play.Defend(e => e.name.StartsWith("Stinky"));
			return Objective.Completed;
		};
		Boot.Until(() => defend() || LevelController.Instance.levelTimer >= 10.5f, 12);
		Assert.Contains(Play.Text("ObjectiveCounter"), new[] { "0:19", "0:20" });
		Assert.False(Objective.Completed);
		Assert.True(Boot.Until(defend, 25), Program.Show());
		Assert.True(LevelController.Instance.levelTimer < 31, "won at " + LevelController.Instance.levelTimer);
		Assert.True(Boot.Until(() => Boot.Find("WinScore") != null, 10), Program.Show());
		Assert.True(Food.Instance.Health > 0);
	}

	[Fact]
	public void TheBossBarFallsAsTheWormIsHit()
	{
		Boot.Level(5);
		UISprite bar = Boot.Find("BossLifeBar").GetComponent<UISprite>();
		Assert.Equal(1f, bar.fillAmount);
		Assert.True(Play.Spawned("BeachWorm", 6, 10));
		// The worm: a head and 5 body parts in a chain; its bar holds the body's 5 x 100 hp.
		WormPart head = Play.Bugs("BeachWorm").Cast<WormPart>().OrderBy(p => p.Id).First(), tail = head;
		for (int i = 0; i < 5; i++) tail = tail.nextPart;
		// A tail that links back into the worm makes a hit on it loop for ever (so it is checked before the tap).
		Assert.Null(tail.nextPart);
		Assert.True(Boot.Until(() => tail.transform.position.x > -Screen.width / 2 + 50, 15));
		Play.Tap(tail.gameObject);
		Assert.Equal(0.8f, bar.fillAmount, 3);
		Assert.False(Objective.Completed);
	}

	[Fact]
	public void ATipPausesTheLevelUntilClosedThenTheNextEventStarts()
	{
		// Level 9 opens with the friendly-bug tip; the flies come after it.
		Boot.Level(9);
		Assert.True(Boot.Until(() => Boot.Find("HintPopup(Clone)") != null, 2), Program.Show());
		Assert.True(LevelController.Instance.Paused);
		Boot.Frames(3);
		Assert.Empty(Play.Bugs());

		Boot.Do("tap Close");
		Assert.Null(Boot.Find("HintPopup(Clone)"));
		Assert.True(LevelController.Instance.Unpaused);
		Assert.True(Boot.Until(() => Play.Bugs().Count > 0, 3), "the flies event did not start");
	}

	[Fact]
	public void ShowListsTheBugsAndATapAtOneSquashesIt()
	{
		Boot.Level(1);
		Assert.True(Play.Spawned("SmallBug"));
		Enemy bug = Play.Bug("SmallBug");
		string line = Program.Show().Split('\n').First(l => l.StartsWith("  bug " + bug.name + ": "));
		Boot.Do("tap " + line.Substring(line.IndexOf(": ") + 2));
		Assert.True(bug == null || bug.destroyed);
	}

	[Fact]
	public void PointTapsReachTheWaterAndTheFood()
	{
		// Level 3's water area lies at 250 150: a tap in its middle splashes there.
		Boot.Level(3);
		Play.Tap(250, 150);
		Assert.Contains(Object.FindObjectsOfType<Splash>(), s => s.name.StartsWith("WaterSplash") && s.gameObject.activeInHierarchy
			&& Vector2.Distance(s.transform.position, new Vector2(250, 150)) < 1);

		// A tap on the food opens its set-up menu.
		Play.Tap(0, 0);
		Assert.True(PauseButton.Instance.withSetupMenu);
		Assert.NotNull(Boot.Find("SetupTitle"));
	}

	[Fact]
	public void APowerUpsFirstHintPausesTheLevelOnceAndAWinRecordsIt()
	{
		// Level 2 has Freeze's Loot tutorial; this player has not seen that hint.
		Boot.Level(2, () => PlayerPrefs.DeleteKey("FreezeHintUsed"));
		Assert.True(Boot.Until(() => Boot.Find("HintPopup(Clone)") != null, 1), Program.Show());
		Assert.Equal("FREEZE", Play.Text("Title"));
		Assert.True(LevelController.Instance.Paused);
		Boot.Do("tap Close");
		Assert.True(LevelController.Instance.Unpaused);

		Assert.True(Boot.Until(() =>
		{
			Enemy bug = Play.Bugs().FirstOrDefault(e => Helper.OnScreen(e.transform.position));
			if (bug != null) Play.Tap(bug.gameObject);
			return Boot.Find("WinScore") != null;
		}, 60), Program.Show());
		Assert.Equal(1, PlayerPrefs.GetInt("FreezeHintUsed"));

		// Played again, the level shows no hint.
		Boot.Frames(5);
		Boot.Do("tap RestartLevel");
		Boot.Frames(1);
		Assert.Null(Boot.Find("HintPopup(Clone)"));
		Assert.True(LevelController.Instance.Unpaused);
	}

	[Fact]
	public void Level10IsWonWhenItsWormDiesAndTheResultsShowTheSavedBest()
	{
		Boot.Level(10, () => Inventory.Instance.Add(PowerUp.Shield, 9));
		Assert.True(Play.Spawned("MexicanWorm", 6, 10));
		foreach (WormPart part in Play.Body("MexicanWorm"))
		{
			Assert.False(Objective.Completed);
			Play.TapOnScreen(part);
		}
		Assert.True(Objective.Completed);
		Assert.True(Boot.Until(() => Boot.Find("WinScore") != null, 20), Program.Show());
		Boot.Frames(5);
		Assert.Equal(LevelsSettings.Instance.GetScore(10).ToString(), Play.Text("WinScore"));
	}

	[Fact]
	public void Level11sVillageWormLetsOutSmallBugsFromADeadPart_AndTheLevelIsWonWhenItDies()
	{
		Boot.Level(11, () => Inventory.Instance.Add(PowerUp.Shield, 9));
		Assert.True(Play.Spawned("VillageWorm", 6, 10));
		List<WormPart> body = Play.Body("VillageWorm");
		foreach (WormPart part in body)
		{
			Assert.False(Objective.Completed);
			int small = Play.Bugs("SmallBug").Count;
			Play.TapOnScreen(part);
			// A part that dies while more than three are left lets out 6 to 9 small bugs.
			if (ReferenceEquals(part, body[0])) Assert.InRange(Play.Bugs("SmallBug").Count - small, 6, 9);
		}
		Assert.True(Objective.Completed);
		Assert.True(Boot.Until(() => Boot.Find("WinScore") != null, 20), Program.Show());
	}

	[Fact]
	public void AFinishEventThatComesAgainPutsItsLootOnEachWavesBugs()
	{
		// Level 3 (survive) without its own spawners: a finish event of two bugs, both with loot, that comes again when both are dead.
		Boot.Level(3);
		foreach (Spawner spawner in Spawner.spawners.ToList()) Object.Destroy(spawner.gameObject);
		LootGenerator.Instance.Load("{\"amount\":0,\"types\":[{\"type\":\"Freeze\",\"probability\":1}]}".toObject<LootData>());
		LevelEvent finish = new GameObject("finish").AddComponent<LevelEvent>();
		finish.Setup(("{\"name\":\"finish\",\"next_event\":\"finish\",\"when_left\":0,\"loot\":{\"amount\":2},\"actions\":[{\"name\":\"SmallBugSpawner\"," +
			"\"limit\":2,\"start_delay\":0.1,\"spawn_delay\":0.1,\"zones\":[{\"side\":\"top\"}]}]}").toObject<EventData>());
		finish.StartEvent();

		// Four waves: each bug squashed as it comes drops its loot.
		int bugs = 0, loot = 0;
		Boot.Until(() =>
		{
			foreach (Enemy bug in Play.Bugs())
			{
				int before = Loot.lootObjects.Count;
				Play.Tap(bug.gameObject);
				bugs++;
				if (Loot.lootObjects.Count > before) loot++;
			}
			return bugs >= 8;
		}, 10);
		Assert.Equal(8, bugs);
		Assert.Equal(8, loot);
	}

	[Fact]
	public void RestartClearsTheCombosOfTheEarlierRun()
	{
		Boot.Level(1);
		Assert.True(Play.Spawned("SmallBug", 2));
		System.Threading.Thread.Sleep(600);
		Enemy first = Play.Bugs("SmallBug")[0], second = Play.Bugs("SmallBug")[1];
		Play.Tap(first.gameObject);
		Play.Tap(second.gameObject);
		Assert.Equal(30, LevelController.Instance.ComboScoreForLevel);

		Boot.Do("tap Pause");
		Boot.Do("tap Restart");
		Assert.Equal(0, LevelController.Instance.ComboScoreForLevel);
	}

	[Fact]
	public void TheLosePanelsMenuButtonLeavesAtOnce()
	{
		Boot.Level(1);
		FoodEaten();
		Boot.Do("tap GiveUp");
		Assert.True(Boot.Until(() => Boot.Find("MenuLevel") != null, 5), Program.Show());
		Boot.Do("tap MenuLevel");
		// No win animation to finish first: the map is on its way at once.
		Assert.Equal(Scene.MainMenu, SceneLoader.ToLoad);
	}
}
