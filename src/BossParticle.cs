/*
 * On start, kicks the rigidbody with a random impulse of up to 500, applied slightly off-center.
 */
using UnityEngine;

public class BossParticle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Rigidbody2D>().AddForceAtPosition(500*Random.insideUnitCircle, new Vector2(transform.position.x + 0.5f, transform.position.y + 0.1f), ForceMode2D.Impulse);
	}
}
