/*
 * Drops a bot loot bubble from its spawn point toward a point pushed away from the food, then lets
 * it drift near where it landed until it is tapped or runs out of time. Start picks the drop
 * target, and StateAction, called from the unpaused and finished hooks, moves through the
 * "dropping" and "waiting" states. PickUp hands the power-up, sprite name, target objects and
 * amount to a new TopLoot, then Squash leaves a bubble particle and destroys this object. Setup
 * has to run before PickUp so that those values exist to pass on.
 */
using UnityEngine;

public class BotLoot : Loot {
    public GameObject bubbleParticle;
    public GameObject topLoot;
    public float aliveDuration;
    public float dropDuration;
    public float blinkStartTime;
    public float blinkDuration;
    public float moveDuration;
    public float moveRadius;
    public float scaleDuration;
    public float maxAngle;
    public float maxDistance;

    float blinkTimer;

    SpriteRenderer lootRenderer;
    SpriteRenderer bubbleRenderer;

    Vector2 initPosition;
    Vector2 from;
    Vector2 to;
    float moveParam = 1;

    int amount;

    public delegate void LootEvent(GameObject loot);
    public static event LootEvent OnLootDropped;

    void Start()
    {
        float margin = 50;
        float resolutionWidth = Screen.width - margin;
        float resolutionHeight = Screen.height - margin;

        // This is the offset from the food to the loot; it is rotated by a random angle within
        // plus or minus maxAngle to give the drop direction, which keeps the same length.
        Vector2 foodToLoot = transform.position - Food.Instance.Position;

        float angle = Random.Range(-maxAngle, maxAngle);
        Vector2 dir = Helper.RotateVector2(foodToLoot, angle);

        // This point lies twice as far out along the same line and is only used to test whether a
        // push that far would leave the screen.
        Vector2 positionNextToCastle = foodToLoot * 2;
        Vector2 screenNextToCastle = Camera.main.WorldToScreenPoint(positionNextToCastle);
        Vector2 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
        
        // Loot that starts within 50 pixels of a screen edge gets a maxDistance that is 20%
        // larger, so 10 becomes 12.
        if (screenPosition.x < margin || screenPosition.x > resolutionWidth || screenPosition.y < margin || screenPosition.y > resolutionHeight)
        {
            maxDistance *= 1.2f;
        }

        // If the doubled point is off-screen, the direction is divided instead of multiplied, so
        // an offset of length 100 with maxDistance 2 gives a target at length 50 rather than 200.
        if (screenNextToCastle.x < margin || screenNextToCastle.x > resolutionWidth || screenNextToCastle.y < margin || screenNextToCastle.y > resolutionHeight)
        {
            dir /= maxDistance;
        } else
        {
            dir *= maxDistance;
        }

        state = "dropping";
        startPosition = transform.position;
        // During a boss objective, or once the objective is completed, moveToPosition keeps
        // whatever value it already holds.
        if (!Objective.Completed && !Objective.CurrentObjective.name.Contains("Boss"))
            moveToPosition = dir;
    }

    public override void OnFinish()
    {
        PickUp();
    }

    public override void FinishedState()
    {
        // Once a non-boss objective is completed, any loot left over is collected on its next
        // finished update instead of continuing to drop or wait.
        if (Objective.Completed && !Objective.CurrentObjective.name.Contains("Boss"))
            PickUp();
        else
            StateAction();
    }

    public override void UnpausedState()
    {
        StateAction();
    }

    void StateAction()
    {
        switch (state) {
            case "dropping":
                // Move returns true once its parameter passes 1; only then is OnLootDropped raised
                // and the landing spot stored as the centre of the drift.
                if (Move(dropDuration)) {
                    if (OnLootDropped != null)
                        OnLootDropped(gameObject);
                    state = "waiting";
                    initPosition = transform.position;
                }
                break;
            case "waiting": 
                // Dividing by timeScale turns the scaled deltaTime back into real time, so slow
                // motion does not stretch the blinking or the lifetime.
                timer += Time.deltaTime / Time.timeScale;
                if (timer > blinkStartTime)
                {
                    blinkTimer += Time.deltaTime / Time.timeScale;
                    if (blinkTimer > blinkDuration)
                    {
                        Blink();
                        blinkTimer = 0;
                    }
                }
                // When aliveDuration is reached, a boss objective still collects the loot, while
                // other objectives only pop it without giving the power-up.
                if (timer >= aliveDuration) {
                    if(Objective.CurrentObjective.name.Contains("Boss"))
                    {
                        PickUp();
                    } else
                    {
                        Squash();
                    }
                }

                // moveParam starts at 1, so the first waiting frame picks a target at once; each
                // leg then runs from the current position to a random point within moveRadius of
                // the landing spot over moveDuration.
                moveParam += Time.deltaTime / moveDuration / Time.timeScale;
                if (moveParam > 1) {
                    moveParam = 0;
                    from = transform.position;
                    to = Random.insideUnitCircle * moveRadius + initPosition;
                } else {
                    transform.position = Vector2.Lerp(from, to, moveParam);
                }
                break;
        }
    }

    public void Setup(PowerUp name, Sprite sprite, GameObject objectMoveTo, GameObject objectToUpdate, int amount = 1)
    {
        GetComponent<SpriteRenderer>().sprite = sprite;
        powerUpName = name;
        this.objectMoveTo = objectMoveTo;
        this.objectToUpdate = objectToUpdate;
        this.amount = amount;
    }

    public override void OnTapUnpaused()
    {
        // Taps only collect loot that has finished its drop.
        if (state == "waiting")
        {
            PickUp();
        }
    }

    public void PickUp()
    {
        // The TopLoot is created on PowerUpsPanel at twice this world position and is given the
        // sprite's name so that it shows the same image.
        GameObject obj = Helper.Instantiate(topLoot, transform.position * 2, Helper.GetPanel("PowerUpsPanel"));
        TopLoot tl = obj.GetComponent<TopLoot>();
        tl.SetupParams(powerUpName, GetComponent<SpriteRenderer>().sprite.name, objectMoveTo, objectToUpdate, amount);
        Squash();
    }

    void Squash()
    {
        Instantiate(bubbleParticle, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    void Blink()
    {
        // The renderers are fetched on the first blink; the bubble's renderer belongs to the first
        // child.
        if (lootRenderer == null)
        {
            lootRenderer = GetComponent<SpriteRenderer>();
            bubbleRenderer = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        }

        Color c = lootRenderer.material.color;
        // Alpha alternates between 1 and 0.5, and any other alpha goes to 1 first; the bubble also
        // takes the loot's RGB values.
        c.a = c.a == 1 ? 0.5f : 1;
        lootRenderer.material.color = c;
        bubbleRenderer.material.color = c;
    }
}
