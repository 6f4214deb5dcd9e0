// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Base of all events: keeps the runtime listeners in the order they were added.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();
        protected void Add(Delegate call) { if (call != null) calls.Add(call); }
        protected void Remove(Delegate call) { calls.RemoveAll(c => c.Equals(call)); }
        // A copy, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Snapshot() => calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction c in Snapshot()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Snapshot()) c(arg0); }
    }
}
