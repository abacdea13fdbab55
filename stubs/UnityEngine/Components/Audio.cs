// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip. Nothing is heard; the source keeps its state and its play time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Blank clips last one second unless the scene builder says otherwise.
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		bool running, paused;
		float played, since;

		void Awake()
		{
			if (playOnAwake) Play();
		}

		// Seconds into the clip.
		public float time
		{
			get { return running ? played + (Time.time - since) * pitch : played; }
			set { played = value; since = Time.time; }
		}

		public bool isPlaying
		{
			get { return running && clip != null && (loop || time < clip.length); }
		}

		public void Play()
		{
			if (clip == null) return;
			if (!paused) played = 0f;
			paused = false;
			running = true;
			since = Time.time;
		}

		public void PlayDelayed(float delay)
		{
			Play();
			played = -delay * pitch;
		}

		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }

		public void Pause()
		{
			if (!running) return;
			played = time;
			running = false;
			paused = true;
		}

		public void UnPause()
		{
			if (paused) Play();
		}

		public void Stop()
		{
			running = paused = false;
			played = 0f;
		}
	}
}
