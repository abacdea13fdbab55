using UnityEngine;

/// <summary>
/// The scene's background music. Fades run over frames in real time (they go on while the game is
/// paused); when one ends, fadeCallback is called once and cleared. SceneLoader relies on this to
/// change scenes after FadeOut.
/// </summary>
public class MusicController : MonoBehaviour
{
	public AudioClip music;
	public float volume = 1f;
	public float fadeDuration = 1f;

	public Callback fadeCallback;

	private static MusicController _instance;
	private AudioSource _source;
	private float _target;
	private float _speed;
	private bool _fading;

	/// <summary>
	/// A scene without music gets a silent controller on first use, so fades and their callbacks
	/// still run.
	/// </summary>
	public static MusicController Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameObject("MusicController").AddComponent<MusicController>();
			return _instance;
		}
	}

	/// <summary>
	/// The fade in starts here rather than in Start, so a FadeOut asked for right after creation
	/// is not overridden.
	/// </summary>
	void Awake()
	{
		_instance = this;
		_source = GetComponent<AudioSource>();
		if (_source == null)
			_source = gameObject.AddComponent<AudioSource>();
		_source.clip = music;
		_source.loop = true;
		_source.volume = 0f;
		_source.mute = GameSettings.Instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE);
		// Nothing is heard here: the music played is logged.
		if (music != null) {
			_source.Play();
			Debug.Log("Music: " + music.name);
		}
		FadeIn();
	}

	void OnEnable()
	{
		Messenger.AddListener<GameSettings.Options, object>("OnOptionChanged", OnOptionChanged);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<GameSettings.Options, object>("OnOptionChanged", OnOptionChanged);
	}

	void OnOptionChanged(GameSettings.Options option, object value)
	{
		if (option == GameSettings.Options.MUSIC_MUTE)
			_source.mute = (bool)value;
	}

	void Update()
	{
		if (!_fading)
			return;
		_source.volume = Mathf.MoveTowards(_source.volume, _target, _speed * Time.unscaledDeltaTime);
		if (_source.volume == _target) {
			_fading = false;
			Callback callback = fadeCallback;
			fadeCallback = null;
			if (callback != null)
				callback();
		}
	}

	public void FadeIn()
	{
		FadeTo(volume, fadeDuration);
	}

	public void FadeOut()
	{
		FadeTo(0f, fadeDuration);
	}

	/// <summary>
	/// Moves the volume to the given level in duration seconds, e.g. from 1 to 0.5 in 0.5 s.
	/// </summary>
	public void FadeTo(float volume, float duration)
	{
		_target = volume;
		_speed = Mathf.Abs(volume - _source.volume) / Mathf.Max(duration, 0.01f);
		_fading = true;
	}
}
