// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): runtime listener lists; Instantiate keeps the calls
// that stand for persistent ones. Not the vendor's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { calls.Clear(); }

        // Listeners added or removed while invoking take effect from the next Invoke.
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }

        // Calls to a public method of an engine object stand for the inspector's (persistent) ones: Instantiate
        // copies them to the clone, aimed at the clone's counterpart of their target.
        internal void CopyPersistentCalls(UnityEvent to, Func<Object, Object> counterpart)
        {
            foreach (var c in calls)
                if (c.Target is Object o && c.Method.IsPublic)
                    to.calls.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), counterpart(o), c.Method));
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { if (call != null) calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}
