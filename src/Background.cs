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
		var height = Camera.main.orthographicSize * 2.0f;
		var worldScreenHeight = GetComponent<SpriteRenderer>().sprite.bounds.size.y;
		// Fits the sprite height to the camera view; the inspector scale then stretches only y.
		var scale = height / worldScreenHeight;
		gameObject.transform.localScale = new Vector3(scale, scale * this.scale, 1);
	}
}
