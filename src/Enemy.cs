/*
 * Base behaviour for every bug: when enabled, an enemy enters the shared enemies table, takes the
 * next sorting order and id, and records alpha and sorting changes as dirty flags that LateUpdate
 * pushes to its child sprite renderers. Behaviour runs through a FiniteStateAutomaton built in
 * SetupBug; taps, explosions, bombs and damage go to the current EnemyState, which decides whether
 * to call back the matching Action method. Die pays juice and loot, raises OnEnemyDead and calls
 * RemoveSelf to pool or remove the object. Static helpers apply power-ups to a copy of all
 * registered enemies.
 */
using UnityEngine;
using Audio;
using System;
using System.Linq;
using System.Collections.Generic;

public abstract class Enemy : PauseBehaviour {
    
    public delegate void EnemyEvent(Enemy enemy);
    public delegate void EnemyObjectEvent(GameObject enemy);

    public delegate void DeathDelegate();

    /// <summary>
    /// Each enabled enemy by its GameObject; a poollable one leaves when disabled, any other only
    /// when destroyed.
    /// </summary>
    public static Dictionary<GameObject, Enemy> enemies = new Dictionary<GameObject, Enemy>();
    public static event EnemyEvent OnEnemyDead;

    /// <summary>
    /// Running maximum: setting SortingOrder to 10 with 3 renderers raises this to at least 14, so
    /// the next enemy draws above.
    /// </summary>
    public static int nextSortingOrder = 0;
    public static int enemyCount = 0;
    /// <summary>
    /// While true, OnTapBase ignores every tap.
    /// </summary>
    public static bool immortal = false;

    /// <summary>
    /// Frozen enemies left standing in the open, added by UnderCoverFrozenDeath.
    /// </summary>
    public static List<GameObject> frozenEnemies = new List<GameObject>();

    public GameObject visualObject;
    public string deathSoundName = "Squash1";
    public string frozenDeathSoundName = "IceBreak";
    public string electricDeathSoundName = "ElectricShock";
    public Sprite frozenSprite;
    public Sprite burnedSprite;
    public int score = 100;
    public float hp;
    public int damage;
    public int juice;
    public float _speed;
    public float _rotationSpeed;

    public bool frogShield;
    public bool inWater;
    public bool immuneRigidbody;
    [HideInInspector]
    public bool showScoreLabel = true;
    public bool oldBug = true;
    public bool poollable;

    /// <summary>
    /// Each enemy owns its own state objects; explodedState gets its OnStop callback in
    /// ExplosionAction.
    /// </summary>
    public BaseState moveState = new MoveState();
    public BaseState stoppedState = new StoppedState();
    public BaseState frozenState = new FrozenState();
    public UnguidedState explodedState = new UnguidedState();
    
    [HideInInspector]
    public bool immune;
    [HideInInspector]
    public bool immuneToPhysics;

    [HideInInspector]
    public SpriteRenderer[] spriteRenderers;

    [HideInInspector]
    public UIWidget widgetInstance;

	public FiniteStateAutomaton fsa;

    private int _id;
    public int Id {
        get {
            return _id;
        }
        // Assigning an id also advances enemyCount, so Id = enemyCount hands out 0, 1, 2 and so
        // on.
        private set {
            _id = value;
            enemyCount++;
        }
    }

    private float _alpha = 1f;
    /// <summary>
    /// Only a real change marks alpha dirty; the value reaches the renderers in LateUpdate.
    /// </summary>
    public float Alpha {
        get {
            return _alpha;
        }
        set {
            if (_alpha != value) {
                _alpha = value;
                _alphaDirty = true;
            }
        }
    }
    private bool _alphaDirty;

    private bool _sortingLayerDirty;
    private string _sortingLayerName;
    public string SortingLayerName {
        get {
            return _sortingLayerName;
        }
        set {
            if (_sortingLayerName != value) {
                _sortingLayerName = value;
                _sortingLayerDirty = true;
            }
        }
    }

