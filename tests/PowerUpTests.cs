using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Power-ups used from their buttons (job 9) and loot picked up into the inventory (job 10).</summary>
public class PowerUpTests
{
	[Fact]
	public void OneFingerEffectAndOneShieldAtATime()
	{
		Boot.Level(1, () =>
		{
			foreach (PowerUp p in new[] { PowerUp.GodFinger, PowerUp.ThunderFinger, PowerUp.Shield, PowerUp.ElectricShield }) Inventory.Instance.Add(p, 1);
		});
		AvailabilityController on = AvailabilityController.Instance;
		int fingers = Inventory.Instance.GetAmount(PowerUp.GodFinger), shields = Inventory.Instance.GetAmount(PowerUp.ElectricShield);
		Boot.Do("tap GodFingerButton");
		Assert.True(on.CurrentlyOn(PowerUp.GodFinger));
		Assert.Equal(fingers - 1, Inventory.Instance.GetAmount(PowerUp.GodFinger));
		GodFinger god = Object.FindObjectOfType<GodFinger>();
		Assert.NotNull(god);

		// A second finger replaces the first.
		Boot.Do("tap ThunderFingerButton");
		Assert.True(on.CurrentlyOn(PowerUp.ThunderFinger));
		Assert.False(on.CurrentlyOn(PowerUp.GodFinger));
		Assert.True(god == null || god.destroyed);

		// A second shield waits for the first to end, and is not spent.
		Boot.Do("tap ShieldButton");
		Assert.True(on.CurrentlyOn(PowerUp.Shield));
		Boot.Do("tap ElectricShieldButton");
		Assert.True(on.CurrentlyOn(PowerUp.Shield));
		Assert.False(on.CurrentlyOn(PowerUp.ElectricShield));
		Assert.Equal(shields, Inventory.Instance.GetAmount(PowerUp.ElectricShield));
	}

	[Fact]
	public void FreezeHoldsTheBugsStillUntilItEnds()
	{
		Boot.Level(1, () => Inventory.Instance.Add(PowerUp.Freeze, 1));
		// Bugs off the screen when it freezes die at once; wait for two in sight.
		System.Func<Enemy, bool> inSight = b => Mathf.Abs(b.transform.position.x) < 460 && Mathf.Abs(b.transform.position.y) < 330;
		Assert.True(Boot.Until(() => Play.Bugs().Count(inSight) >= 2, 10));
		int stock = Inventory.Instance.GetAmount(PowerUp.Freeze);
		Boot.Do("tap FreezeButton");
		Assert.Equal(stock - 1, Inventory.Instance.GetAmount(PowerUp.Freeze));
		Assert.True(Boot.Until(() => Play.Bugs().Count > 0 && Play.Bugs().All(b => b.GetCurrentStateName() == "FrozenState"), 2));
		var bugs = Play.Bugs();
		Assert.True(bugs.Count >= 2);
		var at = bugs.Select(b => b.transform.position).ToList();
		Boot.Frames(5);
		Assert.Equal(at, bugs.Select(b => b.transform.position).ToList());
		Assert.Equal(bugs.Count, Play.Bugs().Count);

		// The freeze ends after 8 s: they walk again.
		Assert.True(Boot.Until(() => bugs.All(b => b.GetCurrentStateName() == "MoveState"), 5));
		Boot.Frames(0.5f);
		Assert.All(bugs.Select((b, i) => Vector3.Distance(b.transform.position, at[i])), d => Assert.True(d > 5));
	}

	[Fact]
	public void TappedLootFliesToItsButtonAndIntoTheInventory()
	{
		// Level 2: 3 of its bugs carry a Freeze or Napalm loot.
		Boot.Level(2);
		System.Func<int> stock = () => Inventory.Instance.GetAmount(PowerUp.Freeze) + Inventory.Instance.GetAmount(PowerUp.Napalm);
		int before = stock();
		Vector3 died = Vector3.zero;
		Assert.True(Boot.Until(() =>
		{
			if (Object.FindObjectOfType<BotLoot>() != null) return true;
			Enemy next = Play.Bugs().FirstOrDefault(e => e.transform.position.magnitude < 400);
			if (next != null)
			{
				died = next.transform.position;
				Play.Tap(next.gameObject);
			}
			return false;
		}, 30), "no loot dropped");
		BotLoot loot = Object.FindObjectOfType<BotLoot>();
		PowerUp kind = loot.powerUpName;
		int had = Inventory.Instance.GetAmount(kind);
		Boot.Frames(0.5f);
		// The bubble lands near its bug, and a tap on its point picks it up.
		Vector3 at = loot.transform.position;
		Assert.True(Vector2.Distance(at, died) < 150, "dropped at " + at + " by a bug at " + died);
		Play.Tap(at.x, at.y);
		Assert.True(loot == null || !loot.gameObject.activeInHierarchy);
		Assert.NotNull(Object.FindObjectOfType<TopLoot>());
		Assert.True(Boot.Until(() => stock() == before + 1, 2));
		Assert.Equal(had + 1, Inventory.Instance.GetAmount(kind));
		Assert.NotNull(Boot.Find(kind + "Button"));
	}

