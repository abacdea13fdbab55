/*
 * Hides this object by deactivating its GameObject when Disable is called.
 */
using UnityEngine;

public class GodFingerExplosionPulse : MonoBehaviour {

	public void Disable() {
		this.gameObject.SetActive (false);
	}
}