	private bool _sortingOrderDirty;
	private int _prevSortingOrder;
    private int _sortingOrder;
    public int SortingOrder {
        get {
            return _sortingOrder;
        }
        set {
			// _prevSortingOrder keeps the order last pushed to the renderers: with 5 applied,
			// setting 8 then 12 before LateUpdate keeps it at 5 and renderers shift by 7. The
			// setter reads spriteRenderers, so they must be collected first.
			if (!_sortingOrderDirty) _prevSortingOrder = _sortingOrder;
            _sortingOrder = value;
            _sortingOrderDirty = true;
			nextSortingOrder = Mathf.Max(nextSortingOrder, 
			                         _sortingOrder + spriteRenderers.Length + 1);
        }
    }

    protected float maxHp;
    protected bool triggerDeathEvent = true;

    protected float explosionDamage;

    protected Vector2 previousVelocity;
    protected float previousAngularVelocity;

    /// <summary>
    /// Speed above which an unguided enemy dies on a shield instead of being stopped.
    /// </summary>
    private float shieldCollisionThreshold = 350f;

    protected BugData bugData;

    // Data about destination.
    protected bool withLoot;
    /// <summary>
    /// Null means head straight for the food; otherwise waypoints are visited in order from
    /// pathIndex.
    /// </summary>
    protected List<Vector2> path;
    protected int pathIndex;

    protected LevelEvent levelEvent;

    /// <summary>
    /// Set by FreezeAll(true); makes each freeze ask the FrozenState for a delayed death.
    /// </summary>
    protected bool frozenDeathDelayed;

    /// <summary>
    /// False until the first SetupBug; afterwards OnEnable sets the bug up again, so a pooled enemy
    /// restarts on reuse while a fresh one waits for Start.
    /// </summary>
    protected bool instantiated;

    protected override void Awake() {
        base.Awake();
        // Configs are read once, fixing maxHp, which OnEnable copies into hp on every activation.
        ReadConfigs();
        animator = transform.GetComponentInChildren<Animator>();
    }

    protected override void OnEnable() {
        base.OnEnable();

        enemies[gameObject] = this;
        hp = maxHp;

        widgetInstance = GetComponent<UIWidget>();
        // Collected before SortingOrder is set, because its setter sizes the next order from their
        // count.
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

        if (spriteRenderers.Length > 0) {
            SortingLayerName = spriteRenderers[0].sortingLayerName;
        }
        SortingOrder = nextSortingOrder;

        Id = enemyCount;
        // The id doubles as widget depth, so later enemies get higher depth.
        widgetInstance.depth = Id;

		if (instantiated) SetupBug();
	}

	protected void CollectSpriteRenderers() {
		spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
	}

	public override void OnFinish() {
		Pause();
	}

	void Start() {
		if (!instantiated) {
			SetupBug();
		}
	}

    void LateUpdate() {
        UpdateAlpha();
        UpdateSortingLayer();
        UpdateSortingOrder();
    }

	void UpdateAlpha() {
        if (_alphaDirty) {
            foreach (SpriteRenderer sRenderer in spriteRenderers) {
                Color color = sRenderer.color;
                color.a = _alpha;
                sRenderer.color = color;
            }
			_alphaDirty = false;
		}
	}

	void UpdateSortingLayer() {
		if (_sortingLayerDirty) {
			foreach (SpriteRenderer sRenderer in spriteRenderers) {
				sRenderer.sortingLayerName = _sortingLayerName;
			}
			_sortingLayerDirty = false;
		}
	}

	void UpdateSortingOrder() {
		if (_sortingOrderDirty) {
            foreach (SpriteRenderer sRenderer in spriteRenderers) {
                // Each renderer moves by the change in order, keeping child offsets: children at 5
                // and 6 with previous 5 and new 20 become 20 and 21.
                sRenderer.sortingOrder = sRenderer.sortingOrder - _prevSortingOrder + _sortingOrder;
			}
			_sortingOrderDirty = false;
		}
	}

