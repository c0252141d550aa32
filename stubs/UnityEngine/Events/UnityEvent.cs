// Part of the stand-in for the Unity engine: UnityEvent, UnityEvent<T0> and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// The stub keeps runtime listeners only, with no RemoveListener and no Inspector-set calls
        /// as in Unity.
        /// </summary>
        readonly List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void Invoke() { foreach (var call in m_calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var call in m_calls.ToArray()) call(arg0); }
    }
}
