/*
 * Flies a collected power-up icon to its target. SetupParams sets the sprite, target and amount,
 * picks the destination, starts the move and raises OnLootAppeared. While the state is "moving",
 * each update steps Move. On arrival the amount is added to the inventory, the target receives
 * LootArrived, OnLootArrived fires and DestroyLoot shrinks the icon away.
 */
using UnityEngine;

public class TopLoot : Loot {
    public delegate void LootEvent(GameObject objectMovedTo);
    public static event LootEvent OnLootArrived;
    public static event LootEvent OnLootAppeared;
    public float moveDuration;

    int amount;

    public override void UnpausedState()
    {
        StateAction();
    }

    /// <summary>
    /// The icon keeps moving in the finished state as well as in the unpaused state, so it still
    /// arrives.
    /// </summary>
    public override void FinishedState()
    {
        StateAction();
    }

    void StateAction()
    {
        if (state == "moving") {
            if (Move(moveDuration)) {
                Inventory.Instance.Add(powerUpName, amount);
                objectMoveTo.SendMessage("LootArrived");
                if (OnLootArrived != null)
                    OnLootArrived(objectMoveTo);
                DestroyLoot();
            }
        } 
    }

    public void SendLootComing()
    {
        // The target is switched on if needed before it is sent LootComing.
        if (!objectMoveTo.activeSelf)
            objectMoveTo.SetActive(true);
        objectMoveTo.SendMessage("LootComing");
    }

    public void SetupParams(PowerUp powerUpName, string spriteName, GameObject objectMoveTo, GameObject objectToUpdate, int amount = 1)
    {
        GetComponent<UISprite>().spriteName = spriteName;
        this.powerUpName = powerUpName;
        this.objectMoveTo = objectMoveTo;
        this.objectToUpdate = objectToUpdate;
        // When the target is the food, the icon flies to the world origin; otherwise it flies to
        // the target's current position.
        if (objectMoveTo == Food.Instance.gameObject)
        {
            moveToPosition = Vector3.zero;
        } else
        {
            moveToPosition = objectMoveTo.transform.position;
        }
        this.amount = amount;

        startPosition = transform.position;
        state = "moving";

        if (OnLootAppeared != null)
            OnLootAppeared(gameObject);
    }
}
