// The start: the prefab assets a level loads — the food, a prefab for every bug class, the level actions (Game/Actions/<name>),
// objectives, tutorials, water, covers, environments, power-ups, loot and effects — with the fields their code reads.
// Built once, on first use; the art is blank. Animation events that only a clip would send are registered on the Animator.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds and caches every level prefab through Build.Once, so one name gives one shared asset; the
/// builders call each other, and a builder only reaches the cache after its whole build returns,
/// because Build.Once stores the key once Host.Prefab is done.
/// </summary>
public static class GamePrefabs
{

	// The food a level names, and the bug spawners (one a bug class, "<Bug>Spawner"), with the other actions.
	static readonly string[] foods = { "Burger", "Pizza" };
	static readonly string[] bugs = { "SmallBug", "StrongBug", "HopperBug", "NinjaBug", "Queen", "Egg", "Splitter", "BigMamma", "Incognito",
		"SlugBug", "Stinky", "WaterSmallBug", "BombBug", "BigFly", "FearlessFlier", "FuriousFly", "FriendlyBug", "Termite", "Digger" };

	/// <summary>
	/// Maps each Resources-style path a level asks for to a builder; the lambdas capture the loop
	/// variable, so each path builds its own food or bug.
	/// </summary>
	public static void Register()
	{
		// Gives "Game/Food/Burger" and "Game/Food/Pizza".
		foreach (string food in foods) Host.RegisterPrefab("Game/Food/" + food, () => Food(food));
		// Each bug name becomes "Game/Actions/<bug>Spawner" with a plain Spawner whose enemy is
		// that bug's prefab, for example "Game/Actions/QueenSpawner".
		foreach (string bug in bugs) Host.RegisterPrefab("Game/Actions/" + bug + "Spawner", () => Spawner<Spawner>(bug + "Spawner", Bug(bug)));
		// The loop has already given this path a plain Spawner; it is registered again here with
		// the SmallBugSpawner type, and both use the Build.Once key "Actions/SmallBugSpawner".
		Host.RegisterPrefab("Game/Actions/SmallBugSpawner", () => Spawner<SmallBugSpawner>("SmallBugSpawner", Bug("SmallBug")));
		// Same path as the loop's Incognito entry, registered again with the IncognitoSpawner type
		// under the same cache key.
		Host.RegisterPrefab("Game/Actions/IncognitoSpawner", () => Spawner<IncognitoSpawner>("IncognitoSpawner", Bug("Incognito")));
		// The train spawner is built by hand rather than through Spawner<T>, because it also needs
		// a pool of bugs.
		Host.RegisterPrefab("Game/Actions/TrainSpawner", () => Build.Once("Actions/TrainSpawner", () =>
		{
			TrainSpawner train = new GameObject("TrainSpawner").AddComponent<TrainSpawner>();
			train.enemyToSpawn = Bug("SmallBug");
			// ConvertAll calls Bug for every name in the bugs array, in order, so all nineteen bug
			// prefabs are built or fetched from the cache here.
			train.bugsPool = Array.ConvertAll(bugs, Bug);
			return train.gameObject;
		}));
		// The spawned object is the termite hole, not a bug, so this spawner spawns TermiteSpawner
		// objects.
		Host.RegisterPrefab("Game/Actions/TermiteHoleSpawner", () => Spawner<TermiteHoleSpawner>("TermiteHoleSpawner", TermiteSpawner()));
		// The three worms keep their own names as paths, with no "Spawner" suffix, for example
		// "Game/Actions/BeachWorm".
		foreach (string worm in new[] { "BeachWorm", "MexicanWorm", "VillageWorm" })
			Host.RegisterPrefab("Game/Actions/" + worm, () => Spawner<WormSpawner>(worm, Bug(worm)));
		// Its cache key has no "Actions/" prefix, unlike the spawners.
		Host.RegisterPrefab("Game/Actions/TipGenerator", () => Build.Once("TipGenerator", () => new GameObject("TipGenerator").AddComponent<TipGenerator>().gameObject));
	}

	/// <summary>
	/// Loads "Game/&lt;name&gt;" from Resources; Unity returns null when no such sprite exists, so
	/// a missing asset leaves the renderer blank instead of failing.
	/// </summary>
	public static Sprite Blank(string name)
	{
		return Resources.Load<Sprite>("Game/" + name);
	}

	/// <summary>
	/// Adds a named child with a SpriteRenderer whose sprite is loaded by that same name; calls on
	/// one parent add children in call order, which fixes the child indices the comments below rely
	/// on.
	/// </summary>
	static SpriteRenderer Renderer(GameObject parent, string name)
	{
		SpriteRenderer r = Build.Child(parent, name).AddComponent<SpriteRenderer>();
		r.sprite = Blank(name);
		return r;
	}

	/// <summary>
	/// The enemy argument is built by the caller before the cache is checked; that is cheap because
	/// Bug is cached itself.
	/// </summary>
	static GameObject Spawner<T>(string name, GameObject enemy) where T : Spawner
	{
		return Build.Once("Actions/" + name, () =>
		{
			T spawner = new GameObject(name).AddComponent<T>();
			spawner.enemyToSpawn = enemy;
			// Flyers spawn on the top layer: BigFly, FearlessFlier and FuriousFly match "Fly" or
			// "Flier", and every other bug gets false.
			spawner.top = enemy.name.Contains("Fly") || enemy.name.Contains("Flier");
			return spawner.gameObject;
		});
	}

