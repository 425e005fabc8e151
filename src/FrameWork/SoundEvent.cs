using System;
using FMODUnity;
using UnityEngine;

namespace FrameWork
{
    /// <summary>
    /// An FMOD event set in the inspector. Its emitter is made on first use and registered with
    /// AudioManager, so the volume settings reach it; playEvent and stopEvent pick the emitter game
    /// events that start and stop it.
    /// </summary>
    [Serializable]
    public class SoundEvent
    {
        public string eventPath = "";
        public EmitterGameEvent playEvent = EmitterGameEvent.None;
        public EmitterGameEvent stopEvent = EmitterGameEvent.None;
        public bool isMusic;

        [NonSerialized]
        private StudioEventEmitter _emitter;

        private StudioEventEmitter Emitter
        {
            get
            {
                if (_emitter == null)
                {
                    GameObject go = new GameObject("SoundEvent " + eventPath);
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    _emitter = go.AddComponent<StudioEventEmitter>();
                    _emitter.Event = eventPath;
                    if (isMusic)
                    {
                        AudioManager.instance.addMusicEvent(this);
                    }
                    else
                    {
                        AudioManager.instance.addSoundEvent(this);
                    }
                }
                return _emitter;
            }
        }

        public void init()
        {
            Emitter.Stop();
        }

        public void play()
        {
            Emitter.Play();
        }

        public void stop()
        {
            if (_emitter != null)
            {
                _emitter.Stop();
            }
        }

        public void setVolume(float volume)
        {
            Emitter.SetVolume(volume);
        }

        public bool IsPlaying()
        {
            return _emitter != null && _emitter.IsPlaying();
        }

        /// <summary>
        /// Plays at the source's position when gameEvent is playEvent, else stops on stopEvent.
        /// </summary>
        public void handle(EmitterGameEvent gameEvent, GameObject source)
        {
            if (gameEvent == playEvent)
            {
                if (source != null)
                {
                    Emitter.transform.position = source.transform.position;
                }
                Emitter.Play();
            }
            else if (gameEvent == stopEvent)
            {
                stop();
            }
        }

        public void destroy()
        {
            if (_emitter != null)
            {
                AudioManager.instance.removeSoundEvent(this);
                AudioManager.instance.musicEventList.Remove(this);
                UnityEngine.Object.Destroy(_emitter.gameObject);
                _emitter = null;
            }
        }
    }
}
