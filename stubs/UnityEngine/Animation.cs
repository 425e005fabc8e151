// Engine stand-in: Animator and AnimationCurve. There are no clips: an Animator only keeps its current state, whose
// normalized time runs while the Animator is enabled, one unit per second of scaled time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        const float stateLength = 1f;
        int _state;
        float _time;
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        /// <summary>Plays a state; hash 0 is the current one. Without a normalized time, a state that is already playing
        /// goes on and another starts from zero.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int state = stateNameHash == 0 ? _state : stateNameHash;
            if (!float.IsNegativeInfinity(normalizedTime)) _time = normalizedTime;
            else if (state != _state) _time = 0f;
            _state = state;
        }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(hash(stateName), layer, normalizedTime); }

        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { return _bools.TryGetValue(name, out bool value) && value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = _time, length = stateLength };
        }

        static int hash(string name)
        {
            int h = 17;
            foreach (char c in name) h = h * 31 + c;
            return h == 0 ? 1 : h;
        }

        /// <summary>The default state again, as when Unity disables an Animator.</summary>
        internal void rewind() { _state = 0; _time = 0f; }

        /// <summary>Called by the player loop after Update: every enabled Animator on an active object moves on.</summary>
        internal static void advance(IEnumerable<GameObject> objects, float deltaTime)
        {
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Animator a && a.enabled && !a.destroyed) a._time += deltaTime / stateLength;
                }
            }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    /// <summary>Keys joined by cubic Hermite segments; before the first key and after the last the end values hold.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { m_Keys = (Keyframe[])keys.Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys ?? new Keyframe[0];
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (time > k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
