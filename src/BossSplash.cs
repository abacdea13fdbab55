/*
 * Shows a random sprite at a random rotation and size and tweens it slightly larger. Then, if
 * fadeOnFinish is set, it fades the sprite out after a random delay and destroys it.
 */
using UnityEngine;

public class BossSplash : MonoBehaviour {
	public Sprite[] sprites;
	[HideInInspector]
	public bool fadeOnFinish = true;

	// Use this for initialization
	void Start () {
		// The int overload of Random.Range excludes its upper bound, so angles are whole degrees
		// from 0 to 359.
		transform.rotation = Quaternion.Euler(new Vector3(0,0,Random.Range(0, 360)));
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
		transform.localScale = Random.Range(0.7f, 1.2f) * Vector3.one;
		TweenScale.Begin(gameObject, 0.3f, transform.localScale + Vector3.one * 0.1f).SetOnFinished(OnScaleFinish);
	}
	
	void OnScaleFinish() {
		if (fadeOnFinish)
		{
			TweenAlpha fade = TweenAlpha.Begin(gameObject, 0.5f, 0f);
			fade.SetOnFinished(RemoveSelf);
			fade.delay = Random.Range(1f, 1.4f);
		}
	}
	
	void RemoveSelf() {
		Destroy(gameObject);
	}
}