	/// <summary>
	/// Builds a new automaton, aims at the first waypoint or the food and lets Init choose the
	/// starting state; the shield check comes last.
	/// </summary>
	private void SetupBug() {
		instantiated = true;

		fsa = new FiniteStateAutomaton(this);

		pathIndex = 0;
		if (path == null) {
			TargetFood();
		}
		else {
			Target = path[0];
			Face();
		}

		Init();

		// If the dead center is under sheild - remove the bug.
		if (Vector2.Distance(transform.position, Vector2.zero) < 150 &&
		    AvailabilityController.Instance.ShieldOn()) {
			RemoveSelf();
		}
	}

    protected override void OnDisable() {
        base.OnDisable();
		// Pooled enemies leave both tables on deactivation, so they are not reached while waiting
		// for reuse.
		if (poollable) {
			enemies.Remove(gameObject);
			frozenEnemies.Remove(gameObject);
		}
    }

    protected override void OnDestroy() {
        base.OnDestroy();
		if (!poollable) {
			enemies.Remove(gameObject);
			frozenEnemies.Remove(gameObject);
		}
    }

	public virtual void Init() {
		fsa.SetState(moveState);
    }

	public override void RemoveSelf() {
		// The level event hears of each removal through here, whether by death, eating or
		// drowning.
		if (levelEvent != null) {
			levelEvent.EnemyDied();
		}

		if (poollable) {
			gameObject.SetActive(false);
		}
		else {
			base.RemoveSelf();
		}
    }

	public void Disappear() {
		// destroyed makes a later Enemy.Die return at once, so a vanishing enemy gives no juice,
		// loot or death event.
		immune = true;
		destroyed = true;

		TweenScale scale = TweenScale.Begin(gameObject, 0.1f, Vector3.zero);
		scale.method = UITweener.Method.EaseOut;
		scale.AddOnFinished(RemoveSelf);
    }

    /// <summary>
    /// A config value of -1 keeps the inspector value; the resulting hp becomes maxHp.
    /// </summary>
    public virtual void ReadConfigs() {
		bugData = DataLoader.Instance.GetBugData(Helper.GetName(name));

        if (bugData != null) {
            if (bugData.hp != -1) hp = bugData.hp;

            if (bugData.speed != -1) _speed = bugData.speed;

            if (bugData.rotationSpeed != -1) _rotationSpeed = bugData.rotationSpeed;
        }

        maxHp = hp;
    }

    /// <summary>
    /// Targeting runs first; during pauseDelay the animator stops and the body turns kinematic,
    /// otherwise animation follows level speed, the body turns dynamic unless immuneRigidbody, and
    /// the automaton steps.
    /// </summary>
    public override void UnpausedState() {
		CustomTarget();

		if (PauseBehaviour.pauseDelay) {
			if (animator.enabled) animator.enabled = false;
			rigidbody2D.isKinematic = true;
		}
		else {
			if (!animator.enabled) animator.enabled = true;
			animator.speed = LevelController.Instance.speed;
            if (!immuneRigidbody) rigidbody2D.isKinematic = false;
			fsa.Step();
		}
    }

    public override void PausedState() {
        if (animator.enabled) animator.enabled = false;
        base.PausedState();
    }

    /// <summary>
    /// Within 70 units of the target the next waypoint is taken; with three points at pathIndex 2
    /// the bug turns to the food. Without a path, a target set elsewhere, as by AvoidFrog, gives
    /// way to the food once reached.
    /// </summary>
    public virtual void CustomTarget() {
		if (path == null) {
			if (Target != (Vector2)Food.Instance.Position && 
			    Vector2.Distance(Target, transform.position) < 70f) {
				TargetFood();
			}
		}
		else {
			if (Vector2.Distance(Target, transform.position) < 70f) {
				if (pathIndex < path.Count - 1) {
					Target = path[++pathIndex];
				}
				else {
					TargetFood();
				}
			}
		}
    }

    public override void OnCollide(Collider2D collider) {
        CollideAction(collider);
    }

    public override void OnCollideStay(Collider2D collider) {
        CollideAction(collider);
    }

