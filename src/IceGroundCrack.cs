/*
 * Shows a random crack sprite behind other sprites and moves the object back along its right axis.
 * The distance is the sprite height minus 20, scaled by the x scale. It then tweens the scale up.
 */
using UnityEngine;

public class IceGroundCrack : MonoBehaviour
{
	public Sprite[] sprites;
	
	private SpriteRenderer spriteRenderer;
	private void Start()
	{
		spriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
		
		spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
		spriteRenderer.sortingOrder=-1;
		Vector3 pos = transform.position;
		pos -= (spriteRenderer.sprite.bounds.size.y - 20) * transform.localScale.x * transform.right;
		transform.position = pos;
		MoveOut(1.3f);
	}
	
	public void MoveOut(float value = 0)
	{
		Vector2 newScale;
		float scale = value == 0 ? Random.Range(1.0150f, 1.0350f) : value;
		
		newScale = transform.localScale * scale;
		// Once x would exceed 1, the scale snaps to exactly one and grows no further.
		if(newScale.x > 1) newScale = Vector2.one;
		
		TweenScale.Begin(gameObject, 0.05f, newScale);
	}
}
