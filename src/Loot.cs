/*
 * Base class for loot. Each instance adds itself to lootObjects on Awake and removes itself on
 * OnDestroy, so the list can be searched to find the Loot behind a GameObject. Move lerps from
 * startPosition to moveToPosition over a given duration, and DestroyLoot shrinks the object to
 * zero over 0.2 seconds before calling RemoveSelf.
 */
using System.Collections.Generic;
using UnityEngine;

public class Loot : PauseBehaviour {
    public static List<Loot> lootObjects = new List<Loot>();

    public PowerUp powerUpName;
    protected GameObject objectMoveTo;
    protected GameObject objectToUpdate;
    public Vector2 moveToPosition;

    protected float t;
    protected Vector2 startPosition;
    protected TweenScale tweenScale;

    protected string state;

    protected override void Awake()
    {
        base.Awake();
        lootObjects.Add(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        lootObjects.Remove(this);
    }

    protected bool Move(float duration) {
        // t only grows here, so each move relies on starting from t at 0; once t passes 1, true is
        // returned without snapping the object exactly onto moveToPosition.
        t += Time.deltaTime / duration / Time.timeScale;
        if (t > 1) {
            return true;
        } else {
            transform.position = Vector2.Lerp(startPosition, moveToPosition, t);
            return false;
        }
    }

    protected void DestroyLoot() {
        state = "destroyed";
        tweenScale = TweenScale.Begin(gameObject, 0.2f, new Vector3(0, 0, 0));
        tweenScale.AddOnFinished(RemoveSelf);
    }
}
