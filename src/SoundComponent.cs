/*
 * Plays a clip through SoundManager according to typePlaying. Always plays once in Awake, or as a
 * loop kept in loopSoundObj. Delay plays repeatedly after random pauses, optionally drawing from
 * soundsForRandomPlay. The loop object is destroyed when the camera-deactivated message arrives,
 * or on destroy if autoDestroySound is set.
 */
using Audio;
using UnityEngine;

public class SoundComponent : MonoBehaviour
{
    public AudioClip sound;

    public bool loop;

    public TypeOfPlaying typePlaying;

    public float minDelay;
    public float maxDelay = 1f;

	public float volume = 1f;

    private Sound _sound;

	public bool playEffectWithSound;

    public int countOfSounds;

    public AudioClip[] soundsForRandomPlay;

    private GameObject loopSoundObj;

    public bool autoDestroySound = false;

	void Awake()
    {
		// Without a clip nothing plays at all, including the Delay cycle.
		if (sound == null)
			return;
		
        _sound = new Sound(sound);
        _sound.Volume = volume;
        if(typePlaying == TypeOfPlaying.Always)
        {
            if(loop)
            {
                _sound.Loop = true;
                // needDestroy false keeps the looping object alive with no timeout; it is
                // destroyed only by the handlers below.
                loopSoundObj = SoundManager.Singleton.PlaySound(_sound, sound.length, false);
            }
            else
                SoundManager.Singleton.PlaySound(_sound);
        }
        else if(typePlaying == TypeOfPlaying.Delay)
        {
            // Random.Range on floats includes both ends, so with the defaults the first play comes
            // 0 to 1 s after Awake.
            Invoke("IM_PlayDelay", Random.Range(minDelay, maxDelay));
        }
    }

    void OnEnable()
    {
        Messenger.AddListener("OnCameraDeactivated", OnCameraDeactivated);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnCameraDeactivated", OnCameraDeactivated);
    }

    void OnDestroy()
    {
        if (autoDestroySound)
            Destroy(loopSoundObj);
    }

    void OnCameraDeactivated()
    {
        if (loopSoundObj != null)
        {
            Destroy(loopSoundObj);
        }
    }

    void IM_PlayLoop()
    {
        SoundManager.Singleton.PlaySound(_sound);
        Invoke("IM_PlayLoop", sound.length);
    }

    void IM_PlayDelay()
    {
        if (soundsForRandomPlay.Length > 0)
            _sound = new Sound(soundsForRandomPlay[Random.Range(0, soundsForRandomPlay.Length)]);
        SoundManager.Singleton.PlaySound(_sound);
        // The next play waits the random delay plus the length of the clip in sound: minDelay 0.5,
        // maxDelay 1 and a 2 s clip give 2.5 to 3 s.
        Invoke("IM_PlayDelay", Random.Range(minDelay, maxDelay) + sound.length);
    }
}