	// A touch on the point where the object is, through the hit test.
	static void TapOn(string name)
	{
		Vector3 at = Boot.Find(name).transform.position;
		Play.Tap(at.x, at.y);
	}

	[Fact]
	public void AThunderFingerTapOnABugKillsIt()
	{
		Boot.Level(1, () => Inventory.Instance.Add(PowerUp.ThunderFinger, 1));
		TapOn("ThunderFingerButton");
		Assert.True(AvailabilityController.Instance.CurrentlyOn(PowerUp.ThunderFinger));
		System.Func<Enemy, bool> inSight = b => Mathf.Abs(b.transform.position.x) < 460 && Mathf.Abs(b.transform.position.y) < 330;
		Assert.True(Boot.Until(() => Play.Bugs().Any(inSight), 10));
		Enemy bug = Play.Bugs().First(inSight);
		Play.Tap(bug.transform.position.x, bug.transform.position.y);
		Boot.Frames(0.5f);
		Assert.True(bug == null || bug.destroyed);
	}

	[Fact]
	public void TheFrogEatsABugAndJumpsAwayWhenTheDevPopupFinishesTheLevel()
	{
		Boot.Level(1, () => Inventory.Instance.Add(PowerUp.Frog2, 1));
		TapOn("Frog2Button");
		Frog frog = Object.FindObjectOfType<Frog>();
		Assert.NotNull(frog);
		// Once it is ready, a bug in front of it (it faces away from the food).
		Assert.True(Play.Spawned("SmallBug"));
		Boot.Frames(1);
		Play.Bug("SmallBug").transform.position = frog.transform.position + frog.transform.right * 120;
		Assert.True(Boot.Until(() => frog.killedEnemies == 1, 5));

		TapOn("Dev");
		TapOn("FinishLevel");
		Assert.True(Boot.Until(() => Boot.Find("WinScore") != null, 10), Program.Show());
		Assert.Equal(1000f, frog.rigidbody2D.velocity.magnitude, 0);
	}

	[Fact]
	public void AFullFrogJumpsAwayAndIsGoneOnceOffTheScreen()
	{
		Boot.Level(1, () => Inventory.Instance.Add(PowerUp.Frog2, 1));
		TapOn("Frog2Button");
		Frog frog = Object.FindObjectOfType<Frog>();
		// The bugs are kept in front of it (it sits below the food facing down) until it has eaten its fill.
		Assert.True(Boot.Until(() =>
		{
			foreach (Enemy bug in Play.Bugs())
				if (bug.gameObject != frog.target) bug.transform.position = frog.transform.position + frog.transform.right * 120;
			return frog.killedEnemies == frog.maxEnemies;
		}, 30), frog.killedEnemies + " eaten");
		// It jumps away downward, off the bottom edge only.
		Assert.True(Boot.Until(() => frog == null, 2), "the frog is still at " + frog.transform.position);
	}

	[Fact]
	public void AMineLiesWhereItIsDropped()
	{
		Boot.Level(1, () => Inventory.Instance.Add(PowerUp.Mine, 1));
		Boot.Do("drag MineButton 300 250");
		Mine mine = Object.FindObjectOfType<Mine>();
		Assert.NotNull(mine);
		Assert.True(Vector2.Distance(mine.transform.position, new Vector2(300, 250)) < 1, "at " + mine.transform.position);
	}

