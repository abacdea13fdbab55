// Stand-in for the Unity engine (UnityEngine): ParticleSystem. Draws nothing; it plays for duration and stays alive a start lifetime
// longer (forever when looping), on scaled time plus whatever Simulate adds. As in Unity, Simulate leaves it paused where
// the simulation ends, and Play resumes it from there.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool loop = true;
		public bool playOnAwake = true;
		public float duration = 5f;
		public float startLifetime = 5f;
		public float playbackSpeed = 1f;

		bool playing, paused;
		float startedAt, extra;

		void Awake()
		{
			if (playOnAwake) Restart();
		}

		void Restart()
		{
			playing = true;
			paused = false;
			startedAt = Time.time;
			extra = 0f;
		}

		float elapsed { get { return (paused ? 0f : (Time.time - startedAt) * playbackSpeed) + extra; } }

		public bool isPlaying { get { return playing && !paused && (loop || elapsed < duration); } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !IsAlive(false); } }
		public int particleCount { get { return IsAlive(false) ? 1 : 0; } }

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			if (playing && (loop || elapsed < duration + startLifetime)) return true;
			if (withChildren)
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
					if (child != this && child.gameObject.activeInHierarchy && child.IsAlive(false)) return true;
			return false;
		}

		public void Play(bool withChildren = true)
		{
			if (paused)
			{
				paused = false;
				startedAt = Time.time;
			}
			else if (!isPlaying) Restart();
			if (withChildren) ForChildren(p => p.Play(false));
		}

		public void Stop(bool withChildren = true)
		{
			playing = false;
			paused = false;
			if (withChildren) ForChildren(p => p.Stop(false));
		}

		public void Clear(bool withChildren = true) { }

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			if (restart) Restart();
			extra = elapsed + t;
			paused = true;
			if (withChildren) ForChildren(p => p.Simulate(t, false, restart));
		}

		void ForChildren(System.Action<ParticleSystem> a)
		{
			foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
				if (child != this) a(child);
		}
	}
}
