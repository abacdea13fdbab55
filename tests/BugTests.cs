/*
 * Each test starts a level with Boot.Level (some first stock shields), waits for a bug kind with
 * Play.Spawned or Boot.Until, then taps the bug or a ground point with Play.Tap. Time is moved on
 * with Host.Step or Boot.Frames before the checks on the bug, what it left behind, the food's
 * health or the environment. Gone is the one shared test for a bug having left play. Tests that
 * must wait long call Play.Shield on every poll so that a shield holds the bugs at the food's edge
 * instead of letting them eat.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Bug kinds (job 7): the rules of their own that set them apart from a small bug; and the grounds (job 8).</summary>
public class BugTests
{
	/// <summary>
	/// A bug counts as gone by any of three signs: Unity's overloaded null check after destruction,
	/// the Enemy's own destroyed flag, or its object no longer being active in the hierarchy.
	/// </summary>
	static bool Gone(Enemy e)
	{
		return e == null || e.destroyed || !e.gameObject.activeInHierarchy;
	}

	[Fact]
	public void AStrongBugCracksAndDiesOnTheThirdTap()
	{
		Boot.Level(2);
		Assert.True(Play.Spawned("StrongBug"));
		Enemy bug = Play.Bug("StrongBug");
		Play.Tap(bug.gameObject);
		Play.Tap(bug.gameObject);
		Assert.False(Gone(bug));
		// After two taps the bug is still alive with 100 hp and shows an active sprite whose name
		// starts with "Crack"; only the third tap removes it.
		Assert.Equal(100f, bug.hp);
		Assert.Contains(bug.GetComponentsInChildren<SpriteRenderer>(), r => r.name.StartsWith("Crack") && r.gameObject.activeInHierarchy);
		Boot.Frames(0.3f);
		Play.Tap(bug.gameObject);
		Assert.True(Gone(bug));
	}

	[Fact]
	public void SplitterAndBigMammaSplitIntoSmallerBugsWhenSquashed()
	{
		// Level 4: a Splitter from the bottom, a BigMamma (200 hp) from the right, both at once.
		Boot.Level(4);
		Assert.True(Play.Spawned("Splitter"));
		Enemy splitter = Play.Bug("Splitter");
		Vector3 at = splitter.transform.position;
		Play.Tap(splitter.gameObject);
		Assert.True(Gone(splitter));
		// Only small bugs within 100 units of the splitter's last position are counted, so small
		// bugs walking elsewhere in the level do not change the expected two.
		Assert.Equal(2, Play.Bugs("SmallBug").Count(b => Vector2.Distance(b.transform.position, at) < 100));

		Assert.True(Play.Spawned("BigMamma"));
		Enemy mamma = Play.Bug("BigMamma");
		// Splitters are counted before the tap so the two that BigMamma releases are checked as a
		// difference, whatever splitters are already out.
		int splitters = Play.Bugs("Splitter").Count;
		Play.Tap(mamma.gameObject);
		// One tap is not enough for BigMamma; the 0.2 s wait before the second tap keeps the two
		// taps apart.
		Assert.False(Gone(mamma));
		Boot.Frames(0.2f);
		Play.Tap(mamma.gameObject);
		Assert.True(Gone(mamma));
		Assert.Equal(splitters + 2, Play.Bugs("Splitter").Count);
	}

	[Fact]
	public void TheQueenLaysEggsThatHatchIntoBugs()
	{
		// Level 4: the Queen walks round the edge laying eggs; shields keep the others off the food meanwhile.
		Boot.Level(4, () => Inventory.Instance.Add(PowerUp.Shield, 3));
		// The lambda calls Play.Shield on every poll, so the shield is kept up for the whole wait
		// of up to 15 s for the first egg.
		Assert.True(Boot.Until(() => { Play.Shield(); return Play.Bug("Egg") != null; }, 15), "no egg laid");
		Host.Step();
		Enemy egg = Play.Bug("Egg");
		Vector3 at = egg.transform.position;
		// No small bug may be near the egg yet, so a small bug that later turns up within 60 units
		// can only have hatched from it.
		Assert.DoesNotContain(Play.Bugs("SmallBug"), b => Vector2.Distance(b.transform.position, at) < 100);
		Assert.True(Boot.Until(() => { Play.Shield(); return Play.Bugs("SmallBug").Any(b => Vector2.Distance(b.transform.position, at) < 60); }, 8), "the egg did not hatch");
		Boot.Frames(1);
		Assert.True(Gone(egg));
	}

	[Fact]
	public void ABombBugExplodesAndKillsItsNeighbours()
	{
		// Level 6: bombs from the right; shields hold the bugs at their edge, and a bomb there is squashed next to another.
		Boot.Level(6, () => Inventory.Instance.Add(PowerUp.Shield, 4));
		Enemy bomb = null, neighbour = null;
		// A neighbour is any other non-immune bug within 110 units; immune bugs are left out on
		// both sides of the pair.
		System.Func<Enemy, Enemy> near = b => Play.Bugs().FirstOrDefault(n => n != b && !n.immune && Vector2.Distance(n.transform.position, b.transform.position) < 110);
		Assert.True(Boot.Until(() =>
		{
			Play.Shield();
			bomb = Play.Bugs("BombBug").FirstOrDefault(b => !b.immune && near(b) != null);
			// The assignment inside the condition keeps the neighbour found on the last poll for
			// the checks after the wait.
			return bomb != null && (neighbour = near(bomb)) != null;
		}, 40), "no bomb bug came near another");
		// The food's health is read before the blast, so the last check shows that the explosion
		// costs the food nothing.
		int health = Food.Instance.Health;
		Play.Tap(bomb.gameObject);
		Assert.True(Gone(bomb));
		// If the neighbour survives, the failure message names it and its current state.
		Assert.True(Boot.Until(() => Gone(neighbour), 3), neighbour.name + " survived in " + neighbour.GetCurrentStateName());
		Assert.Equal(health, Food.Instance.Health);
	}

	[Fact]
	public void StinkyIsNotSquashedByATapButDraggedOffTheScreen()
	{
		// Level 3: Stinky comes from the left or the right.
		Boot.Level(3);
		Assert.True(Play.Spawned("Stinky"));
		Enemy stinky = Play.Bug("Stinky");
		// The first tap only happens once Stinky is within 380 units of the centre on x; a tap
		// there must leave it alive.
		Assert.True(Boot.Until(() => Mathf.Abs(stinky.transform.position.x) < 380, 10));
		Play.Tap(stinky.gameObject);
		Boot.Frames(0.5f);
		Assert.False(Gone(stinky));

		// The drag goes outward on Stinky's own side: at x = -200 the sign is -1 and the command
		// reads "drag Stinky(Clone) -700 0".
		float side = Mathf.Sign(stinky.transform.position.x);
		Boot.Do("drag Stinky(Clone) " + (side * 700) + " 0");
		Assert.True(Boot.Until(() => Gone(stinky), 3), "Stinky at " + stinky.transform.position + " in " + stinky.GetCurrentStateName());
	}

	[Fact]
	public void KillingThreeFriendlyBugsLosesTheLevel()
	{
		Boot.Level(1);
		GameObject friendly = GamePrefabs.Bug("FriendlyBug");
		for (int i = 0; i < 3; i++)
		{
			// A friendly bug walks in (as a train brings one) and the player squashes it.
			Enemy bug = Helper.InstantiateBug(friendly, new Vector3(-200 + 200 * i, 250, 0), Quaternion.identity).GetComponent<Enemy>();
			Host.Step();
			Host.Step();
			// Before each tap the level is still running, so only the third kill can end it.
			Assert.False(LevelController.Instance.state == LevelState.Finished);
			Play.Tap(bug.gameObject);
			Assert.True(Gone(bug));
		}
		Assert.True(FriendlyBug.KilledAll);
		Assert.True(Boot.Until(() => Boot.Find("FriendlyDead") != null, 10), Program.Show());
		Assert.False(Objective.Completed);
		Assert.Null(Boot.Find("WinScore"));
	}

	// Ground taps well away from the food (the environments ignore taps within 200-250 of it).
	static readonly Vector2[] ground = { new Vector2(-400, 250), new Vector2(400, 250), new Vector2(-400, -250), new Vector2(400, -250), new Vector2(0, 320) };

	[Fact]
	public void IceCracksWithATutorialAndBreaksOnTheLastTap()
	{
		// Level 6: the ice takes 5 taps on the ground.
		Boot.Level(6);
		// Four taps use the first four ground points: each leaves its own crack and the tutorial
		// appears, but the ice holds and the level is not paused.
		for (int i = 0; i < 4; i++) Play.Tap(ground[i].x, ground[i].y);
		Assert.Equal(4, Object.FindObjectsOfType<IceGroundCrack>().Length);
		Assert.NotNull(Object.FindObjectOfType<IceTutorial>());
		Assert.False(Environment.Destroyed);
		Assert.True(LevelController.Instance.Unpaused);

		// The fifth tap breaks the ice, and the save-me popup and the plate's fall follow.
		Play.Tap(ground[4].x, ground[4].y);
		Assert.True(Environment.Destroyed);
		Assert.True(Boot.Until(() => Object.FindObjectOfType<SaveMePopup>() != null, 3), Program.Show());
		Assert.NotNull(Boot.Find("PlateFallAnimation"));
	}

	[Fact]
	public void WoodKeepsAtMostItsNumberOfTermiteHoles()
	{
		// Level 8: a tap on the wood opens a termite hole; at 3 holes the next tap closes the oldest.
		Boot.Level(8);
		// A hole counts at a point only if an active termite spawner stands within 5 units of it.
		System.Func<Vector2, bool> hole = p => Object.FindObjectsOfType<TermiteSpawner>().Any(t => t.gameObject.activeInHierarchy && Vector2.Distance(t.transform.position, p) < 5);
		for (int i = 0; i < 3; i++) Play.Tap(ground[i].x, ground[i].y);
		Assert.True(hole(ground[0]) && hole(ground[1]) && hole(ground[2]));
		Play.Tap(ground[3].x, ground[3].y);
		Boot.Frames(0.2f);
		Assert.True(hole(ground[3]));
		// After the fourth tap and a 0.2 s wait, the hole at ground[0] (the first one opened) is
		// closed and the two later holes remain.
		Assert.False(hole(ground[0]));
		Assert.True(hole(ground[1]) && hole(ground[2]));
	}

	[Fact]
	public void ATapOnDiggerGroundAwayFromTheFoodDigsOutADigger()
	{
		Boot.Level(7);
		// The point (150, 100) lies about 180 units from the food, inside the ignored zone, so no
		// digger may appear there.
		Play.Tap(150, 100);
		Assert.DoesNotContain(Play.Bugs("Digger"), d => Vector2.Distance(d.transform.position, new Vector2(150, 100)) < 5);
		Play.Tap(ground[0].x, ground[0].y);
		Assert.Contains(Play.Bugs("Digger"), d => Vector2.Distance(d.transform.position, ground[0]) < 5);
	}

	[Fact]
	public void ALoneBombBugExplodesOnce()
	{
		// Level 6: the first bomb comes alone; its blast must not reach it before it is gone.
		Boot.Level(6);
		Assert.True(Play.Spawned("BombBug"));
		Play.Tap(Play.Bug("BombBug").gameObject);
		Boot.Frames(1);
		// Exactly one crater sprite proves that the lone bomb exploded only once.
		Assert.Single(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name.StartsWith("Crater"));
	}

	[Fact]
	public void AWaterBugSwimsAcrossTheWaterAndClimbsOut()
	{
		// Level 3: water at (250, 150), on the way from (500, 300) to the food.
		Boot.Level(3);
		Enemy bug = Helper.InstantiateBug(GamePrefabs.Bug("WaterSmallBug"), new Vector3(500, 300, 0), Quaternion.identity).GetComponent<Enemy>();
		Assert.True(Boot.Until(() => bug.inWater, 8), "the bug did not reach the water");
		Vector3 at = bug.transform.position;
		Assert.True(Boot.Until(() => !bug.inWater, 5), "the bug stayed in the water at " + bug.transform.position);
		// The bug must leave the water more than 80 units from where it entered, so a bug that
		// stalls at the edge fails.
		Assert.True(Vector2.Distance(at, bug.transform.position) > 80);
	}

	[Fact]
	public void ATappedIncognitoLetsOutItsBugAndGoes()
	{
		// Level 6: Incognitos from the left, each hiding a small bug.
		Boot.Level(6);
		Assert.True(Play.Spawned("Incognito"));
		Enemy incognito = Play.Bug("Incognito");
		int small = Play.Bugs("SmallBug").Count;
		Play.Tap(incognito.gameObject);
		// The new small bug must appear within 5 units of the incognito's own position, and the
		// total number of small bugs must rise by one.
		Assert.Contains(Play.Bugs("SmallBug"), b => Vector2.Distance(b.transform.position, incognito.transform.position) < 5);
		Assert.Equal(small + 1, Play.Bugs("SmallBug").Count);
		Assert.False(Gone(incognito));
		// It goes at the end of its "Tapped" animation.
		Assert.True(Boot.Until(() => Gone(incognito), 1));
	}

	[Fact]
	public void Level9BringsThreeFriendlyBugsWhoseKillsLoseItWithOneTapTutorial()
	{
		// Nine shields let Play.Shield keep the food covered through the long wait, and the tap on
		// Close dismisses the opening tip.
		Boot.Level(9, () => Inventory.Instance.Add(PowerUp.Shield, 9));
		Boot.Frames(0.2f);
		Boot.Do("tap Close");
		int tutorials = 0;
		FriendlyBugTapTutorial shown = null;
		Assert.True(Boot.Until(() =>
		{
			Play.Shield();
			Enemy friendly = Play.Bugs("FriendlyBug").FirstOrDefault(b => Helper.OnScreen(b.transform.position));
			if (friendly != null)
			{
				Play.Tap(friendly.gameObject);
				FriendlyBugTapTutorial tutorial = Object.FindObjectOfType<FriendlyBugTapTutorial>();
				// The count only rises when the tutorial found differs from the last one seen, so
				// one popup seen over several polls counts once.
				if (tutorial != null && tutorial != shown) tutorials++;
				shown = tutorial;
			}
			return FriendlyBug.KilledAll;
		}, 40), FriendlyBug.killed + " killed");
		Assert.Equal(1, tutorials);
		// The stored preference value of 1 records that the tap tutorial was shown.
		Assert.Equal(1, PlayerPrefs.GetInt("friendly_bug_tap_tutorial"));
		Assert.True(Boot.Until(() => Boot.Find("FriendlyDead") != null, 10), Program.Show());
	}

	[Fact]
	public void ABugsDataGivesItsTurnSpeed()
	{
		Boot.Level(1);
		BugData data = new BugData();
		data.FromJson("{\"bug_name\":\"SmallBug\",\"speed\":80,\"rotation_speed\":120}".hashtableFromJson());
		// The old SmallBug entry is removed first, so the new entry with speed 80 and rotation
		// speed 120 is the only match when the bug is built.
		DataLoader.Instance.bugs.RemoveAll(b => b.bugName == "SmallBug");
		DataLoader.Instance.bugs.Add(data);
		Enemy bug = Helper.InstantiateBug(GamePrefabs.Bug("SmallBug"), new Vector3(0, 500, 0), Quaternion.identity).GetComponent<Enemy>();
		Assert.Equal(80f, bug._speed);
		Assert.Equal(120f, bug._rotationSpeed);
	}

	[Fact]
	public void APooledBugOutAgainWithANewPathWalksItFromItsFirstPoint()
	{
		Boot.Level(1);
		Enemy bug = Helper.InstantiateBug(GamePrefabs.Bug("SmallBug"), new Vector3(-300, 300, 0), Quaternion.identity).GetComponent<Enemy>();
		bug.poollable = true;
		bug.SetupPath(new List<Vector2> { new Vector2(-300, 150), new Vector2(-150, 150) });
		Host.Step();
		// After one step, the first target is the first point of the path; a Target of zero marks
		// the end of the path.
		Assert.Equal(new Vector2(-300, 150), bug.Target);
		Assert.True(Boot.Until(() => bug.Target == Vector2.zero, 10), "the first path was not walked: at " + bug.transform.position);

		// Back in its pool, then out again at the right with a path of three points.
		bug.gameObject.SetActive(false);
		bug.transform.localPosition = new Vector3(300, 300, 0);
		List<Vector2> path = new List<Vector2> { new Vector2(300, 150), new Vector2(150, 150), new Vector2(150, 0) };
		bug.SetupPath(path);
		bug.gameObject.SetActive(true);
		// On reactivation the target must already be the new path's first point and must then move
		// on to the second point, not skip it.
		Assert.Equal(path[0], bug.Target);
		Assert.True(Boot.Until(() => bug.Target != path[0], 10), "stuck at " + bug.transform.position);
		Assert.Equal(path[1], bug.Target);
	}

	[Fact]
	public void ATrainWithNoBugsListedSpawnsNothing()
	{
		Boot.Level(1);
		TrainSpawner train = Object.Instantiate(Resources.Load<GameObject>("Game/Actions/TrainSpawner")).GetComponent<TrainSpawner>();
		// The train is given a limit and a zone but no bug list, so two spawn calls must leave the
		// number of bugs unchanged.
		train.Init("{\"name\":\"TrainSpawner\",\"limit\":2,\"zones\":[{\"side\":\"top\"}]}".hashtableFromJson().toObject<ActionData>());
		int bugs = Play.Bugs().Count;
		train.OnSpawnTime();
		train.OnSpawnTime();
		Assert.Equal(bugs, Play.Bugs().Count);
	}
}
