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
		Assert.True(Boot.Until(() =>
		{
			if (Object.FindObjectOfType<BotLoot>() != null) return true;
			Enemy next = Play.Bugs().FirstOrDefault(e => e.transform.position.magnitude < 400);
			if (next != null) Play.Tap(next.gameObject);
			return false;
		}, 30), "no loot dropped");
		BotLoot loot = Object.FindObjectOfType<BotLoot>();
		PowerUp kind = loot.powerUpName;
		int had = Inventory.Instance.GetAmount(kind);
		Boot.Frames(0.5f);
		Play.Tap(loot.gameObject);
		Assert.True(loot == null || !loot.gameObject.activeInHierarchy);
		Assert.NotNull(Object.FindObjectOfType<TopLoot>());
		Assert.True(Boot.Until(() => stock() == before + 1, 2));
		Assert.Equal(had + 1, Inventory.Instance.GetAmount(kind));
		Assert.NotNull(Boot.Find(kind + "Button"));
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
}
