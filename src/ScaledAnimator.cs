using UnityEngine;

public class ScaledAnimator : MonoBehaviour {

    Animator _animator;

	// Use this for initialization
	void Start () {
        _animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        // Cancels the game's time scale so animation plays at real-time speed.
        _animator.speed = 1 / Time.timeScale;
	}
}
