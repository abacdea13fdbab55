/*
 * Counts pools as SimplePool announces them and as they finish loading. Once the two counts match,
 * it fades this object out over 0.3 seconds and then destroys it.
 */
using UnityEngine;

public class PoolWaiter : MonoBehaviour
{
    public int poolsNumber;
    public int poolsLoaded;

    public static PoolWaiter Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
		Debug.Log("POOL WAITER START");
        // If no pools were counted by the time Start runs, the fade starts at once.
        if (poolsNumber == 0)
        {
            Finish();
        }
    }

    private void OnEnable()
    {
        SimplePool.PoolAdded += OnPoolAdded;
        SimplePool.PoolLoaded += OnPoolLoaded;
    }

    private void OnDisable()
    {
        SimplePool.PoolAdded -= OnPoolAdded;
        SimplePool.PoolLoaded -= OnPoolLoaded;
    }

    public void OnPoolLoaded()
    {
        poolsLoaded++;

        // For example, with three added pools the fade starts on the third load.
        if (poolsNumber == poolsLoaded)
        {
            Finish();
        }
    }

    public void OnPoolAdded()
    {
        poolsNumber++;
    }

    private void Finish()
    {
        TweenAlpha.Begin(gameObject, 0.3f, 0f).SetOnFinished(RemoveSelf);
    }

    private void RemoveSelf()
    {
        Destroy(gameObject);
    }
}