	[Fact]
	public void TheMiniStoreListsTheJuicePacksAndAPurchaseFailsCleanly()
	{
		Boot.Level(1, () =>
		{
			// The store asks the server for the catalogue when it opens, and billing for the prices.
			Boot.Server();
			Inventory.Instance.UnlockAndAdd(PowerUp.Freeze);
			Inventory.Instance.Add(PowerUp.Freeze, -5);
			Inventory.Instance.SetJuice(0);
		});
		TapOn("FreezeButton");
		Assert.NotNull(Boot.Find("NewMiniStore(Clone)"));
		Assert.True(LevelController.Instance.Paused);
		StoreItem[] rows = Boot.Find("StoreGrid").GetComponentsInChildren<StoreItem>();
		Assert.Equal(new[] { "+100", "+550", "+1200", "No ads" }, rows.Select(r => r.title.text));
		Assert.Equal("0", Play.Text("StoreJuice"));
		// Buy once the catalogue is fetched again and billing has priced it.
		Assert.True(Boot.Answered(() => NetworkController.Instance.GetComponent<Request>() == null));
		Boot.Frames(0.1f);
		Assert.NotEqual("", rows[0].currency.text);

		// Billing answers unpaid: the overlay goes and nothing is bought.
		Boot.Do("tap Buy");
		Assert.True(Boot.Answered(() => !ShopManager.Instance.isWaitingResponse && Boot.Find("StoreOverlay") == null));
		Assert.Equal(0, Inventory.Instance.Juice);
		Assert.NotNull(Boot.Find("NewMiniStore(Clone)"));

		TapOn("Back");
		Assert.Null(Boot.Find("NewMiniStore(Clone)"));
		Assert.True(LevelController.Instance.Unpaused);
	}

	[Fact]
	public void TheKatanaCutsTheBugsItIsDraggedAcrossAndEndsOnItsTimer()
	{
		Boot.Level(1, () => Inventory.Instance.Add(PowerUp.Katana, 1));
		System.Func<Enemy, bool> inSight = b => Mathf.Abs(b.transform.position.x) < 460 && Mathf.Abs(b.transform.position.y) < 330;
		Assert.True(Boot.Until(() => Play.Bugs().Count(inSight) >= 2, 10));
		Boot.Do("tap KatanaButton");
		Katana katana = Object.FindObjectOfType<Katana>();
		Assert.True(AvailabilityController.Instance.CurrentlyOn(PowerUp.Katana));

		// The finger goes down on one bug and slides to another: the blade follows it and cuts both, and goes on release.
		Enemy[] bugs = Play.Bugs().Where(inSight).Take(2).ToArray();
		Vector3 from = bugs[0].transform.position, to = bugs[1].transform.position;
		UICamera.TouchDown(from);
		Host.Step();
		for (int i = 1; i <= 6; i++)
		{
			UICamera.TouchMove(Vector3.Lerp(from, to, i / 6f));
			Host.Step();
		}
		Assert.True(Vector2.Distance(katana.trail.transform.position, to) < 1);
		Assert.All(katana.trail.trails, t => Assert.True(t.Emit));
		UICamera.TouchUp();
		Host.Step();
		Assert.All(bugs, b => Assert.True(b == null || b.destroyed || !b.gameObject.activeInHierarchy));
		Assert.All(katana.trail.trails, t => Assert.False(t.Emit));

		// Its timer runs 8 s.
		Assert.True(Boot.Until(() => katana == null, 9));
		Assert.False(AvailabilityController.Instance.CurrentlyOn(PowerUp.Katana));
	}

	[Fact]
	public void TheGodFingerBlastsOnEachTapUpToItsMaximum()
	{
		Boot.Level(1, () => Inventory.Instance.Add(PowerUp.GodFinger, 1));
		Boot.Do("tap GodFingerButton");
		int taps = Object.FindObjectOfType<GodFinger>().maxTaps;
		for (int i = 0; i < taps; i++)
		{
			Assert.True(AvailabilityController.Instance.CurrentlyOn(PowerUp.GodFinger), "over after " + i + " taps");
			Vector2 at = new Vector2(-300, -200 + 30 * i);
			Play.Tap(at.x, at.y);
			Assert.Contains(Object.FindObjectsOfType<GodFingerExplosion>(), e => Vector2.Distance(e.transform.position, at) < 1);
		}
		Assert.False(AvailabilityController.Instance.CurrentlyOn(PowerUp.GodFinger));
	}

	[Fact]
	public void ParticlesKeptAtFullSpeedUnderASlowShieldPlayOnWhenItEnds()
	{
		Boot.Level(1, () => Inventory.Instance.Add(PowerUp.SlowShield, 1));
		ParticleSystem particles = new GameObject("Sparks").AddComponent<ParticleSystem>();
		particles.gameObject.AddComponent<ParticleTimeScaler>();
		Boot.Do("tap SlowShieldButton");
		Assert.Equal(0.5f, Time.timeScale);
		Assert.True(Boot.Until(() => Time.timeScale == 1f, 15));
		Boot.Frames(0.1f);
		Assert.True(particles.isPlaying);
	}
}
