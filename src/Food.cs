/*
 * Keeps a single food object whose health picks which damage sprite and polygon collider are
 * shown. The first instance becomes the static Instance. TakeDamage lowers health and crossfades
 * from the old sprite through a back renderer; while health remains it also raises OnFoodBite,
 * flashes the alert and shakes. Restore, also run on restart, returns it to full health and the
 * first stage. Awake expects three children: a front sprite, a back sprite and a container holding
 * one collider object per stage.
 */
using UnityEngine;

public class Food : PauseBehaviour {
    private static Food instance;

    private int hp;
    public int maxHp;
	public Sprite[] sprites;
	public AudioClip clickSound;

	private int frameStep;

	public delegate void EventAction();
    public static event EventAction OnFoodBite;

	private Sprite currentSprite;
	private SpriteRenderer spriteRenderer;
	private SpriteRenderer backSpriteRenderer;
	private Transform collidersContainer;
	private GameObject currentCollider;
	
	private CameraShake shaker;

    public static Food Instance
    {
        get
        {
            return instance;
        }
    }

    public int Health
    {
        get
        {
            return instance.hp;
        }
    }

    public string Type { get; private set; }

    protected override void Awake()
    {
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			// A second Food destroys its object and leaves the first one as it is.
			Destroy(gameObject);
			return;
		}

		spriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
		backSpriteRenderer = transform.GetChild(1).GetComponent<SpriteRenderer>();
		currentSprite = spriteRenderer.sprite;
		collidersContainer = transform.GetChild(2);
		// currentCollider is still null here, so only the first stage's collider gets activated.
		UpdateCurrentCollider(0);
		
		shaker = GetComponent<CameraShake>();

        instance.hp = instance.maxHp;
        name = name.Replace("(Clone)", string.Empty);
        Type = name;
    }

    public override void OnTapUnpaused()
    {
        // A tap while unpaused plays the click sound and triggers the pause button with its setup
        // menu, unless that flag is already set.
        if (!PauseButton.Instance.withSetupMenu && PauseMenu.Instance.CanPressButtons())
        {
            Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(this.clickSound));
            PauseButton.Instance.withSetupMenu = true;
            PauseButton.Instance.OnTap();
        }
    }

    public override void OnRestart()
    {
        base.OnRestart();
        Restore();
    }

    public void TakeDamage(int damage)
    {
        instance.hp -= damage;
		Audio.SoundManager.Singleton.PlaySoundAndForget("FoodBite");

		ChangeAlpha(spriteRenderer, 1);
		ChangeAlpha(backSpriteRenderer, 1);

		backSpriteRenderer.sprite = currentSprite;

		// Each 100 hp is one stage: hp 500 gives index 0, hp 250 gives 5 - 2 = 3 and hp 0 gives 5;
		// values outside 0 to 5 leave the sprite and collider unchanged.
		int index = 5 - instance.hp / 100;
		if (index >= 0 && index <= 5) {
			currentSprite = sprites[index];
			spriteRenderer.sprite = currentSprite;
			UpdateCurrentCollider(index);
		}

		// The back renderer still holds the previous sprite at full alpha, so fading it out gives
		// a short crossfade to the new one.
		TweenAlpha.Begin(backSpriteRenderer.gameObject, 0.2f, 0f);
        if (instance.hp > 0)
        {
            if (OnFoodBite != null)
            {
                OnFoodBite();
            }
			
			GameObject alert = GameObject.Find("ALERT");
			TweenAlpha alpha = TweenAlpha.Begin(alert, 0.5f, 0f);
			alpha.from = 0.7f;
			alpha.to = 0;

			shaker.SetShake(0.5f, 4f, false, 5f);
        }
    }

    public void Restore()
    {
        instance.hp = instance.maxHp;
		currentSprite = sprites[0];
		spriteRenderer.sprite = currentSprite;
		backSpriteRenderer.sprite = currentSprite;

		ChangeAlpha(spriteRenderer, 1);
		ChangeAlpha(backSpriteRenderer, 1);
		
		UpdateCurrentCollider(0);
    }
	
	public void SwitchCollider(bool value)
	{
		currentCollider.GetComponent<PolygonCollider2D>().enabled = value;
	}
	
	public Vector3 Position
	{
		get { return Vector3.zero; }
	}

	public void InventoryUpdated() { }

	public void LootArrived() { }

	public void LootComing() { }

//-------------------------
	private void UpdateCurrentCollider(int index) {
		// Deactivating the previous stage's collider keeps a single stage collider active at a
		// time.
		if (currentCollider != null)
		{
			currentCollider.SetActive(false);
		}
		currentCollider = collidersContainer.GetChild(index).gameObject;
		currentCollider.SetActive(true);
	}
	
	private void ChangeAlpha(SpriteRenderer spriteRenderer, float value) {
		Color tempColor = spriteRenderer.color;
		tempColor.a = value;
		spriteRenderer.color = tempColor;
	}
}
