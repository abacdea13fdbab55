using UnityEngine;

public class ScaledAnimator : MonoBehaviour {

    Animator _animator;

	// Use this for initialization
	void Start () {
        _animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        // Cancels the game's time scale so animation plays at real-time speed; at a time scale of
        // zero the speed is left as it was.
        if (Time.timeScale > 0)
            _animator.speed = 1 / Time.timeScale;
	}
}
