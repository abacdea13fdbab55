/*
 * Keeps a process-wide list of the AudioSources it plays or is given, so that one mute flag and
 * one volume can be pushed to every one of them. Each PlaySound call builds a throwaway GameObject
 * with an AudioSource and an AudioComponent and registers the source. The source leaves the list
 * again when that component reports its Destroy event. Mute follows the SOUND_MUTE option through
 * the messenger. Until Initialize runs, mVolume is 0, so sources created earlier play at volume 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Audio
{
    public class SoundManager
    {
        /// <summary>
        /// Created by the static initializer, so the option listener is registered the first time
        /// the class is used.
        /// </summary>
        public static readonly SoundManager Singleton = new SoundManager();

        protected bool mMute;
        protected float mVolume;
        /// <summary>
        /// SetMute and SetVolume walk this list; AddSource does not check for duplicates, so the
        /// same source added twice appears twice.
        /// </summary>
        protected LinkedList<AudioSource> mSources = new LinkedList<AudioSource>();

        protected SoundManager()
        {
            Messenger.AddListener<GameSettings.Options, object>("OnOptionChanged", OnMuteChanged);
        }

        private void OnMuteChanged(GameSettings.Options optionName, object newValue)
        {
            // Other options are ignored; the cast expects a boxed bool for SOUND_MUTE and throws
            // on anything else.
            if(optionName == GameSettings.Options.SOUND_MUTE)
                Mute = (bool) newValue;
        }

        public void AddSource(AudioSource theAudioSource)
        {
            if (theAudioSource == null)
                return;

            mSources.AddLast(theAudioSource);
        }

        protected void OnAudioComponentEvent(AudioComponent theComponent, AudioComponentEvent theEvent)
        {
            if (theEvent == AudioComponentEvent.Destroy)
            {
                // Unsubscribing before removal leaves no delegate from the manager on the
                // destroyed component.
                theComponent.Listner -= OnAudioComponentEvent;
                RemoveSource(theComponent.audio);
            }
        }

        public void PlaySoundAndForget(string soundGroupName)
        {
            // Goes through MasterAudio instead of the source list, so mute is applied only as a
            // volume of 0 or 1 when the sound starts, and later mute changes do not reach it.
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(soundGroupName, mMute ? 0 : 1);
        }

        public bool PlaySound(string theId)
        {
            // A missing resource gives a null clip and the overloads return null; the GameObject
            // result becomes a bool through UnityEngine.Object's implicit conversion.
            Sound theSound = new Sound(Resources.Load(theId, typeof(AudioClip)) as AudioClip);
            if (theSound.AudioClip != null)
                Debug.Log(theSound.AudioClip.name);
            return PlaySound(theSound);
        }

        public GameObject PlaySound(Sound sound)
        {
            if (sound.AudioClip != null)
                return PlaySound(sound, sound.AudioClip.length);
            return null;
        }

        public GameObject PlaySound(Sound sound, float length)
        {
            return PlaySound(sound, length, true);
        }

        /// <summary>
        /// With needDestroy false the object lives until someone else destroys it, as a looping
        /// sound needs.
        /// </summary>
        public GameObject PlaySound(Sound sound, float length, bool needDestroy)
        {
            if (sound == null || sound.AudioClip == null)
                return null;

            GameObject audioObject = new GameObject("Sound");
            audioObject.transform.position = Vector3.zero;
            audioObject.AddComponent<AudioSource>();
            AudioComponent component = audioObject.AddComponent<AudioComponent>();
            component.Listner += OnAudioComponentEvent;
            // BaseVolume keeps the per-sound level so SetVolume can rescale it later; sound volume
            // 0.5 with manager volume 0.8 plays at 0.4.
            component.BaseVolume = sound.Volume;

            audioObject.audio.playOnAwake = false;
            audioObject.audio.clip = sound;
            audioObject.audio.volume = mVolume * sound.Volume;
            audioObject.audio.loop = sound.Loop;
            audioObject.audio.Play();
            audioObject.audio.mute = mMute;

            if (needDestroy)
                Object.Destroy(audioObject, length);

            AddSource(audioObject.audio);

            return audioObject;
        }

        public void RemoveSource(AudioSource theAudioSource)
        {
            if (theAudioSource == null)
                return;

            // LinkedList.Remove drops only the first matching node.
            mSources.Remove(theAudioSource);
        }

        public void SetMute(bool theMute)
        {
            mMute = theMute;

            for (LinkedListNode<AudioSource> node = mSources.First; node != null; node = node.Next)
            {
                node.Value.mute = theMute;
            }
        }

        public void SetVolume(float volume)
        {
            mVolume = volume;

            for (LinkedListNode<AudioSource> node = mSources.First; node != null; node = node.Next)
            {
                AudioComponent component = node.Value.GetComponent<AudioComponent>();
                if (component != null)
                    node.Value.volume = component.BaseVolume * volume;
                else
                    node.Value.volume = volume;
            }
        }

        public void Initialize()
        {
            // Assigns the field directly, so sources that already exist are not rescaled here.
            mVolume = GameSettings.Instance.defaultSoundVolume;
            Mute = GameSettings.Instance.GetBoolOption(GameSettings.Options.SOUND_MUTE);
        }

        public bool Mute
        {
            get { return mMute; }
            set
            {
                // Work happens only on a change, and NGUI's UI sound volume is switched between 0
                // and 1 along with it.
                if (mMute != value)
                {
                    NGUITools.soundVolume = value ? 0 : 1;
                    SetMute(value);
                }
            }
        }

        public float Volume
        {
            get { return mVolume; }
            set
            {
                // Clamped first, so 1.7 becomes 1 and -0.2 becomes 0 before the comparison.
                float newValue = Mathf.Clamp01(value);
                if (mVolume != newValue)
                {
                    SetVolume(newValue);
                }
            }
        }
    }
}
