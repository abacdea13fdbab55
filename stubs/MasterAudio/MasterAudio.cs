// Stand-in for MasterAudio (DarkTonic): plays nothing, logs the sound group that the game asks for.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class AudioEventGroup
	{
	}

	public class MasterAudio
	{
		public static void PlaySoundAndForget(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null)
		{
			Debug.Log("MasterAudio: " + sType);
		}
	}
}
