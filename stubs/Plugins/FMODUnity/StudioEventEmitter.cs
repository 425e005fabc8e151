// Plug-in stand-in: FMOD Studio's Unity emitter, as the game's scripts call it. It keeps the event's playing state,
// volume and parameters; no audio is produced.
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>
    /// The game events an emitter reacts to; the game added LiquidEvent, ClickOpenEvent and ClickCloseEvent.
    /// </summary>
    public enum EmitterGameEvent
    {
        None,
        TriggerEnter,
        CollisionEnter,
        LiquidEvent,
        ClickOpenEvent,
        ClickCloseEvent
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public string Event = "";

        bool _playing;
        float _volume = 1f;
        readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public float Volume { get { return _volume; } }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public bool IsPlaying()
        {
            return _playing;
        }

        public void SetVolume(float volume)
        {
            _volume = volume;
        }

        public void SetParameter(string name, float value)
        {
            _parameters[name] = value;
        }

        void OnDisable()
        {
            _playing = false;
        }
    }
}