    /// <summary>
    /// The first matching name wins, so shields come before food; eating needs the shield power-up
    /// off and the enemy not frozen, and mines are ignored in water.
    /// </summary>
    public virtual void CollideAction(Collider2D collider) {
		string colliderName = Helper.GetName(collider.gameObject.name);

        if (Shield.shields.Contains(colliderName)) {
            ShieldCollision();
        }
        else if (colliderName == "ElectricShield") {
            if (DiedFromElectricShield != null) {
                DiedFromElectricShield();
            }
            Shock();
        }
        else if (colliderName == "Mine" && !inWater) {
            collider.gameObject.GetComponent<Mine>().Activate();
        }
        else if (colliderName == Food.Instance.Type + "Collider" && 
		         !AvailabilityController.Instance.ShieldOn() && 
				 !(fsa.curState is FrozenState)) {
            Eat();
        }
        else if (colliderName == "WaterCollider") WaterCollision();
        else if (colliderName == "WaterColliderSmall") WaterCollisionSmall();
    }

    public virtual void WaterCollision() {
        // Enemies in an UnguidedState, such as explodedState, cross large water unharmed; small
        // water always drowns them.
        if (!(fsa.curState is UnguidedState)) {
            WaterDeath();
        }
    }

    public virtual void WaterCollisionSmall() {
        WaterDeath();
    }

    protected void WaterDeath() {
        // Immunity and a disabled collider stop further hits while the shrink runs; DieWithEvent
        // then kills normally.
        immune = true;
        gameObject.collider2D.enabled = false;
        rigidbody2D.isKinematic = true;
        SplashGenerator.Instance.SpawnWater(transform.position);
        TweenScale.Begin(gameObject, 0.2f, Vector3.zero).AddOnFinished(DieWithEvent);
    }

    private void ShieldCollision() {
        // Beyond 150 units from the centre a dragged, sliding or fast unguided enemy is bombed and
        // others are stopped; closer in it is squashed.
        if (transform.position.magnitude > 150) {
            if (ShieldDeathCondition()) {
                BombDeath();         
            }
            else {
                // A kinematic state is kept; only a still-moving StoppedState is marked returned
                // and halted.
                if (!(fsa.curState is KinematicState)) {
                    fsa.SetState(stoppedState);
                }
                else {
                    if (fsa.curState is StoppedState && rigidbody2D.velocity != Vector2.zero) {
                        ((StoppedState)fsa.curState).returned = true;
                        rigidbody2D.isKinematic = true;
                        rigidbody2D.velocity = Vector2.zero;
                    }
                }
            }
        }
        else {
            Squash();
        }
    }

    private bool ShieldDeathCondition() {
        return fsa.curState is DraggedState || fsa.curState is SlideState || (fsa.curState is UnguidedState && rigidbody2D.velocity.magnitude > shieldCollisionThreshold);
    }

    public override void OnTapUnpaused() {
        FingerEffectOnTap();
        OnTapBase();
    }

    public void OnTapBase() {
        // The current state must be an EnemyState; it decides what a tap or the ThunderFinger
        // power-up does.
        if (!immortal && !immune) {
            if (AvailabilityController.Instance.CurrentlyOn(PowerUp.ThunderFinger)) {
                ((EnemyState)fsa.curState).ThunderFinger();
            }
            else {
                ((EnemyState)fsa.curState).OnTap();
            }
        }
    }

    public virtual void FingerEffectOnTap() {
        SplashGenerator.Instance.SpawnFingerTap(touchPosition);
    }

    public virtual void OnTapUnpausedAction() {
        // 100 damage per tap: with 150 hp the first tap leaves 50 and the second triggers
        // BombDeath, if the state passes damage on.
        OnDamage(100f, BombDeath);
    }

    public virtual void ThunderFingerAction() {
        SplashGenerator.Instance.SpawnFingerTap(transform.position);
        ThunderFinger.Instance.Tap(this);
        Shock();
    }

    public virtual void Explosion(float damage) {
        if (!immune && !immuneToPhysics) {
            ((EnemyState)fsa.curState).Explosion(damage);
        }
    }

