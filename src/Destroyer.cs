/*
 * Lets callers destroy either this GameObject or its parent's GameObject.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {
		
	public void DestroyGameObject() {
		Destroy(gameObject);
	}
	
	public void DestroyParent() {
		Destroy(transform.parent.gameObject);
	}
}
