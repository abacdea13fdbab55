using UnityEngine;

namespace Audio
{
	/// <summary>
	/// A clip with the volume and loop flag it is played with by SoundManager.
	/// </summary>
	public class Sound
	{
		public AudioClip AudioClip;
		public float Volume = 1f;
		public bool Loop;

		public Sound(AudioClip clip)
		{
			AudioClip = clip;
		}

		public static implicit operator AudioClip(Sound sound)
		{
			return sound == null ? null : sound.AudioClip;
		}
	}
}
