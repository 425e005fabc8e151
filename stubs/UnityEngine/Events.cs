// Engine stand-in: UnityEngine.Events, runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
        public abstract int GetPersistentEventCount();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { _calls.Add(call); }
        public override void RemoveAllListeners() { _calls.Clear(); }
        /// <summary>
        /// Always 0 here because no persistent listener can be set; Unity counts the listeners set
        /// in the Inspector.
        /// </summary>
        public override int GetPersistentEventCount() { return 0; }
        public void Invoke() { foreach (UnityAction call in _calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }
        public override void RemoveAllListeners() { _calls.Clear(); }
        public override int GetPersistentEventCount() { return 0; }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in _calls.ToArray()) call(arg0); }
    }
}