    public virtual void ExplosionAction(float damage) {
        // AfterExploded runs when the exploded state stops; Pause stores the velocity and zeroes
        // the body first.
        explodedState.OnStop = AfterExploded;
        explosionDamage = damage;
        Pause();
        fsa.SetState(explodedState);
    }

    public virtual void GodFingerExplosion(float damage) {
        if (!immune) {
            ((EnemyState)fsa.curState).GodFingerExplosion(damage);
        }
    }

    public virtual void GodFingerExplosionAction(float damage) {
        Explosion(damage);
    }

    public virtual void AfterExploded() {
        // Top-right screen corner in world units; with corner x 512, |x| above 612 counts as blown
        // off screen.
        Vector2 screen = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
        float totalLimit = 100f;

        if (Mathf.Abs(transform.position.x) > screen.x + totalLimit || Mathf.Abs(transform.position.x) < -totalLimit || Mathf.Abs(transform.position.y) > screen.y + totalLimit || Mathf.Abs(transform.position.y) < -totalLimit) {
            OutOfScreenExplode();
        }
        else {
            OnDamage(explosionDamage, BombDeath);
        }
    }

    public virtual void OutOfScreenExplode() {
        Die();
    }

    public void OnDamage(float damage, DeathDelegate deathFunc) {
        ((EnemyState)fsa.curState).OnDamage(damage, deathFunc);
    }

    public virtual void OnDamageAction(float damage, DeathDelegate deathFunc) {
        // deathFunc runs once hit points reach zero or less.
        hp -= damage;

        if (hp <= 0) {
            deathFunc();
        }
    }

    public virtual void TargetRandom() {
        Target = Helper.RandomPoint();
    }

    public void TargetFood() {
        Target = Food.Instance.Position;
    }

    /// <summary>
    /// Eating damages the food and shrinks the bug away without Die, so no juice, loot or
    /// OnEnemyDead; immunity and the disabled collider stop repeat bites.
    /// </summary>
    public virtual void Eat() {
        // Subscribe objectives.
        if (Objective.objectives[0].name.Contains("BugsObjective")) {
            ((BugsObjective)Objective.objectives[0]).UpdateCounter(this);
        }

        immune = true;
        gameObject.collider2D.enabled = false;
        
        Food.Instance.TakeDamage(damage);
        TweenScale.Begin(gameObject, 0.2f, Vector3.zero).AddOnFinished(RemoveSelf);
    }

    public void Face() {
        // Turns at once by the signed angle toward Target.
        transform.rotation = Quaternion.Euler(0, 0, 
                                              transform.eulerAngles.z + 
                                              Helper.AngleWithSignBetween(transform, Target));
    }

    public virtual void Napalm() {
        if (!immune) {
            BurnedBugGenerator.Instance.AfterNapalm(burnedSprite, transform, 
                                                    spriteRenderers[0].sortingLayerName);
            Die();
        }
    }

	public virtual void Shock(bool force = false) {
		// force kills even an immune enemy.
		if (!immune || force) {
			SoundManager.Singleton.PlaySoundAndForget(electricDeathSoundName);
			BurnedBugGenerator.Instance.OnElectricShieldCollide(burnedSprite, transform);

			Die();
		}
	}

    public virtual void Freeze() {
        if (!immune) {
            // A second freeze resets the running FrozenState instead of re-entering it; both paths
            // arm the delayed death when frozenDeathDelayed is set.
            if (fsa.curState is FrozenState) {
                ((FrozenState)fsa.curState).Reset();
				SetupDelayBeforeFreezeDeath();
            }
            else {
                fsa.SetState(frozenState);
				SetupDelayBeforeFreezeDeath();
                FreezeAction();
            }
        }
    }

	void SetupDelayBeforeFreezeDeath() {
		if (frozenDeathDelayed) {
			((FrozenState)fsa.curState).SetupDelayBeforeDeath();
		}
	}

