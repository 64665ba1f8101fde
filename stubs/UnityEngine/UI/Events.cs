// Stand-in for UnityEngine.Events (UnityEvent, UnityAction). Listeners wired in a scene file are
// "persistent" in Unity: the host adds them with AddPersistentListener (a stand-in extra). As in Unity,
// RemoveAllListeners removes only the listeners added at run time, and Instantiate copies only the persistent ones.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public abstract int GetPersistentEventCount();
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> persistent = new List<UnityAction>(); // copied by Instantiate, as Unity copies serialized listeners
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public override void RemoveAllListeners() { calls.Clear(); }
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }
        public override int GetPersistentEventCount() { return persistent.Count; }

        public void Invoke()
        {
            foreach (var c in persistent.ToArray()) c();
            foreach (var c in calls.ToArray()) c();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> persistent = new List<UnityAction<T0>>(); // copied by Instantiate, as Unity copies serialized listeners
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public override void RemoveAllListeners() { calls.Clear(); }
        public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }
        public override int GetPersistentEventCount() { return persistent.Count; }

        public void Invoke(T0 arg0)
        {
            foreach (var c in persistent.ToArray()) c(arg0);
            foreach (var c in calls.ToArray()) c(arg0);
        }
    }
}
