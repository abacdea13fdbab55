/*
 * Scales the sprite so its height fills the main orthographic camera's view, optionally once on
 * Awake.
 */
using UnityEngine;

public class Background : MonoBehaviour {
	public bool resizeOnAwake = true;
	public float scale = 1.1f;

	private void Awake() {
		if (resizeOnAwake) {
			Resize();
		}
	}
	
//--=--
	public void Resize() {
		var worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		var spriteHeight = GetComponent<SpriteRenderer>().sprite.bounds.size.y;
		var scale = worldScreenHeight / spriteHeight;
		// X uses the fitted scale alone; only Y gets the extra scale field factor.
		gameObject.transform.localScale = new Vector3(scale, scale * this.scale, 1);
	}
}