    public virtual void FreezeAction() {
		// On-screen enemies clear of the pause and table power-up buttons stay frozen or shatter;
		// the rest go to FrozenClean.
		if (Helper.OnScreen(transform.position) && 
		    !UnderPauseButton && !UnderPowerUpButton) {
			FrozenOnScreen();
		}
		else {
			FrozenClean();
		}
	}

	public virtual void FrozenOnScreen() {
		UnderCoverFrozenDeath();
	}

	protected void AddToFrozenEnemies() {
		frozenEnemies.Add(gameObject);
	}

	protected void UnderCoverFrozenDeath() {
		// Under a Cover collider it shatters at once; otherwise it waits in frozenEnemies.
		if (UnderCover) {
			FrozenDeath();
		}
		else {
			AddToFrozenEnemies();
		}
	}

	protected bool UnderCover {
		get {
			return (from collider in Physics2D.OverlapPointAll(transform.position)
			        where collider.gameObject.GetComponent<Cover>() != null
			        select collider).ToList().Count > 0;
		}
	}

	protected bool UnderPowerUpButton {
		get {
			// Nearest table power-up button, truncated to whole units; with none it stays
			// int.MaxValue and the result is false.
			int distance = int.MaxValue;
			for (int i = 0; i < PowerUpButton.allButtons.Count; i++) {
				if (PowerUpButton.allButtons[i].IsTablePowerUp) {
					int newDistance = (int)Vector2.Distance(transform.position, PowerUpButton.allButtons[i].transform.localPosition / 2);
					if (distance > newDistance) distance = newDistance;
				}
			}
			return distance < 60;
		}
	}

	protected bool UnderPauseButton {
		get {
			return Vector2.Distance(PauseButton.Instance.transform.localPosition / 2, 
			                        transform.position) < 50;
		}
	}

    public virtual void FrozenClean() {
        Die();
    }

    public virtual void Unfreeze() {
        if (fsa.curState is FrozenState) {
            ((FrozenState)fsa.curState).Unfreeze(fsa);
        }
    }

    public void Pause() {
        // Velocities are saved before zeroing; a second Pause before Unpause saves the zeroed
        // values.
        previousVelocity = rigidbody2D.velocity;
        previousAngularVelocity = rigidbody2D.angularVelocity;

        rigidbody2D.velocity = new Vector2();
        rigidbody2D.angularVelocity = 0;
    }

    public void Unpause() {
        rigidbody2D.velocity = previousVelocity;
        rigidbody2D.angularVelocity = previousAngularVelocity;
    }

    public virtual void Die(bool withEvent = true) {
        // Runs once per life; later calls return immediately.
        if (destroyed) return;
        destroyed = true;

        if (withLoot) {
            LootGenerator.Instance.Generate(gameObject.transform.position);
        }

        // WinEffect clears triggerDeathEvent, so its kills raise no event.
        if (withEvent && triggerDeathEvent) TriggerDeadEvent();

        Inventory.Instance.AddJuice(juice);
        LevelController.Instance.juiceForLevel += juice;

        RemoveSelf();
    }

    protected void TriggerDeadEvent() {
        if (OnEnemyDead != null) {
            OnEnemyDead(this);
        }
    }

    protected void DieWithEvent() {
        Die();
    }

    public virtual void WinEffect() {
        // Clears immunity and inWater so BombDeath goes through.
        immune = false;
        triggerDeathEvent = false;
        inWater = false;
        BombDeath();
    }

    public virtual void ChangeVisibility(bool value) {
		if (visualObject) visualObject.SetActive(value);
    }

    public Vector2 Target { get; protected set; }

	public virtual void CoverDeath() {
		((EnemyState)fsa.curState).CoverDeath();
	}

	public virtual void CoverDeathAction() {
		Squash();
	}

    public void Squash() {
        SoundManager.Singleton.PlaySoundAndForget(deathSoundName);
        SplashGenerator.Instance.Spawn(transform.position, this);
        Die();
    }

