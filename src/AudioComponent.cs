using UnityEngine;

/// <summary>
/// Sits on each sound object SoundManager makes: keeps the sound's own volume and tells listeners
/// when the object is created and destroyed.
/// </summary>
public class AudioComponent : MonoBehaviour
{
	public float BaseVolume = 1f;

	public event AudioComponentListener Listner;

	/// <summary>
	/// Start, not Awake, so listeners added right after AddComponent hear it.
	/// </summary>
	void Start()
	{
		if (Listner != null)
			Listner(this, AudioComponentEvent.Create);
	}

	void OnDestroy()
	{
		if (Listner != null)
			Listner(this, AudioComponentEvent.Destroy);
	}
}
