// Part of the stand-in for the Unity engine: UnityEvent, UnityEvent<T0> and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_calls = new List<Delegate>();

        public void RemoveAllListeners() { m_calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
        public void Invoke() { foreach (UnityAction call in m_calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_calls.ToArray()) call(arg0); }
    }
}