    public void FrozenDeath() {
        SoundManager.Singleton.PlaySoundAndForget(frozenDeathSoundName);
        FreezeDeathGenerator.Instance.Spawn(transform.position, this);
        Die();
    }

    public virtual void BombDeath() {
        if (!immune) {
            ((EnemyState)fsa.curState).BombDeath();
        }
    }

	public virtual void BombDeathAction() {
		Squash();
	}

    public void SetLoot() {
        withLoot = true;
    }

    public void SetupEvent(LevelEvent levelEvent) {
        this.levelEvent = levelEvent;
    }

    public void SetupPath(List<Vector2> pathData) {
        // An empty list counts as no path.
        if (pathData == null || pathData.Count == 0) {
            path = null;
        }
        else {
            path = pathData;
        }
    }

    public virtual void AvoidFrog(Vector2 target) {
        SetTarget(target);
    }

    public void SetTarget(Vector2 target) {
        // While waypoints remain the path wins; the target changes only without a path or on its
        // last point.
        if (path == null || pathIndex >= path.Count - 1) {
            Target = target;
        }
    }

    public void SetupSpeed(float customSpeed) {
        // Non-positive values keep the configured speed; rotation follows, so 110 gives 50.
        if (customSpeed > 0) {
            _speed = customSpeed;
            _rotationSpeed = customSpeed / 2.2f;
        }
    }

	public string GetCurrentStateName() {
		if (fsa == null || fsa.curState == null) {
			return "NONE";
		}
		return fsa.curState.ToString();
	}

    public static void UnpauseAll() {
        foreach (Enemy enemy in enemies.Values) {
            enemy.Unpause();
        }
    }

    public static void PauseAll() {
        foreach (Enemy enemy in enemies.Values) {
            enemy.Pause();
        }
    }

    public static void FreezeAll(bool killWithDelay) {
        // Copied first: a freeze can end in Die, and RemoveSelf deactivates a poollable enemy,
        // whose OnDisable removes it from enemies mid-loop.
        List<Enemy> enemyList = enemies.Values.ToList();

        for (int i = 0; i < enemyList.Count; i++) {
			if (killWithDelay) {
				enemyList[i].frozenDeathDelayed = true;
			}

            enemyList[i].Freeze();
        }
    }

    public static void DestroyAllAroundFood() {
        List<Enemy> enemyList = enemies.Values.ToList();

        for (int i = 0; i < enemyList.Count; i++) {
            // Enemies within 180 units of the centre go to FrozenClean, which by default is Die.
            if (enemyList[i].transform.position.magnitude < 180) {
                enemyList[i].FrozenClean();
            }
        }
    }

    public static void UnfreezeAll() {
        List<Enemy> enemyList = enemies.Values.ToList();

        for (int i = 0; i < enemyList.Count; i++) {
            enemyList[i].Unfreeze();
        }
    }

	public static void ShockAll() {
		List<Enemy> enemyList = enemies.Values.ToList();

		for (int i = 0; i < enemyList.Count; i++) {
			enemyList[i].Shock();
		}
	}

	public static void NapalmAll(bool killFriendly = true) {
        if (killFriendly) {
            List<Enemy> enemyList = enemies.Values.ToList();
            for (int i = 0; i < enemyList.Count; i++) {
                enemyList[i].Napalm();
            }
        }
        else {
            // With killFriendly false, bugs named FriendlyBug skip the napalm and get WinEffect
            // instead.
            List<Enemy> enemyList = enemies.Values.Where(e => !e.name.Contains("FriendlyBug")).ToList();
            for (int i = 0; i < enemyList.Count; i++) {
                enemyList[i].Napalm();
            }
            enemyList.Clear();

            enemyList = enemies.Values.Where(e => e.name.Contains("FriendlyBug")).ToList();
            for (int i = 0; i < enemyList.Count; i++) {
                enemyList[i].WinEffect();
            }
        }
    }

    /// <summary>
    /// Raised on each ElectricShield collision before Shock, even if the enemy is immune and Shock
    /// does nothing.
    /// </summary>
    public static event Callback DiedFromElectricShield;
}
