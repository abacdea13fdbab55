using UnityEngine;

/// <summary>
/// Makes the ice block shown in place of a frozen bug. It is a child of the bug, so it goes with it
/// when the bug dies; FrozenState destroys it on unfreezing and blinks its SpriteRenderer.
/// </summary>
public class BotBugObjectGenerator : MonoBehaviour
{
	public static BotBugObjectGenerator Instance { get; private set; }

	// Object with a SpriteRenderer that shows the frozen sprite.
	public GameObject frozenBug;

	void Awake()
	{
		Instance = this;
	}

	public GameObject Generate(Transform t, Sprite frozenSprite, Enemy enemy)
	{
		GameObject obj = Instantiate(frozenBug, t.position, t.rotation) as GameObject;
		obj.transform.parent = t;
		obj.transform.localScale = Vector3.one;

		SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = frozenSprite;
		// Drawn in the bug's layer, above the bug's own renderers.
		spriteRenderer.sortingLayerName = enemy.SortingLayerName;
		spriteRenderer.sortingOrder = enemy.SortingOrder + enemy.spriteRenderers.Length;
		return obj;
	}
}