	// The plate: child 0 the food sprite, child 1 the sprite behind it (fades on a bite), child 2 one collider for each
	// bite stage, named "<food>Collider" (the name the bugs check). The root's own collider, the size of the last stage, takes
	// a tap on the food (its set-up menu).
	static GameObject Food(string name)
	{
		// Keyed "Food<name>", for example "FoodBurger", so a food never collides with a bug key of
		// the same name.
		return Build.Once("Food" + name, () =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<UIWidget>();
			CircleCollider2D tap = go.AddComponent<CircleCollider2D>();
			// A radius of 50 equals the half-width of the smallest bite collider (110 − 12·5 =
			// 50).
			tap.radius = 50;
			tap.isTrigger = true;
			Food food = go.AddComponent<Food>();
			food.maxHp = 500;
			food.sprites = new Sprite[6];
			// Six stage sprites, "<food>0" to "<food>5", such as "Pizza0"…"Pizza5"; stage 0 is the
			// whole food.
			for (int i = 0; i < 6; i++) food.sprites[i] = Blank(name + i);
			food.clickSound = Resources.Load<AudioClip>("Sounds/Click");
			go.AddComponent<CameraShake>();
			// The front sprite, child 0, starts on stage 0.
			Renderer(go, name + "Sprite").sprite = food.sprites[0];
			Renderer(go, name + "Back");
			GameObject colliders = Build.Child(go, "Colliders");
			// One square trigger per stage, all inactive at first, so the code that picks the
			// stage must switch one of them on.
			for (int i = 0; i < 6; i++)
			{
				GameObject c = Build.Child(colliders, name + "Collider");
				PolygonCollider2D polygon = c.AddComponent<PolygonCollider2D>();
				// The half-size shrinks 12 units per stage: i = 0 gives a 220×220 square and i = 5
				// gives 100×100.
				float r = 110 - 12 * i;
				polygon.points = new[] { new Vector2(-r, -r), new Vector2(r, -r), new Vector2(r, r), new Vector2(-r, r) };
				polygon.isTrigger = true;
				c.SetActive(false);
			}
			return go;
		});
	}

	// A bug: a widget root (its depth is the bug's id) with a collider, a rigidbody, the animator and the sprite child
	// (the visual object); the per-class fields come from `fill`.
	static GameObject Bug<T>(string name, Action<GameObject, T> fill = null, float radius = 30f, bool box = false) where T : Enemy
	{
		// The cache key is the bare bug name, so Bug("SmallBug") and a nested Bug("SmallBug")
		// share one prefab.
		return Build.Once(name, () =>
		{
			GameObject go = new GameObject(name);
			// The widget width is the collider diameter, 60 for the default radius of 30.
			go.AddComponent<UIWidget>().width = (int)(radius * 2);
			// A box of the same diameter replaces the circle for the bugs that pass box = true:
			// Egg and FriendlyBug.
			if (box) go.AddComponent<BoxCollider2D>().size = new Vector2(radius * 2, radius * 2);
			else go.AddComponent<CircleCollider2D>().radius = radius;
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<Animator>();
			GameObject body = Renderer(go, name + "Body").gameObject;
			T bug = go.AddComponent<T>();
			bug.visualObject = body;
			// Loads "<name>_frozen" and "<name>_burned", for example "Queen_frozen".
			bug.frozenSprite = Blank(name + "_frozen");
			bug.burnedSprite = Blank(name + "_burned");
			// Defaults shared by every bug; they are set before fill runs, so a per-class value
			// such as StrongBug's hp = 300 or Egg's _speed = 0 overrides them.
			bug.hp = 100;
			bug.damage = 100;
			bug.juice = 1;
			bug._speed = 70;
			bug._rotationSpeed = 200;
			if (fill != null) fill(go, bug);
			return go;
		});
	}

	// Every bug class in src, by prefab name (the BugData bug_name).
	public static GameObject Bug(string name)
	{
		// Nested calls such as Queen→Egg→SmallBug or BigMamma→Splitter→SmallBug resolve through
		// the cache; a chain that led back to a bug still being built would recurse without end,
		// because its key is stored only after its build returns.
		switch (name)
		{
			// SmallBug keeps every default from Bug<T>.
			case "SmallBug": return Bug<SmallBug>(name);
			case "StrongBug": return Bug<StrongBug>(name, (go, b) =>
			{
				b.hp = 300;
				b.cracks = Build.Child(go, "Cracks").AddComponent<Cracks>();
				b.cracks.sprites = new SpriteRenderer[3];
				// Three crack renderers, "Crack0" to "Crack2", all hidden at first.
				for (int i = 0; i < 3; i++)
				{
					b.cracks.sprites[i] = Renderer(b.cracks.gameObject, "Crack" + i);
					b.cracks.sprites[i].gameObject.SetActive(false);
				}
			}, 40);
			case "HopperBug": return Bug<HopperBug>(name, (go, b) =>
			{
				b.minTurns = 1; b.maxTurns = 3; b.minAngle = 30; b.maxAngle = 90; b.rotationDuration = 0.3f; b.jumpDuration = 0.5f;
			});
			case "NinjaBug": return Bug<NinjaBug>(name, (go, b) =>
			{
				// The feet are separate cached prefabs, not children of the ninja.
				b.leftFoot = Foot("NinjaFootLeft");
				b.rightFoot = Foot("NinjaFootRight");
				b.footDist = 10; b.footPositionAngle = 30; b.stepTime = 0.3f; b.visibilityRadius = 150;
			});
			// Radius 45 (90 wide) and 300 hp; each queen's egg is the shared Egg prefab.
			case "Queen": return Bug<Queen>(name, (go, b) => { b.egg = Bug("Egg"); b.maxEggs = 3; b.turns = 2; b.hp = 300; }, 45);
			case "Egg": return Bug<Egg>(name, (go, b) =>
			{
				b.larva = Bug("SmallBug");
				b.transitionDistance = 30; b.timeToOpenMin = 2; b.timeToOpenMax = 3; b._speed = 0;
				// Registers the Spawn event 4 seconds in, as the animation clip would.
				go.GetComponent<Animator>().AddEvent(4f, "Spawn");
			}, 25, true);
			case "Splitter": return Bug<Splitter>(name, (go, b) => { b.toSpawn = Bug("SmallBug"); b.spawnCount = 2; b.distanceCoef = 1; });
			case "BigMamma": return Bug<BigMamma>(name, (go, b) => { b.toSpawn = Bug("Splitter"); b.spawnCount = 2; b.distanceCoef = 1; b.hp = 200; }, 45);
			case "Incognito": return Bug<Incognito>(name, (go, b) =>
			{
				b.bugs = new[] { Bug("SmallBug"), Bug("StrongBug") };
				// This form also takes "Tapped" before the time, unlike the two-argument calls
				// elsewhere.
				go.GetComponent<Animator>().AddEvent("Tapped", 0.5f, "Spawn");
			});
			case "SlugBug": return Bug<SlugBug>(name, (go, b) =>
			{
				b.slideDuration = 0.5f; b.waitDuration = 1f; b.minSlide = 100; b.maxSlide = 200; b.crackSound = Resources.Load<AudioClip>("Sounds/Crack");
			});
			// Stinky only gains a SpringJoint2D and a radius of 35; the joint's other settings
			// stay at Unity's defaults.
			case "Stinky": return Bug<Stinky>(name, (go, b) => go.AddComponent<SpringJoint2D>(), 35);
			case "WaterSmallBug": return Bug<WaterSmallBug>(name);
			case "BombBug": return Bug<BombBug>(name, (go, b) => { b.radius = 150; b.damageRadius = 100; b.power = 300; b.deathDamage = 100; });
			// Shares its flight settings with FearlessFlier through Fly.
			case "BigFly": return Bug<BigFly>(name, (go, b) => Fly(b), 35);
			case "FearlessFlier": return Bug<FearlessFlier>(name, (go, b) =>
			{
				Fly(b);
				b.walkSpeed = 60; b.walkRotationSpeed = 180; b.crashDuration = 0.5f; b.crashRotationSpeed = 360; b.crashDistance = 100;
				// Both states reuse the generic frozen and burned sprites, which Bug<T> set before
				// this fill runs.
				b.groundFrozenSprite = b.flyFrozenSprite = b.frozenSprite;
				b.groundBurnedSprite = b.flyBurnedSprite = b.burnedSprite;
			}, 35);
			case "FuriousFly": return Bug<FuriousFly>(name, (go, b) =>
			{
				// The trail is a self-removing sprite that lasts half a second.
				b.trail = SpriteObject("FuriousTrail", 0.5f);
				b.minJumps = 2; b.maxJumps = 4; b.waitTime = 1f; b.minAngle = 20; b.maxAngle = 60;
				b.flySound = Resources.Load<AudioClip>("Sounds/FuriousFly");
			});
			case "FriendlyBug": return Bug<FriendlyBug>(name, (go, b) =>
			{
				// The tap hint removes itself after 3 seconds.
				b.tapTutorial = SpriteObject("FriendlyBugTapTutorial", 3f);
				b.tapTutorial.AddComponent<FriendlyBugTapTutorial>();
				b.turns = 2;
				// A straight line from (0,0) to (1,1), so the output equals the input across that
				// range.
				b.animCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
				b.flyAwaySound = Resources.Load<AudioClip>("Sounds/FlyAway");
			}, 30, true);
			case "Termite": return Bug<Termite>(name, (go, b) =>
			{
				// Two extra body renderers come after the default body child, so the default body
				// is child 0, walking child 1 and dig-out child 2.
				b.walkingBody = Renderer(go, "TermiteWalking").gameObject;
				b.digOutBody = Renderer(go, "TermiteDigOut").gameObject;
				b.spawnOffset = 20;
				// Registers MoveOut 1 second in.
				go.GetComponent<Animator>().AddEvent(1f, "MoveOut");
			}, 25);
			case "Digger": return Bug<Digger>(name);
			// BeachWorm passes a null fill, which Worm skips.
			case "BeachWorm": return Worm<BeachWorm>(name, null);
			case "MexicanWorm": return Worm<MexicanWorm>(name, b => { b.egg = Bug("Egg"); b.spawnMinDelay = 3; b.spawnMaxDelay = 6; });
			case "VillageWorm": return Worm<VillageWorm>(name, b => b.enemyToSpawn = Bug("SmallBug"));
		}
		// Any name not listed gives null; every name in the bugs array and the three worms has a
		// case.
		return null;
	}

	/// <summary>
	/// Every worm has radius 40 and shares one splash prefab cached as "BossSplash".
	/// </summary>
	static GameObject Worm<T>(string name, Action<T> fill) where T : WormPart
	{
		return Bug<T>(name, (go, b) =>
		{
			b.splash = Build.Once("BossSplash", () =>
			{
				// A life of 0 makes the splash sprite stay rather than remove itself.
				GameObject s = SpriteObject("BossSplashSprite", 0f);
				// The object is renamed after SpriteObject has built it under "BossSplashSprite".
				s.name = "BossSplash";
				s.AddComponent<BossSplash>().sprites = new[] { Blank("BossSplash0"), Blank("BossSplash1") };
				return s;
			});
			if (fill != null) fill(b);
		}, 40);
	}

	/// <summary>
	/// Takes a BigFly, so FearlessFlier, which is passed here, must derive from BigFly.
	/// </summary>
	static void Fly(BigFly b)
	{
		// The flight values 620×470, 1.5 and 30 are the same for both flyers.
		b.elipseWidth = 620; b.elipseHeight = 470; b.circularSpeed = 1.5f; b.approximationSpeed = 30;
		b.minFlightTime = 3; b.maxFlightTime = 5;
		b.flyingSound = Resources.Load<AudioClip>("Sounds/Fly");
	}

	static GameObject Foot(string name)
	{
		// Each foot is cached under its own name, NinjaFootLeft or NinjaFootRight.
		return Build.Once(name, () =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Blank(name);
			NinjaFoot foot = go.AddComponent<NinjaFoot>();
			foot.duration = 1f;
			foot.durationWhenDead = 0.5f;
			return go;
		});
	}

	// The termite hole: child 0 its cracks (shown on a tap), child 1 the hole sprite; it spawns termites.
	static GameObject TermiteSpawner()
	{
		// Shared between the "TermiteHoleSpawner" action and the wood environment.
		return Build.Once("TermiteSpawner", () =>
		{
			GameObject go = new GameObject("TermiteSpawner");
			// The cracks are made first, so they are child 0, and they start hidden; the hole
			// renderer becomes child 1.
			Renderer(go, "TermiteCracks").gameObject.SetActive(false);
			TermiteSpawner spawner = go.AddComponent<TermiteSpawner>();
			spawner.holeSprite = Renderer(go, "TermiteHole");
			spawner.enemyToSpawn = Bug("Termite");
			// A 30-radius collider is what a tap hits.
			go.AddComponent<CircleCollider2D>().radius = 30;
			return go;
		});
	}

	/// <summary>A sprite object that removes itself `life` seconds after it appears (0: it stays).</summary>
	public static GameObject SpriteObject(string name, float life = 2f)
	{
		// The cache is keyed by name only, so a later call with the same name but another life
		// returns the first build.
		return Build.Once(name, () =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Blank(name);
			// With life 2 the sprite gets a SelfDestroyer and a SelfDestroy event at 2 seconds;
			// with life 0 it gets neither.
			if (life > 0)
			{
				go.AddComponent<SelfDestroyer>();
				go.AddComponent<Animator>().AddEvent(life, "SelfDestroy");
			}
			return go;
		});
	}

	/// <summary>A short effect: a pooled splash (it fades and hides itself) or, if not pooled, a sprite that removes itself.</summary>
	public static GameObject Effect(string name)
	{
		// Only these three names become half-second self-removing sprites; any other name gets a
		// Splash component.
		if (name == "FingerTapEffect" || name == "ElectricEffect" || name == "FreezeDeath") return SpriteObject(name, 0.5f);
		return Build.Once(name, () =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Blank(name);
			go.AddComponent<Splash>();
			return go;
		});
	}

	public static GameObject Explosion()
	{
		// The crater stays 3 seconds.
		return Build.Once("Explosion", () =>
		{
			GameObject go = new GameObject("Explosion");
			go.AddComponent<Explosion>().crater = SpriteObject("Crater", 3f);
			return go;
		});
	}

	// The objective slot (child 0 background, 1 counter, 2 the completed mark) and the objectives ([2] the boss bar).
	public static GameObject ObjectiveSlot()
	{
		// The children are made in order: background 0, counter 1, completed mark 2; the mark
		// starts hidden.
		return Build.Once("ObjectiveSlot", () =>
		{
			GameObject slot = new GameObject("ObjectiveSlot");
			Build.Sprite(slot, "ObjectiveBackground", "objective_red");
			Build.Label(slot, "ObjectiveCounter", "", 40, 0);
			Build.Sprite(slot, "ObjectiveCompleted", "objective_completed", 40, 0).gameObject.SetActive(false);
			return slot;
		});
	}

	/// <summary>
	/// The order matters: [0] bugs, [1] survive, [2] boss, as the comment above relies on.
	/// </summary>
	public static GameObject[] Objectives()
	{
		return new[]
		{
			Build.Once("BugsObjective", () => new GameObject("BugsObjective").AddComponent<BugsObjective>().gameObject),
			Build.Once("SurviveObjective", () => new GameObject("SurviveObjective").AddComponent<SurviveObjective>().gameObject),
			Build.Once("BossObjective", () =>
			{
				GameObject go = new GameObject("BossObjective");
				UISprite bar = Build.Sprite(go, "BossLifeBar", "boss_life_bar");
				bar.gameObject.AddComponent<CameraShake>();
				BossObjective boss = go.AddComponent<BossObjective>();
				boss.lifeBar = bar;
				// The flash color is red and the resting color white.
				boss.colorEffect = Color.red;
				boss.curColor = Color.white;
				return go;
			})
		};
	}

	// A level's "Loot" tutorial names the level that introduces a power-up and shows its first-time hint.
	public static GameObject[] Tutorials()
	{
		// The array has one entry; the object also carries DestroyOnRestart.
		return new[] { Build.Once("LootTutorial", () => { GameObject go = new GameObject("LootTutorial"); go.AddComponent<DestroyOnRestart>(); go.AddComponent<LootTutorial>(); return go; }) };
	}

	// Water areas: the tap area, and the colliders that drown a bug ("WaterCollider", "WaterColliderSmall").
	public static GameObject[] Waters()
	{
		// Both water shapes share one layout: a radius-90 tap trigger on the root and two child
		// triggers of radius 80 and 40 around the same center.
		return Array.ConvertAll(new[] { "Water", "WaterCircle" }, name => Build.Once(name, () =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Blank(name);
			// Depth −3 puts water above the environments at −10.
			go.AddComponent<UIWidget>().depth = -3;
			CircleCollider2D area = go.AddComponent<CircleCollider2D>();
			area.radius = 90;
			area.isTrigger = true;
			go.AddComponent<Water>();
			CircleCollider2D big = Build.Child(go, "WaterCollider").AddComponent<CircleCollider2D>();
			big.radius = 80;
			big.isTrigger = true;
			CircleCollider2D small = Build.Child(go, "WaterColliderSmall").AddComponent<CircleCollider2D>();
			small.radius = 40;
			small.isTrigger = true;
			return go;
		}));
	}

	public static GameObject[] Covers()
	{
		// Leaves and Stone differ only by sprite; each has a 120×120 box.
		return Array.ConvertAll(new[] { "Leaves", "Stone" }, name => Build.Once(name, () =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Blank(name);
			go.AddComponent<UIWidget>();
			go.AddComponent<BoxCollider2D>().size = new Vector2(120, 120);
			go.AddComponent<Cover>();
			return go;
		}));
	}

	// The ground environments: a full-screen tap area under the bugs with the environment's component.
	public static GameObject[] Environments()
	{
		// The array order is ice, digger, wood.
		return new[]
		{
			Environment<IceEnvironment>("IceEnvironment", e =>
			{
				e.iceCrack = SpriteObject("IceCrack", 0f);
				e.iceGroundCrack = Build.Once("IceGroundCrack", () =>
				{
					GameObject go = new GameObject("IceGroundCrack");
					Renderer(go, "IceGroundCrackSprite");
					// Three crack stages, "IceGroundCrack0" to "IceGroundCrack2".
					go.AddComponent<IceGroundCrack>().sprites = new[] { Blank("IceGroundCrack0"), Blank("IceGroundCrack1"), Blank("IceGroundCrack2") };
					return go;
				});
				e.sectorsCount = 6;
				e.iceTutorial = Tutorial<IceTutorial>("IceTutorial");
				// One clip serves both sounds.
				e.crackSound = e.plateFallSound = Resources.Load<AudioClip>("Sounds/IceCrack");
			}),
			Environment<DiggerEnvironment>("DiggerEnvironment", e =>
			{
				e.digger = Bug("Digger");
				e.diggerTutorial = Tutorial<DiggerTutorial>("DiggerTutorial");
				e.crackSound = Resources.Load<AudioClip>("Sounds/Crack");
			}),
			Environment<WoodEnvironment>("WoodEnvironment", e =>
			{
				e.termiteSpawner = TermiteSpawner();
				e.woodenTutorial = Tutorial<WoodenTutorial>("WoodenTutorial");
				e.crackSound = Resources.Load<AudioClip>("Sounds/Crack");
			})
		};
	}

	/// <summary>
	/// Screen.width and Screen.height are read only when the prefab is first built; the cached
	/// asset keeps that size afterwards.
	/// </summary>
	static GameObject Environment<T>(string name, Action<T> fill) where T : Environment
	{
		return Build.Once(name, () =>
		{
			GameObject go = new GameObject(name);
			UIWidget area = go.AddComponent<UIWidget>();
			area.width = Screen.width;
			area.height = Screen.height;
			// Depth −10 puts the ground below water (−3) and the bugs.
			area.depth = -10;
			go.AddComponent<BoxCollider2D>().size = new Vector2(Screen.width, Screen.height);
			fill(go.AddComponent<T>());
			return go;
		});
	}

	/// <summary>
	/// The constraint means IceTutorial and WoodenTutorial, passed here, derive from
	/// DiggerTutorial.
	/// </summary>
	static GameObject Tutorial<T>(string name) where T : DiggerTutorial
	{
		return Build.Once(name, () =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Blank(name);
			go.AddComponent<T>();
			return go;
		});
	}

	// Loot: the bubble on the ground (child 0 the bubble) flies up as a top loot to its button.
	public static GameObject BotLoot()
	{
		// Renderer order makes LootBubble child 0; the root's own sprite is "Loot".
		return Build.Once("BotLoot", () =>
		{
			GameObject go = new GameObject("BotLoot");
			go.AddComponent<SpriteRenderer>().sprite = Blank("Loot");
			Renderer(go, "LootBubble");
			go.AddComponent<UIWidget>();
			go.AddComponent<CircleCollider2D>().radius = 40;
			BotLoot loot = go.AddComponent<BotLoot>();
			loot.bubbleParticle = SpriteObject("LootBubbleParticle", 1f);
			loot.topLoot = Build.Once("TopLoot", () =>
			{
				GameObject top = new GameObject("TopLoot");
				top.AddComponent<UISprite>();
				top.AddComponent<TopLoot>().moveDuration = 0.5f;
				// SendLootComing fires 0.1 seconds after the top loot appears.
				top.AddComponent<Animator>().AddEvent(0.1f, "SendLootComing");
				return top;
			});
			// The loot stays 6 seconds, with blinkStartTime 4 and 0.2-second blinks.
			loot.aliveDuration = 6; loot.dropDuration = 0.3f; loot.blinkStartTime = 4; loot.blinkDuration = 0.2f; loot.moveDuration = 0.5f;
			loot.moveRadius = 30; loot.scaleDuration = 0.3f; loot.maxAngle = 30; loot.maxDistance = 1.2f;
			return go;
		});
	}

	/// <summary>
	/// Builds a new array on every call with one sprite per PowerUp name, each renamed to that
	/// name, for example the sprite for PowerUp.Freeze is named "Freeze".
	/// </summary>
	public static Sprite[] LootSprites()
	{
		return Array.ConvertAll(Enum.GetNames(typeof(PowerUp)), n => { Sprite s = Blank(n); s.name = n; return s; });
	}

	// Power-ups: the activator each button uses, with the effect it makes.
	public static PowerUpActivator Activator(PowerUp p, GameObject on)
	{
		// Adds the activator component to `on` on every call; only the effect prefab it points at
		// is cached.
		PowerUpActivator activator;
		switch (p)
		{
			case PowerUp.Freeze:
				// Freezes for 8 seconds.
				FreezeActivator freeze = on.AddComponent<FreezeActivator>();
				freeze.freezeTime = 8;
				freeze.freeze = Freeze();
				activator = freeze;
				break;
			case PowerUp.Napalm:
				activator = on.AddComponent<NapalmActivator>();
				((NapalmActivator)activator).nuclear = Nuclear();
				break;
			case PowerUp.Mine:
				activator = on.AddComponent<MineActivator>();
				((MineActivator)activator).mine = Mine();
				break;
			// All three frog power-ups share one Frog prefab.
			case PowerUp.Frog1: case PowerUp.Frog2: case PowerUp.Frog3:
				activator = on.AddComponent<FrogActivator>();
				((FrogActivator)activator).frog = Frog();
				break;
			// The shields are cached by enum name, so each of the four has its own prefab.
			case PowerUp.Shield: case PowerUp.ElectricShield: case PowerUp.SlowShield: case PowerUp.RadarShield:
				ShieldActivator shield = on.AddComponent<ShieldActivator>();
				shield.shield = Shield(p);
				// For RadarShield this loads "Game/RadarShieldCover" and
				// "Game/RadarShieldCoverTop"; only RadarShield sets withTopCover.
				shield.cover = Resources.Load<Texture>("Game/" + p + "Cover");
				shield.coverTop = Resources.Load<Texture>("Game/" + p + "CoverTop");
				shield.withTopCover = p == PowerUp.RadarShield;
				activator = shield;
				break;
			default:
				// Every power-up not listed above, such as GodFinger and ThunderFinger, gets a
				// SimpleTopActivator with a finger effect.
				activator = on.AddComponent<SimpleTopActivator>();
				((SimpleTopActivator)activator).effect = Finger(p);
				break;
		}
		// Every branch shares the same activation sound.
		activator.powerUpActivationSound = Resources.Load<AudioClip>("Sounds/PowerUp");
		return activator;
	}

	// A full-screen effect sprite with its animator; `end` is the animation event that finishes it.
	static GameObject Screenful<T>(string name, string end, float time, Action<T> fill = null) where T : Component
	{
		// `end` fires `time` seconds after the object appears, for example FreezeAll at 0.5
		// seconds and NukeAll at 1 second.
		return Build.Once(name, () =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Blank(name);
			go.AddComponent<Animator>().AddEvent(time, end);
			T t = go.AddComponent<T>();
			if (fill != null) fill(t);
			return go;
		});
	}

	static GameObject Freeze()
	{
		return Screenful<Freeze>("Freeze", "FreezeAll", 0.5f, f =>
		{
			f.freezeSound = Resources.Load<AudioClip>("Sounds/Freeze");
			// The controller is its own cached prefab, lasting 8 seconds.
			f.controller = Build.Once("FreezeController", () =>
			{
				FreezeController c = new GameObject("FreezeController").AddComponent<FreezeController>();
				c.duration = 8;
				return c.gameObject;
			});
		});
	}

	static GameObject Nuclear()
	{
		return Screenful<Nuclear>("Nuclear", "NukeAll", 1f, n => n.nuclearSound = Resources.Load<AudioClip>("Sounds/Nuclear"));
	}

	static GameObject Mine()
	{
		// Its 25-radius trigger is the mine itself; radius 150, damageRadius 100 and power 300
		// match BombBug's values.
		return Build.Once("Mine", () =>
		{
			GameObject go = new GameObject("Mine");
			go.AddComponent<SpriteRenderer>().sprite = Blank("Mine");
			CircleCollider2D c = go.AddComponent<CircleCollider2D>();
			c.radius = 25;
			c.isTrigger = true;
			Mine mine = go.AddComponent<Mine>();
			mine.radius = 150; mine.damageRadius = 100; mine.power = 300; mine.damage = 100;
			return go;
		});
	}

	// The frog: child 0 the tongue, child 1 the body with the animator; its reach is a trigger, and its body turns and jumps.
	static GameObject Frog()
	{
		return Build.Once("Frog", () =>
		{
			GameObject go = new GameObject("Frog");
			// The 200-radius trigger is the reach; touchRadius 60 is set separately below.
			CircleCollider2D reach = go.AddComponent<CircleCollider2D>();
			reach.radius = 200;
			reach.isTrigger = true;
			go.AddComponent<Rigidbody2D>();
			Renderer(go, "FrogTongue");
			// Tongue is child 0 and body child 1, with the animator on the body.
			Renderer(go, "FrogBody").gameObject.AddComponent<Animator>();
			Frog frog = go.AddComponent<Frog>();
			frog.maxEnemies = 5; frog.damage = 100; frog.chewTime = 1; frog.reloadTime = 0.5f; frog.rotationSpeed = 360;
			frog.hitDuration = 0.2f; frog.hitAngle = 10; frog.touchRadius = 60;
			frog.frogSound = Resources.Load<AudioClip>("Sounds/Frog");
			return go;
		});
	}

	static GameObject Shield(PowerUp p)
	{
		// The key is the enum name, so it must not clash with another Build.Once key of the same
		// text.
		return Build.Once(p.ToString(), () =>
		{
			GameObject go = new GameObject(p.ToString());
			go.AddComponent<SpriteRenderer>().sprite = Blank(p.ToString());
			CircleCollider2D c = go.AddComponent<CircleCollider2D>();
			c.radius = 170;
			c.isTrigger = true;
			Shield shield;
			// ElectricShield adds no extra fields; SlowShield gets two waves and RadarShield one
			// wave plus a spinner.
			if (p == PowerUp.ElectricShield) shield = go.AddComponent<ElectricShield>();
			else if (p == PowerUp.SlowShield)
			{
				SlowShield slow = go.AddComponent<SlowShield>();
				slow.waves = new[] { Wave(go, "Wave0"), Wave(go, "Wave1") };
				slow.slowSound = Resources.Load<AudioClip>("Sounds/Slow");
				shield = slow;
			}
			else if (p == PowerUp.RadarShield)
			{
				RadarShield radar = go.AddComponent<RadarShield>();
				radar.radarSpiner = Build.Child(go, "RadarSpinner").AddComponent<Spinner>();
				radar.waves = new[] { Wave(go, "Wave0") };
				radar.radarFade = SpriteObject("RadarFade", 1f);
				shield = radar;
			}
			else shield = go.AddComponent<Shield>();
			// Applies to every shield type: 10 seconds, blinking from 8.
			shield.duration = 10; shield.blinkStartTime = 8; shield.blinkDuration = 0.2f;
			return go;
		});
	}

	static WaveController Wave(GameObject parent, string name)
	{
		GameObject go = Renderer(parent, name).gameObject;
		WaveController wave = go.AddComponent<WaveController>();
		wave.waveSprite = go.GetComponent<SpriteRenderer>();
		wave.waveScale = go.AddComponent<TweenScale>();
		wave.waveAlpha = go.AddComponent<TweenAlpha>();
		// Both tweens start disabled, so the wave does not animate as soon as it is created.
		wave.waveScale.enabled = wave.waveAlpha.enabled = false;
		return wave;
	}

	// The finger effects (named after their power-up: AvailabilityController reads the name).
	static GameObject Finger(PowerUp p)
	{
		// Shares its key space with Shield; each power-up reaches only one of the two, so their
		// names don't meet.
		return Build.Once(p.ToString(), () =>
		{
			GameObject go = new GameObject(p.ToString());
			UIWidget area = go.AddComponent<UIWidget>();
			area.width = Screen.width;
			area.height = Screen.height;
			// The god finger and the katana take every touch on the ground while they last (the thunder finger's go to the bugs).
			if (p != PowerUp.ThunderFinger) go.AddComponent<BoxCollider2D>().size = new Vector2(Screen.width, Screen.height);
			// Any finger power-up other than GodFinger and ThunderFinger gets the katana.
			if (p == PowerUp.GodFinger)
			{
				GodFinger god = go.AddComponent<GodFinger>();
				god.maxTaps = 5;
				god.fingerExplosion = Build.Once("GodFingerExplosion", () =>
				{
					// The explosion sprite is built with life 0, then given its own SelfDestroyer
					// with a 0.5-second event under the new key.
					GameObject e = SpriteObject("GodFingerExplosionSprite", 0f);
					e.name = "GodFingerExplosion";
					GodFingerExplosion x = e.AddComponent<GodFingerExplosion>();
					x.radius = 120; x.damage = 100;
					e.AddComponent<SelfDestroyer>();
					e.AddComponent<Animator>().AddEvent(0.5f, "SelfDestroy");
					return e;
				});
			}
			else if (p == PowerUp.ThunderFinger)
			{
				ThunderFinger thunder = go.AddComponent<ThunderFinger>();
				// Up to 5 taps, with up to 3 enemies per tap within 300 units.
				thunder.maxTaps = 5; thunder.maxEnemies = 3; thunder.maxDistance = 300; thunder.radius = 200;
				thunder.thunderExplosion = Build.Once("ThunderFingerExplosion", () =>
				{
					GameObject e = new GameObject("ThunderFingerExplosion");
					ThunderFingerExplosion x = e.AddComponent<ThunderFingerExplosion>();
					x.thunder = SpriteObject("Thunder", 0.5f);
					x.hitDelay = 0.1f;
					return e;
				});
			}
			else
			{
				// The katana: its blade trail, a child that follows the finger.
				Katana katana = go.AddComponent<Katana>();
				katana.duration = 8; katana.radius = 50;
				// The blade is a child with the trail component; its list holds just that one
				// trail.
				PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base blade = Build.Add<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base>(go, "KatanaBlade");
				katana.trail = blade.gameObject.AddComponent<KatanaTrail>();
				katana.trail.trails = new List<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base> { blade };
			}
			return go;
		});
	}

	// The save-me popup (the food is eaten): continue for juice or free, or give up.
	public static GameObject SaveMe()
	{
		// Depth 45 keeps this popup under the mini store (50) that it can open.
		return Build.Once("SaveMePopup", () => Build.Popup<SaveMePopup>("SaveMePopup", (root, popup) =>
		{
			// Clicks on the background don't close it.
			popup.freeToClose = false;
			popup.title = Build.Label(root, "SaveMeTitle", "lbl_saveMe", 0, 250).gameObject;
			popup.food = Build.Sprite(root, "SaveMeFood", "Burger", 0, 80);
			// Restore calls RestoreFoodAndNapalm on the popup; the icon and price are children of
			// that button.
			popup.restoreBtn = Build.Button(root, "Restore", popup, "RestoreFoodAndNapalm", 0, -100, 240, 90).gameObject;
			popup.powerUpIcon = Build.Sprite(popup.restoreBtn, "SaveMePowerUp", "Napalm_icon", -80, 0, 4);
			popup.juicePrice = Build.Label(popup.restoreBtn, "SaveMePrice", "", 40, 0, 5);
			UIButton giveUp = Build.Button(root, "GiveUp", popup, "OnLosePopup", 0, -250, 200, 70);
			// Give Up runs OnLosePopup first, then SM_ClosePopup, in the order added.
			Build.On(giveUp.onClick, popup, "SM_ClosePopup");
			giveUp.gameObject.AddComponent<UIButtonScale>();
			popup.giveUpBtn = giveUp.gameObject;
			popup.nuclear = Nuclear();
			popup.freeze = Freeze();
			popup.miniStorePopup = MiniStore();
			popup.analyticsTrigger = root.AddComponent<AnaliticsEventTrigger>();
			popup.analyticsTrigger.eventName = "SaveMe";
			popup.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
			popup.loseSound = Resources.Load<AudioClip>("Sounds/Lose");
		}, 45));
	}

	/// <summary>
	/// The mini store opened from a level when juice runs short: the menu's store view (StoreScreen) in the popup, with the
	/// view manager whose pressable state StoreScreen reads; its Back closes the popup.
	/// </summary>
	public static GameObject MiniStore()
	{
		// Depth 50 puts this above the save-me popup (45); its store list is at 51.
		return Build.Once("NewMiniStore", () => Build.Popup<Popup>("NewMiniStore", (root, popup) =>
		{
			MainViewManager manager = root.AddComponent<MainViewManager>();
			manager.pressableAvaibling = root.AddComponent<PressableAvaibling>();
			GameObject view = Build.Child(root, "StoreView");
			// Store must create a child named "Back" directly under the view, or the Find below
			// returns null.
			MainMenuScene.Store(view, manager, manager.pressableAvaibling);
			// The list's panel above the popup's.
			view.GetComponent<StoreScreen>().storeTab.GetComponent<UIPanel>().depth = 51;
			UIButton back = view.transform.Find("Back").GetComponent<UIButton>();
			// Clearing removes whatever Store wired to Back, so the button only closes the popup.
			back.onClick.Clear();
			Build.On(back.onClick, popup, "SM_ClosePopup");
			Build.Label(root, "MiniStoreTitle", "lbl_notEnoughJuice", 0, 150);
		}, 50));
	}

	public static GameObject Hint()
	{
		return Build.Once("HintPopup", () => Build.Popup<Popup>("HintPopup", (root, popup) =>
		{
			InfoPage page = Build.Add<InfoPage>(root, "HintPage");
			page.title = Build.Label(page.gameObject, "Title", "", 0, 200);
			page.textBody = Build.Label(page.gameObject, "Body", "", 0, -100);
			page.pic = Build.Texture(page.gameObject, "Pic", 0, 60);
			page.bugIcon = Build.Texture(page.gameObject, "BugIcon", -200, 200);
			// Close uses the default 100×100 size at (300, 200).
			Build.Button(root, "Close", popup, "SM_ClosePopup", 300, 200);
		}, 45));
	}

	public static GameObject WinEffect()
	{
		return Build.Once("WinEffect", () =>
		{
			WinEffect effect = new GameObject("WinEffect").AddComponent<WinEffect>();
			// The effect lasts 1 second.
			effect.duration = 1f;
			return effect.gameObject;
		});
	}
}
